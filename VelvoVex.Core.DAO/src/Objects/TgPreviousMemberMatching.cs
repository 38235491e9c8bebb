/*
 * Maps rows of tg_previous_member_matching, each linking a from member and company to a to member
 * and company over a TStart–TEnd span. A row is identified by the pair of member codes, which
 * Select filters on. Insert and Update build their SQL through SqlAtt from the property
 * attributes. SelectList reads eight columns in a fixed order into the private constructor, so
 * Created and Updated are only known on rows loaded from the database.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using Newtonsoft.Json;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlNameAttribute("tg_previous_member_matching", false, true, false, false, false)]
    public class TgPreviousMemberMatching
    {
        [SqlNameAttribute("mem_code_from", true, true, false, false, false)]
        public int MemCodeFrom { get; private set; }

        [SqlNameAttribute("mem_code_to", true, true, false, false, false)]
        public int MemCodeTo { get; private set; }

        [SqlNameAttribute("comp_code_from")]
        public string CompCodeFrom { get; private set; }

        [SqlNameAttribute("comp_code_to")]
        public string CompCodeTo { get; private set; }

        [SqlNameAttribute("t_start")]
        public System.DateTime TStart { get; set; }

        [SqlNameAttribute("t_end")]
        public System.DateTime TEnd { get; set; }

        [SqlNameAttribute("created", false, true, false, true)]
        public System.DateTime Created { get; private set; }

        [SqlNameAttribute("updated", false, true, false, true)]
        public System.DateTime Updated { get; private set; }

        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            // The dates are formatted with the MyDt extension. Created and Updated are not
            // included in this text.
            return string.Format("[TgPreviousMemberMatching MemCodeFrom='{0}' MemCodeTo='{1}' CompCodeFrom='{2}' CompCodeTo='{3}' TStart='{4}' TEnd='{5}' ]", 
                                        MemCodeFrom, MemCodeTo, CompCodeFrom, CompCodeTo, TStart.MyDt(), TEnd.MyDt());
        }

        //The single constructor for all required 'insertable' fields in database
        [System.Diagnostics.DebuggerStepThrough]
        public TgPreviousMemberMatching(int memCodeFrom, int memCodeTo, string compCodeFrom, string compCodeTo, System.DateTime tStart, System.DateTime tEnd)
        {
            // The member and company codes can only be set here or on load, while TStart and TEnd
            // have public setters, so only the span can change before an Update.
            MemCodeFrom = memCodeFrom;
            MemCodeTo = memCodeTo;
            CompCodeFrom = compCodeFrom;
            CompCodeTo = compCodeTo;
            TStart = tStart;
            TEnd = tEnd;
        }

        //Use for select where all data populated from database
        [System.Diagnostics.DebuggerStepThrough]
        private TgPreviousMemberMatching(int memCodeFrom, int memCodeTo, string compCodeFrom, string compCodeTo, System.DateTime tStart, System.DateTime tEnd, System.DateTime created, System.DateTime updated)
        {
            MemCodeFrom = memCodeFrom;
            MemCodeTo = memCodeTo;
            CompCodeFrom = compCodeFrom;
            CompCodeTo = compCodeTo;
            TStart = tStart;
            TEnd = tEnd;
            Created = created;
            Updated = updated;
        }

        /// <summary>
        /// Creates a database update query for all fields flagged as updatable
        /// </summary>
        /// <param name="sql"></param>
        /// <returns>updateQuery</returns>
        [System.Diagnostics.DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // Only the properties SqlAtt picks from the attributes go into the statement; the text
            // is returned after it has been executed.
            string updateQuery = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(updateQuery);
            return updateQuery;
        }

        /// <summary>
        /// Creates a database insert query for all fields flagged as insertable
        /// </summary>
        /// <param name="sql"></param>
        /// <returns>insertQuery</returns>
        [System.Diagnostics.DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            string insertQuery = SqlAtt.GetInsertQuery(this);
            sql.ExecNon(insertQuery);
            return insertQuery;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static TgPreviousMemberMatching Select(ISql sql, int memCodeFrom, int memCodeTo)
        {
            // Both member codes go through sql.Esc and are joined with AND. For example, 12 and 40
            // give a filter on mem_code_from 12 and mem_code_to 40.
            string whereClause = "mem_code_from = " + sql.Esc(memCodeFrom) + " AND mem_code_to = " + sql.Esc(memCodeTo);
            List<TgPreviousMemberMatching> list = SelectList(sql, whereClause);
            // No matching row gives null; otherwise the first row is returned.
            if (list.Count == 0)
                return null;
            return list[0];
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static List<TgPreviousMemberMatching> SelectList(ISql sql, string where = null)
        {
            List<TgPreviousMemberMatching> list = new List<TgPreviousMemberMatching>();
            // The column list must stay in step with the GetInt32/GetString/GetDateTime calls
            // below and the private constructor's parameter order.
            string query = @"SELECT mem_code_from, mem_code_to, comp_code_from, comp_code_to, t_start, t_end, created, updated FROM tg_previous_member_matching";
            if (!string.IsNullOrEmpty(where))
            {
                // The filter is appended as given, so callers must escape any values inside it
                // themselves.
                query += " WHERE " + where;
            }

            int row = 0; //Not Used!
            using (var reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    // The index restarts at 0 on each row, so the eight post-increments read
                    // columns 0 to 7: two ints, two strings, then four timestamps.
                    row = 0; //Reset Each Time
                    TgPreviousMemberMatching item = new TgPreviousMemberMatching(
                        reader.GetInt32(row++),
                        reader.GetInt32(row++),
                        reader.GetString(row++),
                        reader.GetString(row++),
                        reader.GetDateTime(row++),
                        reader.GetDateTime(row++),
                        reader.GetDateTime(row++),
                        reader.GetDateTime(row++)
                    );
                    list.Add(item);
                }
            }
            return list;
        }

    }
}
