/*
 * Subclasses DriverDetailsViewModel without adding anything, so all four properties start unset.
 */
namespace TMClientWPF.ViewModels
{
    internal class DriverDetailsViewModelDT : DriverDetailsViewModel
    {
        public DriverDetailsViewModelDT()
        { }
    }
}
