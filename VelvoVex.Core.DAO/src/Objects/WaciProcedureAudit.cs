/*
 * Maps a waci_procedure_audit row, a procedure raised against a member, and keeps its history in
 * waci_procedure_audit_line. The instance methods insert or update through SqlAtt, while the
 * static helpers build SQL by hand: Create opens a row, SetDeleted cancels it and Reset reopens
 * it. Each of these three ends by calling CreateProcAuditLine, which copies the row's current
 * state into a new line, so the line table holds a snapshot after each such change. Reset reads
 * those snapshots back to restore the last state that a member completed.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlNameAttribute("waci_procedure_audit")]
    public class WaciProcedureAudit
    {
        [SqlNameAttribute("id", true, true)]
        public int Id { get; private set; }

        [SqlNameAttribute("mem_code")]
        public int MemCode { get; private set; }

        [SqlNameAttribute("t")]
        public DateTime T { get; set; }

        [SqlNameAttribute("proc")]
        public int Proc { get; private set; }

        [SqlNameAttribute("comp_code")]
        public string CompCode { get; private set; }

        [SqlNameAttribute("site")]
        public int? Site { get; private set; }

        [SqlNameAttribute("deleted")]
        public bool Deleted { get; private set; }

        [SqlNameAttribute("proc_completed")]
        public DateTime? ProcCompleted { get; private set; }

        [SqlNameAttribute("proc_completed_comment")]
        public string ProcCompletedComment { get; private set; }

        [SqlNameAttribute("proc_completed_member")]
        public int? ProcCompletedMember { get; private set; }

        [SqlNameAttribute("incident_ref")]
        public string IncidentRef { get; private set; }

        [SqlNameAttribute("action_id")]
        public int? ActionId { get; private set; }

        /// <summary>
        /// Links the source_code text column to SourceCode through EnumExtension. The getter writes
        /// the Description string ("web" or "daemon"), and the setter parses a string back into the
        /// enum.
        /// </summary>
        [SqlNameAttribute("source_code")]
        public string _sourceCode { get { return EnumExtension.GetEnumDescription(SourceCode); } set { SourceCode = (ESourceCode)EnumExtension.Parse(typeof(ESourceCode), value); } }

        public ESourceCode SourceCode { get; private set; }

        [SqlNameAttribute("created")]
        public DateTime Created { get; private set; }

        [SqlNameAttribute("updated", false, true, false, true)]
        public DateTime Updated { get; private set; }

        public enum ESourceCode { [Description("web")] web, [Description("daemon")] daemon }

        /// <summary>
        /// SetDeleted appends the caller's trace to this text. For example, a trace of " level 2"
        /// is stored as "(Procedure cancelled due to automated level change) level 2".
        /// </summary>
        public static readonly string Message_ProcedureCancelled = "(Procedure cancelled due to automated level change)";
        /// <summary>
        /// Used as action_text in audit lines when action_id is NULL or matches no
        /// waci_procedure_action row.
        /// </summary>
        public static readonly string Message_NoAction = "(No Action)";
        public static readonly string Message_ProcedureCreated = "(Procedure created)";
        /// <summary>
        /// Written as the line comment whenever Reset changes the row through either of its
        /// restoring paths.
        /// </summary>
        public static readonly string Message_ProcedureReinstated = "(Procedure automatically reinstated)";

        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("[WaciProcedureAudit Id='{0}' MemCode='{1}' T='{2}' Proc='{3}' CompCode='{4}' Site='{5}' Deleted='{6}' ProcCompleted='{7}' ProcCompletedComment='{8}' ProcCompletedMember='{9}' IncidentRef='{10}' ActionId='{11}' SourceCode='{12}' Created='{13}' ]", Id, MemCode, T.MyDt(), Proc, CompCode, Site, Deleted, ProcCompleted.MyDt(), ProcCompletedComment, ProcCompletedMember, IncidentRef, ActionId, SourceCode, Created.MyDt());
        }

        public WaciProcedureAudit()
        {
        }

        public WaciProcedureAudit(int id)
        {
            this.Id = id;
        }

        /// <summary>
        /// The argument order matches the column order of the SELECT in SelectList. sourceCode is
        /// assigned through _sourceCode, so it is parsed into SourceCode.
        /// </summary>
        public WaciProcedureAudit(int id, int memCode, DateTime t, int proc, string compCode, int? site, bool deleted, DateTime? procCompleted, string procCompletedComment, int? procCompletedMember, string incidentRef, int? actionId, string sourceCode, DateTime created, DateTime updated)
        {
            this.Id = id;
            this.MemCode = memCode;
            this.T = t;
            this.Proc = proc;
            this.CompCode = compCode;
            this.Site = site;
            this.Deleted = deleted;
            this.ProcCompleted = procCompleted;
            this.ProcCompletedComment = procCompletedComment;
            this.ProcCompletedMember = procCompletedMember;
            this.IncidentRef = incidentRef;
            this.ActionId = actionId;
            this._sourceCode = sourceCode;
            this.Created = created;
            this.Updated = updated;
        }

        /// <summary>
        /// Key off the auditId
        /// </summary>
        public string Update(ISql sql)
        {
            // The UPDATE is generated from this instance's mapped properties, and the executed
            // text is returned.
            string sqlText = SqlAtt.GetUpdateQuery(this);

            sql.ExecNon(sqlText);

            return sqlText;
        }

        public string Insert(ISql sql)
        {
            string sqlText = SqlAtt.GetInsertQuery(this);

            sql.ExecNon(sqlText);

            // LastInsertID is read right after the INSERT on the same ISql, so Id holds the new
            // row's key. As with Update, the statement text is returned.
            Id = (int) sql.LastInsertID;

            return sqlText;
        }

        public static WaciProcedureAudit Select(ISql sql, int id)
        {
            string where = "id = " + id.ToString();

            // Reuses SelectList with an id filter and returns the first row, or null when no row
            // matches.
            List<WaciProcedureAudit> l = SelectList(sql, where);

            if(l.Count == 0)
            {
                return null;
            }
            else
            {
                return l[0];
            }
        }

        public static List<WaciProcedureAudit> SelectList(ISql sql, string where = null)
        {
            List<WaciProcedureAudit> l = new List<WaciProcedureAudit>();

            // This column order must match the constructor's parameter order, because rows are
            // read by position.
            string sqlText = "SELECT id, mem_code, t, proc, comp_code, site, deleted, proc_completed, proc_completed_comment, proc_completed_member, incident_ref, action_id, source_code, created, updated FROM waci_procedure_audit";


            // A null or empty filter selects every row; any other text is appended after WHERE
            // exactly as given.
            if(!string.IsNullOrEmpty(where))
            {
                sqlText += " WHERE " + where;
            }

            int i = 0;

            using (IRtMySqlDataReader re = sql.Exec(sqlText))
            {
                while(re.Read())
                {
                    // i restarts at 0 for each row and steps through columns 0 to 14. Site,
                    // proc_completed, proc_completed_comment, proc_completed_member and action_id
                    // use the N getters because they may be NULL.
                    i = 0;

                    WaciProcedureAudit w = new WaciProcedureAudit(
                        re.GetInt32(  i++),
                        re.GetInt32(  i++),
                        re.GetDateTime(i++),
                        re.GetInt32(  i++),
                        re.GetString( i++),
                        re.GetInt32N( i++),
                        re.GetBoolean(i++),
                        re.GetDateTimeN(i++),
                        re.GetStringN(i++),
                        re.GetInt32N(i++),
                        re.GetString(i++),
                        re.GetInt32N(i++),
                        re.GetString(i++),
                        re.GetDateTime(i++),
                        re.GetDateTime(i++));

                    l.Add(w);
                }
            }

            return l;
        }

        /// <summary>
        /// Create a new procedure audit row and return created pk
        /// </summary>
        /// <returns>pk of the newly created WaciProcedureAudit item</returns>
        public static int Create(ISql sqlPar, WaciMember mem, WaciProcedureAuditLedgerLnk lnk)
        {
            // A new row starts undeleted with source 'daemon'. It takes the link's time and
            // procedure id, and the member's company, code and site.
            string sql = "INSERT INTO waci_procedure_audit (comp_code, mem_code, site, t, proc, deleted, source_code, created) VALUES (" + sqlPar.Esc(mem.CompCode) + "," + mem.MemCode.ToString() + "," + mem.SiteNo.ToString() + "," + sqlPar.Esc(lnk.T) + "," + lnk.ProcId.ToString() + ",FALSE,'daemon',NOW())";

            sqlPar.ExecNon(sql);

            // The new key is read before CreateProcAuditLine runs its own INSERT, which could
            // otherwise replace the last insert id.
            int procAudit = (int)sqlPar.LastInsertID;

            CreateProcAuditLine(sqlPar, procAudit, Message_ProcedureCreated);

            return procAudit;
        }

        public static int? Select_Id(ISql sqlPar, int memCode, WaciProcedureAuditLedgerLnk lnk)
        {
            // Matches a procedure on member, exact time and procedure id together. Returns the
            // first matching id, or null if there is none.
            string sql = "SELECT id FROM waci_procedure_audit WHERE mem_code = " + memCode.ToString() + " AND t = " + sqlPar.Esc(lnk.T) + " AND proc = " + lnk.ProcId.ToString();

            using (IRtMySqlDataReader re = sqlPar.Exec(sql))
            {
                if(re.Read())
                {
                    return re.GetInt32(0);
                }
            }

            return null;
        }

        public static List<int> SelectList_Ids(ISql sqlPar, int memCode, DateTime dtStart)
        {
            List<int> l = new List<int>();

            // The start time is inclusive, so a row whose t equals dtStart is included.
            string sql = "SELECT id FROM waci_procedure_audit WHERE mem_code = " + memCode + " AND t >= " + sqlPar.Esc(dtStart);

            using (IRtMySqlDataReader re = sqlPar.Exec(sql))
            {
                while(re.Read())
                {
                    l.Add(re.GetInt32(0));
                }
            }

            return l;
        }

        public static List<int> SelectList_Ids(ISql sqlPar, string compCode, DateTime dtStart)
        {
            List<int> l = new List<int>();

            string sql = "SELECT id FROM waci_procedure_audit WHERE comp_code = " + sqlPar.Esc(compCode) + " AND t >= " + sqlPar.Esc(dtStart);

            using (IRtMySqlDataReader re = sqlPar.Exec(sql))
            {
                while (re.Read())
                {
                    l.Add(re.GetInt32(0));
                }
            }

            return l;
        }

        public static List<int> SelectList_Ids(ISql sqlPar, string where)
        {
            List<int> l = new List<int>();

            // The caller's text is used as the whole WHERE clause.
            string sql = "SELECT id FROM waci_procedure_audit WHERE " + where;

            using (IRtMySqlDataReader re = sqlPar.Exec(sql))
            {
                while(re.Read())
                {
                    l.Add(re.GetInt32(0));
                }
            }

            return l;
        }

        public static void Reset(ISql sqlPar, WaciProcedureAuditLedgerLnk lnk)
        {
            // ProcAuditId must be set on the link; calling .Value when it is null throws
            // InvalidOperationException.
            int procAudit = lnk.ProcAuditId.Value;

            // 1) If the previous waci_procedure_audit record is available, then copy that in
            if(Reset_FromPreviousRecord(sqlPar, lnk))
            {
                return;
            }

            // 2) If the deleted record is deleted BECAUSE OF a manual, then don't revert it
            if(IsManualDeletion(sqlPar, procAudit))
            {
                return;
            }

            // 3) Otherwise, mark the procedure as undeleted, and the comment as reopened by system
            string sql = "UPDATE waci_procedure_audit SET deleted = FALSE, proc_completed = NULL, proc_completed_comment = NULL, proc_completed_member = NULL, incident_ref = '', action_id = NULL, source_code = 'daemon', t = " + sqlPar.Esc(lnk.T) + " WHERE id = " + procAudit;

            sqlPar.ExecNon(sql);

            CreateProcAuditLine(sqlPar, procAudit, Message_ProcedureReinstated);
        }

        /// <summary>
        /// Treats a row as manually deleted when it is deleted and proc_completed_member is set.
        /// This is the opposite of the system deletions that SetDeleted writes with a NULL member.
        /// </summary>
        private static bool IsManualDeletion(ISql sqlPar, int procAudit)
        {
            bool manualDelete = false;

            string sql = "SELECT deleted, proc_completed_member FROM waci_procedure_audit WHERE id = " + procAudit;

            using (IRtMySqlDataReader re = sqlPar.Exec(sql))
            {
                re.Read();

                manualDelete =  re.GetBoolean(0) && (re.IsDBNull(1) == false);
            }

            return manualDelete;
        }

        private static bool Reset_FromPreviousRecord(ISql sqlPar, WaciProcedureAuditLedgerLnk lnk)
        {
            int procAudit = lnk.ProcAuditId.Value;

            // Confirm this line is deleted
            string sql = "SELECT deleted, proc_completed_member FROM waci_procedure_audit WHERE id = " + procAudit;

            bool deleted = false;

            using (IRtMySqlDataReader re = sqlPar.Exec(sql))
            {
                if(re.Read() == false)
                {
                    return false;
                }

                // Only a system deletion qualifies here: a deleted row with no completing member,
                // as SetDeleted leaves it. A missing row, a live row or a manual deletion returns
                // false, and Reset moves on to its next steps.
                deleted = re.GetBoolean(0) && (re.IsDBNull(1));
            }

            if (deleted == false)
            {
                return false;
            }

            // Get the last updated line
            int? procAuditLine = null;

            // Picks the newest history line that a member completed. LIMIT 1 means the loop reads
            // at most one id; if there is none, the row cannot be restored this way.
            sql = "SELECT id FROM waci_procedure_audit_line WHERE audit_id = " + procAudit + " AND proc_completed_member IS NOT NULL ORDER BY t DESC LIMIT 1";

            using (IRtMySqlDataReader re = sqlPar.Exec(sql))
            {
                while(re.Read())
                {
                    procAuditLine = re.GetInt32(0);
                }
            }

            if(procAuditLine == null)
            {
                return false;
            }


            // Copy the line back into the procedure
            sql = "SELECT proc_completed, proc_completed_comment, proc_completed_member, incident_ref, action_id, deleted, source_code FROM waci_procedure_audit_line WHERE id = " + procAuditLine.Value;

            string copyInCommand = string.Empty;

            using (IRtMySqlDataReader re = sqlPar.Exec(sql))
            {
                while (re.Read())
                {
                    // re.GetBoolean(5) is concatenated as True or False, which MySQL reads as its
                    // boolean keywords. Nullable columns become the literal NULL rather than an
                    // escaped value.
                    copyInCommand = "UPDATE waci_procedure_audit SET deleted = " +
                        re.GetBoolean(5) + ", proc_completed = " +
                        (re.IsDBNull(0) ? "NULL" : sqlPar.Esc(re.GetDateTime(0))) + ", proc_completed_comment = " +
                        (re.IsDBNull(1) ? "NULL" : sqlPar.Esc(re.GetString(1))) + ", proc_completed_member = " +
                        (re.IsDBNull(2) ? "NULL" : re.GetInt32(2).ToString()) + ", incident_ref = " +
                        sqlPar.Esc(re.GetString(3)) + ", action_id = " +
                        (re.IsDBNull(4) ? "NULL" : re.GetInt32(4).ToString()) + ", source_code = " +
                        sqlPar.Esc(re.GetString(6)) + 
                        " WHERE id = " + procAudit;
                }
            }

            // This is empty when the chosen line was not found on the second read; in that case
            // nothing is changed.
            if(copyInCommand.Length == 0)
            {
                return false;
            }

            sqlPar.ExecNon(copyInCommand);


            // Records the restored state as a new line, with the reinstated message in place of
            // the copied comment.
            CreateProcAuditLine(sqlPar, procAudit, Message_ProcedureReinstated);

            return true;
        }

        public static void SetDeleted(ISql sqlPar, int auditId, string trace)
        {
            // Clearing proc_completed_member marks this as a system deletion, which is what
            // Reset_FromPreviousRecord later looks for. proc_completed takes the database's
            // current time.
            string sql = "UPDATE waci_procedure_audit SET deleted = TRUE, proc_completed = NOW(), proc_completed_comment = " + sqlPar.Esc(Message_ProcedureCancelled + trace) + ", proc_completed_member = NULL, source_code = 'daemon' WHERE id = " + auditId.ToString();

            sqlPar.ExecNon(sql);

            // No override is passed, so the line copies the cancel message and trace that were
            // just stored.
            CreateProcAuditLine(sqlPar, auditId);
        }


        /// <summary>
        /// Background method that copies the "waci_procedure_audit" state into the line
        /// </summary>
        public static void CreateProcAuditLine(ISql sqlPar, int procAudit, string commentOverride = null)
        {
            // Reads the row's current state; columns 5 to 8 are deleted, proc, mem_code and
            // source_code.
            string sql = "SELECT proc_completed, proc_completed_comment, proc_completed_member, incident_ref, action_id, deleted, proc, mem_code, source_code FROM waci_procedure_audit WHERE id = " + procAudit;

            string rsDone = string.Empty;

            using (IRtMySqlDataReader re = sqlPar.Exec(sql))
            {
                while(re.Read())
                {
                    string comment;

                    // The comment comes from the override when one is given, otherwise from the
                    // stored proc_completed_comment, otherwise it is NULL.
                    if(commentOverride != null)
                    {
                        comment = commentOverride;
                    }
                    else if(re.IsDBNull(1))
                    {
                        comment = null;
                    }
                    else
                    {
                        comment = re.GetString(1);
                    }


                    // proc_text and action_text are looked up by subqueries when the line is
                    // inserted. If action_id is set but matches no action row, IFNULL falls back
                    // to the no-action message.
                    rsDone = "INSERT INTO waci_procedure_audit_line (audit_id, mem_code, t, deleted, proc, proc_text, proc_completed, proc_completed_comment, proc_completed_member, incident_ref, action_id, action_text, source_code, created) VALUES (" + procAudit + "," + re.GetInt32(7) + ",NOW()," + sqlPar.Esc(re.GetBoolean(5)) + "," + re.GetInt32(6) + ",(SELECT descript FROM waci_procedure WHERE id = " + re.GetInt32(6) + ")," + (re.IsDBNull(0) ? "NULL" : sqlPar.Esc(re.GetDateTime(0))) + "," + sqlPar.Esc(comment) + "," + (re.IsDBNull(2) ? "NULL" : re.GetInt32(2).ToString()) + "," + sqlPar.Esc(re.GetString(3)) + "," + (re.IsDBNull(4) ? "NULL" : re.GetInt32(4).ToString()) + "," + (re.IsDBNull(4) ? sqlPar.Esc(Message_NoAction) : "IFNULL((SELECT action FROM waci_procedure_action WHERE id = " + re.GetInt32(4) + ")," + sqlPar.Esc(Message_NoAction) + ")" ) + "," + sqlPar.Esc(re.GetString(8)) + ",NOW())";
                }
            }

            // The INSERT runs only after the reader is disposed, and nothing is written when no
            // row has the given id.
            if(rsDone.Length > 0)
            {
                sqlPar.ExecNon(rsDone);
            }
        }
    }
}
