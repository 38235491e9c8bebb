/*
 * Adds an RSOut extension that wraps an RkMetricItemProfile's Points and Illegal flag in a
 * RiskScore.
 */
using VelvoVex.Core.DAO.BI.Objects;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.Objects
{
    public static class RkMetricItemProfile_Extensions
    {
        public static RiskScore RSOut(this RkMetricItemProfile item) => new RiskScore(item.Points, item.Illegal, true);
    }
}
