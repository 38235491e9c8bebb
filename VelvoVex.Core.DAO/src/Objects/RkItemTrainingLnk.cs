/*
 * Maps rows of rk_item_training_lnk, which link a training course to a metric item and carry a
 * profile id and a created time set by the database. SelectList reads rows by position into the
 * private constructor, which fills Created. Select filters on both key columns and takes the first
 * row. The public constructor builds new links without Created, for use with Insert or BulkInsert.
 * Update, Insert and BulkInsert all build SQL text through SqlAtt and run it with ExecNon.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("rk_item_training_lnk")]
	public class RkItemTrainingLnk : IDbCrud
	{
		[SqlName("training_course_id", PrimaryKey: true)]
        public int TrainingCourseId { get; set; }
		[SqlName("metric_item_id", PrimaryKey: true)]
        public int MetricItemId { get; set; }
		[SqlName("profile_id")]
        public int ProfileId { get; set; }
		/// <summary>
		/// Marked read-only with a private setter. Only rows read back through SelectList carry a
		/// value; objects from the public constructor keep the default DateTime.
		/// </summary>
		[SqlName("created", ReadOnly: true)]
		public DateTime Created { get; private set; }


        [DebuggerStepThrough]
        public override string ToString()
        {
            // The debug text covers only the key and the profile id.
            return $"[RkItemTrainingLnk TrainingCourseId='{TrainingCourseId}' MetricItemId='{MetricItemId}' ProfileId='{ProfileId}' ]";
        }
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return $"[PK TrainingCourseId='{TrainingCourseId}' MetricItemId='{MetricItemId}' ]";
        }

        /// <summary>
        /// For new links. Created is not a parameter, and its column is marked read-only.
        /// </summary>
        [DebuggerStepThrough]
        public RkItemTrainingLnk(int trainingCourseId, int metricItemId, int profileId)
        {
            TrainingCourseId = trainingCourseId;
            MetricItemId = metricItemId;
            ProfileId = profileId;
        }
        /// <summary>
        /// Private and called only from SelectList, which is the one place Created gets a value.
        /// </summary>
        [DebuggerStepThrough]
        private RkItemTrainingLnk(int trainingCourseId, int metricItemId, int profileId, DateTime created)
        {
            TrainingCourseId = trainingCourseId;
            MetricItemId = metricItemId;
            ProfileId = profileId;
            Created = created;
        }


// #Region //--------------------------DbCrud Update Insert Methods----------------------------
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.normal);
        }
        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // Builds the insert statement from this object, runs it and returns its text, passing
            // the option through unchanged.
            string query = SqlAtt.GetInsertQuery(this, true, insertOption);
            sql.ExecNon(query);
            return query;
        }
// #End Region


// #Region //--------------------------DbCrud Select Methods----------------------------
        [DebuggerStepThrough]
        public static RkItemTrainingLnk? Select(ISql sql, int trainingCourseId, int metricItemId)
        {
            // Both key columns are escaped with sql.Esc and joined with AND, so at most one row is
            // expected; when none matches, the result is null.
            string where = $"training_course_id = {sql.Esc(trainingCourseId)} AND metric_item_id = {sql.Esc(metricItemId)}";
            List<RkItemTrainingLnk> list = SelectList(sql, where);

            if (list.Count == 0) return null;
            return list[0];
        }

        [DebuggerStepThrough]
        public static List<RkItemTrainingLnk> SelectList(ISql sql, string? where = null)
        {
            List<RkItemTrainingLnk> list = new List<RkItemTrainingLnk>();

            string query = "SELECT training_course_id, metric_item_id, profile_id, created FROM rk_item_training_lnk";
            // A null or empty filter selects every link; otherwise the text follows WHERE exactly
            // as given.
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;


            int i = 0;
            using (IRtMySqlDataReader reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    // Reset for each row, so the four reads take ordinals 0 to 3 in SELECT order,
                    // ending with created.
                    i = 0;
                    RkItemTrainingLnk t = new RkItemTrainingLnk(reader.GetInt32(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetDateTime(i++));
                    list.Add(t);
                }
            }
            return list;
        }

        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<RkItemTrainingLnk> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.normal)
        {
            // With null or empty input there is nothing to do, and no statement is sent.
            if (items == null || items.Count() == 0) return;

            StringBuilder query = new StringBuilder();

            foreach (RkItemTrainingLnk t in items)
            {
                if (query.Length == 0)
                    query.Append(SqlAtt.GetInsertHeader(t, includePrimaryKey, insertOption));
                else
                    query.Append(", ");

                query.Append(SqlAtt.GetInsertRow(t, includePrimaryKey));

                // Once the text is longer than SqlAtt.maxPacketSize minus 64 KB, the batch runs
                // and the builder is cleared. The next row then begins a new statement with a
                // fresh header from GetInsertHeader.
                if (query.Length > SqlAtt.maxPacketSize - 64 * 1024) //leave 64K of room for a possible last row.
                {
                    sql.ExecNon(query);
                    query.Length = 0;
                }
            }
            // Sends the rows left over after the loop, if the last one did not already cause a
            // send.
            if (query.Length > 0)
                sql.ExecNon(query);
        }
// #End Region

    }
}
