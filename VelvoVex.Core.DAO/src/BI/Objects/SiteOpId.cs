/*
 * Builds lists of company/site pairs tagged with an operator id, read from the site-link table.
 * Select chooses how company sites with no link to the operator are handled: excludeSite returns
 * only the linked rows, throwException requires every company site to be linked, and useDefault
 * adds a made-up link row for each missing site. All three paths turn link rows into SiteOpId
 * through ErSiteLnk2SiteOpId. SelectLocalOpsLinkedToSites instead left-joins every site of a
 * company to its link, so unlinked sites come back with a null op id. CompareTo orders entries by
 * company code, then site number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;

namespace VelvoVex.Core.DAO.BI.Objects
{
    public class SiteOpId : IComparable<SiteOpId>, ISiteKey
    {
        public string CompCode { get; private set; }
        public int SiteNo { get; private set; }
        public int? OpId { get; set; }

        /// <summary>
        /// Private, so instances come only from the static selectors in this class.
        /// </summary>
        private SiteOpId(string compCode, int siteNo, int? opId)
        {
            this.CompCode = compCode;
            this.SiteNo = siteNo;
            this.OpId = opId;
        }

        public override string ToString()
        {
            return string.Format("[SiteOpId comp='{0}' site='{1}' opId='{2}']",
                CompCode,
                SiteNo,
                OpId.HasValue ? OpId.Value.ToString() : "null");
        }

        public static List<SiteOpId> Select(ISql sqlMain, int opId, ENullSiteBehaviour nullSiteBehaviour, string compCode)
        {
            switch (nullSiteBehaviour)
            {
                case ENullSiteBehaviour.excludeSite: return Select_ExcludeSite(sqlMain, opId);
                case ENullSiteBehaviour.throwException: return Select_ThrowException(sqlMain, opId, compCode);
                case ENullSiteBehaviour.useDefault: return Select_UseDefault(sqlMain, opId, compCode);
                // Reached only for an ENullSiteBehaviour value outside the three cases above, such
                // as a cast integer.
                default: throw new Exception("Bad ENullSiteBehaviour: " + nullSiteBehaviour.ToString());
            }
        }

        /// <summary>comp_code + site_no.  null if op_id is null</summary>
        public static List<SiteOpId> SelectLocalOpsLinkedToSites(ISql sqlMain, string compCode)
        {
            List<SiteOpId> l = new List<SiteOpId>();

            // The LEFT OUTER JOIN keeps every site of the company. The join also requires the
            // link's operator company to equal the site's company, so a site linked only to
            // another company's operator still gets a null op_id. Rows are ordered by site number.
            string sql1 = "SELECT site.site_no, op_id FROM site " +
                "LEFT OUTER JOIN er_site_lnk ON site.comp_code = er_site_lnk.comp_code_site " +
                "AND site.site_no = er_site_lnk.site_no AND site.comp_code = er_site_lnk.comp_code_op_id " +
                "WHERE site.comp_code = " + sqlMain.Esc(compCode) + 
                " ORDER BY site.site_no";

            using (IRtMySqlDataReader rdr = sqlMain.Exec(sql1))
            {
                while (rdr.Read())
                    l.Add(new SiteOpId(compCode, rdr.GetInt32(0), rdr.GetInt32N(1)));
            }
            return l;
        }

#region Private methods

        /// <summary>Return all sites linked to opId</summary>
        private static List<SiteOpId> Select_ExcludeSite(ISql sqlMain, int opId)
        {
            // The only condition passed is op_id, so the rows are not limited to any one company.
            return ErSiteLnk2SiteOpId(ErSiteLnk.SelectList(sqlMain, "op_id = " + opId.ToString()));
        }

        /// <summary>If an opId is not linked to all sites belonging to the company then throw exception.</summary>
        private static List<SiteOpId> Select_ThrowException(ISql sqlMain, int opId, string compCode)
        {
            var sites = ErSiteLnk.SelectList(sqlMain, "op_id = " + opId.ToString());
            // Holds only the site numbers linked to this operator, for quick membership tests
            // against the company's site list.
            HashSet<int> htSites = new HashSet<int>();
            sites.ForEach(x => { htSites.Add(x.SiteNo); });

            // Throws on the first company site that has no link. For example, if the operator is
            // linked to sites 1 and 2 and the company has sites 1, 2 and 3, the message names site
            // 3. If every site is linked, the link rows are returned unchanged.
            SiteKey.SelectList(sqlMain, compCode).ForEach(x => 
            { 
                if (!htSites.Contains(x.SiteNo))
                    throw new Exception(string.Format("Operator Id '{0}' on company '{1}' containes a site '{2}' which is not attached to the opperator.", opId, compCode, x.SiteNo));
            });

            return ErSiteLnk2SiteOpId(sites);
        }

        /// <summary>Always return all the sites belonging to company.</summary>
        private static List<SiteOpId> Select_UseDefault(ISql sqlMain, int opId, string compCode)
        {
            var sites = ErSiteLnk.SelectList(sqlMain, "op_id = " + opId.ToString());
            HashSet<int> htSites = new HashSet<int>();
            sites.ForEach(x => { htSites.Add(x.SiteNo); });

            // Appends a link row for each unlinked site, using the company code for both the site
            // and the operator company and "system" placeholders for the text fields. The result
            // lists the real links first, then the filled-in sites in SiteKey order.
            SiteKey.SelectList(sqlMain, compCode).ForEach(x => 
            { 
                if (!htSites.Contains(x.SiteNo))
                    sites.Add(new ErSiteLnk(x.CompCode, x.SiteNo, x.CompCode, opId, null, "system", "system", "unkown"));
            });

            return ErSiteLnk2SiteOpId(sites);
        }

        private static List<SiteOpId> ErSiteLnk2SiteOpId(List<ErSiteLnk> sites)
        {
            List<SiteOpId> l = new List<SiteOpId>();
            // Uses CompCodeSite, the site's company, as the SiteOpId company code.
            sites.ForEach(x => { l.Add(new SiteOpId(x.CompCodeSite, x.SiteNo, x.OpId)); });
            return l;
        }
#endregion

        /// <summary>
        /// OpId is not compared, so two entries for the same company and site with different op ids
        /// compare as equal.
        /// </summary>
        public int CompareTo(SiteOpId other)
        {
            int comp = CompCode.CompareTo(other.CompCode);
            if (comp != 0)
                return comp;
            return SiteNo.CompareTo(other.SiteNo);
        }
    }
}
