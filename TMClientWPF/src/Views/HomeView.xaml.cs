using System.Windows;
using System.Windows.Controls;
using TMClientWPF.ViewModels;

namespace TMClientWPF.Views
{
    /// <summary>
    /// Interaction logic for HomeView.xaml
    /// </summary>
    public partial class HomeView : AdaptivePageView
    {
        /// <summary>
        /// Uses the keyed base constructor, so the view model refreshes on every visit.
        /// </summary>
        public HomeView(HomeViewModel viewModel) : base(viewModel, "home")
        {
            InitializeComponent();
        }
    }
}
