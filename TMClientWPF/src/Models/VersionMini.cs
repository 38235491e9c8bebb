/*
 * Four version numbers whose JSON form is handled by VersionMiniJsonConverter rather than by
 * default property mapping.
 */
using System.Text.Json.Serialization;

namespace TMClientWPF.Models;

[JsonConverter(typeof(VersionMiniJsonConverter))]
public class VersionMini
{
    public int _Major { get; set; }
    public int _Minor { get; set; }
    public int _Build { get; set; }
    public int _Revision { get; set; }
}
