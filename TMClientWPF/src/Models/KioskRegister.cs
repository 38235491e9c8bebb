using System;
using System.Collections.Immutable;

namespace TMClientWPF.Models
{
    /// <summary>
    /// One row of the Self Service Register list — a card-holder "Currently Signed In" or a
    /// visitor "Visitors On-Site" entry — already joined with its presence label.
    /// <see cref="MemCode"/> is null for a visitor row.
    /// </summary>
    public sealed record KioskRegisterRow(
        string DisplayName,
        string StatusText,
        DateTime? SinceUtc,
        RegisterRowPresence Presence,
        int? MemCode = null)
    {
        /// <summary>
        /// Empty rather than null until a caller sets it, so bindings always get a string.
        /// </summary>
        public string SinceText { get; init; } = string.Empty;

        public bool IsVisitor => !MemCode.HasValue;
    }

    /// <summary>
    /// The register cache table: the most recent register response for a scope (all sites or
    /// one site), keyed by <see cref="Key"/>.
    /// </summary>
    public class KioskRegisterSnapshot
    {
        /// <summary>
        /// Cache key for the all-sites scope. Per-site keys come from SiteKey, e.g. site 12 gives
        /// "site:12", so the two forms never collide.
        /// </summary>
        public const string AllKey = "all";

        /// <summary>The cache key of a per-site scope snapshot.</summary>
        public static string SiteKey(int siteNo) => $"site:{siteNo}";

        [SQLite.PrimaryKey]
        public string Key { get; set; } = null!;

        public string CompCode { get; set; } = null!;
        public string SiteName { get; set; } = null!;

        /// <summary>The full register response body, stored as JSON.</summary>
        public string Json { get; set; } = null!;

        public long RequestStartedAtUtcMs { get; set; }
    }
}
