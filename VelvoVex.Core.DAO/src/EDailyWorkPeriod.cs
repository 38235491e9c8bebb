/*
 * Begin/End markers for a daily work period, numbered implicitly so each Begin member is even and
 * its End partner the next odd value, for example BeginChart 6 and EndChart 7.
 */
using System.ComponentModel;

namespace VelvoVex.Core.DAO
{
    public enum EDailyWorkPeriod
    {
        [Description("BeginCardInsertion")]
        BeginCardInsertion,
        [Description("EndCardWithdrawal")]
		EndCardWithdrawal,
        [Description("BeginManuallyEntered")]
		BeginManuallyEntered,
        [Description("EndManuallyEntered")]
		EndManuallyEntered,
        [Description("BeginAssumedByVU")]
		BeginAssumedByVU,
        [Description("EndAssumedByVU")]
		EndAssumedByVU,
        [Description("BeginChart")]
		BeginChart,
        [Description("EndChart")]
		EndChart,
        [Description("BeginTM")]
		BeginTM,
        [Description("EndTM")]
		EndTM,
        [Description("BeginVehChange")]
		BeginVehChange,
        [Description("EndVehChange")]
        EndVehChange,
        [Description("BeginByWTD")]
		BeginByWTD,
        [Description("EndByWTD")]
		EndByWTD,
        [Description("BeginVT")]
		BeginVT,
        [Description("EndVT")]
		EndVT,
        /// <summary>
        /// The last pair is 16 and 17; each Description repeats its member name exactly, so the
        /// text and the name match for every member.
        /// </summary>
        [Description("BeginGnssData")]
		BeginGnssData,
        [Description("EndGnssData")]
		EndGnssData,
    }
}
