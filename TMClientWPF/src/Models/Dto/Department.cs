/*
 * A data-transfer record pairing a DepartmentNo with a name that defaults to empty.
 */
namespace TMClientWPF.Models.Dto;

public class Department
{
    public int DepartmentNo { get; set; }
    public string Name { get; set; } = string.Empty;
}
