/*
 * Maps rows of er_i_submission to objects and back. A submission carries a company code, an op id,
 * a period start and a submission type. It also holds email details (type, body and PDF ids,
 * recipients, subject), sent and confirmed times, and two flags. Most of these have public
 * setters, so a caller can change TSent or TConfirmed on a loaded object and save it with Update.
 * SelectList rebuilds objects from rows through the private constructor, converting the
 * submission_type and email_type strings into enums via the underscore properties.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Only SqlName-tagged properties map to columns. SubmissionType and EmailType are reached only
    /// through _submissionType and _emailType.
    /// </summary>
    [SqlName("er_i_submission", false, true, false, false, false)]
    public class ErISubmission
    {
        [SqlName("id", true, true, false, false, false)]
        public int Id { get; private set; }

        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; private set; }

        [SqlName("op_id", false, true, false, false, false)]
        public int OpId { get; private set; }

        [SqlName("p_start", false, true, false, false, false)]
        public DateTime PStart { get; private set; }

        [SqlName("submission_type", false, true, false, false, false)]
        public string _submissionType { get => SubmissionType.GetEnumDescription(); set => SubmissionType = (ESubmissionType)EnumExtension.Parse(typeof(ESubmissionType), value); }
        public ESubmissionType SubmissionType { get; set; }

        /// <summary>
        /// The Description of withAttachement is with_attachement, which differs from the member
        /// name. The stored text and the C# identifier therefore have to be kept in step with the
        /// column values separately.
        /// </summary>
        public enum EEmailType
        {
            [System.ComponentModel.Description("plane")]
            plane,

            [System.ComponentModel.Description("with_attachement")]
            withAttachement,
        }

        [SqlName("email_type", false, true, false, false, false)]
        public string _emailType { get => EmailType.GetEnumDescription(); set => EmailType = (EEmailType)EnumExtension.Parse(typeof(EEmailType), value); }
        public EEmailType EmailType { get; set; }

        /// <summary>
        /// Nullable ids, so a submission can exist without a body or PDF reference.
        /// </summary>
        [SqlName("email_body_id", false, true, false, false, false)]
        public int? EmailBodyId { get; set; }

        [SqlName("email_pdf_id", false, true, false, false, false)]
        public int? EmailPdfId { get; set; }

        [SqlName("email_recipients", false, true, false, false, false)]
        public string EmailRecipients { get; set; }

        [SqlName("email_subject", false, true, false, false, false)]
        public string EmailSubject { get; set; }

        /// <summary>
        /// Null until set. Both timestamps are publicly settable and read with GetDateTimeN.
        /// </summary>
        [SqlName("t_sent", false, true, false, false, false)]
        public DateTime? TSent { get; set; }

        [SqlName("t_confirmed", false, true, false, false, false)]
        public DateTime? TConfirmed { get; set; }

        [SqlName("test_email_to_dvsa", false, true, false, false, false)]
        public bool TestEmailToDvsa { get; set; }

        [SqlName("dummy_run", false, true, false, false, false)]
        public bool DummyRun { get; set; }

        /// <summary>
        /// Assigned only by the row-reading constructor. New submissions keep the DateTime default
        /// here until the row is read again.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }

        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }


        /// <summary>
        /// Doubled braces survive the interpolation as placeholders {0} to {13}. PStart goes
        /// through MyDate, and TSent and TConfirmed go through MyDt.
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString() => string.Format
        (
            $"[{nameof(ErISubmission)} {nameof(Id)}='{{0}}' {nameof(CompCode)}='{{1}}' {nameof(OpId)}='{{2}}' {nameof(PStart)}='{{3}}' " +
            $"{nameof(SubmissionType)}='{{4}}' {nameof(EmailType)}='{{5}}' {nameof(EmailBodyId)}='{{6}}' {nameof(EmailPdfId)}='{{7}}' " +
            $"{nameof(EmailRecipients)}='{{8}}' {nameof(EmailSubject)}='{{9}}' {nameof(TSent)}='{{10}}' {nameof(TConfirmed)}='{{11}}' " +
            $"{nameof(TestEmailToDvsa)}='{{12}}' {nameof(DummyRun)}='{{13}}']",
            Id, CompCode, OpId, PStart.MyDate(), SubmissionType, EmailType, EmailBodyId, EmailPdfId, EmailRecipients, EmailSubject, TSent.MyDt(), TConfirmed.MyDt(),
            TestEmailToDvsa, DummyRun
        );

        #region Constructors

        /// <summary>
        /// Builds an unsaved submission in which every column value comes from the caller. Id stays
        /// 0 until Insert assigns it.
        /// </summary>
        public ErISubmission(
            string compCode,
            int opId,
            DateTime pStart,
            ESubmissionType submissionType,
            EEmailType emailType,
            int? emailBodyId,
            int? emailPdfId,
            string emailRecipients,
            string emailSubject,
            DateTime? tSent,
            DateTime? tConfirmed,
            bool testEmailToDvsa,
            bool dummyRun
        )
        {
            CompCode = compCode;
            OpId = opId;
            PStart = pStart;
            SubmissionType = submissionType;
            EmailType = emailType;
            EmailBodyId = emailBodyId;
            EmailPdfId = emailPdfId;
            EmailRecipients = emailRecipients;
            EmailSubject = emailSubject;
            TSent = tSent;
            TConfirmed = tConfirmed;
            TestEmailToDvsa = testEmailToDvsa;
            DummyRun = dummyRun;
        }
        /// <summary>
        /// Called only by SelectList, with parameters in SELECT order, where created and updated
        /// come before the two flags. The enum strings are assigned through the underscore
        /// properties so that they are parsed.
        /// </summary>
        private ErISubmission(
            int id,
            string compCode,
            int opId,
            DateTime pStart,
            string submissionType,
            string emailType,
            int? emailBodyId,
            int? emailPdfId,
            string emailRecipients,
            string emailSubject,
            DateTime? tSent,
            DateTime? tConfirmed,
            DateTime created,
            DateTime updated,
            bool testEmailToDvsa,
            bool dummyRun
        )
        {
            Id = id;
            CompCode = compCode;
            OpId = opId;
            PStart = pStart;
            _submissionType = submissionType;
            _emailType = emailType;
            EmailBodyId = emailBodyId;
            EmailPdfId = emailPdfId;
            EmailRecipients = emailRecipients;
            EmailSubject = emailSubject;
            TSent = tSent;
            TConfirmed = tConfirmed;
            Created = created;
            Updated = updated;
            TestEmailToDvsa = testEmailToDvsa;
            DummyRun = dummyRun;
        }

        #endregion

        #region Data Operation

        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }
        public string Insert(ISql sql)
        {
            string query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.Insert);
            sql.ExecNon(query);
            // LastInsertID is read straight after the insert runs and cast to int for Id.
            Id = (int)sql.LastInsertID;
            return query;
        }

        // Where
        public static ErISubmission Select(ISql sql, int id)
        {
            // nameof(id) yields the text id, so Select(sql, 3) filters with id = 3. No row gives
            // null; otherwise the first row is returned.
            string where = $"{nameof(id)} = {id}";
            var list = SelectList(sql, where);
            if (list.Count == 0) return null;
            else return list[0];
        }
        public static System.Collections.Generic.List<ErISubmission> SelectList(ISql sql, string where = null)
        {
            var list = new System.Collections.Generic.List<ErISubmission>();

            const string query =
                "SELECT " +
                    "id, " +
                    "comp_code, " +
                    "op_id, " +
                    "p_start, " +
                    "submission_type, " +
                    "email_type, " +
                    "email_body_id, " +
                    "email_pdf_id, " +
                    "email_recipients, " +
                    "email_subject, " +
                    "t_sent, " +
                    "t_confirmed, " +
                    "created, " +
                    "updated, " +
                    "test_email_to_dvsa, " +
                    "dummy_run " +
                "FROM er_i_submission";

            // A null or empty where returns all submissions; anything else is appended after WHERE
            // unchanged.
            string q = string.IsNullOrEmpty(where) ? query : $"{query} WHERE {where}";

            int i = 0;
            using (var reader = sql.Exec(q))
                while (reader.Read())
                {
                    // i restarts at 0 for each row, and arguments are evaluated left to right, so
                    // columns 0 to 15 map onto the constructor in order. Reordering the SELECT
                    // list without reordering these arguments would pass values to the wrong
                    // parameters.
                    i = 0;
                    var row = new ErISubmission
                    (
                        reader.GetInt32(i++),
                        reader.GetString(i++),
                        reader.GetInt32(i++),
                        reader.GetDateTime(i++),
                        reader.GetString(i++),
                        reader.GetString(i++),
                        reader.GetInt32N(i++),
                        reader.GetInt32N(i++),
                        reader.GetStringN(i++),
                        reader.GetStringN(i++),
                        reader.GetDateTimeN(i++),
                        reader.GetDateTimeN(i++),
                        reader.GetDateTime(i++),
                        reader.GetDateTime(i++),
                        reader.GetBoolean(i++),
                        reader.GetBoolean(i++)
                    );
                    list.Add(row);
                }

            // The reader is disposed before the list is returned. No rows gives an empty list.
            return list;
        }

        #endregion
    }
}
