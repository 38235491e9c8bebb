/*
 * Maps rows of the dcrs3_ledger_edit_audit table to objects and moves them to and from the
 * database through the ISql interface. The class and column attributes let SqlAtt build INSERT and
 * UPDATE text from an instance. SelectList runs a hand-written SELECT and rebuilds each row by
 * position through the private constructor. Two enum-backed columns have a string face for the SQL
 * layer and a typed enum face for callers, converted through EnumExtension. New records come from
 * the public constructor and are then passed to Insert, which fills Id, or to BulkInsert, which
 * packs many rows into multi-row INSERT statements.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
#pragma warning disable

namespace VelvoVex.Core.DAO.Objects
{
    [SqlNameAttribute("dcrs3_ledger_edit_audit")]
    public class Dcrs3LedgerEditAudit : IDbCrud
    {
        /// <summary>
        /// Id is set only by the private constructor or by Insert, so an object made with the
        /// public constructor holds 0 here until it is inserted.
        /// </summary>
        [SqlNameAttribute("id", true, true)]
        public int Id { get; private set; }

        /// <summary>
        /// The public constructor never assigns T, so a new object keeps default(DateTime) here
        /// until the row is read back through Select or SelectList.
        /// </summary>
        [SqlNameAttribute("t", ReadOnly: true)]
        public DateTime T { get; private set; }

        /// <summary>
        /// Only this string property carries the column attribute, so Dml reaches SQL through it.
        /// Setting it parses the text into EDml, and reading it returns that enum's description, so
        /// the two properties always hold the same value.
        /// </summary>
        [SqlName("dml")]
        public string _dml
        {
            set { Dml = (EDml)EnumExtension.Parse(typeof(EDml), value); }
            get { return Dml.GetEnumDescription(); }
        }
        /// <summary>
        /// This property has no SqlName attribute and changes only through _dml or the
        /// constructors.
        /// </summary>
        public EDml Dml { get; private set; }

        [SqlName("edit_id")]
        public int EditId { get; private set; }

        [SqlName("profile_id")]
        public int ProfileId { get; private set; }

        [SqlName("mem_code")]
        public int MemCode { get; private set; }

        [SqlName("t_ledger")]
        public DateTime TLedger { get; private set; }

        [SqlName("action")]
        public string Action { get; private set; }

        [SqlName("action_set_points")]
        public decimal? ActionSetPoints { get; private set; }

        [SqlName("action_add_points")]
        public decimal? ActionAddPoints { get; private set; }

        [SqlName("action_change_level")]
        public decimal? ActionChangeLevel { get; private set; }

        [SqlName("action_change_level_create_procedure_items")]
        public bool? ActionChangeLevelCreateProcedureItems { get; private set; }

        [SqlName("linked_to_inf_type")]
        public string LinkedToInfType { get; private set; }

        [SqlName("linked_to_inf_code")]
        public string LinkedToInfCode { get; private set; }

        [SqlName("user_code")]
        public int? UserCode { get; private set; }

        [SqlName("user_code_comment")]
        public string UserCodeComment { get; private set; }

        [SqlName("authorised")]
        public string Authorised { get; private set; }

        [SqlName("authorised_user_code")]
        public int? AuthorisedUserCode { get; private set; }

        [SqlName("authorised_user_code_comment")]
        public string AuthorisedUserCodeComment { get; private set; }

        /// <summary>
        /// Works like _dml: the column is bound to the string property, and Success holds the
        /// parsed EDcrs3LedgerEditSuccess value.
        /// </summary>
        [SqlName("success")]
        public string _success
        {
            set { Success = (EDcrs3LedgerEditSuccess)EnumExtension.Parse(typeof(EDcrs3LedgerEditSuccess), value); }
            get { return Success.GetEnumDescription(); }
        }
        public EDcrs3LedgerEditSuccess Success { get; private set; }

        /// <summary>
        /// T is left out of this text, and TLedger is formatted through MyDt. Interpolating a null
        /// nullable value yields an empty string, so an unset ActionSetPoints prints as
        /// ActionSetPoints=''.
        /// </summary>
        public override string ToString()
        {
            return $"[Dcrs3LedgerEditAudit " +
                  $"Id='{Id}' " +
                  $"Dml='{Dml}' " +
                  $"EditId='{EditId}' " +
                  $"ProfileId='{ProfileId}' " +
                  $"MemCode='{MemCode}' " +
                  $"TLedger='{TLedger.MyDt()}' " +
                  $"Action='{Action}' " +
                  $"ActionSetPoints='{ActionSetPoints}' " +
                  $"ActionAddPoints='{ActionAddPoints}' " +
                  $"ActionChangeLevel='{ActionChangeLevel}' " +
                  $"ActionChangeLevelCreateProcedureItems='{ActionChangeLevelCreateProcedureItems}' " +
                  $"LinkedToInfType='{LinkedToInfType}' " +
                  $"LinkedToInfCode='{LinkedToInfCode}' " +
                  $"UserCode='{UserCode}' " +
                  $"UserCodeComment='{UserCodeComment}' " +
                  $"Authorised='{Authorised}' " +
                  $"AuthorisedUserCode='{AuthorisedUserCode}' " +
                  $"AuthorisedUserCodeComment='{AuthorisedUserCodeComment}' " +
                  $"Success='{Success}' " +
                $"]";
       }

        /// <summary>
        /// Gives only the key column, in the same bracketed style as ToString.
        /// </summary>
        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }

        /// <summary>
        /// Takes typed enums and no Id or T, because those values come from the database.
        /// </summary>
        public Dcrs3LedgerEditAudit(EDml dml, int editId, int profileId, int memCode, DateTime tLedger, string action, decimal? actionSetPoints, decimal? actionAddPoints, decimal? actionChangeLevel, bool? actionChangeLevelCreateProcedureItems, string linkedToInfType, string linkedToInfCode, int? userCode, string userCodeComment, string authorised, int? authorisedUserCode, string authorisedUserCodeComment, EDcrs3LedgerEditSuccess success)
        {
            Dml = dml;
            EditId = editId;
            ProfileId = profileId;
            MemCode = memCode;
            TLedger = tLedger;
            Action = action;
            ActionSetPoints = actionSetPoints;
            ActionAddPoints = actionAddPoints;
            ActionChangeLevel = actionChangeLevel;
            ActionChangeLevelCreateProcedureItems = actionChangeLevelCreateProcedureItems;
            LinkedToInfType = linkedToInfType;
            LinkedToInfCode = linkedToInfCode;
            UserCode = userCode;
            UserCodeComment = userCodeComment;
            Authorised = authorised;
            AuthorisedUserCode = authorisedUserCode;
            AuthorisedUserCodeComment = authorisedUserCodeComment;
            Success = success;
        }

        /// <summary>
        /// Used only by SelectList. Its parameter order matches the SELECT column order. Raw dml
        /// and success text goes through the _dml and _success setters, so parsing happens while
        /// the object is built.
        /// </summary>
        private Dcrs3LedgerEditAudit(int id, DateTime t, string dml, int editId, int profileId, int memCode, DateTime tLedger, string action, decimal? actionSetPoints, decimal? actionAddPoints, decimal? actionChangeLevel, bool? actionChangeLevelCreateProcedureItems, string linkedToInfType, string linkedToInfCode, int? userCode, string userCodeComment, string authorised, int? authorisedUserCode, string authorisedUserCodeComment, string success)
        {
            Id = id;
            T = t;
            _dml = dml;
            EditId = editId;
            ProfileId = profileId;
            MemCode = memCode;
            TLedger = tLedger;
            Action = action;
            ActionSetPoints = actionSetPoints;
            ActionAddPoints = actionAddPoints;
            ActionChangeLevel = actionChangeLevel;
            ActionChangeLevelCreateProcedureItems = actionChangeLevelCreateProcedureItems;
            LinkedToInfType = linkedToInfType;
            LinkedToInfCode = linkedToInfCode;
            UserCode = userCode;
            UserCodeComment = userCodeComment;
            Authorised = authorised;
            AuthorisedUserCode = authorisedUserCode;
            AuthorisedUserCodeComment = authorisedUserCodeComment;
            _success = success;
        }

        /// <summary>
        /// Builds the statement from this instance's attributed properties, runs it, and returns
        /// the executed SQL text to the caller.
        /// </summary>
        public string Update(ISql sql)
        {
            var q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        public string Insert(ISql sql)
        {
            var q = SqlAtt.GetInsertQuery(this); // use false because also updated at database insert
            sql.ExecNon(q);
            // Read right after ExecNon on the same ISql, so the value belongs to this row's
            // insert. It is then narrowed to int.
            Id = (int)sql.LastInsertID;
            return q;
        }

        /// <summary>
        /// The id goes through sql.Esc before it is placed in the WHERE clause. When no row
        /// matches, the result is null instead of an exception.
        /// </summary>
        public static Dcrs3LedgerEditAudit? Select(ISql sql, int id)
        {
            string recSelection = $"id = {sql.Esc(id)}";
            var list = SelectList(sql, recSelection);
            if (list.Count == 0)
                return null;
            return list[0];
        }
        /// <summary>
        /// The where text is appended as given, so any values in it must already be escaped by the
        /// caller, as Select does. A null or empty where returns every row in the table.
        /// </summary>
        public static List<Dcrs3LedgerEditAudit> SelectList(ISql sql, string? where = null)
        {
            List<Dcrs3LedgerEditAudit> results = new List<Dcrs3LedgerEditAudit>();
            string q = "SELECT id, t, dml, edit_id, profile_id, mem_code, t_ledger, action, action_set_points, action_add_points, action_change_level, action_change_level_create_procedure_items, linked_to_inf_type, linked_to_inf_code, user_code, user_code_comment, authorised, authorised_user_code, authorised_user_code_comment, success FROM dcrs3_ledger_edit_audit";
            if (!string.IsNullOrEmpty(where))
                q = $"{q} WHERE {where}";
            int index = 0;
            using (IRtMySqlDataReader rdr = sql.Exec(q))
            {
                while (rdr.Read())
                {
                    // The index resets for each row, so every record reads columns 0 through 19 in
                    // SELECT order.
                    index = 0;
                    // Each read must line up with both the column list above and the private
                    // constructor's parameters. The N-suffixed getters serve nullable columns,
                    // while dml, action, authorised and success are read with plain GetString.
                    var rec = new Dcrs3LedgerEditAudit(
                        rdr.GetInt32(index++), // Id
                        rdr.GetDateTime(index++), // T
                        rdr.GetString(index++), // _dml
                        rdr.GetInt32(index++), // EditId
                        rdr.GetInt32(index++), // ProfileId
                        rdr.GetInt32(index++), // MemCode
                        rdr.GetDateTime(index++), // TLedger
                        rdr.GetString(index++), // Action
                        rdr.GetDecimalN(index++), // ActionSetPoints
                        rdr.GetDecimalN(index++), // ActionAddPoints
                        rdr.GetDecimalN(index++), // ActionChangeLevel
                        rdr.GetBooleanN(index++), // ActionChangeLevelCreateProcedureItems
                        rdr.GetStringN(index++), // LinkedToInfType
                        rdr.GetStringN(index++), // LinkedToInfCode
                        rdr.GetInt32N(index++), // UserCode
                        rdr.GetStringN(index++), // UserCodeComment
                        rdr.GetString(index++), // Authorised
                        rdr.GetInt32N(index++), // AuthorisedUserCode
                        rdr.GetStringN(index++), // AuthorisedUserCodeComment
                        rdr.GetString(index++) // _success
                    );
                    results.Add(rec);
                }
            }
            return results;
        }

        /// <summary>
        /// includePrimaryKey goes to both the header and each row, so their column lists agree. An
        /// empty sequence returns before any SQL runs.
        /// </summary>
        public static void BulkInsert(ISql sqlPar, IEnumerable<Dcrs3LedgerEditAudit> items, bool includePrimaryKey = false)
        {
            if (items.Count() == 0)
                return;

            var q = new StringBuilder();

            foreach (var item in items)
            {
                // An empty buffer means a new statement, so it starts with the INSERT header.
                // Later rows in the same statement are joined with a comma.
                if (q.Length == 0)
                    q.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey));
                else
                    q.Append($", ");

                q.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // The length is checked only after a row is appended, so a statement can pass the
                // threshold by at most one row. Clearing the buffer makes the next item open a
                // fresh statement with its own header. For example, if a row pushes the text past
                // 1047552 characters, that statement runs, and the next item begins a new INSERT.
                if (q.Length > 1047552)
                {
                    sqlPar.ExecNon(q);
                    q.Length = 0;
                }
            }

            // Sends the last partial batch, which did not reach the threshold inside the loop.
            if (q.Length > 0)
            {
                sqlPar.ExecNon(q);
            }
        }

    }


}
