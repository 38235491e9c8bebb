using System.Windows.Controls;
using TMClientWPF.ViewModels;

namespace TMClientWPF.Views
{
    /// <summary>
    /// Base view wrapper for content.
    /// </summary>
    class BaseContentView : Page
    {
        public BaseContentView(BaseViewModel viewModel)
        {
            DataContext = viewModel;
            // Looks the template up through the resource tree and application resources; a missing key or a non-template
            // entry sets Template to null.
            Template = TryFindResource("BaseViewWrapper") as ControlTemplate;
        }
    }
}
