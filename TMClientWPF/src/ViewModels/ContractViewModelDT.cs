using TMClientWPF.ViewModels;

namespace TMClientWPF.ViewModels
{
    // Design time view models for use in WPF
    internal class ContractViewModelDT : ContractViewModel
    {
        /// <summary>
        /// Both the description and the id are null, for the XAML previewer only.
        /// </summary>
        public ContractViewModelDT() : base(null!, null) { }
    }
}
