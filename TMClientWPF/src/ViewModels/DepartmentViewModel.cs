/*
 * Holds a department's name and optional number. The parameterless subclass passes null for both,
 * which gives an instance with no name or number.
 */
namespace TMClientWPF.ViewModels
{
    public class DepartmentViewModel
    {
        /// <summary>
        /// This department name
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Department number
        /// </summary>
        public int? Id { get; set; }

        public DepartmentViewModel(string name, int? departmentNo) 
         {
            Description = name;
            Id = departmentNo;
        }

    }

    class DepartmentViewModelDT: DepartmentViewModel
    {
        /// <summary>
        /// Leaves Description and Id null, for places that need a constructor without arguments.
        /// </summary>
        public DepartmentViewModelDT() : base(null, null)
        {
        }
    }
}
