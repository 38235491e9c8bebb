using MySqlConnector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Maps to er_operator_settings. Every change to a row is mirrored into
    /// er_operator_settings_audit, which is read through ErOperatorSettingsAudit, so this class has
    /// no way to write audit rows itself.
    /// </summary>
    [SqlName("er_operator_settings")]
    public class ErOperatorSettings
    {
        /// <summary>
        /// This is our internal operator id, and the main reference for the fleet-rate operator settings.
        /// </summary>
        [SqlName("op_id_rt", PrimaryKey: true)]
        public int OpId { get; private set; }
        /// <summary>
        /// This is the DVSA operator number (is unique across VelvoVex, not just this company code). We want to drop this as a foreign key, hence the presence of the primary key on op_id_rt.
        /// </summary>
        [SqlName("op_id_dvsa")]
        public string OpIdDvsa { get; set; }
        /// <summary>
        /// Company code can be assumed on read, but has been included on insert so we can check for any obvious implementation errors.
        /// </summary>
        [SqlName("comp_code")]
        public string CompCode { get; set; }
        /// <summary>
        /// Operator description is typically a longer description of the operator that (i.e. including licence name).
        /// </summary>
        [SqlName("operator_descript")]
        public string OperatorDescript { get; set; }
        /// <summary>
        /// For filtering data in ER when a subject is first submitting, sends them here to fix the data first
        /// </summary>
        [SqlName("start_date")]
        public DateTime? StartDate { get; set; }
        /// <summary>
        /// When the operator goes into "received" for the second four-week period, they will be able to see this data in their ER. This feature which has been off, will be fixed to work properly (but still hide four-week data if the operator is not yet requiring to see it).
        /// </summary>
        [SqlName("four_week_start_date")]
        public DateTime? FourWeekStartDate { get; set; }
        /// <summary>
        /// If the operator is not using ER at all, or is part of the main pilot (whether just playing with it or not), allows us to either not return data in the packs (if not using or pilot ended), or to show pilot/playing in the XML for DVSA etc.
        /// </summary>
        [SqlName("part_of_pilot")]
        public string _partOfPilot
        {
            // The database stores the Description text of the enum (for example "just_playing"),
            // not its number, so renaming a Description changes what is written and what existing
            // rows parse back to.
            get => PartOfPilot.GetEnumDescription();
            // Incoming column text is parsed back through EnumExtension.Parse into the enum; this
            // is the only path by which rows read from the database set PartOfPilot.
            set => PartOfPilot = (ErOperatorSettingsAudit.EPartOfPilot)EnumExtension.Parse(typeof(ErOperatorSettingsAudit.EPartOfPilot), value);
        }
        /// <summary>
        /// Not mapped itself; it is persisted only through _partOfPilot above, so code should read
        /// and set this and leave the string form to the mapper.
        /// </summary>
        public ErOperatorSettingsAudit.EPartOfPilot PartOfPilot { get; set; }
        /// <summary>
        /// Live indictes that this operator is using the live system, not the test one
        /// </summary>
        [SqlName("live")]
        public bool Live { get; set; }
        /// <summary>
        /// First live submission is used to mask out periods prior to the first one if they were not actually part of what they are using for live data.
        /// </summary>
        [SqlName("first_live_submission")]
        public DateTime? FirstLiveSubmission { get; set; }
        /// <summary>
        /// Used by data set send to include the admin user in the bcc list.
        /// </summary>
        [SqlName("bcc_include_admin_user")]
        public bool BccIncludeAdminUser { get; set; }
        /// <summary>
        /// Typically email addresses but then could be individuals or groups. 'Others' because it is to indicate additional people in ER user exceptions (which is to email them in addition to the subject).
        /// </summary>
        [SqlName("bcc_include_others")]
        public string BccIncludeOthers { get; set; }

        /// <summary>
        /// Filled by the database: left out of inserts and only loaded on select, so on a newly
        /// constructed object this stays at its default until it is re-read.
        /// </summary>
        [SqlName("created", ReadOnly: true)]
        public DateTime Created { get; private set; }

        [SqlName("updated", ReadOnly: true)]
        public DateTime Updated { get; private set; }

        /// <summary>
        /// Nullable dates are passed through MyDt, so an unset date prints in that helper's form
        /// and does not throw.
        /// </summary>
        public override string ToString()
        {
            return $"[ErOperatorSettings OpIdRt='{OpId}' OpIdDvsa='{OpIdDvsa}' CompCode='{CompCode}' OperatorDescript='{OperatorDescript}' StartDate='{StartDate.MyDt()}' FourWeekStartDate='{FourWeekStartDate.MyDt()}' PartOfPilot='{PartOfPilot}' Live='{Live}' FirstLiveSubmission='{FirstLiveSubmission.MyDt()}' BccIncludeAdminUser='{BccIncludeAdminUser}' BccIncludeOthers='{BccIncludeOthers}' ]";
        }

        /// <summary>
        /// Public constructor. Note that we don't expose anything for the opId, because that is reserved for accessing and DB activity only.
        /// Note also that created and updated are fields in the underlying database - not this object - as they are automatically set as part of the
        /// DB operation.
        /// Likewise, op_id_rt is not here, because this is an AUTO INCREMENT field.
        /// </summary>
        public ErOperatorSettings(string opIdDvsa, string compCode, string operatorDescript, DateTime? startDate, DateTime? fourWeekStartDate, ErOperatorSettingsAudit.EPartOfPilot partOfPilot, bool live, DateTime? firstLiveSubmission, bool bccIncludeAdminUser, string bccIncludeOthers)
        {
            // OpId is not set here and stays 0 until Insert fills it, so Update on an object built
            // this way only reaches a stored row after Insert or Select has set the key.
            OpIdDvsa = opIdDvsa;
            CompCode = compCode;
            OperatorDescript = operatorDescript;
            StartDate = startDate;
            FourWeekStartDate = fourWeekStartDate;
            PartOfPilot = partOfPilot;
            Live = live;
            FirstLiveSubmission = firstLiveSubmission;
            BccIncludeAdminUser = bccIncludeAdminUser;
            BccIncludeOthers = bccIncludeOthers;
        }

        /// <summary>
        /// Internal constructor - used to ensure all fields from the DB are loaded into the object, even if we don't use them within
        /// the class to DB interactions.
        /// </summary>
        /// <param name="opId"></param>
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
        /// <param name="created"></param>
        /// <param name="updated"></param>
        private ErOperatorSettings(int opId, string opIdDvsa, string compCode, string operatorDescript, DateTime? startDate, DateTime? fourWeekStartDate, string partOfPilot, bool live, DateTime? firstLiveSubmission, bool bccIncludeAdminUser, string bccIncludeOthers, DateTime created, DateTime updated)
        {
            OpId = opId;
            OpIdDvsa = opIdDvsa;
            CompCode = compCode;
            OperatorDescript = operatorDescript;
            StartDate = startDate;
            FourWeekStartDate = fourWeekStartDate;
            // Goes through the string property so the raw column text is parsed into PartOfPilot.
            _partOfPilot = partOfPilot;
            Live = live;
            FirstLiveSubmission = firstLiveSubmission;
            BccIncludeAdminUser = bccIncludeAdminUser;
            BccIncludeOthers = bccIncludeOthers;
            Created = created;
            Updated = updated;
        }

        /// <summary>
        /// Update based on OPID (primary key from underlying table on DB).
        /// </summary>
        /// <param name="sql">Connection used to manage database interactions.</param>
        /// <exception cref="Exception"></exception>
        public string Update(ISql sql)
        {
            // The update is keyed on OpId, the only property marked as primary key.
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// Inserts an object into the underlying table. This is designed to allow inserts to be chained where the opId is autoincrementing a 
        /// foreign key somewhere else.
        /// </summary>
        /// <param name="sql">Connection object used to maintain DB connection.</param>
        /// <exception cref="Exception"></exception>
        public string Insert(ISql sql)
        {
            // The false leaves the key column out so the database assigns op_id_rt through AUTO
            // INCREMENT.
            string query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.insert);
            sql.ExecNon(query);
            // Read straight after the insert on the same connection, so the new key is picked up
            // before anything else can insert. Narrowed to int to match OpId.
            OpId = (int)sql.LastInsertID;
            return query;
        }

        /// <summary>
        /// Select for a single item.
        /// </summary>
        /// <param name="sql">Connection object used to maintain DB connection.</param>
        /// <param name="opIdRt"></param>
        /// <returns>An instance of the object in the DB with the specified opIdRt.</returns>
        public static ErOperatorSettings? Select(ISql sql, int opIdRt)
        {
            // op_id_rt is the primary key, so at most one row comes back and the first is taken.
            // No match gives null.
            string where = "op_id_rt = " + sql.Esc(opIdRt);
            List<ErOperatorSettings> items = SelectList(sql, where);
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
        public static List<ErOperatorSettings> SelectList(ISql sql, string? where = null)
        {
            List<ErOperatorSettings> lOut = new List<ErOperatorSettings>();

            // The column order here must match the parameter order of the private constructor,
            // because values are read by position below.
            string query = $"SELECT op_id_rt, op_id_dvsa, comp_code, operator_descript, start_date, four_week_start_date, part_of_pilot, live, first_live_submission, bcc_include_admin_user, bcc_include_others, created, updated FROM er_operator_settings";
            if (!String.IsNullOrEmpty(where))
            {
                // The where text is appended as it is given, so callers must escape any values
                // they put into it.
                query = query + $" WHERE " + where;
            }
            int i = 0;
            using (IRtMySqlDataReader dr = sql.Exec(query))
            {
                while (dr.Read())
                {
                    // The column index is reset for each row so every row is read from column 0.
                    i = 0;
                    // Values are read in the same order as the SELECT list. Moving a column in one
                    // without the other shifts every value after it.
                    ErOperatorSettings err = new ErOperatorSettings(dr.GetInt32(i++), dr.GetStringN(i++)!, dr.GetString(i++)!, dr.GetString(i++)!, dr.GetDateTimeN(i++), dr.GetDateTimeN(i++), dr.GetString(i++)!, dr.GetBoolean(i++), dr.GetDateTimeN(i++), dr.GetBoolean(i++), dr.GetString(i++)!, dr.GetDateTime(i++), dr.GetDateTime(i++));
                    lOut.Add(err);
                }
            }
            return lOut;
        }
    }
}
