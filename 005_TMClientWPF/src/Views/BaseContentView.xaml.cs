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
            // Looks the template up in this page's own resources; a missing key or a non-template
            // entry sets Template to null.
            Template = Resources["BaseViewWrapper"] as ControlTemplate;
        }
    }
}
