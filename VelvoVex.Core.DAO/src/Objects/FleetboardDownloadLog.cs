/*
 * Maps rows of fleetboard_download_log, one per download, holding a company id and code, a
 * download id and time, and whether the download was of the driver or the vu kind. Every data
 * property except _downloadType has a private setter, so a record is fixed by its constructor. The
 * enum is written to the table as its Description text and parsed back from that text when a row
 * is read. Insert and Update build their SQL with SqlAtt from the object, and SelectList reads
 * columns by position into the private constructor.
 */
using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("fleetboard_download_log")]
    public class FleetboardDownloadLog : IDbCrud
    {
        /// <summary>
        /// Each member's Description equals its name, and that text is what _downloadType returns
        /// for writing, so changing a Description changes the stored values.
        /// </summary>
        public enum EDownloadType
        {
            [Description("driver")]
            driver,
            [Description("vu")]
            vu
        }


        [SqlName("id", true, true, false, false, true)]
        public Int32 Id { get; private set; }

        [SqlName("fleetboard_comp_id", false, true, false, false, false)]
        public int FleetboardCompId { get; private set; }

        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; private set; }

        [SqlName("t", false, true, false, true, false)]
        public DateTime T { get; private set; }

        [SqlName("download_id", false, true, false, false, false)]
        public string DownloadId { get; private set; }

        [SqlName("download_t", false, true, false, false, false)]
        public DateTime DownloadT { get; private set; }

        /// <summary>
        /// The column attribute sits on this string property and not on DownloadType. Reading it
        /// gives DownloadType's Description (driver or vu), and setting it runs EnumExtension.Parse
        /// on the text and stores the result in DownloadType.
        /// </summary>
        [SqlName("download_type", false, true, false, false, false)]
        public string _downloadType { get => DownloadType.GetEnumDescription() ; set => DownloadType = (EDownloadType) EnumExtension.Parse(typeof(EDownloadType), value); }

        /// <summary>
        /// This property has no column attribute of its own; it reaches the table only through
        /// _downloadType.
        /// </summary>
        public EDownloadType DownloadType { get; private set; }




        #region Constructors

        /// <summary>
        /// Considered to be the default constructor
        /// </summary>
        public FleetboardDownloadLog
        (
                int fleetboardCompId
                , string compCode
                , string downloadId
                , DateTime downloadT
                , EDownloadType downloadType)
        {
            // Takes the enum directly; Id and T stay at their defaults until Insert sets Id or the
            // row is read back.
            FleetboardCompId = fleetboardCompId;
            CompCode = compCode;
            DownloadId = downloadId;
            DownloadT = downloadT;
            DownloadType = downloadType;
        }

        /// <summary>
        /// Considered to be the default private constructor
        /// </summary>
        private FleetboardDownloadLog
        (
                Int32 id
                , int fleetboardCompId
                , string compCode
                , DateTime t
                , string downloadId
                , DateTime downloadT
                , string downloadType)
        {
            // Takes download_type as text and assigns it through the _downloadType setter, so the
            // enum is parsed for each row that is read.
            Id = id;
            FleetboardCompId = fleetboardCompId;
            CompCode = compCode;
            T = t;
            DownloadId = downloadId;
            DownloadT = downloadT;
            _downloadType = downloadType;
        }

        #endregion


        public override string ToString()
        {
            // Prints the enum member itself rather than its Description; T is left out.
            return $"[FleetboardDownloadLog Id='{Id}' FleetboardCompId='{FleetboardCompId}' CompCode='{CompCode}' DownloadId='{DownloadId}' DownloadT='{DownloadT.MyDt()}' DownloadType='{DownloadType}' ]";
        }

        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }

        #region IDBCRUD Methods

        public string Update(ISql sql)
        {
            // Runs the statement SqlAtt builds from this object and returns the text.
            String query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.byInsert);
        }

        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // False is passed for the key, and the new key is copied into Id from LastInsertID
            // right after the statement runs.
            String query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);
            Id = (int)sql.LastInsertID;
            return query;
        }

        public static FleetboardDownloadLog Select(ISql sql, int id)
        {
            // Escapes the id with sql.Esc; the result is the first row matched, or null when there
            // is none.
            var where = $"id = {sql.Esc(id)}";
            var recs = SelectList(sql, where);
            if (recs.Count == 0)
                return null;
            return recs[0];
        }

        public static List<FleetboardDownloadLog> SelectList(ISql sql, String where = null)
        {
            var recs = new List<FleetboardDownloadLog>();
            // The order must match the private constructor's parameters; download_type, last at
            // position 6, is read as a string and parsed there.
            var query = $"SELECT id, fleetboard_comp_id, comp_code, t, download_id, download_t, download_type FROM fleetboard_download_log";
            // Null or empty selects every row; otherwise the caller's condition is appended
            // unchanged.
            if (!String.IsNullOrEmpty(where))
                query += $" WHERE {where}";
            Int32 c = 0;
            using (IRtMySqlDataReader dr = sql.Exec(query))
            {
                while (dr.Read())
                {
                    // c restarts at 0 for each row so each reader call takes the next column.
                    c = 0;
                    var rec = new FleetboardDownloadLog(
                        dr.GetInt32(c++),
                        dr.GetInt32(c++),
                        dr.GetString(c++),
                        dr.GetDateTime(c++),
                        dr.GetString(c++),
                        dr.GetDateTime(c++),
                        dr.GetString(c++)
                        );
                    recs.Add(rec);
                }
            }
            return recs;
        }

        public static void BulkInsert(ISql sql, IEnumerable<FleetboardDownloadLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.byInsert)
        {
            // Null or empty input returns without touching the database.
            if (items == null || items.Count() == 0)
                return;

            const uint maxSqlSize = 1047552;
            var sb = new System.Text.StringBuilder();
            foreach (var item in items)
            {
                if (sb.Length == 0)
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else
                    sb.Append(", ");
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // A statement can pass the character limit by the one row that crossed it; it is
                // then run and the builder is cleared, so the next row starts a new header.
                if (sb.Length > maxSqlSize)
                {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }
            // Sends whatever rows remain after the last flush.
            if (sb.Length > 0)
            {
                sql.ExecNon(sb);
            }
        }

        #endregion
    }
}
