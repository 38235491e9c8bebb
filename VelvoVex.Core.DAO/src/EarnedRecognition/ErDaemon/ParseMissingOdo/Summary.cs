/*
 * Builds the missing-odometer summary tables at three levels from keys collected during a run.
 * Callers pass AddKey each company, site and operator seen for a period start, with duplicates
 * dropped by string key, and then call BuildSummary once with sqlMain and sqlPar. BuildSummary
 * writes site rows from er_i_tg_missing_odo, then operator rows by summing the site rows of the
 * operator's sites, then company rows by summing operator rows, so each level reads the one
 * written before it. Every row is replaced by a delete followed by an insert. Any exception is
 * logged and handed to RTException rather than thrown.
 */
namespace VelvoVex.Core.DAO.EarnedRecognition.ErDaemon.ParseMissingOdo
{
    using VelvoVex.Core.DAO.Cache;
    using VelvoVex.Data.DataClients.Interface;
    using VelvoVex.Data.DataClients.Lib;
    using VelvoVex.Data.DataClients.MySqlConnector;
    using VelvoVex.Foundation.BaseException;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    using Objects = VelvoVex.Core.DAO.Objects;
    using BiObjects = VelvoVex.Core.DAO.BI.Objects;

    public class Summary
    {
        #region Class Variables .........................................

        /// <summary>
        /// Static, so one switch picks verbose or one-line logging for every Summary instance in
        /// the process.
        /// </summary>
        public static bool BigLog;

        /// <summary>
        /// May be null; logging then does nothing.
        /// </summary>
        private Log.LogDelegate _logDelegate;

        /// <summary>
        /// Each of the three key maps is keyed by the string from its key class's static Key
        /// method; the first object added for a key is the one kept.
        /// </summary>
        private readonly Dictionary<string, CompKey> _htCompKey = new Dictionary<string, CompKey>();
        private readonly Dictionary<string, OperatorKey> _htOperatorKey = new Dictionary<string, OperatorKey>();
        private readonly Dictionary<string, SiteKey> _htSiteKey = new Dictionary<string, SiteKey>();

        #endregion Class Variables ......................................

        #region Constructors ............................................

        public Summary(Log.LogDelegate logDelegate = null)
        {
            _logDelegate = logDelegate;
        }

        #endregion Constructors .........................................

        #region Class Methods ...........................................

        public override string ToString()
        {
            return string.Format("[Summary compKeys='{0}' opKeys='{1}' siteKeys='{2}']", _htCompKey.Count, _htOperatorKey.Count, _htSiteKey.Count);
        }

        //...AddKey ........................................................
        public void AddKey(string compCodeSite, int? siteNo, string compCodeOpId, int opId, DateTime pStart)
        {
            // A company key is always recorded, and it uses the site's company code, not
            // compCodeOpId.
            string key = CompKey.Key(compCodeSite, pStart);
            if (!_htCompKey.ContainsKey(key))
            {
                _htCompKey.Add(key, new CompKey(compCodeSite, pStart));
            }

            // Without a site number no site key is added, so this call causes no site row to be
            // rebuilt.
            if (siteNo.HasValue)
            {
                key = SiteKey.Key(compCodeSite, siteNo.Value, pStart);
                if (!_htSiteKey.ContainsKey(key))
                {
                    _htSiteKey.Add(key, new SiteKey(compCodeSite, siteNo.Value, pStart));
                }
            }

            // The operator key leaves out the company code, so a later call with the same opId and
            // period but a different compCodeOpId adds nothing, and the first company code stays
            // with the key.
            key = OperatorKey.Key(opId, pStart);
            if (!_htOperatorKey.ContainsKey(key))
            {
                _htOperatorKey.Add(key, new OperatorKey(compCodeOpId, opId, pStart));
            }
        }

