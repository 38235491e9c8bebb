using System.Net.Http;
using System.Text.Json;
using TMClientWPF.Models.Dto;

namespace TMClientWPF.Helpers;

/// <summary>Reads the back-office's RFC 7807 body off a failed response. Null when the
/// body is absent or isn't a problem document - callers then fall back to the HTTP status alone.</summary>
public static class ProblemDetailsReader
{
    public static async Task<ProblemDetails?> TryReadAsync(HttpResponseMessage response)
    {
        // A null response or absent content yields null rather than throwing.
        if (response?.Content is null)
        {
            return null;
        }

        string body;
        try { body = await response.Content.ReadAsStringAsync().ConfigureAwait(false); }
        catch { return null; }

        if (string.IsNullOrWhiteSpace(body))
        {
            return null;
        }

        try
        {
            using var doc = JsonDocument.Parse(body);
            // Arrays and scalars are valid JSON but not problem documents.
            if (doc.RootElement.ValueKind != JsonValueKind.Object)
            {
                return null;
            }

            return JsonSerializer.Deserialize<ProblemDetails>(body);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>One-line operator message: the HTTP status, plus the problem title/detail and its
    /// code, reason and upstream when the response carried them.</summary>
    public static async Task<string> DescribeFailureAsync(HttpResponseMessage response, string context)
    {
        // A null response is reported as HTTP 0.
        var status = response is null ? 0 : (int)response.StatusCode;
        var problem = await TryReadAsync(response).ConfigureAwait(false);
        var sb = new System.Text.StringBuilder();
        sb.Append(context).Append(" failed: HTTP ").Append(status);
        if (problem is null)
        {
            return sb.ToString();
        }

        if (!string.IsNullOrWhiteSpace(problem.Title))
        {
            sb.Append(' ').Append(problem.Title);
        }

        if (!string.IsNullOrWhiteSpace(problem.Detail))
        {
            sb.Append(": ").Append(problem.Detail);
        }

        AppendPart(sb, "code", problem.Code);
        AppendPart(sb, "reason", problem.Reason);
        AppendPart(sb, "upstream", problem.Upstream);
        return sb.ToString();
    }

    private static void AppendPart(System.Text.StringBuilder sb, string label, string? value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return;
        }

        // A trailing ')' means a labelled group is already open. It is reopened so that all parts
        // share one pair of brackets, e.g. "Upload failed: HTTP 409 Conflict (code=a, reason=b)".
        if (sb[sb.Length - 1] == ')')
        {
            sb.Remove(sb.Length - 1, 1).Append(", ");
        }
        else
        {
            sb.Append(" (");
        }

        sb.Append(label).Append('=').Append(value).Append(')');
    }
}
