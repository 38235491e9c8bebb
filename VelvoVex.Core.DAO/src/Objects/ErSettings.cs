/*
 * Builds a company's ER settings together with its operators and each operator's sites, loading
 * everything at construction through the static Select and SelectList entry points. The
 * constructor passes the company row's values to the base, reads every er_operator_settings row
 * and keeps those with a matching CompCode, then indexes them by OpId and fetches each operator's
 * SiteOpId list into a parallel dictionary. Operator lookups then use these in-memory maps, while
 * the site-based queries go back to the database through the connection they are given.
 */
using MySqlConnector;
using System;
using System.Collections.Generic;
using VelvoVex.Core.DAO.BI.Objects;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Linq;

namespace VelvoVex.Core.DAO.Objects
{
    public partial class ErSettings : ErCompanySettings
    {
        /// <summary>
        /// Ends up null when DefaultOpId is not among this company's loaded operators, because
        /// GetOperatorSettings returns null for unknown ids.
        /// </summary>
        public ErOperatorSettings OperatorDefault { get; private set; }
        private List<ErOperatorSettings> _operatorSettingsItems;
        public List<ErOperatorSettings> OperatorItems
        {
            get => _operatorSettingsItems;
        }
        /// <summary>
        /// This dictionary and the one below are both keyed by OpId and filled together in
        /// OperatorSiteMatching, so an operator found in one is also in the other.
        /// </summary>
        private Dictionary<int, ErOperatorSettings> _htOperatorSettings;
        private Dictionary<int, List<SiteOpId>> _htOpId2Site;
        public List<SiteOpId> GetSites(int opId)
        {
            // Throws for an unknown operator, whereas GetOperatorSettings returns null.
            if (!_htOpId2Site.ContainsKey(opId)) { throw new Exception($"No such opId '{opId}' on company '{CompCode}'"); }
            return _htOpId2Site[opId];
        }

        /// <summary>
        /// The company's settings with its operators (er_operator_settings of the same comp_code)
        /// and each operator's sites. OperatorDefault is the operator whose id is DefaultOpId.
        /// </summary>
        private ErSettings(ISql sqlMain, ErCompanySettings compSettings)
            : base(compSettings.CompCode, compSettings.DefaultOpId, compSettings.NullSiteBehaviour, compSettings.PaymentWarningEmail, compSettings.SendTestEmailToDvsaRequest, compSettings.SendTestEmailToDvsaActioned)
        {
            _htOperatorSettings = new Dictionary<int, ErOperatorSettings>();
            _htOpId2Site = new Dictionary<int, List<SiteOpId>>();
            // No where clause is passed, so the whole table is read and filtered here by company
            // code.
            _operatorSettingsItems = ErOperatorSettings.SelectList(sqlMain).Where(o => o.CompCode == compSettings.CompCode).ToList();
            foreach (ErOperatorSettings opSettings in _operatorSettingsItems)
                OperatorSiteMatching(sqlMain, compSettings, opSettings);
            // Must follow the loop, because the lookup reads the dictionary the loop fills.
            OperatorDefault = GetOperatorSettings(compSettings.DefaultOpId);
        }

        /// <summary>
        /// For example, company code "ABC" and site 12 give "ABC-12".
        /// </summary>
        private string SiteKey(string compCode, int siteNo)
        {
            return compCode + "-" + siteNo.ToString();
        }

        private void OperatorSiteMatching(ISql sqlMain, ErCompanySettings compSettings, ErOperatorSettings opSettings)
        {
            {
                // Dictionary.Add throws ArgumentException if the same OpId appears twice.
                _htOperatorSettings.Add(opSettings.OpId, opSettings);
                List<SiteOpId> sites = SiteOpId.Select(sqlMain, opSettings.OpId, compSettings.NullSiteBehaviour, compSettings.CompCode);
                _htOpId2Site.Add(opSettings.OpId, sites);
            }
        }

        public ErOperatorSettings? GetOperatorSettings(int opId)
        {
            if (!_htOperatorSettings.ContainsKey(opId)) { return null; }
            return _htOperatorSettings[opId];
        }
        /// <summary>
        /// Ids with no loaded operator are skipped, so the result can be shorter than the input
        /// list.
        /// </summary>
        private List<ErOperatorSettings> GetOperatorSettings_FromOpId(List<int> opIdItems)
        {
            List<ErOperatorSettings> lOut = new List<ErOperatorSettings>();
            opIdItems.ForEach(x =>
            {
                ErOperatorSettings? eosx = GetOperatorSettings(x);
                if (eosx != null)
                {
                    lOut.Add(eosx);
                }
            });
            return lOut;
        }

        public static ErSettings? Select(ISql sqlMain, string compCode)
        {
            ErCompanySettings? compSettings = ErCompanySettings.Select(sqlMain, compCode);
            // No company row for this code means no settings object at all.
            if (compSettings == null) { return null; }
            return new ErSettings(sqlMain, compSettings);
        }
        public static List<ErSettings> SelectList(ISql sqlMain, string? where = null)
        {
            List<ErCompanySettings> litems = ErCompanySettings.SelectList(sqlMain, where);
            List<ErSettings> lOut = new List<ErSettings>();
            litems.ForEach(x =>
            {
                // Each company row gets its own ErSettings, and each one runs its own full
                // operator and site load.
                lOut.Add(new ErSettings(sqlMain, x));
            });

            return lOut;
        }

        public List<int> GetOperatorIds_FromSite(ISql sqlMain, int siteNo)
        {
            return GetCompOperatorIds_FromSite(sqlMain, siteNo).Select(x => x.OpId).ToList();
        }
        public List<CompOpId> GetCompOperatorIds_FromSite(ISql sqlMain, int siteNo)
        {
            // Collects company and operator pairs from the site link rows for this company and
            // site number, with repeats kept out by the set's equality for CompOpId.
            HashSet<CompOpId> htOut = new HashSet<CompOpId>();
            string where = "comp_code_site = " + sqlMain.Esc(CompCode) + " AND site_no = " + siteNo;
            ErSiteLnk.SelectList(sqlMain, where).ForEach(x =>
            {
                CompOpId coi = new CompOpId(x.CompCodeOpId, x.OpId);
                if (!htOut.Contains(coi)) { htOut.Add(coi); }
            });

            // Only useDefault adds anything: the company's DefaultOpId is included even when link
            // rows already gave operators, for example linked operators 5 and 7 with default 3
            // yield 5, 7 and 3.
            switch (NullSiteBehaviour)
            {
                case ENullSiteBehaviour.useDefault:
                    {
                        CompOpId coid = new CompOpId(CompCode, DefaultOpId);
                        if (!htOut.Contains(coid)) { htOut.Add(coid); }
                        break;
                    }
            }
            return new List<CompOpId>(htOut);
        }
        public List<ErOperatorSettings>? GetOperatorSettings_FromSite(ISql sqlMain, int? siteNo)
        {
            if(siteNo == null)
            {
                return null;
            }
            List<int> opIdItems = GetOperatorIds_FromSite(sqlMain, (int)siteNo);
            // Returns null rather than an empty list when no operator applies.
            if(opIdItems == null || opIdItems.Count == 0)
            {
                return null;
            }
            List<ErOperatorSettings> lOut = new List<ErOperatorSettings>();
            opIdItems.ForEach(x =>
            {
                // Reads each operator from the database by id rather than from the in-memory map,
                // so operators of another company linked to this site are also returned.
                lOut.Add(ErOperatorSettings.Select(sqlMain, x));
            });
            return lOut;
        }
    }
}
