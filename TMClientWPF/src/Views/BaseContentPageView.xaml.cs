using System.Windows.Controls;
using TMClientWPF.ViewModels;

namespace TMClientWPF.Views
{
    /// <summary>
    /// Base page wrapper for content.
    /// </summary>
    public class BaseContentPageView : Page
    {
        public BaseContentPageView(BaseViewModel viewModel)
        {
            // Looks the template up through the resource lookup chain, application resources included;
            // a missing key or a non-template entry sets Template to null.
            Template = TryFindResource("BaseViewWrapper") as ControlTemplate;
            DataContext = viewModel;
        }
    }
}
