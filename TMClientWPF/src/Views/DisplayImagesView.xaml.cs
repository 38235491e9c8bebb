/*
 * Hosts the uploads list and hides columns as the page gets narrower by rewriting two width
 * resources.
 */
using TMClientWPF.ViewModels;
using TMClientWPF.ViewModels.ViewModelResources;
using System.Windows;
using System.Windows.Controls;

namespace TMClientWPF.Views
{
    /// <summary>
    /// Interaction logic for DisplayImagesView.xaml
    /// </summary>
    public partial class DisplayImagesView : AdaptivePageView
    {
        private const double CardRegWidth = 170;
        private const double DriverWidth = 180;

        public DisplayImagesView(DisplayImagesViewModel viewModel) : base(viewModel, "displayimages")
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wide shows both columns at 170 and 180, Medium shows only the driver column at 0 and
        /// 180, and Narrow hides both at 0 and 0. Each call stores new GridLength values in this
        /// view's resources under the two keys.
        /// </summary>
        protected override void OnLayoutBreakpointChanged(LayoutBreakpoint breakpoint)
        {
            Resources["UploadsColCardRegWidth"] = new GridLength(ShowCardRegColumn(breakpoint) ? CardRegWidth : 0);
            Resources["UploadsColDriverWidth"] = new GridLength(ShowDriverColumn(breakpoint) ? DriverWidth : 0);
        }

        internal static bool ShowCardRegColumn(LayoutBreakpoint breakpoint) =>
            breakpoint == LayoutBreakpoint.Wide;

        internal static bool ShowDriverColumn(LayoutBreakpoint breakpoint) =>
            breakpoint != LayoutBreakpoint.Narrow;
    }
}
