using System.Windows.Controls;

namespace TMClientWPF.Views
{
    /// <summary>
    /// Interaction logic for ExamplePage.xaml
    /// </summary>
    public partial class ExamplePage : UserControl
    {
        /// <summary>
        /// Not one of the pages MainWindow navigates to.
        /// </summary>
        public ExamplePage()
        {
            InitializeComponent();
        }
    }
}
