/*
 * Session identity: company code, user name, member code and an optional site number.
 */
namespace TMClientWPF.Models
{
    public class SessionInfo
    {
        public string? CompCode { get; set; }

        public string? UserName { get; set; }

        public int MemCode { get; set; }

        public int? SiteNo { get; set; }
    }
}
