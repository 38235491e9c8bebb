/*
 * Maps rows of the member_audit table to read-only MemberAudit objects. SelectList builds one
 * SELECT with a fixed column list, optionally narrowed by a caller-supplied WHERE text, and reads
 * each row by ordinal into the private constructor, so instances come only from the database.
 * Select wraps SelectList to fetch a single audit_id. The string properties _dml and _gender
 * convert between the stored text and the EDml and EGender enums through their Description values.
 * Insert and Update always throw, so the class can only be read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

using MySqlConnector;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Implements IDbCrud, but only the read side works: Insert and Update throw whatever is passed
    /// to them.
    /// </summary>
    [SqlName("member_audit", false, true, false, false /* deny_insert */, false /* deny_update */)]
    public class MemberAudit : IDbCrud
    {
        /// <summary>
        /// Each member's Description equals its name, so the dml text maps one to one: "update" in
        /// the column parses to EDml.update and is written back as "update".
        /// </summary>
        public enum EDml
        {
            [Description("insert")]
            insert,
            [Description("update")]
            update,
            [Description("delete")]
            delete
        }

        /// <summary>
        /// As with EDml, each Description matches the member name, so a stored "F" round-trips to
        /// EGender.F.
        /// </summary>
        public enum EGender
        {
            [Description("M")]
            M,
            [Description("F")]
            F,
            [Description("U")]
            U
        }

        /// <summary>
        /// Key used by Select(sql, auditId); the setter is private, so the value only comes from a
        /// row read in SelectList.
        /// </summary>
        [SqlName("audit_id", true, true, false, false, true)]
        public int AuditId { get; private set; }
        [SqlName("t", false, true, false, true, false)]
        public DateTime T { get; private set; }
        /// <summary>
        /// The dml column's text view of Dml. Reading returns the enum's Description, and assigning
        /// parses the text with EnumExtension.Parse and stores the result in Dml. The private
        /// constructor assigns here rather than to Dml, so the raw column text is what gets parsed.
        /// </summary>
        [SqlName("dml", false, true, false, false, false)]
        public string _dml { get { return Dml.GetEnumDescription(); } set { Dml = (EDml)EnumExtension.Parse(typeof(EDml), value); } }
        public EDml Dml { get; private set; }
        [SqlName("mem_code", false, true, false, false, false)]
        public int MemCode { get; private set; }
        [SqlName("c_name", false, true, false, false, false)]
        public string CName { get; private set; }
        [SqlName("s_name", false, true, false, false, false)]
        public string SName { get; private set; }
        /// <summary>
        /// Same pattern as _dml: column text such as "M" is parsed into Gender, and reading returns
        /// Gender's Description.
        /// </summary>
        [SqlName("gender", false, true, false, false, false)]
        public string _gender { get { return Gender.GetEnumDescription(); } set { Gender = (EGender)EnumExtension.Parse(typeof(EGender), value); } }
        public EGender Gender { get; private set; }
        [SqlName("title", false, true, false, false, false)]
        public string Title { get; private set; }
        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; private set; }
        /// <summary>
        /// Unsigned, so SelectList reads it with GetUInt32 to match.
        /// </summary>
        [SqlName("site_no", false, true, false, false, false)]
        public uint SiteNo { get; private set; }
        [SqlName("phone", false, true, false, false, false)]
        public string Phone { get; private set; }
        [SqlName("mobile", false, true, false, false, false)]
        public string Mobile { get; private set; }
        [SqlName("fax", false, true, false, false, false)]
        public string Fax { get; private set; }
        [SqlName("email", false, true, false, false, false)]
        public string Email { get; private set; }
        /// <summary>
        /// From here on most properties are nullable and are read with the N-suffixed reader
        /// methods; EmployeeNumber and User are exceptions read with plain GetString.
        /// </summary>
        [SqlName("on_stop", false, true, false, false, false)]
        public bool? OnStop { get; private set; }
        [SqlName("creation_date", false, true, false, false, false)]
        public DateTime? CreationDate { get; private set; }
        [SqlName("dob", false, true, false, false, false)]
        public DateTime? Dob { get; private set; }
        [SqlName("last_log_entry", false, true, false, false, false)]
        public long? LastLogEntry { get; private set; }
        [SqlName("last_lat_long", false, true, false, false, false)]
        public long? LastLatLong { get; private set; }
        [SqlName("last_log_connection_entry", false, true, false, false, false)]
        public int? LastLogConnectionEntry { get; private set; }
        [SqlName("employee_number", false, true, false, false, false)]
        public string EmployeeNumber { get; private set; }
        [SqlName("deleted", false, true, false, false, false)]
        public bool? Deleted { get; private set; }
        [SqlName("start_date", false, true, false, false, false)]
        public DateTime? StartDate { get; private set; }
        [SqlName("finish_date", false, true, false, false, false)]
        public DateTime? FinishDate { get; private set; }
        [SqlName("tg_force_all_visible", false, true, false, false, false)]
        public bool? TgForceAllVisible { get; private set; }
        [SqlName("tmp_employ_map_set", false, true, false, false, false)]
        public bool? TmpEmployMapSet { get; private set; }
        [SqlName("supervisor_mem_code", false, true, false, false, false)]
        public int? SupervisorMemCode { get; private set; }
        [SqlName("preferred_language", false, true, false, false, false)]
        public string PreferredLanguage { get; private set; }
        [SqlName("feedback_count", false, true, false, false, false)]
        public int? FeedbackCount { get; private set; }
        [SqlName("feedback_rating_sum", false, true, false, false, false)]
        public int? FeedbackRatingSum { get; private set; }
        [SqlName("feedback_bad_count", false, true, false, false, false)]
        public int? FeedbackBadCount { get; private set; }
        [SqlName("tg_customer_contract", false, true, false, false, false)]
        public int? TgCustomerContract { get; private set; }
        [SqlName("not_using_most_recent_card", false, true, false, false, false)]
        public bool? NotUsingMostRecentCard { get; private set; }
        [SqlName("super_user", false, true, false, false, false)]
        public bool? SuperUser { get; private set; }
        [SqlName("timezone_mem", false, true, false, false, false)]
        public string TimezoneMem { get; private set; }
        [SqlName("user", false, true, false, false, false)]
        public string User { get; private set; }

        /// <summary>
        /// Produces one bracketed line of Name='value' pairs covering every mapped property except
        /// T. Dml and Gender appear by enum name, and the nullable dates are formatted through
        /// MyDt. DebuggerStepThrough makes the debugger step over it.
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            return new($"[{nameof(MemberAudit)} {nameof(AuditId)}='{AuditId}' {nameof(Dml)}='{Dml}' {nameof(MemCode)}='{MemCode}' {nameof(CName)}='{CName}' {nameof(SName)}='{SName}' {nameof(Gender)}='{Gender}' {nameof(Title)}='{Title}' {nameof(CompCode)}='{CompCode}' {nameof(SiteNo)}='{SiteNo}' {nameof(Phone)}='{Phone}' {nameof(Mobile)}='{Mobile}' {nameof(Fax)}='{Fax}' {nameof(Email)}='{Email}' {nameof(OnStop)}='{OnStop}' {nameof(CreationDate)}='{CreationDate.MyDt()}' {nameof(Dob)}='{Dob.MyDt()}' {nameof(LastLogEntry)}='{LastLogEntry}' {nameof(LastLatLong)}='{LastLatLong}' {nameof(LastLogConnectionEntry)}='{LastLogConnectionEntry}' {nameof(EmployeeNumber)}='{EmployeeNumber}' {nameof(Deleted)}='{Deleted}' {nameof(StartDate)}='{StartDate.MyDt()}' {nameof(FinishDate)}='{FinishDate.MyDt()}' {nameof(TgForceAllVisible)}='{TgForceAllVisible}' {nameof(TmpEmployMapSet)}='{TmpEmployMapSet}' {nameof(SupervisorMemCode)}='{SupervisorMemCode}' {nameof(PreferredLanguage)}='{PreferredLanguage}' {nameof(FeedbackCount)}='{FeedbackCount}' {nameof(FeedbackRatingSum)}='{FeedbackRatingSum}' {nameof(FeedbackBadCount)}='{FeedbackBadCount}' {nameof(TgCustomerContract)}='{TgCustomerContract}' {nameof(NotUsingMostRecentCard)}='{NotUsingMostRecentCard}' {nameof(SuperUser)}='{SuperUser}' {nameof(TimezoneMem)}='{TimezoneMem}' {nameof(User)}='{User}' ]");
        }

        /// <summary>
        /// Shows only the key; for example, an AuditId of 57 gives "[PK AuditId='57' ]".
        /// </summary>
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return new($"[PK {nameof(AuditId)}='{AuditId}' ]");
        }

        /// <summary>
        /// Only SelectList calls this, passing values in column order. dml and gender arrive as
        /// text and are parsed by assigning them to _dml and _gender, so an instance never exists
        /// without a row behind it.
        /// </summary>
        [DebuggerStepThrough]
        private MemberAudit(int auditId, DateTime t, string dml, int memCode, string cName, string sName, string gender, string title, string compCode, uint siteNo, string phone, string mobile, string fax, string email, bool? onStop, DateTime? creationDate, DateTime? dob, long? lastLogEntry, long? lastLatLong, int? lastLogConnectionEntry, string employeeNumber, bool? deleted, DateTime? startDate, DateTime? finishDate, bool? tgForceAllVisible, bool? tmpEmployMapSet, int? supervisorMemCode, string preferredLanguage, int? feedbackCount, int? feedbackRatingSum, int? feedbackBadCount, int? tgCustomerContract, bool? notUsingMostRecentCard, bool? superUser, string timezoneMem, string user)
        {
            AuditId = auditId;
            T = t;
            // Assigned through the string property so that the text is converted into Dml.
            _dml = dml;
            MemCode = memCode;
            CName = cName;
            SName = sName;
            // Likewise routes the gender text through parsing into Gender.
            _gender = gender;
            Title = title;
            CompCode = compCode;
            SiteNo = siteNo;
            Phone = phone;
            Mobile = mobile;
            Fax = fax;
            Email = email;
            OnStop = onStop;
            CreationDate = creationDate;
            Dob = dob;
            LastLogEntry = lastLogEntry;
            LastLatLong = lastLatLong;
            LastLogConnectionEntry = lastLogConnectionEntry;
            EmployeeNumber = employeeNumber;
            Deleted = deleted;
            StartDate = startDate;
            FinishDate = finishDate;
            TgForceAllVisible = tgForceAllVisible;
            TmpEmployMapSet = tmpEmployMapSet;
            SupervisorMemCode = supervisorMemCode;
            PreferredLanguage = preferredLanguage;
            FeedbackCount = feedbackCount;
            FeedbackRatingSum = feedbackRatingSum;
            FeedbackBadCount = feedbackBadCount;
            TgCustomerContract = tgCustomerContract;
            NotUsingMostRecentCard = notUsingMostRecentCard;
            SuperUser = superUser;
            TimezoneMem = timezoneMem;
            User = user;
        }

        /// <summary>
        /// Throws regardless of the sql argument, so callers must not use the IDbCrud write path on
        /// this type.
        /// </summary>
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            throw new Exception("Cannot UPDATE, this table is read-only.");
        }

        /// <summary>
        /// Throws just as Update does; no INSERT is ever built or run for member_audit.
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            throw new Exception("Cannot INSERT, this table is read-only.");
        }

        /// <summary>
        /// Returns the row with the given audit_id, or null when none matches. The id goes through
        /// sql.Esc before it is put into the WHERE text. If more than one row matched, the first
        /// one read would be returned.
        /// </summary>
        [DebuggerStepThrough]
        public static MemberAudit? Select(ISql sql, int auditId)
        {
            string where = $"audit_id = {sql.Esc(auditId)}";
            List<MemberAudit> list = SelectList(sql, where);
            if (list.Count == 0) { return null; }
            return list[0];
        }

        /// <summary>
        /// Returns every member_audit row, or only those matching where; null or an empty string
        /// means no WHERE clause. The where text is appended as given, so any values inside it must
        /// already be escaped by the caller, as Select does. No match gives an empty list, never
        /// null.
        /// </summary>
        [DebuggerStepThrough]
        public static List<MemberAudit> SelectList(ISql sql, string? where = null)
        {
            var list = new List<MemberAudit>();
            // Column order here must match the ordinal reads below and the private constructor's
            // parameter order. Adding, removing or reordering a column means changing all three
            // together.
            string query = $"SELECT audit_id, t, dml, mem_code, c_name, s_name, gender, title, comp_code, site_no, phone, mobile, fax, email, on_stop, creation_date, dob, last_log_entry, last_lat_long, last_log_connection_entry, employee_number, deleted, start_date, finish_date, tg_force_all_visible, tmp_employ_map_set, supervisor_mem_code, preferred_language, feedback_count, feedback_rating_sum, feedback_bad_count, tg_customer_contract, not_using_most_recent_card, super_user, timezone_mem, user FROM member_audit";
            if (!string.IsNullOrEmpty(where)) { query += $" WHERE {where}"; }
            int i = 0;
            // The using block disposes the reader once all rows are read, or if reading throws.
            using (IRtMySqlDataReader reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    // Reset for each row so reading starts at ordinal 0. i++ then walks the
                    // columns left to right, from 0 for audit_id to 35 for user, matching the 36
                    // constructor parameters.
                    i = 0;
                    // N-suffixed reads are used where the property is nullable or the string may
                    // be missing; plain reads are used for columns the class treats as always
                    // present.
                    var item = new MemberAudit(
                        reader.GetInt32(i++),  //auditId
                        reader.GetDateTime(i++),  //t
                        reader.GetString(i++),  //dml
                        reader.GetInt32(i++),  //memCode
                        reader.GetString(i++),  //cName
                        reader.GetString(i++),  //sName
                        reader.GetString(i++),  //gender
                        reader.GetString(i++),  //title
                        reader.GetString(i++),  //compCode
                        reader.GetUInt32(i++),  //siteNo
                        reader.GetStringN(i++),  //phone
                        reader.GetStringN(i++),  //mobile
                        reader.GetStringN(i++),  //fax
                        reader.GetStringN(i++),  //email
                        reader.GetBooleanN(i++),  //onStop
                        reader.GetDateTimeN(i++),  //creationDate
                        reader.GetDateTimeN(i++),  //dob
                        reader.GetInt64N(i++),  //lastLogEntry
                        reader.GetInt64N(i++),  //lastLatLong
                        reader.GetInt32N(i++),  //lastLogConnectionEntry
                        reader.GetString(i++),  //employeeNumber
                        reader.GetBooleanN(i++),  //deleted
                        reader.GetDateTimeN(i++),  //startDate
                        reader.GetDateTimeN(i++),  //finishDate
                        reader.GetBooleanN(i++),  //tgForceAllVisible
                        reader.GetBooleanN(i++),  //tmpEmployMapSet
                        reader.GetInt32N(i++),  //supervisorMemCode
                        reader.GetStringN(i++),  //preferredLanguage
                        reader.GetInt32N(i++),  //feedbackCount
                        reader.GetInt32N(i++),  //feedbackRatingSum
                        reader.GetInt32N(i++),  //feedbackBadCount
                        reader.GetInt32N(i++),  //tgCustomerContract
                        reader.GetBooleanN(i++),  //notUsingMostRecentCard
                        reader.GetBooleanN(i++),  //superUser
                        reader.GetStringN(i++),  //timezoneMem
                        reader.GetString(i++)  //user
                        );
                    list.Add(item);
                }
            }
            return list;
        }
    }
}
