/*
 * Subclass whose parameterless constructor passes null for every base dependency.
 */
namespace TMClientWPF.ViewModels
{
    internal class EmploymentMapViewModelDT : EmploymentMapViewModel
    {
        public EmploymentMapViewModelDT() : base(null, null, null, null, null)
        {
        }
    }
}
