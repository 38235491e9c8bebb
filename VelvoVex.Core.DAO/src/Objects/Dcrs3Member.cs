/*
 * Maps one row of the dcrs3_member table, keyed by the pair of profile id and member code, to an
 * object and back. Attribute metadata on the properties drives the SqlAtt helpers that build the
 * UPDATE and INSERT text. Reads are hand-written SELECTs whose column order feeds the private
 * constructor by position. Single-row and list reads go through RepoSingleton, which receives the
 * private SelectInjected and SelectListInjected methods as delegates. BulkInsert packs many rows
 * into multi-row INSERT statements and sends them in batches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Core.DAO.Helpers;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("dcrs3_member")]
    public class Dcrs3Member : IDbCrud
    {
        /// <summary>
        /// Marked with true, as is MemCode; these two are the columns ToString_PrimaryKey reports
        /// and Select filters on, and their private setters keep the key fixed once the object is
        /// built.
        /// </summary>
        [SqlName("profile_id", true)]
        public int ProfileId { get; private set; }

        [SqlName("mem_code", true)]
        public int MemCode { get; private set; }

        [SqlName("level")]
        public decimal? Level { get; set; }

        [SqlName("points_level")]
        public decimal? PointsLevel { get; set; }

        [SqlName("points_gross")]
        public decimal? PointsGross { get; set; }

        [SqlName("t_max_data")]
        public DateTime? TMaxData { get; set; }

        [SqlName("t_floor")]
        public DateTime? TFloor { get; set; }

        [SqlName("t_last_reparse")]
        public DateTime? TLastReparse { get; set; }

        [SqlName("level_locked_up")]
        public bool LevelLockedUp { get; set; }

        [SqlName("level_locked_down")]
        public bool LevelLockedDown { get; set; }

        /// <summary>
        /// Created and Updated are filled only by the private constructor used when reading rows,
        /// so objects made with the public constructors keep DateTime default values here.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }

        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }

        public override string ToString()
        {
            return $"[Dcrs3Member ProfileId='{ProfileId}' MemCode='{MemCode}' Level='{this.Level}' PointsLevel='{this.PointsLevel}' PointsGross='{this.PointsGross}' TMaxData='{this.TMaxData.MyDt()}' TFloor='{this.TFloor.MyDt()}' TLastReparse='{this.TLastReparse.MyDt()}' LevelLockedUp='{this.LevelLockedUp}' LevelLockedDown='{this.LevelLockedDown}' ]";
        }

        public string ToString_PrimaryKey()
        {
            return $"[PK ProfileId='{this.ProfileId}' MemCode='{this.MemCode}' ]";
        }

        // Constructors
        public Dcrs3Member() { }

        public Dcrs3Member(int profileId, int memCode, decimal? level, decimal? pointsLevel, decimal? pointsGross, DateTime? tMaxData, DateTime? tFloor, DateTime? tLastReparse, bool levelLockedUp, bool levelLockedDown)
        {
            this.ProfileId = profileId;
            this.MemCode = memCode;
            this.Level = level;
            this.PointsLevel = pointsLevel;
            this.PointsGross = pointsGross;
            this.TMaxData = tMaxData;
            this.TFloor = tFloor;
            this.TLastReparse = tLastReparse;
            this.LevelLockedUp = levelLockedUp;
            this.LevelLockedDown = levelLockedDown;
        }

        /// <summary>
        /// Called only by SelectListInjected, so its parameter order must stay the same as the
        /// column order of that SELECT.
        /// </summary>
        private Dcrs3Member(int profileId, int memCode, decimal? level, decimal? pointsLevel, decimal? pointsGross, DateTime? tMaxData, DateTime? tFloor, DateTime? tLastReparse, bool levelLockedUp, bool levelLockedDown, DateTime created, DateTime updated)
        {
            this.ProfileId = profileId;
            this.MemCode = memCode;
            this.Level = level;
            this.PointsLevel = pointsLevel;
            this.PointsGross = pointsGross;
            this.TMaxData = tMaxData;
            this.TFloor = tFloor;
            this.TLastReparse = tLastReparse;
            this.LevelLockedUp = levelLockedUp;
            this.LevelLockedDown = levelLockedDown;
            this.Created = created;
            this.Updated = updated;
        }


        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// The true argument plays the role that includePrimaryKey plays in BulkInsert, so the
        /// caller-supplied ProfileId and MemCode are written with the row; the executed SQL text is
        /// returned.
        /// </summary>
        public string Insert(ISql sql)
        {
            string query = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.None);
            sql.ExecNon(query);
            return query;
        }


        /// <summary>
        /// Both key parts are packed into a Tuple&lt;int,int&gt;, which SelectInjected casts back,
        /// so the tuple type must be the same in both places; SelectInjected yields null when no
        /// row matches.
        /// </summary>
        public static Dcrs3Member? Select(ISql sql, int profileId, int memCode)
        {
            return RepoSingleton.Instance.InjectSelect<Dcrs3Member>(SelectInjected, sql, new Tuple<int, int>(profileId, memCode), false);
        }

        private static Dcrs3Member? SelectInjected(ISql sql, object idsIn, bool useCache)
        {
            var ids = (Tuple<int, int>)idsIn;
            string where = "profile_id = " + sql.Esc(ids.Item1) + " AND mem_code = " + sql.Esc(ids.Item2);
            return Dcrs3Member.SelectList(sql, where).FirstOrDefault();
        }

        /// <summary>
        /// The where text is raw SQL appended after WHERE, so values in it must already be escaped,
        /// as SelectInjected does with sql.Esc; null or empty selects every row.
        /// </summary>
        public static List<Dcrs3Member> SelectList(ISql sql, string where = null)
        {
            return (RepoSingleton.Instance.InjectSelectList<Dcrs3Member>(SelectListInjected, sql, where, false)).ToList();
        }

        private static IEnumerable<Dcrs3Member> SelectListInjected(ISql sql, string where, bool AddToCache)
        {
            var results = new List<Dcrs3Member>();

            string q = "SELECT profile_id, mem_code, level, points_level, points_gross, t_max_data, t_floor, t_last_reparse, level_locked_up, level_locked_down, created, updated FROM dcrs3_member";

            if (!String.IsNullOrEmpty(where))
                q += " WHERE " + where;

            int i = 0;
            using (var dr = sql.Exec(q))
            {
                while (dr.Read())
                {
                    // The column index restarts at zero for each row, and the reads follow the
                    // SELECT list in order, with the N variants used for the nullable columns.
                    i = 0;
                    var r = new Dcrs3Member(
                        dr.GetInt32(i++),
                        dr.GetInt32(i++),
                        dr.GetDecimalN(i++),
                        dr.GetDecimalN(i++),
                        dr.GetDecimalN(i++),
                        dr.GetDateTimeN(i++),
                        dr.GetDateTimeN(i++),
                        dr.GetDateTimeN(i++),
                        dr.GetBoolean(i++),
                        dr.GetBoolean(i++),
                        dr.GetDateTime(i++),
                        dr.GetDateTime(i++));
                    results.Add(r);
                }
            }
            return results;
        }

        /// <summary>
        /// Returns at once when items is empty; items is enumerated twice, once by Count() and once
        /// by the loop. The first row of each batch gets an INSERT header and later rows a leading
        /// comma, so every executed batch is one complete multi-row INSERT.
        /// </summary>
        public static void BulkInsert(ISql sqlPar, IEnumerable<Dcrs3Member> items, bool includePrimaryKey = true)
        {
            if (items.Count() == 0)
                return;
            var sb = new System.Text.StringBuilder();
            foreach (var item in items)
            {
                if (sb.Length == 0)
                {
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, SqlAtt.EInsertOption.None));
                }
                else
                {
                    sb.Append(", ");
                }
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // The size is checked after a row is appended, so a batch can pass the limit by
                // one row; for example, a buffer at 1047500 that gains a 100-character row reaches
                // 1047600, is sent and cleared, and the next item starts a new header.
                if (sb.Length > 1047552)
                {
                    sqlPar.ExecNon(sb);
                    sb.Length = 0;
                }
            }
            // Sends the last, partly filled batch.
            if (sb.Length > 0)
                sqlPar.ExecNon(sb);
        }
    }
}