        //...BuildSummary ..................................................
        public void BuildSummary(ISql sqlMain, ISql sqlPar)
        {
            try
            {
                // With nothing collected, returns without logging or touching the database.
                if (_htCompKey.Count == 0 && _htSiteKey.Count == 0 && _htOperatorKey.Count == 0)
                {
                    return;
                }

                if (BigLog)
                {
                    log("");
                    log("Missing Odo ER Summary");
                    log("");
                    log("Site Keys:      '{0}'", _htSiteKey.Count);
                    log("Operator Keys:  '{0}'", _htOperatorKey.Count);
                    log("Comp Code:      '{0}'", _htCompKey.Count);
                }
                else
                {
                    // Without BigLog, one line lists only the company keys.
                    log("Missing Odo ER Summary.  Keys=[{0}]", string.Join(", ", _htCompKey.Keys.ToArray()));
                }

                if (BigLog)
                {
                    log("");
                    log("Building Site Summary: er_i_tg_missing_odo_sum_site");
                }
                // Order matters: operator totals are read from er_i_tg_missing_odo_sum_site and
                // company totals from er_i_tg_missing_odo_sum_operator, so each table has to be
                // rebuilt before the next level reads it.
                BuildSummary_OdoSumSite(sqlPar);

                if (BigLog)
                {
                    log("");
                    log("Building Operator Summary: er_i_tg_missing_odo_sum_operator");
                }
                BuildSummary_OdoSumOperator(sqlMain, sqlPar);

                if (BigLog)
                {
                    log("");
                    log("Building Comp Summary: er_i_tg_missing_odo_sum_comp");
                }
                BuildSummary_OdoSumComp(sqlPar);

                if (BigLog)
                {
                    log("");
                    log("Summary Complete.");
                    log("");
                }
            }
            catch (Exception ex)
            {
                // Any failure stops the remaining steps, and tables already rebuilt keep their new
                // rows; the exception goes to RTException.AddException instead of to the caller.
                log("--------------------------------------------");
                log("{0}", ex);
                log("--------------------------------------------");
                RTException.AddException(ex);
            }
        }

        //...BuildSummary_OdoSumSite .......................................
        private void BuildSummary_OdoSumSite(ISql sqlPar)
        {
            foreach (SiteKey siteKey in _htSiteKey.Values)
            {
                BuildSummary_OdoSumSite(sqlPar, siteKey);
            }
        }

        /// <summary>
        /// Counts the missing-odo records for one company, site and period start, sums their
        /// odometer differences and their durations in seconds, and replaces that site's summary
        /// row.
        /// </summary>
        private void BuildSummary_OdoSumSite(ISql sqlPar, SiteKey siteKey)
        {
            void DeleteExisting()
            {
                string sqlDelete = "DELETE FROM er_i_tg_missing_odo_sum_site WHERE comp_code = " + SqlBase.esc(siteKey.CompCode) + " AND site_no = " + siteKey.SiteNo.ToString() + " AND p_start = " + SqlBase.escDate(siteKey.PStart);
                sqlPar.ExecNon(sqlDelete);
            }

            if (BigLog)
            {
                log("  Site Key:     {0}", siteKey);
            }

            string sql = "SELECT COUNT(*), SUM(diff_odo), SUM(UNIX_TIMESTAMP(end_t) - UNIX_TIMESTAMP(begin_t)) FROM er_i_tg_missing_odo WHERE comp_code = " + SqlBase.esc(siteKey.CompCode) + " AND veh_site = " + SqlBase.esc(siteKey.SiteNo) + " AND p_start = " + SqlBase.escDate(siteKey.PStart);
            Objects.ErITgMissingOdoSumSite record = null;
            using (IRtMySqlDataReader reader = sqlPar.Exec(sql))
            {
                if (!reader.Read())
                {
                    // If no row is read, nothing is deleted or inserted.
                    return;
                }

                int tally = reader.GetInt32(0);
                // With no records the SUM columns come back NULL, so zeros are used instead of
                // reading them.
                if (tally == 0)
                {
                    record = new Objects.ErITgMissingOdoSumSite(siteKey.CompCode, siteKey.SiteNo, siteKey.PStart, tally, 0, 0, false);
                }
                else
                {
                    // Seconds become whole minutes by integer division: 3599 seconds gives 59
                    // minutes, and 3600 gives 60.
                    record = new Objects.ErITgMissingOdoSumSite(siteKey.CompCode, siteKey.SiteNo, siteKey.PStart, tally, reader.GetInt32(1), reader.GetInt32(2) / 60, false);
                }
            }

            if (BigLog)
            {
                log("Record =>");
                log("  {0}", record == null ? "null" : record.ToString());
            }

            // Deleting first means that rebuilding the same key again replaces the old row instead
            // of adding a second one.
            DeleteExisting();
            record.Insert(sqlPar, SqlAtt.EInsertOption.None);
        }

