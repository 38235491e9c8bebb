/*
 * Maps rows of rk_reparse_complete, each marking that a reparse of one type has been done for a
 * mem code, profile and date. The columns reparse_type, mem_code, profile_id and reparse_date
 * together form the key, so an object is identified by all four and none of them has a public
 * setter. SelectList reads rows in column order into the private constructor, and Select narrows
 * that to one key. Insert and Update pass the object to SqlAtt, which builds the SQL that runs on
 * the given ISql.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("rk_reparse_complete")]
    public class RkReparseComplete
    {
        /// <summary>
        /// The Description texts are the stored reparse_type values; rkInput is written as
        /// rk_input, so the enum name and the column value differ.
        /// </summary>
        public enum EReparseType
        {
            [Description("survey")] survey,
            [Description("rk_input")] rkInput,
            [Description("infringe")] infringe,
        }

        #region Attributes
        /// <summary>
        /// Converts ReparseType to and from its Description text for the key column.
        /// </summary>
        [SqlName("reparse_type", PrimaryKey: true, Nullable: false)]
        public string _reparseType
        {
            get { return ReparseType.GetEnumDescription(); }
            set { ReparseType = (EReparseType)EnumExtension.Parse(typeof(EReparseType), value); }
        }
        public EReparseType ReparseType { get; private set; }
        [SqlName("mem_code", PrimaryKey: true, Nullable: false)]
        public int MemCode { get; private set; }
        [SqlName("profile_id", PrimaryKey: true, Nullable: false)]
        public int ProfileId { get; private set; }
        [SqlName("reparse_date", PrimaryKey: true, Nullable: false)]
        public DateTime ReparseDate { get; private set; }
        [SqlName("created", Nullable: false, CreatedTimeStamp: true)]
        public DateTime Created { get; private set; }
        #endregion

        [DebuggerStepThrough]
        public override string ToString()
        {
            return $"[RkReparseComplete ReparseType='{ReparseType}' MemCode='{MemCode}' ProfileId='{ProfileId}' ReparseDate='{ReparseDate.MyDt()}' ]";
        }

        [DebuggerStepThrough]
        public RkReparseComplete(EReparseType reparseType, int memCode, int profileId, DateTime reparseDate)
        {
            ReparseType = reparseType;
            MemCode = memCode;
            ProfileId = profileId;
            ReparseDate = reparseDate;
        }

        /// <summary>
        /// Used by SelectList; reparseType is column text and is parsed into the enum through
        /// _reparseType.
        /// </summary>
        [DebuggerStepThrough]
        private RkReparseComplete(string reparseType, int memCode, int profileId, DateTime reparseDate, DateTime created)
        {
            _reparseType = reparseType;
            MemCode = memCode;
            ProfileId = profileId;
            ReparseDate = reparseDate;
            Created = created;
        }


        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }


        /// <summary>
        /// insertOption is passed unchanged to SqlAtt.GetInsertQuery. No key is read back, because
        /// the caller supplies every key value.
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            string query = SqlAtt.GetInsertQuery(this, true, insertOption);
            sql.ExecNon(query);
            return query;
        }


        [DebuggerStepThrough]
        public static RkReparseComplete Select(ISql sql, EReparseType reparseType, int memCode, int profileId, DateTime reparseDate)
        {
            // The enum's Description is quoted directly and the date goes through EscDate. With
            // all four key columns fixed, at most one row is expected, and null is returned when
            // none matches.
            string where = $"reparse_type = '{reparseType.GetEnumDescription()}' AND mem_code = {memCode} AND profile_id = {profileId} AND reparse_date = {sql.EscDate(reparseDate)}";
            List<RkReparseComplete> list = SelectList(sql, where);
            if (list.Count == 0)
                return null;
            else
                return list[0];
        }


        [DebuggerStepThrough]
        public static List<RkReparseComplete> SelectList(ISql sql, string? where = null)
        {
            List<RkReparseComplete> result = new();
            string query = "SELECT reparse_type, mem_code, profile_id, reparse_date, created FROM rk_reparse_complete";
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;
            int index = 0;
            using (IRtMySqlDataReader reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    index = 0;
                    RkReparseComplete obj = new(reader.GetString(index++), reader.GetInt32(index++), reader.GetInt32(index++), reader.GetDateTime(index++), reader.GetDateTime(index++));
                    result.Add(obj);
                }
            }
            return result;
        }
    }
}
