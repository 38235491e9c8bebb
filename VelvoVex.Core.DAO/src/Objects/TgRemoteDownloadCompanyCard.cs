/*
 * Loads company card rows from tg_remote_download_company_card; the class has no write methods.
 * Both Get overloads build a SELECT with the same 15 columns and hand it to Select_int, which
 * reads each row by fixed ordinal. The filtered overload first turns the caller's ERDSystem into
 * an EDLSystem with TranslateRdSystem and compares it with dl_system by enum name. The dl_system
 * and veh_matching columns hold enum names, and the _dlSystem and _vehMatching string properties
 * convert them with ToString and Enum.Parse.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_remote_download_company_card")]
    public class TgRemoteDownloadCompanyCard
    {
        [SqlName("rec_id", PrimaryKey: true, AutoIncrement: true)]
        public int RecId { get; private set; }
        [SqlName("comp_code")]
        public String CompCode { get; private set; }
        [SqlName("icc_serial_number")]
        public String IccSerialNumber { get; private set; }
        [SqlName("card_no")]
        public String? CardNo { get; private set; }
        [SqlName("card_comp_name")]
        public String? CardCompName { get; private set; }
        /// <summary>
        /// The setter uses Enum.Parse, which is case-sensitive and throws ArgumentException for
        /// text that names no EDLSystem member.
        /// </summary>
        [SqlName("dl_system")]
        public String _dlSystem
        {
            get { return this.DlSystem.ToString(); }
            set { this.DlSystem = (EDLSystem)Enum.Parse(typeof(EDLSystem), value); }
        }
        public EDLSystem DlSystem { get; private set; }
        [SqlName("veh_matching")]
        public String _vehMatching
        {
            get { return this.VehMatching.ToString(); }
            set { this.VehMatching = (EVehMatching)Enum.Parse(typeof(EVehMatching), value); }
        }
        public EVehMatching VehMatching { get; private set; }
        [SqlName("locked")]
        public Boolean Locked { get; private set; }
        /// <summary>
        /// These nullable columns pair with the N-suffixed reader calls in Select_int, which can
        /// return null.
        /// </summary>
        [SqlName("tachosys_match")]
        public Boolean? TachosysMatch { get; private set; }
        [SqlName("tachosys_match_t")]
        public DateTime? TachosysMatchT { get; private set; }
        [SqlName("tachosys_match_key")]
        public String? TachosysMatchKey { get; private set; }
        [SqlName("expired")]
        public Boolean Expired { get; private set; }
        /// <summary>
        /// Deleted, SiteNo and Comment are the only properties with public setters.
        /// </summary>
        [SqlName("deleted")]
        public Boolean Deleted { get; set; }
        [SqlName("site_no")]
        public Int32? SiteNo { get; set; }
        [SqlName("comment")]
        public String? Comment { get; set; }
        /// <summary>
        /// Select_int passes every argument by name, so reordering these parameters does not break
        /// it.
        /// </summary>
        public TgRemoteDownloadCompanyCard(Int32 recId,
            String compCode,
            String iccSerialNumber,
            String? cardNo,
            String? cardCompName,
            EDLSystem dlSystem,
            EVehMatching vehMatching,
            Boolean locked,
            Boolean? tachosysMatch,
            DateTime? tachosysMatchT,
            String? TachosysMatchKey,
            Boolean expired,
            Boolean deleted,
            Int32? siteNo,
            String? comment)
        {
            this.RecId = recId;
            this.CompCode = compCode;
            this.IccSerialNumber = iccSerialNumber;
            this.CardNo = cardNo;
            this.CardCompName = cardCompName;
            this.DlSystem = dlSystem;
            this.VehMatching = vehMatching;
            this.Locked = locked;
            this.TachosysMatch = tachosysMatch;
            this.TachosysMatchT = tachosysMatchT;
            this.TachosysMatchKey = TachosysMatchKey;
            this.Expired = expired;
            this.Deleted = deleted;
            this.SiteNo = siteNo;
            this.Comment = comment;
        }
        [DebuggerStepThrough]
        public override String ToString()
        {
            return $"[CompCard Id='{this.RecId}' Comp='{this.CompCode}' Icc='{this.IccSerialNumber}' Card='{this.CardNo}' Name='{this.CardCompName}' DlSystem='{this.DlSystem}' matching='{this.VehMatching}' ]";
        }
        /// <summary>
        /// rd1 maps to tm_client, while tachosys and rd2 keep their names. Any other value throws,
        /// and that exception leaves the filtered Get before any query runs.
        /// </summary>
        public static EDLSystem TranslateRdSystem(ERDSystem rdSystem)
        {
            switch (rdSystem)
            {
                case ERDSystem.rd1: return EDLSystem.tm_client;
                case ERDSystem.tachosys: return EDLSystem.tachosys;
                case ERDSystem.rd2: return EDLSystem.rd2;
                default: throw new Exception("Unhandled ERDSystem: '" + rdSystem.ToString() + "'");
            }
        }
        /// <summary>
        /// The filter is appended as raw SQL after WHERE. Null or empty returns every row, deleted
        /// and expired included.
        /// </summary>
        public static List<TgRemoteDownloadCompanyCard> Get(ISql sqlMain, String? where = null)
        {
            String query = "SELECT rec_id, comp_code, icc_serial_number, card_no, card_comp_name, dl_system, veh_matching, locked, tachosys_match, tachosys_match_t, tachosys_match_key, expired, deleted, site_no, comment FROM tg_remote_download_company_card";
            if (!String.IsNullOrEmpty(where))
                query += " WHERE " + where;
            return Select_int(sqlMain, query);
        }
        /// <summary>
        /// Each filter left null is left out of the query. For example, (sql, ERDSystem.rd1,
        /// compCode: "A1", deleted: false) yields WHERE dl_system = 'tm_client' AND comp_code =
        /// &lt;Esc("A1")&gt; AND deleted = &lt;Esc(false)&gt;.
        /// </summary>
        public static List<TgRemoteDownloadCompanyCard> Get(ISql sqlMain, ERDSystem rdSystem, TimeSpan? tsMinAge = null, String? compCode = null, Boolean? locked = null, Boolean? deleted = null, Boolean? expired = null)
        {
            EDLSystem dlSystem = TranslateRdSystem(rdSystem);

            DateTime? tMinAge = null;
            // The cutoff uses the database server's clock, not the local one. If NOW() returns
            // 12:00 and tsMinAge is 2 hours, tMinAge is 10:00 and rows need tachosys_last_access
            // >= 10:00.
            if (tsMinAge != null)
            {
                DateTime t = sqlMain.ExecScDateTime("SELECT NOW()");
                tMinAge = t - tsMinAge;
            }
            // dl_system is compared with the enum name, the same form the _dlSystem getter
            // produces.
            String query = "SELECT rec_id, comp_code, icc_serial_number, card_no, card_comp_name, dl_system, veh_matching, locked, tachosys_match, tachosys_match_t, tachosys_match_key, expired, deleted, site_no, comment FROM tg_remote_download_company_card WHERE dl_system = '" + dlSystem.ToString() + "'";
            if (tMinAge != null)
                query += " AND tachosys_last_access >= " + sqlMain.Esc(tMinAge.Value);
            if (compCode != null)
                query += " AND comp_code = " + sqlMain.Esc(compCode);
            if (locked != null)
                query += " AND locked = " + sqlMain.Esc(locked.Value);
            if (deleted != null)
                query += " AND deleted = " + sqlMain.Esc(deleted.Value);
            if (expired != null)
                query += " AND expired = " + sqlMain.Esc(expired.Value);
            return Select_int(sqlMain, query);
        }

        /// <summary>
        /// Columns are read by position 0 to 14, so both Get queries must list them in exactly this
        /// order.
        /// </summary>
        private static List<TgRemoteDownloadCompanyCard> Select_int(ISql sqlMain, String query)
        {
            List<TgRemoteDownloadCompanyCard> items = new List<TgRemoteDownloadCompanyCard>();
            using (var r = sqlMain.Exec(query))
            {
                while (r.Read())
                {
                    TgRemoteDownloadCompanyCard item = new TgRemoteDownloadCompanyCard(recId: r.GetInt32(0),
                        compCode: r.GetString(1),
                        iccSerialNumber: r.GetString(2),
                        cardNo: r.GetStringN(3),
                        cardCompName: r.GetStringN(4),
                        dlSystem: (EDLSystem)Enum.Parse(typeof(EDLSystem), r.GetString(5)),
                        vehMatching: (EVehMatching)Enum.Parse(typeof(EVehMatching), r.GetString(6)),
                        locked: r.GetBoolean(7),
                        tachosysMatch: r.GetBooleanN(8),
                        tachosysMatchT: r.GetDateTimeN(9),
                        TachosysMatchKey: r.GetStringN(10),
                        expired: r.GetBoolean(11),
                        deleted: r.GetBoolean(12),
                        siteNo: r.GetInt32N(13),
                        comment: r.GetStringN(14)
                    );
                    items.Add(item);
                }
            }
            return items;
        }
    }
}
