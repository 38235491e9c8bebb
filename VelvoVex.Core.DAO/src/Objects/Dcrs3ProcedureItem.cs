/*
 * Maps rows of the dcrs3_procedure_item table to objects and provides create, read, update and
 * bulk-insert operations over an ISql connection. Reads build a SELECT whose column order matches
 * the ordinal reads in PopRec, which feeds the private all-field constructor. Writes hand the
 * object to SqlAtt, which builds INSERT or UPDATE text from the SqlName attributes on the
 * properties. Two enum properties are stored through string twins that convert to and from the
 * column text. A static cache, registered with AutoCache, holds records under primary-key or
 * unique-key strings when a caller asks for caching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;
using System.Collections;
using System.Net.Mail;
using System.Data;
using System.Xml.XPath;


#pragma warning disable 1591

namespace VelvoVex.Core.DAO.Objects
{
    using EOpenState = VelvoVex.Core.DAO.Objects.EDcrs3OpenState;
    /// <summary>
    /// Names the table that SqlAtt and the cache use; the same name appears in every hand-written
    /// query, in SqlFieldNames and in SqlTableName, so a rename must change all of them.
    /// </summary>
    [SqlName("dcrs3_procedure_item", false, true, false, false, false)]
    public class Dcrs3ProcedureItem : IDbCrud
    {
        #region [New_C]  +++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

        /// <summary>
        /// Builds a new record that has not yet been saved: Id stays 0 until Insert reads the
        /// generated key, and Created and Updated keep their default values.
        /// </summary>
        [DebuggerStepThrough]
        public Dcrs3ProcedureItem(
            int procedureId,
            int procedureTemplateId,
            int? procedureTemplateAuditId,
            int profileId,
            int memCode,
            string compCode,
            int siteNo,
            DateTime tLevelUp,
            decimal levelNow,
            string descript,
            EDcrs3ProcType procType,
            int? trainIntent,
            int? trainSchedule,
            DateTime? procCompleted,
            string procCompletedComment,
            int? procCompletedMember,
            EOpenState openState,
            bool redundant,
            string incidentRef,
            int? actionId,
            string forcedProcManualInfCode
        )
        {
            // Enums are assigned directly here, unlike the private constructor, which receives the
            // stored text and parses it.
            this.ProcedureId = procedureId;
            this.ProcedureTemplateId = procedureTemplateId;
            this.ProcedureTemplateAuditId = procedureTemplateAuditId;
            this.ProfileId = profileId;
            this.MemCode = memCode;
            this.CompCode = compCode;
            this.SiteNo = siteNo;
            this.TLevelUp = tLevelUp;
            this.LevelNow = levelNow;
            this.Descript = descript;
            this.ProcType = procType;
            this.TrainIntent = trainIntent;
            this.TrainSchedule = trainSchedule;
            this.ProcCompleted = procCompleted;
            this.ProcCompletedComment = procCompletedComment;
            this.ProcCompletedMember = procCompletedMember;
            this.OpenState = openState;
            this.Redundant = redundant;
            this.IncidentRef = incidentRef;
            this.ActionId = actionId;
            this.ForcedProcManualInfCode = forcedProcManualInfCode;
        }

        #endregion

        #region [DB_I]  ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

        /// <summary>
        /// Only this class sets the key, from PopRec or from the value returned after Insert.
        /// </summary>
        [SqlName("id", true, true, false, false, true)]  
        public int Id { get; private set; }

        [SqlName("procedure_id", false, true, false, false, false)]  
        public int ProcedureId { get; set; }

        [SqlName("procedure_template_id", false, true, false, false, false)]  
        public int ProcedureTemplateId { get; set; }

        [SqlName("procedure_template_audit_id", false, true, false, false, false)]  
        public int? ProcedureTemplateAuditId { get; set; }

        [SqlName("profile_id", false, true, false, false, false)]
        public int ProfileId { get; set; }

        [SqlName("mem_code", false, true, false, false, false)]
        public int MemCode { get; set; }

        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; set; }

        [SqlName("site_no", false, true, false, false, false)]
        public int SiteNo { get; set; }

        [SqlName("t_level_up", false, true, false, false, false)]  
        public DateTime TLevelUp { get; set; }

        [SqlName("level_now", false, true, false, false, false)]  
        public decimal LevelNow { get; set; }

        [SqlName("descript", false, true, false, false, false)]
        public string Descript { get; set; }

        /// <summary>
        /// Column-facing twin of ProcType: reading gives the enum's description text, writing
        /// parses text back into the enum. SqlAtt and the private constructor go through this
        /// member, so the text stored in the column must parse as an EDcrs3ProcType.
        /// </summary>
        [SqlName("proc_type", false, true, false, false, false)]
        public string _procType { get { return ProcType.GetEnumDescription(); } set { ProcType = (EDcrs3ProcType)EnumExtension.Parse(typeof(EDcrs3ProcType), value); } }
        /// <summary>
        /// Carries no SqlName attribute, so only its string twin above maps to a column.
        /// </summary>
        public EDcrs3ProcType ProcType { get; set; }

        [SqlName("train_intent", false, true, false, false, false)]
        public int? TrainIntent { get; set; }

        [SqlName("train_schedule", false, true, false, false, false)]
        public int? TrainSchedule { get; set; }

        [SqlName("proc_completed", false, true, false, false, false)]  
        public DateTime? ProcCompleted { get; set; }

        [SqlName("proc_completed_comment", false, true, false, false, false)]
        public string ProcCompletedComment { get; set; }

        [SqlName("proc_completed_member", false, true, false, false, false)]
        public int? ProcCompletedMember { get; set; }

        /// <summary>
        /// Same two-way conversion as _procType, for the open_state column and the EOpenState alias
        /// of EDcrs3OpenState.
        /// </summary>
        [SqlName("open_state", false, true, false, false, false)]
        public string _openState { get { return OpenState.GetEnumDescription(); } set { OpenState = (EOpenState)EnumExtension.Parse(typeof(EOpenState), value); } }
        public EOpenState OpenState { get; set; }

        [SqlName("redundant", false, true, false, false, false)]
        public bool Redundant { get; set; }

        [SqlName("incident_ref", false, true, false, false, false)]
        public string IncidentRef { get; set; }

        [SqlName("action_id", false, true, false, false, false)]
        public int? ActionId { get; set; }

        [SqlName("forced_proc_manual_inf_code", false, true, false, false, false)]
        public string ForcedProcManualInfCode { get; set; }

        /// <summary>
        /// Created and Updated share a flag that differs from the other columns, and neither is set
        /// by the public constructor; their values come back only when the row is read.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; set; }

        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; set; }

        #endregion

        #region [DB_G]  +++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

        // only primary key
        // format: "[PK Key1='{0}' Key2='{1}' ...]"
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            // Identifies the record by key alone, for example "[PK Id='42' ]".
            return String.Format("[PK Id='{0}' ]"
                , Id);
        }

        // all attributes
        // format: "[Dcrs3ProcedureItem Id='{0}' ProcedureId='{1}' ...]"
        [DebuggerStepThrough]
        public override string ToString()
        {
            // Placeholders {0} to {21} match the numbered arguments below; adding a field means
            // adding both a placeholder and an argument in the same position. Created and Updated
            // are left out. Dates are formatted with the MyDt helper, which also accepts the
            // nullable ProcCompleted.
            return String.Format("[Dcrs3ProcedureItem Id='{0}' ProcedureId='{1}' ProcedureTemplateId='{2}' ProcedureTemplateAuditId='{3}' ProfileId='{4}' MemCode='{5}' CompCode='{6}' SiteNo='{7}' TLevelUp='{8}' LevelNow='{9}' Descript='{10}' ProcType='{11}' TrainIntent='{12}' TrainSchedule='{13}' ProcCompleted='{14}' ProcCompletedComment='{15}' ProcCompletedMember='{16}' OpenState='{17}' Redundant='{18}' IncidentRef='{19}' ActionId='{20}' ForcedProcManualInfCode='{21}' ]"
                , /*00*/ Id
                , /*01*/ ProcedureId
                , /*02*/ ProcedureTemplateId
                , /*03*/ ProcedureTemplateAuditId
                , /*04*/ ProfileId
                , /*05*/ MemCode
                , /*06*/ CompCode
                , /*07*/ SiteNo
                , /*08*/ TLevelUp.MyDt()
                , /*09*/ LevelNow
                , /*10*/ Descript
                , /*11*/ ProcType
                , /*12*/ TrainIntent
                , /*13*/ TrainSchedule
                , /*14*/ ProcCompleted.MyDt()
                , /*15*/ ProcCompletedComment
                , /*16*/ ProcCompletedMember
                , /*17*/ OpenState
                , /*18*/ Redundant
                , /*19*/ IncidentRef
                , /*20*/ ActionId
                , /*21*/ ForcedProcManualInfCode
                );
        }

        // all attributes
        [DebuggerStepThrough]
        private Dcrs3ProcedureItem(
            int id, 
            int procedureId, 
            int procedureTemplateId, 
            int? procedureTemplateAuditId, 
            int profileId, 
            int memCode, 
            string compCode, 
            int siteNo, 
            DateTime tLevelUp, 
            decimal levelNow, 
            string descript, 
            string procType, 
            int? trainIntent, 
            int? trainSchedule, 
            DateTime? procCompleted, 
            string procCompletedComment, 
            int? procCompletedMember, 
            string openState, 
            bool redundant,
            string incidentRef, 
            int? actionId, 
            string forcedProcManualInfCode, 
            DateTime created, 
            DateTime updated)
        {
            // Used only by PopRec, with arguments in the order of the SELECT columns.
            this.Id = id;
            this.ProcedureId = procedureId;
            this.ProcedureTemplateId = procedureTemplateId;
            this.ProcedureTemplateAuditId = procedureTemplateAuditId;
            this.ProfileId = profileId;
            this.MemCode = memCode;
            this.CompCode = compCode;
            this.SiteNo = siteNo;
            this.TLevelUp = tLevelUp;
            this.LevelNow = levelNow;
            this.Descript = descript;
            // Assigns through the string twin so the stored text is parsed into ProcType.
            this._procType = procType;
            this.TrainIntent = trainIntent;
            this.TrainSchedule = trainSchedule;
            this.ProcCompleted = procCompleted;
            this.ProcCompletedComment = procCompletedComment;
            this.ProcCompletedMember = procCompletedMember;
            // Same parse step, here for OpenState.
            this._openState = openState;
            this.Redundant = redundant;
            this.IncidentRef = incidentRef;
            this.ActionId = actionId;
            this.ForcedProcManualInfCode = forcedProcManualInfCode;
            this.Created = created;
            this.Updated = updated;
        }

        #endregion

        #region [DB_U]  +++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
        
        /// <summary>
        /// Writes every mapped property back to the row. The query text is returned so callers can
        /// log it. The cache is not touched, so cached copies of this row keep their old values
        /// until they pass MaxCacheAge.
        /// </summary>
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // SqlAtt builds the statement from the SqlName attributes, so any property that has
            // one takes part.
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        #endregion

        #region [DB_C]  +++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

        /// <summary>
        /// Shortcut that uses the default insert option.
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.None);
        }
        /// <summary>
        /// Runs one INSERT and copies the generated key into Id, so the object can be updated or
        /// selected by key right away.
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // Passes false in the position where BulkInsert passes includePrimaryKey.
            string query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);
            // Reads the generated key from the same connection straight after the insert and casts
            // it to int.
            this.Id = (int) sql.LastInsertID;
            return query;
        }

        #endregion

        #region [DB_R]  +++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

        /// <summary>
        /// Full column list used by SelectList; the same list is repeated inside the other queries.
        /// Its order must match the ordinals in PopRec.
        /// </summary>
        private const string SelectFieldList = "SELECT `dcrs3_procedure_item`.`id`, `dcrs3_procedure_item`.`procedure_id`, `dcrs3_procedure_item`.`procedure_template_id`, `dcrs3_procedure_item`.`procedure_template_audit_id`, `dcrs3_procedure_item`.`profile_id`, `dcrs3_procedure_item`.`mem_code`, `dcrs3_procedure_item`.`comp_code`, `dcrs3_procedure_item`.`site_no`, `dcrs3_procedure_item`.`t_level_up`, `dcrs3_procedure_item`.`level_now`, `dcrs3_procedure_item`.`descript`, `dcrs3_procedure_item`.`proc_type`, `dcrs3_procedure_item`.`train_intent`, `dcrs3_procedure_item`.`train_schedule`, `dcrs3_procedure_item`.`proc_completed`, `dcrs3_procedure_item`.`proc_completed_comment`, `dcrs3_procedure_item`.`proc_completed_member`, `dcrs3_procedure_item`.`open_state`, `dcrs3_procedure_item`.`redundant`, `dcrs3_procedure_item`.`incident_ref`, `dcrs3_procedure_item`.`action_id`, `dcrs3_procedure_item`.`forced_proc_manual_inf_code`, `dcrs3_procedure_item`.`created`, `dcrs3_procedure_item`.`updated` FROM `dcrs3_procedure_item`";

        // by PK1 
        [DebuggerStepThrough]
        public static Dcrs3ProcedureItem Select(ISql sql, int id, bool useCache = false)
        {
            // With caching on, a fresh entry is returned without a query. Otherwise the row is
            // read through the non-cached path and then stored.
            if (useCache)
            {
                // Primary-key entries use "PK_" plus the id, for example "PK_42"; SelectList_Int
                // stores records under the same pattern, so the two share entries.
                string cacheKey = $"PK_{id}";
                {
                    Dcrs3ProcedureItem ret = _cache.Get(cacheKey);
                    // A stored miss comes back as null and is treated like no entry, so a missing
                    // id is queried again on every call.
                    if (ret != null) return ret;
                }
                {
                    // Calls itself with caching off to do the read, then stores the result, even
                    // when it is null.
                    Dcrs3ProcedureItem ret = Dcrs3ProcedureItem.Select(sql, id, false);
                    _cache.Set(cacheKey, ret);
                    return ret;
                }
            }

            // The id passes through sql.Esc before it is joined into the text.
            string query = "SELECT `dcrs3_procedure_item`.`id`, `dcrs3_procedure_item`.`procedure_id`, `dcrs3_procedure_item`.`procedure_template_id`, `dcrs3_procedure_item`.`procedure_template_audit_id`, `dcrs3_procedure_item`.`profile_id`, `dcrs3_procedure_item`.`mem_code`, `dcrs3_procedure_item`.`comp_code`, `dcrs3_procedure_item`.`site_no`, `dcrs3_procedure_item`.`t_level_up`, `dcrs3_procedure_item`.`level_now`, `dcrs3_procedure_item`.`descript`, `dcrs3_procedure_item`.`proc_type`, `dcrs3_procedure_item`.`train_intent`, `dcrs3_procedure_item`.`train_schedule`, `dcrs3_procedure_item`.`proc_completed`, `dcrs3_procedure_item`.`proc_completed_comment`, `dcrs3_procedure_item`.`proc_completed_member`, `dcrs3_procedure_item`.`open_state`, `dcrs3_procedure_item`.`redundant`, `dcrs3_procedure_item`.`incident_ref`, `dcrs3_procedure_item`.`action_id`, `dcrs3_procedure_item`.`forced_proc_manual_inf_code`, `dcrs3_procedure_item`.`created`, `dcrs3_procedure_item`.`updated` FROM `dcrs3_procedure_item` WHERE `dcrs3_procedure_item`.`id` = " + (sql.Esc(id));
            using (IRtMySqlDataReader reader = sql.Exec(query))
            {
                // Only the first row is used; if there is none, the method falls through to return
                // null.
                if (reader.Read())
                {
                    return Dcrs3ProcedureItem.PopRec(reader);
                }
            }
            // No matching row yields null, not an exception.
            return null;
        }

        // by UK 
        [DebuggerStepThrough]
        public static Dcrs3ProcedureItem Select(ISql sql, int procedureId, int procedureTemplateId, bool useCache = false)
        {
            if (useCache)
            {
                // Unique-key entries use "UK0_" plus both values, for example "UK0_7_3". They
                // never meet the "PK_" entries, so a record cached by SelectList is not found
                // here.
                string cacheKey = $"UK0_{procedureId}_{procedureTemplateId}";
                {
                    Dcrs3ProcedureItem ret = _cache.Get(cacheKey);
                    if (ret != null) return ret;
                }
                {
                    Dcrs3ProcedureItem ret = Dcrs3ProcedureItem.Select(sql, procedureId, procedureTemplateId, false);
                    _cache.Set(cacheKey, ret);
                    return ret;
                }
            }

            // Filters on the unique pair (procedure_id, procedure_template_id), so at most one row
            // is expected.
            string query = "SELECT `dcrs3_procedure_item`.`id`, `dcrs3_procedure_item`.`procedure_id`, `dcrs3_procedure_item`.`procedure_template_id`, `dcrs3_procedure_item`.`procedure_template_audit_id`, `dcrs3_procedure_item`.`profile_id`, `dcrs3_procedure_item`.`mem_code`, `dcrs3_procedure_item`.`comp_code`, `dcrs3_procedure_item`.`site_no`, `dcrs3_procedure_item`.`t_level_up`, `dcrs3_procedure_item`.`level_now`, `dcrs3_procedure_item`.`descript`, `dcrs3_procedure_item`.`proc_type`, `dcrs3_procedure_item`.`train_intent`, `dcrs3_procedure_item`.`train_schedule`, `dcrs3_procedure_item`.`proc_completed`, `dcrs3_procedure_item`.`proc_completed_comment`, `dcrs3_procedure_item`.`proc_completed_member`, `dcrs3_procedure_item`.`open_state`, `dcrs3_procedure_item`.`redundant`, `dcrs3_procedure_item`.`incident_ref`, `dcrs3_procedure_item`.`action_id`, `dcrs3_procedure_item`.`forced_proc_manual_inf_code`, `dcrs3_procedure_item`.`created`, `dcrs3_procedure_item`.`updated` FROM `dcrs3_procedure_item` WHERE `dcrs3_procedure_item`.`procedure_id` = " + (sql.Esc(procedureId)) + " AND `dcrs3_procedure_item`.`procedure_template_id` = " + (sql.Esc(procedureTemplateId));
            using (IRtMySqlDataReader reader = sql.Exec(query))
            {
                if (reader.Read())
                {
                    return Dcrs3ProcedureItem.PopRec(reader);
                }
            }
            return null;
        }

        // attributes can be used in [where]: all, format: "`Dcrs3ProcedureItem`.`Id`, `Dcrs3ProcedureItem`.`ProcedureId`, `Dcrs3ProcedureItem`.`ProcedureTemplateId`, `Dcrs3ProcedureItem`.`ProcedureTemplateAuditId`, `Dcrs3ProcedureItem`.`ProfileId`, `Dcrs3ProcedureItem`.`MemCode`, `Dcrs3ProcedureItem`.`CompCode`, `Dcrs3ProcedureItem`.`SiteNo`, `Dcrs3ProcedureItem`.`TLevelUp`, `Dcrs3ProcedureItem`.`LevelNow`, `Dcrs3ProcedureItem`.`Descript`, `Dcrs3ProcedureItem`.`ProcType`, `Dcrs3ProcedureItem`.`TrainIntent`, `Dcrs3ProcedureItem`.`TrainSchedule`, `Dcrs3ProcedureItem`.`ProcCompleted`, `Dcrs3ProcedureItem`.`ProcCompletedComment`, `Dcrs3ProcedureItem`.`ProcCompletedMember`, `Dcrs3ProcedureItem`.`OpenState`, `Dcrs3ProcedureItem`.`Redundant`, `Dcrs3ProcedureItem`.`IncidentRef`, `Dcrs3ProcedureItem`.`ActionId`, `Dcrs3ProcedureItem`.`ForcedProcManualInfCode`, `Dcrs3ProcedureItem`.`Created`, `Dcrs3ProcedureItem`.`Updated`"
        // primary key: [Id]
        // unique key (0): [ProcedureId, ProcedureTemplateId]
        [DebuggerStepThrough]
        public static List<Dcrs3ProcedureItem> SelectList(ISql sql, string where = null, bool addResultToCache = false)
        {
            // SelectFieldList contains list of field names
            string query = SelectFieldList;
            // With a null or empty filter, every row of the table is returned.
            if (!String.IsNullOrEmpty(where))
            {
                // The filter text is appended as given, with no escaping. It must be valid MySQL
                // and should name columns in table-qualified form, such as the strings in
                // SqlFieldNames.
                query += " WHERE " + where;
            }
            return SelectList_Int(sql, query, addResultToCache);
        }

        // attributes can be used in [ON] and [join] clauses: all, format: "`Dcrs3ProcedureItem`.`Id`, `Dcrs3ProcedureItem`.`ProcedureId`, `Dcrs3ProcedureItem`.`ProcedureTemplateId`, `Dcrs3ProcedureItem`.`ProcedureTemplateAuditId`, `Dcrs3ProcedureItem`.`ProfileId`, `Dcrs3ProcedureItem`.`MemCode`, `Dcrs3ProcedureItem`.`CompCode`, `Dcrs3ProcedureItem`.`SiteNo`, `Dcrs3ProcedureItem`.`TLevelUp`, `Dcrs3ProcedureItem`.`LevelNow`, `Dcrs3ProcedureItem`.`Descript`, `Dcrs3ProcedureItem`.`ProcType`, `Dcrs3ProcedureItem`.`TrainIntent`, `Dcrs3ProcedureItem`.`TrainSchedule`, `Dcrs3ProcedureItem`.`ProcCompleted`, `Dcrs3ProcedureItem`.`ProcCompletedComment`, `Dcrs3ProcedureItem`.`ProcCompletedMember`, `Dcrs3ProcedureItem`.`OpenState`, `Dcrs3ProcedureItem`.`Redundant`, `Dcrs3ProcedureItem`.`IncidentRef`, `Dcrs3ProcedureItem`.`ActionId`, `Dcrs3ProcedureItem`.`ForcedProcManualInfCode`, `Dcrs3ProcedureItem`.`Created`, `Dcrs3ProcedureItem`.`Updated`"
        // primary key: [Id]
        // unique key (0): [ProcedureId, ProcedureTemplateId]
        [DebuggerStepThrough]
        public static List<Dcrs3ProcedureItem> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
        {
            // The join text follows "JOIN " directly, so it must carry the joined table and its ON
            // clause. Only this table's columns are selected, so the ordinals PopRec reads stay
            // valid.
            string query = "SELECT `dcrs3_procedure_item`.`id`, `dcrs3_procedure_item`.`procedure_id`, `dcrs3_procedure_item`.`procedure_template_id`, `dcrs3_procedure_item`.`procedure_template_audit_id`, `dcrs3_procedure_item`.`profile_id`, `dcrs3_procedure_item`.`mem_code`, `dcrs3_procedure_item`.`comp_code`, `dcrs3_procedure_item`.`site_no`, `dcrs3_procedure_item`.`t_level_up`, `dcrs3_procedure_item`.`level_now`, `dcrs3_procedure_item`.`descript`, `dcrs3_procedure_item`.`proc_type`, `dcrs3_procedure_item`.`train_intent`, `dcrs3_procedure_item`.`train_schedule`, `dcrs3_procedure_item`.`proc_completed`, `dcrs3_procedure_item`.`proc_completed_comment`, `dcrs3_procedure_item`.`proc_completed_member`, `dcrs3_procedure_item`.`open_state`, `dcrs3_procedure_item`.`redundant`, `dcrs3_procedure_item`.`incident_ref`, `dcrs3_procedure_item`.`action_id`, `dcrs3_procedure_item`.`forced_proc_manual_inf_code`, `dcrs3_procedure_item`.`created`, `dcrs3_procedure_item`.`updated` FROM `dcrs3_procedure_item` JOIN " + join;
            if (!String.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }
            return SelectList_Int(sql, query, addResultToCache);
        }

        /// <summary>
        /// Shared by both list methods: it reads every row into a list, then fills the cache if
        /// asked. An empty result gives an empty list, never null.
        /// </summary>
        private static List<Dcrs3ProcedureItem> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {
            List<Dcrs3ProcedureItem> ret = new List<Dcrs3ProcedureItem>();
            using (IRtMySqlDataReader reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    ret.Add(Dcrs3ProcedureItem.PopRec(reader));
                }
            }
            // Caching happens after the reader is disposed, so the lock is not held while the
            // query runs.
            if (addResultToCache)
            {
                foreach (Dcrs3ProcedureItem rec in ret) // Dcrs3ProcedureItem
                {
                    // Uses the "PK_" key pattern, so later Select calls by id can return these
                    // records.
                    string cacheKey = $"PK_{rec.Id}";
                    _cache.Set(cacheKey, rec);
                }
            }
            return ret;
        }

        // populates record (all fields) from data reader
        private static Dcrs3ProcedureItem PopRec(IRtMySqlDataReader r)
        {
            // Ordinals 0 to 23 must follow the column order of the SELECT text. The N-suffixed
            // readers are used for nullable columns, and the enum columns are read as text for the
            // constructor to parse.
            return new Dcrs3ProcedureItem(
                r.GetInt32(0), // #0 id
                r.GetInt32(1), // #1 procedure_id
                r.GetInt32(2), // #2 procedure_template_id
                r.GetInt32N(3), // #3 procedure_template_audit_id
                r.GetInt32(4), // #4 profile_id
                r.GetInt32(5), // #5 mem_code
                r.GetString(6), // #6 comp_code
                r.GetInt32(7), // #7 site_no
                r.GetDateTime(8), // #8 t_level_up
                r.GetDecimal(9), // #9 level_now
                r.GetString(10), // #10 descript
                r.GetString(11), // #11 proc_type
                r.GetInt32N(12), // #12 train_intent
                r.GetInt32N(13), // #13 train_schedule
                r.GetDateTimeN(14), // #14 proc_completed
                r.GetStringN(15), // #15 proc_completed_comment
                r.GetInt32N(16), // #16 proc_completed_member
                r.GetString(17), // #17 open_state
                r.GetBoolean(18), // #18 redundant
                r.GetString(19), // #19 incident_ref
                r.GetInt32N(20), // #20 action_id
                r.GetStringN(21), // #21 forced_proc_manual_inf_code
                r.GetDateTime(22), // #22 created
                r.GetDateTime(23)); // #23 updated
        }

        #endregion

        #region "[BULK INSERT] [IDbBulkInsert]"

        /// <summary>
        /// Sends many rows as few multi-row INSERT statements. Unlike Insert, it does not set Id on
        /// the items.
        /// </summary>
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<Dcrs3ProcedureItem> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
        {
            // A null or empty input returns before any SQL is sent. The Count() call enumerates
            // the items once more before the loop.
            if (items == null || items.Count() == 0)
            {
                return;
            }

            StringBuilder query = new StringBuilder();
            foreach (Dcrs3ProcedureItem item in items)
            {
                // An empty builder means a new statement, either the first one or the next after a
                // flush, so it needs the INSERT header before its first row.
                if (query.Length == 0)
                {
                    // includePrimaryKey and insertOption shape the column header; the same
                    // includePrimaryKey flag goes to each row below so the values line up with the
                    // header's columns.
                    query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else
                {
                    // Later rows join the same statement as extra value tuples, separated by
                    // commas.
                    query.Append(", ");
                }
                query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // Flushes once the text passes the packet limit minus 1024 bytes. For example, if
                // maxPacketSize were 1048576, a statement would be sent as soon as it grew past
                // 1047552 characters. The check runs after a row is appended, so a statement can
                // go past the threshold by up to one row.
                if (query.Length > SqlAtt.maxPacketSize - 1024)
                {
                    sql.ExecNon(query);
                    // Clearing the builder makes the next item start a new statement with its own
                    // header.
                    query.Length = 0;
                }
            }
            // Sends what is left after the loop; this is skipped if the last row caused a flush
            // that emptied the builder.
            if (query.Length > 0)
            {
                sql.ExecNon(query);
            }
        }

        #endregion

        #region [CACHE]

        /// <summary>
        /// One cache for the whole class, created with the type, so every Select and SelectList in
        /// the process shares it.
        /// </summary>
        private readonly static Cache _cache = new Cache();
        /// <summary>
        /// Record cache keyed by strings; AutoCache sets its maximum age and can see its records
        /// through Items and clear them through Flush.
        /// </summary>
        private class Cache : IAutoCache
        {
            /// <summary>
            /// Every access in Items, Flush, Get and Set locks on this dictionary.
            /// </summary>
            readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

            public Cache()
            {
                // Registering returns the maximum age that Get checks entries against.
                this.MaxCacheAge = AutoCache.RegisterCache(this);
            }

            /// <summary>
            /// Returns a copy of the values taken under the lock, so callers can iterate without
            /// holding it. Keys whose entries expired hold null, so the copy can contain nulls.
            /// </summary>
            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    lock (_items)
                    {
                        // Presizing to the current count avoids regrowing the list while it is
                        // filled.
                        List<ICacheRec> ret = new List<ICacheRec>(_items.Count);
                        foreach (CacheRec item in _items.Values)
                        {
                            ret.Add(item);
                        }
                        return ret;
                    }
                }
            }
            /// <summary>
            /// An entry is fresh only while its age is strictly below this value.
            /// </summary>
            public TimeSpan MaxCacheAge { get; set; }

            public string CacheTableName { get { return "dcrs3_procedure_item"; } }
            /// <summary>
            /// Empties the dictionary, so every key is read from the database again on its next
            /// lookup.
            /// </summary>
            public void Flush()
            {
                lock (_items)
                {
                    _items.Clear();
                }
            }
            /// <summary>
            /// Counts keys, including those whose entries were nulled on expiry.
            /// </summary>
            public int Count()
            {
                return _items.Count();
            }
            /// <summary>
            /// Returns the cached record only when the key exists, its entry is not null and the
            /// entry is younger than MaxCacheAge; every other case returns null.
            /// </summary>
            public Dcrs3ProcedureItem Get(string cacheKey)
            {
                lock (_items)
                {
                    if (_items.ContainsKey(cacheKey) == false)
                    {
                        return null;
                    }
                    CacheRec ret = _items[cacheKey];
                    // A null entry means an earlier lookup found it expired.
                    if (ret == null)
                    {
                        return null;
                    }
                    // Because misses are stored as entries with a null Item, a fresh stored miss
                    // also returns null here.
                    if (ret.Age < MaxCacheAge)
                    {
                        return ret.Item;
                    }
                    // Expiry keeps the key but sets its entry to null, so the next Get returns
                    // null early and Set later overwrites it.
                    _items[cacheKey] = null;
                    return null;
                }
            }
            /// <summary>
            /// Stores the record with a fresh timestamp, replacing any existing entry for the key.
            /// A null record is stored as well.
            /// </summary>
            public void Set(string cacheKey, Dcrs3ProcedureItem rec)
            {
                CacheRec cacheRec = new CacheRec(
                    cacheKey,
                    rec);
                lock (_items)
                {
                    // Adds new keys and overwrites existing ones, including keys that hold null
                    // after expiry.
                    if (_items.ContainsKey(cacheKey) == false)
                    {
                        _items.Add(cacheKey, cacheRec);
                        return;
                    }
                    _items[cacheKey] = cacheRec;
                    return;
                }
            }
            public override string ToString()
            {
                return String.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
            }
        }
        /// <summary>
        /// Wraps a cached record with its key and the UTC time it was stored.
        /// </summary>
        private class CacheRec : ICacheRec
        {
            public string CacheKey { get; private set; }
            public Dcrs3ProcedureItem Item { get; private set; }
            public object ItemAsObject { get { return this.Item; } }
            public DateTime Created { get; private set; }
            /// <summary>
            /// Age is measured in UTC, the same clock that sets Created, so changes to local time
            /// do not move expiry.
            /// </summary>
            public TimeSpan Age { get { return DateTime.UtcNow - Created; } }
            public CacheRec(string cacheKey, Dcrs3ProcedureItem rec)
            {
                this.CacheKey = cacheKey;
                this.Item = rec;
                this.Created = DateTime.UtcNow;
            }
            public override string ToString()
            {
                return String.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
            }
        }

        #endregion

        #region [sql fields]

        /// <summary>
        /// Contains database names of fields
        /// </summary>
        public static class SqlFieldNames
        {
            /// <summary>
            /// Table-qualified, backtick-quoted column names for building where and join text for
            /// SelectList and SelectList_WithJoin.
            /// </summary>
            public static string Id { get { return "`dcrs3_procedure_item`.`id`"; } }
            public static string ProcedureId { get { return "`dcrs3_procedure_item`.`procedure_id`"; } }
            public static string ProcedureTemplateId { get { return "`dcrs3_procedure_item`.`procedure_template_id`"; } }
            public static string ProcedureTemplateAuditId { get { return "`dcrs3_procedure_item`.`procedure_template_audit_id`"; } }
            public static string ProfileId { get { return "`dcrs3_procedure_item`.`profile_id`"; } }
            public static string MemCode { get { return "`dcrs3_procedure_item`.`mem_code`"; } }
            public static string CompCode { get { return "`dcrs3_procedure_item`.`comp_code`"; } }
            public static string SiteNo { get { return "`dcrs3_procedure_item`.`site_no`"; } }
            public static string TLevelUp { get { return "`dcrs3_procedure_item`.`t_level_up`"; } }
            public static string LevelNow { get { return "`dcrs3_procedure_item`.`level_now`"; } }
            public static string Descript { get { return "`dcrs3_procedure_item`.`descript`"; } }
            public static string ProcType { get { return "`dcrs3_procedure_item`.`proc_type`"; } }
            public static string TrainIntent { get { return "`dcrs3_procedure_item`.`train_intent`"; } }
            public static string TrainSchedule { get { return "`dcrs3_procedure_item`.`train_schedule`"; } }
            public static string ProcCompleted { get { return "`dcrs3_procedure_item`.`proc_completed`"; } }
            public static string ProcCompletedComment { get { return "`dcrs3_procedure_item`.`proc_completed_comment`"; } }
            public static string ProcCompletedMember { get { return "`dcrs3_procedure_item`.`proc_completed_member`"; } }
            public static string OpenState { get { return "`dcrs3_procedure_item`.`open_state`"; } }
            public static string Redundant { get { return "`dcrs3_procedure_item`.`redundant`"; } }
            public static string IncidentRef { get { return "`dcrs3_procedure_item`.`incident_ref`"; } }
            public static string ActionId { get { return "`dcrs3_procedure_item`.`action_id`"; } }
            public static string ForcedProcManualInfCode { get { return "`dcrs3_procedure_item`.`forced_proc_manual_inf_code`"; } }
            public static string Created { get { return "`dcrs3_procedure_item`.`created`"; } }
            public static string Updated { get { return "`dcrs3_procedure_item`.`updated`"; } }
        }

        #endregion

        /// <summary>
        /// Backtick-quoted table name for hand-written queries and joins.
        /// </summary>
        public static string SqlTableName { get { return "`dcrs3_procedure_item`"; } }

    }
}
