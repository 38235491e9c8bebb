/*
 * Maps rows of tg_manual_inf_warn_event. Each row ties a member code, a time and a warning code
 * string to points, a company code, further member codes, a status and soft-delete details. Reads
 * go through a fixed SELECT whose columns are taken by ordinal into a private constructor. Writes
 * use SqlAtt to build INSERT and UPDATE from the SqlName attributes, and Insert keeps the
 * generated Id. Most properties have private setters, so after creation a caller can change only
 * Status, Deleted and RkProcessed before calling Update.
 */
using System;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Collections.Generic;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_manual_inf_warn_event")]
    public class TgManualInfWarnEvent
    {
        #region fields
        /// <summary>
        /// Marked PrimaryKey but not AutoIncrement. Insert still overwrites Id with the
        /// connection's last insert ID.
        /// </summary>
        [SqlName("id", PrimaryKey: true)]
        public int Id { get; private set; }

        [SqlName("mem_code")]
        public int MemCode { get; private set; }

        [SqlName("t")]
        public DateTime T { get; private set; }

        /// <summary>
        /// A string here, unlike the integer Code of tg_manual_inf_warn.
        /// </summary>
        [SqlName("code")]
        public string Code { get; private set; }

        [SqlName("points")]
        public decimal? Points { get; private set; }

        [SqlName("comp_code")]
        public string CompCode { get; private set; }

        [SqlName("mem_code_user")]
        public int MemCodeUser { get; private set; }

        [SqlName("mem_code_agreed")]
        public int? MemCodeAgreed { get; private set; }

        [SqlName("comment")]
        public string Comment { get; private set; }

        /// <summary>
        /// Status, Deleted and RkProcessed are the only properties with public setters.
        /// </summary>
        [SqlName("status")]
        public int? Status { get; set; }

        /// <summary>
        /// Created is marked CreatedTimeStamp and Updated is marked ReadOnly. The constructor for
        /// new rows sets neither.
        /// </summary>
        [SqlName("created", CreatedTimeStamp: true)]
        public DateTime Created { get; private set; }

        [SqlName("updated", ReadOnly: true)]
        public DateTime Updated { get; private set; }

        [SqlName("deleted")]
        public bool Deleted { get; set; }

        [SqlName("deleted_mem_code")]
        public int? DeletedMemCode { get; private set; }

        [SqlName("deleted_comment")]
        public string DeletedComment { get; private set; }

        [SqlName("rk_metric_item_id")]
        public int? RkMetricItemId { get; private set; }

        [SqlName("rk_processed")]
        public bool RkProcessed { get; set; }

        #endregion

        #region ToString
        public override string ToString()
        {
            return $"[TgManualInfWarnEvent Id='{Id}' MemCode='{MemCode}' T='{T.MyDt()}' Code='{Code}' Points='{Points}' CompCode='{CompCode}' MemCodeUser='{MemCodeUser}' MemCodeAgreed='{MemCodeAgreed}' Comment='{Comment}' Status='{Status}' Created='{Created.MyDt()}' Deleted='{Deleted}' DeletedMemCode='{DeletedMemCode}' DeletedComment='{DeletedComment}' RkMetricItemId='{RkMetricItemId}' RkProcessed='{RkProcessed}' ]";
        }

        #endregion

        #region Constructors
        /// <summary>
        /// These leave every other field at its default: 0, null, false or default(DateTime).
        /// </summary>
        public TgManualInfWarnEvent() { }
        public TgManualInfWarnEvent(int id) { Id = id; }

        /// <summary>
        /// Private, so only SelectList uses it to rebuild a stored row from all seventeen columns.
        /// </summary>
        private TgManualInfWarnEvent(int id, int memCode, DateTime t, string code, decimal? points, string compCode, int memCodeUser, int? memCodeAgreed, string comment, int? status, DateTime created, DateTime updated, bool deleted, int? deletedMemCode, string deletedComment, int? rkMetricItemId, bool rkProcessed)
        {
            Id = id;
            MemCode = memCode;
            T = t;
            Code = code;
            Points = points;
            CompCode = compCode;
            MemCodeUser = memCodeUser;
            MemCodeAgreed = memCodeAgreed;
            Comment = comment;
            Status = status;
            Created = created;
            Updated = updated;
            Deleted = deleted;
            DeletedMemCode = deletedMemCode;
            DeletedComment = deletedComment;
            RkMetricItemId = rkMetricItemId;
            RkProcessed = rkProcessed;
        }

        /// <summary>
        /// For new rows. Id, Created and Updated are not taken, and Insert fills Id afterwards.
        /// </summary>
        public TgManualInfWarnEvent(int memCode, DateTime t, string code, decimal? points, string compCode, int memCodeUser, int? memCodeAgreed, string comment, int? status, bool deleted, int? deletedMemCode, string deletedComment, int? rkMetricItemId, bool rkProcessed)
        {
            MemCode = memCode;
            T = t;
            Code = code;
            Points = points;
            CompCode = compCode;
            MemCodeUser = memCodeUser;
            MemCodeAgreed = memCodeAgreed;
            Comment = comment;
            Status = status;
            Deleted = deleted;
            DeletedMemCode = deletedMemCode;
            DeletedComment = deletedComment;
            RkMetricItemId = rkMetricItemId;
            RkProcessed = rkProcessed;
        }
        #endregion

        #region Public methods

        public string Update(ISql sql)
        {
            String query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// Has no insert-option overload. LastInsertID is read right after ExecNon on the same
        /// ISql, so it refers to this INSERT.
        /// </summary>
        public string Insert(ISql sql)
        {
            string query = SqlAtt.GetInsertQuery(this);
            sql.ExecNon(query);
            Id = (int)sql.LastInsertID;
            return query;
        }
        #endregion

        #region static Select

        /// <summary>
        /// The int id is appended as a number without sql.Esc. The method returns null when no row
        /// matches, otherwise the first row.
        /// </summary>
        public static TgManualInfWarnEvent Select(ISql sql, int id)
        {
            string where = "id = " + id;
            List<TgManualInfWarnEvent> objList = SelectList(sql, where);

            if (objList.Count == 0)
            {
                return null;
            }

            return objList[0];
        }

        /// <summary>
        /// The where text is appended unchanged after WHERE, and null or empty returns every row.
        /// </summary>
        public static List<TgManualInfWarnEvent> SelectList(ISql sql, string where = null)
        {
            List<TgManualInfWarnEvent> objList = new List<TgManualInfWarnEvent>();

            string stringQuery = "SELECT id, mem_code, t, code, points, comp_code, mem_code_user, mem_code_agreed, comment, status, created, updated, deleted, deleted_mem_code, deleted_comment, rk_metric_item_id, rk_processed FROM tg_manual_inf_warn_event";

            if (!String.IsNullOrEmpty(where))
                stringQuery += " WHERE " + where;

            using (IRtMySqlDataReader dbReader = sql.Exec(stringQuery))
            {
                while (dbReader.Read())
                {
                    // The fixed ordinals 0 to 16 follow the SELECT list, so both must change
                    // together. points, mem_code_agreed, status, deleted_mem_code, deleted_comment
                    // and rk_metric_item_id are read with the N getters.
                    var item = new TgManualInfWarnEvent
                        (
                            id: dbReader.GetInt32(0),
                            memCode: dbReader.GetInt32(1),
                            t: dbReader.GetDateTime(2),
                            code: dbReader.GetString(3),
                            points: dbReader.GetDecimalN(4),
                            compCode: dbReader.GetString(5),
                            memCodeUser: dbReader.GetInt32(6),
                            memCodeAgreed: dbReader.GetInt32N(7),
                            comment: dbReader.GetString(8),
                            status: dbReader.GetInt32N(9),
                            created: dbReader.GetDateTime(10),
                            updated: dbReader.GetDateTime(11),
                            deleted: dbReader.GetBoolean(12),
                            deletedMemCode: dbReader.GetInt32N(13),
                            deletedComment: dbReader.GetStringN(14),
                            rkMetricItemId: dbReader.GetInt32N(15),
                            rkProcessed: dbReader.GetBoolean(16)
                        );
                    objList.Add(item);
                }
            }

            return objList;
        }
        #endregion
    }
}
