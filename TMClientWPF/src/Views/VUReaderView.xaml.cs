/*
 * Shows the VU reader page and handles file drag-and-drop on its drop panel. The view model's
 * drag-over flag follows the drag, and any dropped file paths are handed to the view model to
 * read.
 */
using System.Windows;
using System.Windows.Controls;
using TMClientWPF.ViewModels;

namespace TMClientWPF.Views
{
    /// <summary>
    /// Interaction logic for VUReaderView.xaml
    /// </summary>
    public partial class VUReaderView : AdaptivePageView
    {
        private readonly VUReaderViewModel _viewModel;

        public VUReaderView(VUReaderViewModel viewModel) : base(viewModel, "vureader")
        {
            _viewModel = viewModel;
            InitializeComponent();
        }

        private void DropPanel_DragEnter(object sender, DragEventArgs e)
        {
            // A drag without file paths gets the None effect and clears the drag-over flag, so
            // only file drops are highlighted.
            var hasFile = e.Data.GetDataPresent(DataFormats.FileDrop);
            e.Effects = hasFile ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = true;
            _viewModel.IsDragOver = hasFile;
        }

        private void DropPanel_DragLeave(object sender, DragEventArgs e)
        {
            _viewModel.IsDragOver = false;
            e.Handled = true;
        }

        private void DropPanel_Drop(object sender, DragEventArgs e)
        {
            // The flag is cleared first so the highlight ends even when the drop holds no files.
            _viewModel.IsDragOver = false;
            e.Handled = true;

            // GetData returns the dropped paths as a string array. Any other payload ends the
            // handler without reading anything.
            if (e.Data.GetData(DataFormats.FileDrop) is not string[] files)
                return;

            _viewModel.ReadDroppedFiles(files);
        }
    }
}
