/*
 * Maps rows of fl_asset_tracker_battery, keyed by terminal_id, to objects whose SqlName attributes
 * are handed to SqlAtt to produce UPDATE and INSERT text, while reads use a hand-written SELECT.
 * Select builds an escaped terminal_id filter and passes it to SelectList, returning the first row
 * or null. Update and Insert run the produced statement through ISql and return its text. Callers
 * create new rows with the public constructor, which leaves Created and Updated at
 * default(DateTime); the private constructor used by SelectList fills them from the row.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("fl_asset_tracker_battery")]
	public class FlAssetTrackerBattery
	{
		/// <summary>
		/// The setter is private, so the key is fixed by whichever constructor built the object and
		/// Update always addresses the same terminal.
		/// </summary>
		[SqlName("terminal_id", PrimaryKey: true)]
		public string TerminalId { get; private set; }
		[SqlName("battery_install")]
		public DateTime BatteryInstall { get; set; }
		[SqlName("comp_code")]
		public string CompCode { get; set; }
		[SqlName("veh_code")]
		public string VehCode { get; set; }
		[SqlName("veh_rtid")]
		public int? VehRtid { get; set; }
		[SqlName("battery_reports_count")]
		public int BatteryReportsCount { get; set; }
		[SqlName("battery_reports_max")]
		public int BatteryReportsMax { get; set; }
		[SqlName("battery_replacement_due")]
		public bool BatteryReplacementDue { get; set; }
		[SqlName("t_last_client_side_alert")]
		public DateTime? TLastClientSideAlert { get; set; }
		[SqlName("t_last_email_alert")]
		public DateTime? TLastEmailAlert { get; set; }
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; set; }
		[SqlName("updated", false, true, false, true, false)]
		public DateTime Updated { get; set; }
		[SqlName("terminal_type_sub")]
		public string TerminalTypeSub { get; set; }
		[SqlName("alert_mailing_list_name")]
		public string AlertMailingListName { get; set; }

		public override string ToString()
		{
			return $"[FlAssetTrackerBattery TerminalId='{TerminalId}' BatteryInstall='{BatteryInstall.MyDt()}' CompCode='{CompCode}' VehCode='{VehCode}' VehRtid='{VehRtid}' BatteryReportsCount='{BatteryReportsCount}' BatteryReportsMax='{BatteryReportsMax}' BatteryReplacementDue='{BatteryReplacementDue}' TLastClientSideAlert='{TLastClientSideAlert.MyDt()}' TLastEmailAlert='{TLastEmailAlert.MyDt()}' TerminalTypeSum='{TerminalTypeSub}' AlertMailingListName='{AlertMailingListName}']";
		}

        /// <summary>
        /// Public creation path for a new row: it takes every stored column except created and
        /// updated, which therefore stay at DateTime.MinValue on this instance.
        /// </summary>
        public FlAssetTrackerBattery(string terminalId, DateTime batteryInstall, string compCode, string vehCode, int? vehRtid, int batteryReportsCount, int batteryReportsMax, bool batteryReplacementDue, DateTime? tLastClientSideAlert, DateTime? tLastEmailAlert, string terminalTypeSub, string alertMailingListName)
        {
            TerminalId = terminalId;
            BatteryInstall = batteryInstall;
            CompCode = compCode;
            VehCode = vehCode;
            VehRtid = vehRtid;
            BatteryReportsCount = batteryReportsCount;
            BatteryReportsMax = batteryReportsMax;
            BatteryReplacementDue = batteryReplacementDue;
            TLastClientSideAlert = tLastClientSideAlert;
            TLastEmailAlert = tLastEmailAlert;
            TerminalTypeSub = terminalTypeSub;
            AlertMailingListName = alertMailingListName;
        }

        /// <summary>
        /// Used only by SelectList, so that objects read back also carry the created and updated
        /// values stored in the row.
        /// </summary>
        private FlAssetTrackerBattery(string terminalId, DateTime batteryInstall, string compCode, string vehCode, int? vehRtid, int batteryReportsCount, int batteryReportsMax, bool batteryReplacementDue, DateTime? tLastClientSideAlert, DateTime? tLastEmailAlert, DateTime created, DateTime updated, string terminalTypeSub, string alertMailingListName)
		{
			TerminalId = terminalId;
			BatteryInstall = batteryInstall;
			CompCode = compCode;
			VehCode = vehCode;
			VehRtid = vehRtid;
			BatteryReportsCount = batteryReportsCount;
			BatteryReportsMax = batteryReportsMax;
			BatteryReplacementDue = batteryReplacementDue;
			TLastClientSideAlert = tLastClientSideAlert;
			TLastEmailAlert = tLastEmailAlert;
			Created = created;
			Updated = updated;
			TerminalTypeSub = terminalTypeSub;
			AlertMailingListName = alertMailingListName;
		}

		/// <summary>
		/// The statement text comes from SqlAtt for this instance's current property values; it is
		/// executed once and the same text is returned to the caller.
		/// </summary>
		public string Update(ISql sql)
		{
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		public string Insert(ISql sql)
		{
			// The terminal id is supplied by the caller and written as part of the insert, so,
			// unlike the audit and history classes, nothing is read back from the connection
			// afterwards.
			string query = SqlAtt.GetInsertQuery(this, includePrimaryKey: true);
			sql.ExecNon(query);
			return query;
		}

		public static FlAssetTrackerBattery Select(ISql sql, string terminalId)
		{
			// The id goes through sql.Esc before it is joined into the filter, because SelectList
			// appends the where text without changes.
			string where = "terminal_id = " + sql.Esc(terminalId);
            List<FlAssetTrackerBattery> args = SelectList(sql, where);
            // terminal_id is the primary key, so at most one row is expected; no match gives null
            // rather than an exception.
            if (args.Count == 0)
            {
                return null;
            }
            else
            {
                return args[0];
            }
        }

        public static List<FlAssetTrackerBattery> SelectList(ISql sql, string where = null)
        {
            List<FlAssetTrackerBattery> ret = new List<FlAssetTrackerBattery>();

            string retSqlString = "SELECT terminal_id, battery_install, comp_code, veh_code, veh_rtid, battery_reports_count, battery_reports_max, battery_replacement_due, t_last_client_side_alert, t_last_email_alert, created, updated, terminal_type_sub, alert_mailing_list_name FROM fl_asset_tracker_battery";
            // A null or empty filter selects every row; otherwise the text is joined after WHERE
            // exactly as given, so it must already be valid, escaped SQL.
            if (!string.IsNullOrEmpty(where))
            {
                retSqlString = retSqlString + " WHERE " + where;
            }

            int i = 0;
            using (IRtMySqlDataReader reader = sql.Exec(retSqlString))
            {
                while (reader.Read())
                {
                    // Resets the column index for each row; argument expressions run left to
                    // right, so i walks 0 to 13 in step with the SELECT list.
                    i = 0;
                    // The argument order must match the SELECT column order above, or values land
                    // in the wrong properties. The N-suffixed getters serve the int? and DateTime?
                    // parameters and every string column except terminal_id.
                    FlAssetTrackerBattery newOne = new FlAssetTrackerBattery(terminalId: reader.GetString(i++), batteryInstall: reader.GetDateTime(i++), compCode: reader.GetStringN(i++), vehCode: reader.GetStringN(i++), vehRtid: reader.GetInt32N(i++), batteryReportsCount: reader.GetInt32(i++), batteryReportsMax: reader.GetInt32(i++), batteryReplacementDue: reader.GetBoolean(i++), tLastClientSideAlert: reader.GetDateTimeN(i++), tLastEmailAlert: reader.GetDateTimeN(i++), created: reader.GetDateTime(i++), updated: reader.GetDateTime(i++), terminalTypeSub: reader.GetStringN(i++), alertMailingListName: reader.GetStringN(i++));

                    ret.Add(newOne);
                }
            }

            return ret;
        }
    }
}
