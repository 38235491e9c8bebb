/*
 * Maps the control's width to a breakpoint and, when a page key is given, reports page arrival and
 * departure to the view model. Each width change runs ActualWidth through AdaptiveLayout and
 * stores the result in a dependency property. The subclass hook is called only when that value
 * actually changes.
 */
using System.Windows;
using System.Windows.Controls;
using TMClientWPF.ViewModels;
using TMClientWPF.Resources.Behaviours;
using ViewModelResources = TMClientWPF.ViewModels.ViewModelResources;

namespace TMClientWPF.Views
{
    /// <summary>
    /// Base class for page views that adapt to 3 breakpoints (Narrow/Medium/Wide)
    /// based on the content region width. Subclasses override
    /// <see cref="OnLayoutBreakpointChanged"/> to apply per-page layout changes, and may bind to
    /// <see cref="LayoutBreakpoint"/> in XAML to drive visual state.
    /// </summary>
    public class AdaptivePageView : UserControl
    {
        /// <summary>
        /// The value starts at Wide, so a page whose first measured width is already Wide gets no
        /// OnLayoutBreakpointChanged call until its width leaves Wide.
        /// </summary>
        public static readonly DependencyProperty LayoutBreakpointProperty =
            DependencyProperty.Register(
                nameof(LayoutBreakpoint),
                typeof(ViewModelResources.LayoutBreakpoint),
                typeof(AdaptivePageView),
                new PropertyMetadata(ViewModelResources.LayoutBreakpoint.Wide));

        public ViewModelResources.LayoutBreakpoint LayoutBreakpoint
        {
            get => (ViewModelResources.LayoutBreakpoint)GetValue(LayoutBreakpointProperty);
            private set => SetValue(LayoutBreakpointProperty, value);
        }

        /// <summary>
        /// This constructor attaches no Loaded or Unloaded handlers, so a view built with it makes
        /// no navigation calls to its view model.
        /// </summary>
        protected AdaptivePageView(BaseViewModel viewModel)
        {
            ArgumentNullException.ThrowIfNull(viewModel);
            DataContext = viewModel;
            SizeChanged += OnSizeChanged;
        }

        protected AdaptivePageView(BaseViewModel viewModel, string pageKey) : this(viewModel)
        {
            _viewModel = viewModel;
            _pageKey = pageKey;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        readonly BaseViewModel? _viewModel;
        readonly string? _pageKey;

        /// <summary>
        /// The null-forgiving operators hold because only the keyed constructor attaches these
        /// handlers, and it sets both fields.
        /// </summary>
        void OnLoaded(object sender, RoutedEventArgs e) => _viewModel!.OnNavigatedTo(_pageKey!);
        void OnUnloaded(object sender, RoutedEventArgs e) => _viewModel!.OnDisappearing(_pageKey!);

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A change in height alone cannot change the breakpoint, so it returns early.
            if (!e.WidthChanged) return;

            var newBreakpoint = AdaptiveLayout.BreakpointForContentWidth(ActualWidth);
            if (LayoutBreakpoint == newBreakpoint) return;

            LayoutBreakpoint = newBreakpoint;
            OnLayoutBreakpointChanged(newBreakpoint);
        }

        protected virtual void OnLayoutBreakpointChanged(ViewModelResources.LayoutBreakpoint breakpoint) { }
    }
}
