using MySqlConnector;
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System.ComponentModel;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// This audit table is intended to audit updates with old date, only as this will make it much easier to undo bad updates - what was saved before?
    /// </summary>
    [SqlName("er_operator_settings_audit")]
    public class ErOperatorSettingsAudit
    {
        /// <summary>
        /// Audit ID to easily reference records.
        /// </summary>
        [SqlName("id", PrimaryKey: true)]
        public ulong Id { get; private set; }
        /// <summary>
        /// Time that the interaction was completed.
        /// </summary>
        [SqlName("t", ReadOnly: true)]
        public DateTime T { get; private set; }
        /// <summary>
        /// Database manipulation - Insert, Update, Delete.
        /// </summary>
        [SqlName("dml")]
        public string _dml
        {
            get => Dml.GetEnumDescription();
            set => Dml = (EDml)EnumExtension.Parse(typeof(EDml), value);
        }
        /// <summary>
        /// Persisted only through _dml.
        /// </summary>
        public EDml Dml { get; private set; }

        /// <summary>
        /// This is our internal operator id, and the main reference for the fleet-rate operator settings.
        /// </summary>
        [SqlName("op_id_rt")]
        public int OpIdRt { get; private set; }
        /// <summary>
        /// This is the DVSA operator number (is unique across VelvoVex, not just this company code). We want to drop this as a foreign key, hence the presence of the primary key on op_id_rt.
        /// </summary>
        [SqlName("op_id_dvsa")]
        public string OpIdDvsa { get; private set; }
        /// <summary>
        /// Company code can be assumed on read, but has been included on insert so we can check for any obvious implementation errors.
        /// </summary>
        [SqlName("comp_code")]
        public string CompCode { get; private set; }
        /// <summary>
        /// Operator description is typically a longer description of the operator that (i.e. including licence name).
        /// </summary>
        [SqlName("operator_descript")]
        public string OperatorDescript { get; private set; }
        /// <summary>
        /// For filtering data in ER when a subject is first submitting, sends them here to fix the data first
        /// </summary>
        [SqlName("start_date")]
        public DateTime? StartDate { get; private set; }
        /// <summary>
        /// When the operator goes into "received" for the second four-week period, they will be able to see this data in their ER. This feature which has been off, will be fixed to work properly (but still hide four-week data if the operator is not yet requiring to see it).
        /// </summary>
        [SqlName("four_week_start_date")]
        public DateTime? FourWeekStartDate { get; private set; }
        /// <summary>
        /// If the operator is not using ER at all, or is part of the main pilot (whether just playing with it or not), allows us to either not return data in the packs (if not using or pilot ended), or to show pilot/playing in the XML for DVSA etc.
        /// </summary>
        [SqlName("part_of_pilot")]
        public string _partOfPilot
        {
            get => PartOfPilot.GetEnumDescription();
            set => PartOfPilot = (EPartOfPilot)EnumExtension.Parse(typeof(EPartOfPilot), value);
        }
        public EPartOfPilot PartOfPilot { get; private set; }
        /// <summary>
        /// Live indictes that this operator is using the live system, not the test one
        /// </summary>
        [SqlName("live")]
        public bool Live { get; private set; }
        /// <summary>
        /// First live submission is used to mask out periods prior to the first one if they were not actually part of what they are using for live data.
        /// </summary>
        [SqlName("first_live_submission")]
        public DateTime? FirstLiveSubmission { get; private set; }
        /// <summary>
        /// Used by data set send to include the admin user in the bcc list.
        /// </summary>
        [SqlName("bcc_include_admin_user")]
        public bool BccIncludeAdminUser { get; private set; }
        /// <summary>
        /// Typically email addresses but then could be individuals or groups. 'Others' because it is to indicate additional people in ER user exceptions (which is to email them in addition to the subject).
        /// </summary>
        [SqlName("bcc_include_others")]
        public string BccIncludeOthers { get; private set; }
        /// <summary>
        /// Nullable dates go through MyDt, so missing values print without throwing.
        /// </summary>
        public override string ToString()
        {
            return $"[ErOperatorSettingsAudit Id='{Id}' Dml='{Dml}' OpIdRt='{OpIdRt}' OpIdDvsa='{OpIdDvsa}' CompCode='{CompCode}' OperatorDescript='{OperatorDescript}' StartDate='{StartDate.MyDt()}' FourWeekStartDate='{FourWeekStartDate.MyDt()}' PartOfPilot='{PartOfPilot}' Live='{Live}' FirstLiveSubmission='{FirstLiveSubmission.MyDt()}' BccIncludeAdminUser='{BccIncludeAdminUser}' BccIncludeOthers='{BccIncludeOthers}' ]";
        }

        /// <summary>
        /// This is here so no one else can create independent audit records - auditing is done automatically on DB operations in the
        /// main ErOperatorSettings table. By setting this object's constructor to be private, the only way to create new instances is
        /// to run a SELECT statement.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="t"></param>
        /// <param name="dml"></param>
        /// <param name="opIdRt"></param>
        /// <param name="opIdDvsa"></param>
        /// <param name="compCode"></param>
        /// <param name="operatorDescript"></param>
        /// <param name="startDate"></param>
        /// <param name="fourWeekStartDate"></param>
        /// <param name="partOfPilot"></param>
        /// <param name="live"></param>
        /// <param name="firstLiveSubmission"></param>
        /// <param name="bccIncludeAdminUser"></param>
        /// <param name="bccIncludeOthers"></param>
        private ErOperatorSettingsAudit(ulong id, DateTime t, string dml, int opIdRt, string opIdDvsa, string compCode, string operatorDescript, DateTime? startDate, DateTime? fourWeekStartDate, string partOfPilot, bool live, DateTime? firstLiveSubmission, bool bccIncludeAdminUser, string bccIncludeOthers)
        {
            // The constructor is the only way to set any property, and it is private, so every
            // instance comes from a row read in SelectList.
            Id = id;
            T = t;
            // Assigned through the string property so the stored text is parsed into Dml.
            _dml = dml;
            OpIdRt = opIdRt;
            OpIdDvsa = opIdDvsa;
            CompCode = compCode;
            OperatorDescript = operatorDescript;
            StartDate = startDate;
            FourWeekStartDate = fourWeekStartDate;
            // Assigned through the string property so the stored text is parsed into PartOfPilot.
            _partOfPilot = partOfPilot;
            Live = live;
            FirstLiveSubmission = firstLiveSubmission;
            BccIncludeAdminUser = bccIncludeAdminUser;
            BccIncludeOthers = bccIncludeOthers;
        }

        /// <summary>
        /// Select for a single item.
        /// </summary>
        /// <param name="sql">Connection object used to maintain DB connection.</param>
        /// <param name="id"></param>
        /// <returns>An instance of the object in the DB with the specified id.</returns>
        public static ErOperatorSettingsAudit? Select(ISql sql, ulong id)
        {
            // id is the primary key of the audit table, so at most one row matches and a missing
            // id gives null.
            string where = "id = " + sql.Esc(id);
            List<ErOperatorSettingsAudit> items = SelectList(sql, where);
            if (items.Count == 0) { return null; }
            return items[0];
        }

        /// <summary>
        /// Select for a list of items. If no where clause is specified, all items are returned.
        /// </summary>
        /// <param name="sql">Connection object used to maintain DB connection.</param>
        /// <param name="where">Where-clause.</param>
        /// <returns>An list of instances of the object in the DB.</returns>
        /// <exception cref="Exception"></exception>
        public static List<ErOperatorSettingsAudit> SelectList(ISql sql, string? where = null)
        {
            List<ErOperatorSettingsAudit> lOut = new List<ErOperatorSettingsAudit>();

            // The column order must match the private constructor's parameter order, since values
            // are read by position.
            string query = $"SELECT id, t, dml, op_id_rt, op_id_dvsa, comp_code, operator_descript, start_date, four_week_start_date, part_of_pilot, live, first_live_submission, bcc_include_admin_user, bcc_include_others FROM er_operator_settings_audit";
            if (!String.IsNullOrEmpty(where))
            {
                // The where text is appended unchanged; any values in it must already be escaped
                // by the caller.
                query = query + $" WHERE " + where;
            }
            int i = 0;
            using (IRtMySqlDataReader dr = sql.Exec(query))
            {
                while (dr.Read())
                {
                    // Resetting the index per row keeps each row's reads starting at column 0.
                    i = 0;
                    // id is read as unsigned 64-bit to match the ulong Id. A column moved in the
                    // SELECT without the same change here misplaces every later value.
                    ErOperatorSettingsAudit erad = new ErOperatorSettingsAudit(dr.GetUInt64(i++), dr.GetDateTime(i++), dr.GetString(i++)!, dr.GetInt32(i++), dr.GetStringN(i++)!, dr.GetString(i++)!, dr.GetString(i++)!, dr.GetDateTimeN(i++), dr.GetDateTimeN(i++), dr.GetString(i++)!, dr.GetBoolean(i++), dr.GetDateTimeN(i++), dr.GetBoolean(i++), dr.GetString(i++)!);
                    lOut.Add(erad);
                }
            }
            return lOut;
        }

        /// <summary>
        /// Shared with ErOperatorSettings. The Description strings are what both tables store, so
        /// the numbers can change without touching stored data, but the strings cannot.
        /// </summary>
        public enum EPartOfPilot
        {
            [Description("not_using")]
            notUsing = 0,
            [Description("official")]
            official = 1,
            [Description("just_playing")]
            justPlaying = 2,
            [Description("pilot_ended")]
            pilotEnded = 3,
        }
    }
}
