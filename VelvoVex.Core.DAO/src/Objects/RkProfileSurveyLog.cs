/*
 * Maps rows of the rk_profile_survey_log table to objects and back; each row records a parser run
 * for a profile at time T, with a status and optional error text. Callers build instances through
 * the public constructors, while SelectList reads each row in column order and passes it to the
 * private constructor. Insert and Update hand the object to SqlAtt to generate the SQL, run it on
 * the given ISql and return the query text. In code Status is an enum, and the _status property
 * carries its Description text for the status column.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("rk_profile_survey_log")]
    public class RkProfileSurveyLog
    {
        /// <summary>
        /// The Description strings are the values stored in the status column, and _status reads
        /// and writes through them, so changing one changes what is persisted and what existing
        /// rows parse to.
        /// </summary>
        public enum EStatus
        {
            [Description("start")] start,
            [Description("pass")] pass,
            [Description("fail")] fail,
        }

        #region Attributes
        [SqlName("id", PrimaryKey: true, Nullable: false)]
        public int Id { get; private set; }
        [SqlName("profile_id")]
        public int ProfileId { get; private set; }
        [SqlName("parser_name")]
        public string ParserName { get; private set; }
        [SqlName("t")]
        public DateTime T { get; private set; }
        [SqlName("t_start")]
        public DateTime? TStart { get; set; }
        [SqlName("t_end")]
        public DateTime? TEnd { get; set; }
        [SqlName("mem_count")]
        public int? MemCount { get; set; }
        /// <summary>
        /// Converts the enum to and from its Description text, so the column holds "pass" rather
        /// than the enum's number; Status itself has no SqlName attribute.
        /// </summary>
        [SqlName("status")]
        public string _status
        {
            get { return Status.GetEnumDescription(); }
            set { Status = (EStatus)EnumExtension.Parse(typeof(EStatus), value); }
        }
        public EStatus Status { get; set; }
        [SqlName("error_message")]
        public string ErrorMessage { get; set; }
        [SqlName("created", Nullable: false, CreatedTimeStamp: true)]
        public DateTime Created { get; private set; }
        #endregion

        [DebuggerStepThrough]
        public override string ToString()
        {
            return $"[RkProfileSurveyLog Id='{Id}' ProfileId='{ProfileId}' ParserName='{ParserName}' T='{T.MyDt()}' TStart='{TStart.MyDt()}' TEnd='{TEnd.MyDt()}' MemCount='{MemCount}' Status='{Status}' ErrorMessage='{ErrorMessage}']";
        }

        /// <summary>
        /// Sets only Id, and every other field keeps its default, so Status is start, the enum's
        /// first value, and T is DateTime.MinValue.
        /// </summary>
        public RkProfileSurveyLog(int id)
        {
            Id = id;
        }

        public RkProfileSurveyLog(int profileId, string parserName, DateTime t, DateTime? tStart, DateTime? tEnd, int? memCount, EStatus status, string errorMessage)
        {
            ProfileId = profileId;
            ParserName = parserName;
            T = t;
            TStart = tStart;
            TEnd = tEnd;
            Status = status;
            MemCount = memCount;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Status arrives as column text and is routed through _status so it is parsed into the
        /// enum.
        /// </summary>
        private RkProfileSurveyLog(int id, int profileId, string parserName, DateTime t, DateTime? tStart, DateTime? tEnd, int? memCount, string status, string errorMessage, DateTime created)
        {
            Id = id;
            ProfileId = profileId;
            ParserName = parserName;
            T = t;
            TStart = tStart;
            TEnd = tEnd;
            MemCount = memCount;
            _status = status;
            ErrorMessage = errorMessage;
            Created = created;
        }

        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }


        public string Insert(ISql sql)
        {
            string query = SqlAtt.GetInsertQuery(this, false);
            sql.ExecNon(query);
            // Read straight after the insert on the same ISql, so the key generated for this row
            // is copied back into Id.
            Id = (int)sql.LastInsertID;
            return query;
        }


        public static RkProfileSurveyLog Select(ISql sql, int profileId, string parserName, DateTime t)
        {
            // Only the text and date values pass through Esc and EscDate, and the ints are
            // formatted directly. Returns the first matching row, or null when none match.
            string where = $"profile_id = {profileId} AND parser_name = {sql.Esc(parserName)} AND t = {sql.EscDate(t)}";
            List<RkProfileSurveyLog> list = SelectList(sql, where);
            if (list.Count == 0)
                return null;
            else
                return list[0];
        }

        public static RkProfileSurveyLog Select(ISql sql, int id)
        {
            string where = $"id = {id}";
            List<RkProfileSurveyLog> list = SelectList(sql, where);
            if (list.Count == 0)
                return null;
            else
                return list[0];
        }


        /// <summary>
        /// where is appended as raw SQL after WHERE, so any values in it must already be escaped;
        /// null or empty selects the whole table.
        /// </summary>
        public static List<RkProfileSurveyLog> SelectList(ISql sql, string? where = null)
        {
            List<RkProfileSurveyLog> result = new();
            string query = "SELECT id, profile_id, parser_name, t, t_start, t_end, mem_count, status, error_message, created FROM rk_profile_survey_log";
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;
            int index = 0;
            using (IRtMySqlDataReader reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    // index restarts at zero for each row, and the reads follow the SELECT column
                    // order, which must match the private constructor's parameter order.
                    index = 0;
                    RkProfileSurveyLog obj = new(reader.GetInt32(index++), reader.GetInt32(index++), reader.GetString(index++), reader.GetDateTime(index++), reader.GetDateTimeN(index++), reader.GetDateTimeN(index++), reader.GetInt32N(index++), reader.GetStringN(index++), reader.GetStringN(index++), reader.GetDateTime(index++));
                    result.Add(obj);
                }
            }
            return result;
        }
    }
}
