/*
 * Maps rows of dcrs3_member_audit, which hold an EDml value together with the member key and the
 * level, points, date and lock columns also found on Dcrs3Member, but no t_last_reparse. New
 * entries are built with the public constructor and written by Insert or BulkInsert without an id,
 * and Insert reads the generated id back. Reads use a hand-written SELECT whose column order feeds
 * the private constructor, with the dml text turned back into EDml through the _dml property.
 * Unlike Dcrs3Member, reads here query the database directly rather than going through
 * RepoSingleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("dcrs3_member_audit")]
    public class Dcrs3MemberAudit : IDbCrud
    {
        /// <summary>
        /// Although marked as the key, Id is left out of inserts and is set afterwards from
        /// LastInsertID.
        /// </summary>
        [SqlName("id", true)]
        public int Id { get; private set; }

        [SqlName("t", false, true, false, true, false)]
        public DateTime T { get; private set; }

        /// <summary>
        /// Only this string bridge carries a SqlName, so the SQL helpers write the enum through it:
        /// the getter turns Dml into its description text and the setter parses text back into an
        /// EDml. The private constructor assigns the string read from the row here, which is how
        /// Dml gets set on reads.
        /// </summary>
        [SqlName("dml")]
        public string _dml { get { return VelvoVex.Data.DataClients.MySqlConnector.EnumExtension.GetEnumDescription(this.Dml); } set { this.Dml = (EDml)VelvoVex.Data.DataClients.MySqlConnector.EnumExtension.Parse(typeof(EDml), value); } }
        public EDml Dml { get; private set; }

        [SqlName("profile_id")]
        public int ProfileId { get; private set; }

        [SqlName("mem_code")]
        public int MemCode { get; private set; }

        [SqlName("level")]
        public decimal? Level { get; private set; }

        [SqlName("points_level")]
        public decimal? PointsLevel { get; private set; }

        [SqlName("points_gross")]
        public decimal? PointsGross { get; private set; }

        [SqlName("t_floor")]
        public DateTime? TFloor { get; private set; }

        [SqlName("t_max_data")]
        public DateTime? TMaxData { get; private set; }

        [SqlName("level_locked_up")]
        public bool LevelLockedUp { get; private set; }

        [SqlName("level_locked_down")]
        public bool LevelLockedDown { get; private set; }


        public override string ToString()
        {
            return $"[Dcrs3MemberAudit Id='{this.Id}' Dml='{this.Dml}' ProfileId='{this.ProfileId}' MemCode='{this.MemCode}' Level='{this.Level}' PointsLevel='{this.PointsLevel}' PointsGross='{this.PointsGross}' TFloor='{this.TFloor.MyDt()}' TMaxData='{this.TMaxData.MyDt()}' LevelLockedUp='{this.LevelLockedUp}' LevelLockedDown='{this.LevelLockedDown}' ]";
        }

        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{this.Id}' ]";
        }

        // Constructors
        public Dcrs3MemberAudit(EDml dml, int profileId, int memCode, decimal? level, decimal? pointsLevel, decimal? pointsGross, DateTime? tFloor, DateTime? tMaxData, bool levelLockedUp, bool levelLockedDown)
        {
            // Id and T are not set by this constructor; Id is filled in by Insert.
            this.Dml = dml;
            this.ProfileId = profileId;
            this.MemCode = memCode;
            this.Level = level;
            this.PointsLevel = pointsLevel;
            this.PointsGross = pointsGross;
            this.TFloor = tFloor;
            this.TMaxData = tMaxData;
            this.LevelLockedUp = levelLockedUp;
            this.LevelLockedDown = levelLockedDown;
        }

        /// <summary>
        /// Called only by SelectList, so its parameter order, including tFloor before tMaxData,
        /// must match the SELECT column order.
        /// </summary>
        private Dcrs3MemberAudit(int id, DateTime t, string dml, int profileId, int memCode, decimal? level, decimal? pointsLevel, decimal? pointsGross, DateTime? tFloor, DateTime? tMaxData, bool levelLockedUp, bool levelLockedDown)
        {
            this.Id = id;
            this.T = t;
            this._dml = dml;
            this.ProfileId = profileId;
            this.MemCode = memCode;
            this.Level = level;
            this.PointsLevel = pointsLevel;
            this.PointsGross = pointsGross;
            this.TFloor = tFloor;
            this.TMaxData = tMaxData;
            this.LevelLockedUp = levelLockedUp;
            this.LevelLockedDown = levelLockedDown;
        }


        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        public string Insert(ISql sql)
        {
            // False leaves id out of the column list, and the id the database generated is then
            // read from the same sql object, cast to int and stored in Id.
            string query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.None);
            sql.ExecNon(query);
            this.Id = (int)sql.LastInsertID;
            return query;
        }


        /// <summary>
        /// Escapes the id into a WHERE clause and returns the first match, or null when SelectList
        /// finds nothing.
        /// </summary>
        public static Dcrs3MemberAudit? Select(ISql sql, int id)
        {
            string where = "id = " + sql.Esc(id);
            var reply = Dcrs3MemberAudit.SelectList(sql, where);
            if (reply.Count == 0)
                return null;
            return reply[0];
        }

        /// <summary>
        /// The where text is appended raw after WHERE, so values in it must already be escaped;
        /// null or empty returns every audit row.
        /// </summary>
        public static List<Dcrs3MemberAudit> SelectList(ISql sql, string where = null)
        {
            var results = new List<Dcrs3MemberAudit>();

            string q = "SELECT id, t, dml, profile_id, mem_code, level, points_level, points_gross, t_floor, t_max_data, level_locked_up, level_locked_down FROM dcrs3_member_audit";

            if (!String.IsNullOrEmpty(where))
                q += " WHERE " + where;

            int i = 0;
            using (var dr = sql.Exec(q))
            {
                while (dr.Read())
                {
                    // The index resets for each row, and the third column is read as a string that
                    // the private constructor parses into EDml.
                    i = 0;
                    var r = new Dcrs3MemberAudit(
                        dr.GetInt32(i++),
                        dr.GetDateTime(i++),
                        dr.GetString(i++),
                        dr.GetInt32(i++),
                        dr.GetInt32(i++),
                        dr.GetDecimalN(i++),
                        dr.GetDecimalN(i++),
                        dr.GetDecimalN(i++),
                        dr.GetDateTimeN(i++),
                        dr.GetDateTimeN(i++),
                        dr.GetBoolean(i++),
                        dr.GetBoolean(i++));
                    results.Add(r);
                }
            }
            return results;
        }

        /// <summary>
        /// Works like Dcrs3Member.BulkInsert, but includePrimaryKey defaults to false so the
        /// database generates the ids, and those ids are not read back into the items.
        /// </summary>
        public static void BulkInsert(ISql sqlPar, IEnumerable<Dcrs3MemberAudit> items, bool includePrimaryKey = false)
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
                // Checked after each appended row, so a batch may run one row past the limit
                // before it is sent and the buffer cleared, after which the next row starts a
                // fresh INSERT header.
                if (sb.Length > 1047552)
                {
                    sqlPar.ExecNon(sb);
                    sb.Length = 0;
                }
            }
            if (sb.Length > 0)
                sqlPar.ExecNon(sb);
        }
    }
}