        //...BuildSummary_OdoSumOperator ...................................
        private void BuildSummary_OdoSumOperator(ISql sqlMain, ISql sqlPar)
        {
            foreach (OperatorKey opKey in _htOperatorKey.Values)
            {
                BuildSummary_OdoSumOperator(sqlMain, sqlPar, opKey);
            }
        }

        /// <summary>
        /// Sums the site summary rows of every site that ErSettingsCache links to this operator,
        /// for the same period start, into one operator row.
        /// </summary>
        private void BuildSummary_OdoSumOperator(ISql sqlMain, ISql sqlPar, OperatorKey opKey)
        {
            void DeleteExisting()
            {
                string sqlDelete = "DELETE FROM er_i_tg_missing_odo_sum_operator WHERE op_id = " + opKey.OpId.ToString() + " AND p_start = " + SqlBase.escDate(opKey.PStart);
                sqlPar.ExecNon(sqlDelete);
            }

            if (BigLog)
            {
                log("  Operator Key: {0}", opKey);
            }

            // Sites come from the operator's company settings, not from the collected site keys,
            // so a site whose row was not rebuilt in this run adds whatever row
            // er_i_tg_missing_odo_sum_site already holds.
            List<BiObjects.SiteOpId> sites = ErSettingsCache.Get(sqlMain, opKey.CompCodeOpId).GetSites(opKey.OpId);
            // Totals start at zero, so an operator with no sites or no matching rows still gets a
            // row of zeros.
            Objects.ErITgMissingOdoSumOperator record = new Objects.ErITgMissingOdoSumOperator(opKey.OpId, opKey.PStart, opKey.CompCodeOpId, 0, 0, 0);

            foreach (BiObjects.SiteOpId site in sites)
            {
                string sql = "SELECT SUM(tally), SUM(sum_odo), SUM(sum_minutes) FROM er_i_tg_missing_odo_sum_site WHERE comp_code = " + SqlBase.esc(site.CompCode) + " AND site_no = " + SqlBase.esc(site.SiteNo) + " AND p_start = " + SqlBase.escDate(opKey.PStart);
                using (IRtMySqlDataReader reader = sqlPar.Exec(sql))
                {
                    // A NULL first column means no site rows matched, so that site adds nothing.
                    // For example, three sites with tallies 2, 5 and no rows give a tally of 7.
                    if (reader.Read() && !reader.IsDBNull(0))
                    {
                        record.Tally += reader.GetInt32(0);
                        record.SumOdo += reader.GetInt32(1);
                        record.SumMinutes += reader.GetInt32(2);
                    }
                }
            }

            DeleteExisting();
            record.Insert(sqlPar);
        }

        //...BuildSummary_OdoSumComp .......................................
        private void BuildSummary_OdoSumComp(ISql sqlPar)
        {
            foreach (CompKey compKey in _htCompKey.Values)
            {
                BuildSummary_OdoSumComp(sqlPar, compKey);
            }
        }

