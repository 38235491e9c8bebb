using System;
using System.Collections.Generic;
using System.Linq;
using TMClientWPF.Helpers.Wtd;
using TMClientWPF.Models;
using TMClientWPF.Models.Wtd;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels;

/// <summary>Composes the unified infringement list for one categorizer ruleset.</summary>
public static class RulesetInfringements
{
    public const string WorkingTimeNotAvailable = "Working time check not available for this card.";

    /// <summary>
    /// The merged, newest-first list for the ruleset. Driver's Hours infringements are included
    /// only when the ruleset includes them and they exist; Working Time infringements are included
    /// when the ruleset includes them and a check result exists.
    /// </summary>
    public static List<InfringementViewModel> Compose(
        RulesetView view,
        IEnumerable<InfringementViewModel>? driversHours,
        WorkingTimeCheckResult? workingTime,
        IDisplayTimeService displayTime)
    {
        // Only these two are required; either input list may be null and is then skipped.
        ArgumentNullException.ThrowIfNull(view);
        ArgumentNullException.ThrowIfNull(displayTime);

        List<InfringementViewModel> combined = [];

        // A non-null DriversHours on the view is what marks that the ruleset includes them.
        if (view.DriversHours != null && driversHours != null)
            combined.AddRange(driversHours);

        if (view.IncludesWorkingTime && workingTime != null)
            combined.AddRange(workingTime.Infringements.Select(i => ToViewModel(i, displayTime)));

        // The sort is newest first by SortTime. Equal times are ordered by Source, and the stable
        // sort keeps input order within a source. The result is empty when nothing is included.
        return combined.OrderByDescending(r => r.SortTime).ThenBy(r => r.Source).ToList();
    }

    /// <summary>
    /// A notice shown when the ruleset includes the Working Time check but it is not available
    /// for this card. Null when no notice is needed.
    /// </summary>
    public static string? NoticeFor(RulesetView view, WorkingTimeCheckResult? workingTime)
    {
        // A ruleset without Working Time never gets a notice. A missing result and an unavailable
        // one both produce it.
        if (!view.IncludesWorkingTime || workingTime?.Available == true)
            return null;

        return WorkingTimeNotAvailable;
    }

    private static InfringementViewModel ToViewModel(WorkingTimeInfringement infringement, IDisplayTimeService displayTime)
    {
        // OrderTime keeps the raw UTC instant; only TimeOfInfringement is converted for display.
        return new InfringementViewModel
        {
            Source = InfringementSource.WorkingTime,
            Name = infringement.Title,
            Description = infringement.Detail(displayTime),
            TimeOfInfringement = displayTime.FromUtc(infringement.OccurredAtUtc),
            OrderTime = infringement.OccurredAtUtc
        };
    }
}
