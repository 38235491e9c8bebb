/*
 * Hosts the about page; the keyed base constructor binds AboutViewModel and reports visits under
 * "about".
 */
using System.Windows.Controls;
using TMClientWPF.ViewModels;

namespace TMClientWPF.Views
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : AdaptivePageView
    {
        public AboutView(AboutViewModel viewModel) : base(viewModel, "about")
        {
            InitializeComponent();
        }
    }
}