        /// <summary>
        /// Sums all operator rows for the company and period start into the company row, using
        /// zeros when there are none.
        /// </summary>
        private void BuildSummary_OdoSumComp(ISql sqlPar, CompKey compKey)
        {
            void DeleteExisting()
            {
                string sqlDelete = "DELETE FROM er_i_tg_missing_odo_sum_comp WHERE comp_code = " + SqlBase.esc(compKey.CompCode) + " AND p_start = " + SqlBase.escDate(compKey.PStart);
                sqlPar.ExecNon(sqlDelete);
            }

            if (BigLog)
            {
                log("  Comp Key:     {0}", compKey);
            }

            string sql = "SELECT SUM(tally), SUM(sum_odo), SUM(sum_minutes) FROM er_i_tg_missing_odo_sum_operator WHERE comp_code = " + SqlBase.esc(compKey.CompCode) + " AND p_start = " + SqlBase.escDate(compKey.PStart);
            Objects.ErITgMissingOdoSumComp record = null;
            using (IRtMySqlDataReader reader = sqlPar.Exec(sql))
            {
                if (!reader.Read())
                {
                    return;
                }

                // SUM over no rows still returns one row, with NULL values, so this branch is the
                // empty case.
                if (reader.IsDBNull(0))
                {
                    record = new Objects.ErITgMissingOdoSumComp(compKey.CompCode, compKey.PStart, 0, 0, 0);
                }
                else
                {
                    record = new Objects.ErITgMissingOdoSumComp(compKey.CompCode, compKey.PStart, reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2));
                }
            }

            DeleteExisting();
            record.Insert(sqlPar);
        }

        #endregion Class Methods ........................................

        #region Logging .................................................

        [DebuggerStepThrough]
        private void log()
        {
            log("");
        }

        [DebuggerStepThrough]
        private void log(string s)
        {
            // Passing s as an argument to the "{0}" format keeps braces inside s from being read
            // as format items.
            log("{0}", new object[] { s });
        }

        [DebuggerStepThrough]
        private void log(string format, params object[] args)
        {
            // With no delegate, every log call does nothing.
            _logDelegate?.Invoke(format, args);
        }

        #endregion Logging ..............................................

        #region Key Classes .............................................

        /// <summary>
        /// Each key class holds the fields needed for one summary row, together with the string
        /// used to find it in its map.
        /// </summary>
        private class CompKey
        {
            public string CompCode { get; private set; }
            public DateTime PStart { get; private set; }

            public static string Key(string compCode, DateTime pStart)
            {
                // Period starts whose MyDate text matches give the same key, so they share one
                // entry and the first PStart added is the one used.
                return compCode + "_" + pStart.MyDate();
            }

            public string Key()
            {
                return Key(CompCode, PStart);
            }

            public CompKey(string compCode, DateTime pStart)
            {
                CompCode = compCode;
                PStart = pStart;
            }

            public override string ToString()
            {
                return string.Format("[SummaryCompKey code='{0}' pStart='{1}']", CompCode, PStart.MyDate());
            }
        }

        private class SiteKey
        {
            public string CompCode { get; private set; }
            public int SiteNo { get; private set; }
            public DateTime PStart { get; private set; }

            public static string Key(string compCode, int siteNo, DateTime pStart)
            {
                return compCode + "_" + siteNo.ToString() + "_" + pStart.MyDate();
            }

            public string Key()
            {
                return Key(CompCode, SiteNo, PStart);
            }

            public SiteKey(string compCode, int siteNo, DateTime pStart)
            {
                CompCode = compCode;
                SiteNo = siteNo;
                PStart = pStart;
            }

            public override string ToString()
            {
                return string.Format("[SummaryCompKey code='{0}' site='{1}' pStart='{2}']", CompCode, SiteNo, PStart.MyDate());
            }
        }

        private class OperatorKey
        {
            public int OpId { get; private set; }
            public DateTime PStart { get; private set; }
            public string CompCodeOpId { get; private set; }

            /// <summary>
            /// The company code is not part of this key; see AddKey.
            /// </summary>
            public static string Key(int opId, DateTime pStart)
            {
                return opId.ToString() + "_" + pStart.MyDate();
            }

            public string Key()
            {
                return Key(OpId, PStart);
            }

            public OperatorKey(string compCodeOpId, int opId, DateTime pStart)
            {
                OpId = opId;
                PStart = pStart;
                CompCodeOpId = compCodeOpId;
            }

            public override string ToString()
            {
                return string.Format("[SummaryOperatorKey compCode='{0}' opId='{1}' pStart='{2}']", CompCodeOpId, OpId, PStart.MyDate());
            }
        }

        #endregion Key Classes ..........................................
    }
}
