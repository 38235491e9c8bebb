/*
 * Settable record linking a MemCode to its employment type, with optional contract, agency default
 * and site.
 */
namespace TMClientWPF.Models
{
    public class MemberEmploymentType
    {
        public int MemCode { get; set; }
        public string? EmploymentType { get; set; }
        public int? CustomerContract { get; set; }
        public int? AgencyDefault { get; set; }
        public uint? Site { get; set; }
    }
}
