using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels
{
    /// <summary>
    /// A top-level navigation destination shown in the navigation rail.
    /// Owns the rail button's active (highlighted) and badge state.
    /// </summary>
    public partial class NavRailItem : ObservableObject
    {
        [ObservableProperty]
        private bool _isActive;

        /// <summary>
        /// Raising the HasBadge notification here keeps the badge binding in step with every change
        /// to the count.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(HasBadge))]
        private int _badgeCount;

        public string Label { get; }

        public NavigationPage Target { get; }

        /// <summary>
        /// A count of zero or below hides the badge.
        /// </summary>
        public bool HasBadge => BadgeCount > 0;

        public NavRailItem(string label, NavigationPage target)
        {
            Label = label;
            Target = target;
        }
    }
}
