/*
 * Reads rows of tg_previous_member_matching_audit, which record an insert, update or delete on a
 * member matching together with the values involved and the time T. There is no public constructor
 * and no Insert or Update, so objects only come from Select or SelectList. The dml column is
 * stored as text and turned into the EDml enum through the _dml property. SelectList reads nine
 * columns in a fixed order into the private constructor.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using Newtonsoft.Json;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.ComponentModel;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlNameAttribute("tg_previous_member_matching_audit", false, true, false, false, false)]
    public class TgPreviousMemberMatchingAudit
    {
        #region Inner Classes

        /// <summary>
        /// Each value's Description text is what the dml column holds; _dml converts between the
        /// text and the enum in both directions.
        /// </summary>
        public enum EDml
        { 
            [Description("insert")]
            insert,
            [Description("update")]
            update,
            [Description("delete")]
            delete,
        }

        #endregion

        [SqlNameAttribute("id", true, true, false, false, false)]
        public int Id { get; private set; }

        [SqlNameAttribute("t", false, true, false, true)]
        public System.DateTime T { get; private set; }

        [SqlNameAttribute("dml")]
        public string _dml 
        {
            // Gives the Description of Dml, so EDml.update becomes "update".
            get { return EnumExtension.GetEnumDescription(Dml); }
            // Parses the column text back into EDml through EnumExtension.Parse and stores it in
            // Dml.
            set { Dml = (EDml)EnumExtension.Parse(typeof(EDml), value); }
        }

        /// <summary>
        /// Dml carries no column attribute; the dml column reaches it only through _dml.
        /// </summary>
        public EDml Dml { get; private set; }

        [SqlNameAttribute("mem_code_from")]
        public int MemCodeFrom { get; private set; }

        [SqlNameAttribute("mem_code_to")]
        public int MemCodeTo { get; private set; }

        [SqlNameAttribute("comp_code_from")]
        public string CompCodeFrom { get; private set; }

        [SqlNameAttribute("comp_code_to")]
        public string CompCodeTo { get; private set; }

        [SqlNameAttribute("t_start")]
        public System.DateTime TStart { get; private set; }

        [SqlNameAttribute("t_end")]
        public System.DateTime TEnd { get; private set; }

        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("[TgPreviousMemberMatchingAudit Id='{0}' Dml='{1}' MemCodeFrom='{2}' MemCodeTo='{3}' CompCodeFrom='{4}' CompCodeTo='{5}' TStart='{6}' TEnd='{7}' ]", 
                                        Id, Dml, MemCodeFrom, MemCodeTo, CompCodeFrom, CompCodeTo, TStart.MyDt(), TEnd.MyDt());
        }


        //Use for select where all data populated from database
        [System.Diagnostics.DebuggerStepThrough]
        private TgPreviousMemberMatchingAudit(int id, System.DateTime t, string dml, int memCodeFrom, int memCodeTo, string compCodeFrom, string compCodeTo, System.DateTime tStart, System.DateTime tEnd)
        {
            Id = id;
            T = t;
            // Assigning through _dml rather than Dml turns the raw dml string into the enum.
            _dml = dml;
            MemCodeFrom = memCodeFrom;
            MemCodeTo = memCodeTo;
            CompCodeFrom = compCodeFrom;
            CompCodeTo = compCodeTo;
            TStart = tStart;
            TEnd = tEnd;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static TgPreviousMemberMatchingAudit Select(ISql sql, int id)
        {
            // The id goes through sql.Esc. No match gives null; otherwise the first row is
            // returned.
            string whereClause = "id = " + sql.Esc(id);
            List<TgPreviousMemberMatchingAudit> list = SelectList(sql, whereClause);
            if (list.Count == 0)
                return null;
            return list[0];
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static List<TgPreviousMemberMatchingAudit> SelectList(ISql sql, string where = null)
        {
            List<TgPreviousMemberMatchingAudit> list = new List<TgPreviousMemberMatchingAudit>();
            // The column order must match the reader calls below and the private constructor; dml
            // sits at index 2 and is read as a string.
            string query = @"SELECT id, t, dml, mem_code_from, mem_code_to, comp_code_from, comp_code_to, t_start, t_end FROM tg_previous_member_matching_audit";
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
                    // The index restarts at 0 on each row, so the nine post-increments read
                    // columns 0 to 8.
                    row = 0; //Reset Each Time
                    TgPreviousMemberMatchingAudit item = new TgPreviousMemberMatchingAudit(
                        reader.GetInt32(row++),
                        reader.GetDateTime(row++),
                        reader.GetString(row++),
                        reader.GetInt32(row++),
                        reader.GetInt32(row++),
                        reader.GetString(row++),
                        reader.GetString(row++),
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
