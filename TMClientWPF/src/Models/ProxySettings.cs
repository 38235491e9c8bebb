/*
 * Proxy address, port, user name and password as settable properties; the strings are null until
 * assigned.
 */
using System.Xml.Serialization;

namespace TMClientWPF.Models
{
    public class ProxySettings
    {
        public string ProxyAddress { get; set; } = null!;

        public string ProxyUserName { get; set; } = null!;

        public string ProxyPassword { get; set; } = null!;

        public int ProxyPort { get; set; }
    }
}
