using CommunityToolkit.Mvvm.ComponentModel;

namespace TMClientWPF.ViewModels
{
    // Combobox view model for use in Card Details view
    public class ContractViewModel
    {
        public ContractViewModel(string name, int? recId)
        {
            Description = name;    // Contract name
            Id = recId;             // Contract record Id in DB
        }

        // Properties
        public string Description { get; set; }
        /// <summary>
        /// Null is allowed and stored as given; the design-time subclass passes it.
        /// </summary>
        public int? Id { get; set; }
    }
}
