/*
 * Maps rows of fl_asset_tracker_battery_audit, each pairing a terminal's battery settings with the
 * kind of change, kept in the dml column as text. The only constructor is private, so instances
 * come from SelectList, and every property has a private setter. The string property _dml carries
 * the column mapping and converts to and from the EDml enum. Insert runs the produced statement
 * and then copies the connection's last insert id into Id.
 */
using System.ComponentModel;
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("fl_asset_tracker_battery_audit")]
	public class FlAssetTrackerBatteryAudit
	{
		[SqlName("id", PrimaryKey: true)]
		public int Id { get; private set; }
		[SqlName("t", false, true, false, true, false)]
		public DateTime T { get; private set; }
		[SqlName("terminal_id")]
		public string TerminalId { get; private set; }
		/// <summary>
		/// The SQL mapping sits on this string property rather than on Dml, so generated statements
		/// see the description text; for example, Dml = EDml.update reads back here as "update".
		/// </summary>
		[SqlName("dml")]
		public string _dml
		{
			get
			{
				return Dml.GetEnumDescription();
			}
			set
			{
				Dml = (EDml)VelvoVex.Data.DataClients.MySqlConnector.EnumExtension.Parse(typeof(EDml), value);
			}
		}
		
        /// <summary>
        /// Has no SqlName attribute; it is set only through the _dml setter.
        /// </summary>
        public EDml Dml { get; private set; }
        [SqlName("battery_install")]
		public DateTime BatteryInstall { get; private set; }
		[SqlName("comp_code")]
		public string CompCode { get; private set; }
		[SqlName("veh_code")]
		public string VehCode { get; private set; }
		[SqlName("veh_rtid")]
		public int? VehRtid { get; private set; }
		[SqlName("terminal_type_sub")]
		public string TerminalTypeSub { get; private set; }
		[SqlName("battery_reports_max")]
		public int BatteryReportsMax { get; private set; }
		[SqlName("alert_mailing_list_name")]
		public string AlertMailingListName { get; private set; }

		public override string ToString()
		{
			return $"[FlAssetTrackerBatteryAudit Id='{Id}' TerminalId='{TerminalId}' Dml='{Dml}' BatteryInstall='{BatteryInstall.MyDt()}' CompCode='{CompCode}' VehCode='{VehCode}' VehRtid='{VehRtid}' TerminalTypeSub='{TerminalTypeSub}' BatteryReportsMax='{BatteryReportsMax}' AlertMailingListName='{AlertMailingListName}' ]";
		}
		
        /// <summary>
        /// Filled column by column from SelectList in the same order as its SELECT.
        /// </summary>
        private FlAssetTrackerBatteryAudit(int id, DateTime t, string terminalId, string dml, DateTime batteryInstall, string compCode, string vehCode, int? vehRtid, string terminalTypeSub, int batteryReportsMax, string alertMailingListName)
        {
            Id = id;
            T = t;
            TerminalId = terminalId;
            // Assigned through _dml so that the text read from the dml column is parsed into Dml.
            this._dml = dml;
            BatteryInstall = batteryInstall;
            CompCode = compCode;
            VehCode = vehCode;
            VehRtid = vehRtid;
            TerminalTypeSub = terminalTypeSub;
            BatteryReportsMax = batteryReportsMax;
            AlertMailingListName = alertMailingListName;
        }

        /// <summary>
        /// Each Description string matches its member name, and that string is what _dml writes and
        /// parses.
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
		
		public string Update(ISql sql)
		{
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

        public string Insert(ISql sql)
        {
            string query = SqlAtt.GetInsertQuery(this, includePrimaryKey: true);
            sql.ExecNon(query);
            // Runs after ExecNon so Id picks up the value the database assigned; the cast narrows
            // whatever type LastInsertID returns to int.
            Id = (int)sql.LastInsertID;
            return query;
        }

        public static FlAssetTrackerBatteryAudit Select(ISql sql, int id)
		{
			// The id is an int, so joining it into the filter needs no escaping.
			string where = "id = " + id;
            List<FlAssetTrackerBatteryAudit> args = SelectList(sql, where);
            if (args.Count == 0)
            {
                return null;
            }
            else
            {
                return args[0];
            }
        }

        public static List<FlAssetTrackerBatteryAudit> SelectList(ISql sql, string where = null)
        {
            List<FlAssetTrackerBatteryAudit> ret = new List<FlAssetTrackerBatteryAudit>();

            // The column order here has to match the order of the i++ reads in the constructor
            // call below.
            string retSqlString = "SELECT id, t, terminal_id, dml, battery_install, comp_code, veh_code, veh_rtid, terminal_type_sub, battery_reports_max, alert_mailing_list_name FROM fl_asset_tracker_battery_audit";
            if (!string.IsNullOrEmpty(where))
            {
                retSqlString = retSqlString + " WHERE " + where;
            }

            int i = 0;
            using (IRtMySqlDataReader reader = sql.Exec(retSqlString))
            {
                while (reader.Read())
                {
                    i = 0;
                    // Argument expressions run left to right, so i goes from 0 to 10 along the
                    // SELECT list. The N-suffixed getters serve the int? and the optional string
                    // columns.
                    FlAssetTrackerBatteryAudit newOne = new FlAssetTrackerBatteryAudit(id: reader.GetInt32(i++), t: reader.GetDateTime(i++), terminalId: reader.GetString(i++), dml: reader.GetString(i++), batteryInstall: reader.GetDateTime(i++), compCode: reader.GetStringN(i++), vehCode: reader.GetStringN(i++), vehRtid: reader.GetInt32N(i++), terminalTypeSub: reader.GetStringN(i++), batteryReportsMax: reader.GetInt32(i++), alertMailingListName: reader.GetStringN(i++));

                    ret.Add(newOne);
                }
            }

            return ret;
        }
    }
}
