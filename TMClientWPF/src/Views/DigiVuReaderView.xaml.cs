/*
 * Hosts the DigiVu reader page and opens an overflow button's context menu on an ordinary click.
 */
using TMClientWPF.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace TMClientWPF.Views
{
    /// <summary>
    /// Interaction logic for DigiVuReaderView.xaml
    /// </summary>
    public partial class DigiVuReaderView : AdaptivePageView
    {
        public DigiVuReaderView(DigiVuReaderViewModel viewModel) : base(viewModel, "digivureader")
        {
            InitializeComponent();
        }

        private void OverflowButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is not Button button || button.ContextMenu is null) return;
            // Anchoring the menu to the sending button places it just below that button. A sender
            // that is not a Button, or has no menu, is ignored.
            button.ContextMenu.PlacementTarget = button;
            button.ContextMenu.Placement = PlacementMode.Bottom;
            button.ContextMenu.IsOpen = true;
        }
    }
}
