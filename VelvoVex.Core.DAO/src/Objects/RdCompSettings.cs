using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Represents rd_comp_settings db table
    /// </summary>
    [SqlName("rd_comp_settings", false, true, false, false, false)]
    public class RdCompSettings
    {
        #region SQL Table

        /// <summary>
        /// Company Code - Primary Key
        /// </summary>
        [SqlName("comp_code", true, true, false, false, false)]
        public string CompCode { get; private set; }

        /// <summary>
        /// True/false
        /// </summary>
        [SqlName("report_auth_card_missing", false, true, false, false, false)]
        public bool ReportAuthCardMissing { get; private set; }




        /// <summary>
        /// Defaults ReportAuthCardMissing to true. Get uses this constructor to build a template
        /// that carries only the key.
        /// </summary>
        public RdCompSettings(string compCode)
        {
            CompCode = compCode;
            ReportAuthCardMissing = true;
        }
        public RdCompSettings(string compCode, bool reportAuthCompCard)
        {
            CompCode = compCode;
            ReportAuthCardMissing = reportAuthCompCard;
        }

        #endregion

        #region Attributes

        /// <summary>
        /// Override Tos string method
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return $"[RdCompSettings comp='{CompCode}' reportAuthCardMissing='{ReportAuthCardMissing}' ]";
        }

        #endregion

        /// <summary>
        /// Get record from rd_comp_settings table ( for given company cod )
        /// </summary>
        /// <param name="sqlMain"></param>
        /// <param name="compCode"></param>
        /// <returns></returns>
        public static RdCompSettings Get(ISql sqlMain, string compCode)
        {
            // Only CompCode is set on the template. Returns null when no row matches.
            RdCompSettings t = new RdCompSettings(compCode);
            string query = SqlAtt.GetSelectQuery(t);

            using (IRtMySqlDataReader dr = sqlMain.Exec(query))
            {
                if (SqlAtt.PopulateSingle(t, dr))
                {
                    return t;
                }
                return null;
            }
        }

        /// <summary>
        /// Inserts this company settings record into the database
        /// </summary>
        /// <param name="sqlMain">Database Connection</param>
        public void Insert(ISql sqlMain)
        {
            // true includes comp_code, because the key is a caller-supplied string rather than a
            // generated value. A plain Insert of an existing comp_code is rejected by the primary
            // key.
            string query = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.Insert);
            sqlMain.ExecNon(query);
        }

        /// <summary>
        /// Get records from rd_comp_settings for all company codes
        /// </summary>
        /// <returns></returns>
        public static List<RdCompSettings> GetAll(ISql sqlMain)
        {
            List<RdCompSettings> result = new List<RdCompSettings>();

            // The column order matches the GetString(0) and GetBoolean(1) reads below. With no
            // ORDER BY, the row order is unspecified.
            string query = "SELECT comp_code, report_auth_card_missing FROM rd_comp_settings";

            using (IRtMySqlDataReader dr = sqlMain.Exec(query))
            {
                while (dr.Read())
                {
                    var compSettings = new RdCompSettings(dr.GetString(0), dr.GetBoolean(1));
                    result.Add(compSettings);
                }
            }

            return result;
        }
    }
}
