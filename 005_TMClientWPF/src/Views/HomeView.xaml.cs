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
        /// Uses the keyless base constructor, so the view model gets no OnNavigatedTo or
        /// OnDisappearing calls.
        /// </summary>
        public HomeView(HomeViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
