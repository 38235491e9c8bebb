using System.Collections.Generic;
using TMClientWPF.Models.Dto;
using TMClientWPF.Models.Wtd;

namespace TMClientWPF.Models.DipTest
{
    /// <summary>Everything needed to render the Dip Test report.</summary>
    public class DipTestResult
    {
        /// <summary>
        /// The lists and dictionaries are kept by reference, so later changes made by the caller
        /// show through in the report. The infringement and analysis dictionaries are separate, so
        /// a ruleset may appear in one and not the other.
        /// </summary>
        public DipTestResult(List<DriverCardActivityDay> days, Dictionary<DriversHoursRuleSet,
                                List<DipTestInfringement>> infringements,
                                Dictionary<DriversHoursRuleSet, QuickAnalysis> analysis,
                                DriverAssessment assessment, DriverDetails driverDetails,
                                DriversHoursRuleSet? defaultRuleSet,
                                WorkingTimeCheckResult? workingTime = null)
        {
            Days               = days;
            Infringements      = infringements;
            Analysis           = analysis;
            DriverDetails      = driverDetails;
            Assessment         = assessment;
            DefaultRuleSet     = defaultRuleSet;
            // A null working-time result is replaced here, so consumers never see null in
            // WorkingTime.
            WorkingTime        = workingTime ?? WorkingTimeCheckResult.NotAvailable;
        }

        /// <summary>The driver's working-time check. Optional; defaults to
        /// <see cref="WorkingTimeCheckResult.NotAvailable"/>.</summary>
        public WorkingTimeCheckResult WorkingTime { get; }

        /// <summary>The activity days examined.</summary>
        public List<DriverCardActivityDay> Days { get; }

        /// <summary>Regulation infringements, keyed by ruleset.</summary>
        public Dictionary<DriversHoursRuleSet, List<DipTestInfringement>> Infringements { get; }

        /// <summary>Headline figures, keyed by ruleset.</summary>
        public Dictionary<DriversHoursRuleSet, QuickAnalysis> Analysis { get; }

        /// <summary>
        /// The card holder's identity for the report header, stored as passed.
        /// </summary>
        public DriverDetails DriverDetails { get; }

        /// <summary>The driver assessment.</summary>
        public DriverAssessment Assessment { get; }

        /// <summary>The ruleset to show first.</summary>
        public DriversHoursRuleSet? DefaultRuleSet { get; }
    }
}
