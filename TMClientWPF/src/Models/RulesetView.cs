using System.Collections.Generic;

namespace TMClientWPF.Models
{
    /// <summary>
    /// One selectable ruleset for a driver card/VU analysis, as offered in the ruleset
    /// button group.
    /// </summary>
    public sealed record RulesetView(
        string Label,                     // button caption
        DriversHoursRuleSet? DriversHours, // scopes the rows to this ruleset; null = no filter
        bool IncludesWorkingTime,         // includes the working time view
        DriversHoursRuleSet AnalysisRuleSet // ruleset used by the analysis
        )
    {
        public const string WorkingTimeLabel = "WTD";

        /// <summary>The views for a company whose default ruleset is
        /// <paramref name="companyDefault"/> (EC when none): the default ruleset with working
        /// time, EC alone, working time alone, then AETR, UK Domestic and UK Domestic PSV.</summary>
        public static IReadOnlyList<RulesetView> For(DriversHoursRuleSet? companyDefault)
        {
            // With no company default, EC is used, so the first view becomes "EC + WTD" and EC
            // also appears alone.
            var ruleSet = companyDefault ?? DriversHoursRuleSet.EC;
            // This order is the button order. The working-time-only view has no DriversHours
            // filter but still analyses with the company ruleset.
            return
            [
                new(LabelOf(ruleSet) + " + " + WorkingTimeLabel, ruleSet, IncludesWorkingTime: true, ruleSet),
                Alone(DriversHoursRuleSet.EC),
                new RulesetView(WorkingTimeLabel, DriversHours: null, IncludesWorkingTime: true, ruleSet),
                Alone(DriversHoursRuleSet.AETR),
                Alone(DriversHoursRuleSet.UK_Domestic),
                Alone(DriversHoursRuleSet.UK_Domestic_PSV),
            ];
        }

        /// <summary>
        /// Rulesets not listed fall back to their enum name with underscores as spaces, e.g. A_B
        /// becomes "A B".
        /// </summary>
        public static string LabelOf(DriversHoursRuleSet ruleSet) => ruleSet switch
        {
            DriversHoursRuleSet.EC => "EC",
            DriversHoursRuleSet.AETR => "AETR",
            DriversHoursRuleSet.UK_Domestic => "UK Domestic",
            DriversHoursRuleSet.UK_Domestic_PSV => "UK Domestic PSV",
            _ => ruleSet.ToString().Replace('_', ' '),
        };

        private static RulesetView Alone(DriversHoursRuleSet ruleSet)
            => new(LabelOf(ruleSet), ruleSet, IncludesWorkingTime: false, ruleSet);
    }
}
