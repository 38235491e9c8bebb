/*
 * Hosts the driver card reader page; the keyed base constructor binds its view model and reports
 * visits under "drivercardreader".
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TMClientWPF.ViewModels;

namespace TMClientWPF.Views
{
    /// <summary>
    /// Interaction logic for DriverCardReaderView.xaml
    /// </summary>
    public partial class DriverCardReaderView : AdaptivePageView
    {
        public DriverCardReaderView(DriverCardReaderViewModel viewModel) : base(viewModel, "drivercardreader")
        {
            InitializeComponent();
        }
    }
}
