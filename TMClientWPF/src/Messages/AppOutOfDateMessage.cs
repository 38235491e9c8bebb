using System;

namespace TMClientWPF.Messages
{
    internal class AppOutOfDateMessage
    {
        /// <summary>
        /// The latest release is more than 90 days deprecated — TL won't accept
        /// submissions from us anymore. Surfaces the breaking-change banner.
        /// </summary>
        public bool IsBreaking { get; }

        /// <summary>
        /// GitHub release page URL for the latest version, used by the
        /// "View full release notes" hyperlink on the upgrade banner.
        /// </summary>
        public string DownloadUrl { get; }

        /// <summary>
        /// When false, the message is purely informational (e.g. the
        /// "you are X days from breaking" notice surfaced in the credentials
        /// dialog) and the main window's upgrade banner must not render. Defaults
        /// to true so existing publishers (launch-time version check) keep their
        /// previous behaviour.
        /// </summary>
        public bool ShowUpgradePrompt { get; }

        /// <summary>
        /// Latest release version as reported by the central API. Carried on the
        /// message so subscribers (the styled MainWindow banner) can show the
        /// actual GitHub tag — e.g. "4.0.19.1014" — instead of falling back to
        /// TM's web-services-version header, which still reports the legacy
        /// 5.5.1.9 and isn't operator-readable.
        /// </summary>
        public Version? LatestVersion { get; }

        /// <summary>
        /// showUpgradePrompt defaults to true and latestVersion to null, so a two-argument call
        /// shows the banner with no version. Subscribers must handle a null LatestVersion, and
        /// downloadUrl is not checked.
        /// </summary>
        public AppOutOfDateMessage(bool isBreaking, string downloadUrl, bool showUpgradePrompt = true, Version latestVersion = null)
        {
            IsBreaking = isBreaking;
            DownloadUrl = downloadUrl;
            ShowUpgradePrompt = showUpgradePrompt;
            LatestVersion = latestVersion;
        }
    }
}
