/*
 * Parameterless subclass of AgencyViewModel that passes null for both base constructor arguments.
 */
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels
{

    class AgencyViewModelDT : AgencyViewModel
    {

        public AgencyViewModelDT() : base( null, null )
        {
        }

    }

}
