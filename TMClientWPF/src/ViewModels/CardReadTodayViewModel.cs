using CommunityToolkit.Mvvm.ComponentModel;
using TMClientWPF.Models;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels
{
    /// <summary>
    /// One driver-card read in the Card Read Today window. Its raw title
    /// carries the shared card-read prefix, which <see cref="Name"/> removes;
    /// any other prefix falls through verbatim.
    /// </summary>
    public class CardReadTodayViewModel : ActivityRowViewModel
    {
        /// <summary>
        /// The separator is an em dash. A title written with a hyphen or other spacing keeps its
        /// prefix.
        /// </summary>
        private const string TitlePrefix = "Read card — ";

        public CardReadTodayViewModel(ActivityEntry entry, IDisplayTimeService displayTime)
            : base(entry, displayTime)
        {
        }

        /// <summary>The read's name — the shared card-read title with its "Read card — " prefix removed.</summary>
        public string Name => StripPrefix(Title);

        /// <summary>
        /// Removes the leading "Read card — " from <paramref name="title"/>, leaving
        /// any other prefix intact; null, empty, or whitespace → <see cref="string.Empty"/>.
        /// </summary>
        internal static string StripPrefix(string title)
        {
            // A blank title renders as a blank name.
            if (string.IsNullOrWhiteSpace(title)) return string.Empty;
            // Ordinal, case-sensitive match. Example: "Read card — X" gives "X", while "read card
            // — X" comes back unchanged.
            return title.StartsWith(TitlePrefix, StringComparison.Ordinal)
                ? title[TitlePrefix.Length..]
                : title;
        }
    }
}
