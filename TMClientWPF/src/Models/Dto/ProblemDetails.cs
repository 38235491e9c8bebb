/*
 * Reads an RFC 7807 problem body; each property is bound to its lowercase JSON name, and every one
 * is nullable so missing members stay null.
 */
using System.Text.Json.Serialization;

namespace TMClientWPF.Models.Dto;

/// <summary>An RFC 7807 problem document, with the back-office's code, reason and upstream extensions.</summary>
public class ProblemDetails
{
    [JsonPropertyName("type")] public string? Type { get; set; }
    [JsonPropertyName("title")] public string? Title { get; set; }
    /// <summary>
    /// Status is nullable, so a body without it gives null rather than 0.
    /// </summary>
    [JsonPropertyName("status")] public int? Status { get; set; }
    [JsonPropertyName("detail")] public string? Detail { get; set; }
    [JsonPropertyName("code")] public string? Code { get; set; }
    [JsonPropertyName("reason")] public string? Reason { get; set; }
    [JsonPropertyName("upstream")] public string? Upstream { get; set; }
}
