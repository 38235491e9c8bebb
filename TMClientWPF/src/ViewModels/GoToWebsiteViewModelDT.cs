/*
 * Subclass whose parameterless constructor passes null for all four base services.
 */
namespace TMClientWPF.ViewModels
{
    internal class GoToWebsiteViewModelDT : GoToWebsiteViewModel
    {
        public GoToWebsiteViewModelDT() : base(null, null, null, null)
        {
        }
    }
}
