/*
 * Maps rows of fl_asset_tracker_battery_history, keyed by an integer id, each holding a terminal's
 * battery settings along with reports count, replacement-due flag and created and updated times.
 * The only constructor is private and every setter is private, so objects come from SelectList.
 * Select filters on id and returns the first row or null. Update and Insert execute SQL produced
 * by SqlAtt and return its text, and Insert also copies the connection's last insert id into Id.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("fl_asset_tracker_battery_history")]
	public class FlAssetTrackerBatteryHistory
	{
		[SqlName("id", PrimaryKey: true)]
		public int Id { get; private set; }
		[SqlName("terminal_id")]
		public string TerminalId { get; private set; }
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
		[SqlName("battery_reports_count")]
		public int BatteryReportsCount { get; private set; }
		[SqlName("battery_reports_max")]
		public int BatteryReportsMax { get; private set; }
		[SqlName("battery_replacement_due")]
		public bool BatteryReplacementDue { get; private set; }
		[SqlName("alert_mailing_list_name")]
		public string AlertMailingListName { get; private set; }
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }
		[SqlName("updated", false, true, false, true, false)]
		public DateTime Updated { get; private set; }

		/// <summary>
		/// Created and Updated are left out of this text even though they are loaded.
		/// </summary>
		public override string ToString()
		{
			return $"[FlAssetTrackerBatteryHistory Id='{Id}' TerminalId='{TerminalId}' BatteryInstall='{BatteryInstall.MyDt()}' CompCode='{CompCode}' VehCode='{VehCode}' VehRtid='{VehRtid}' TerminalTypeSub='{TerminalTypeSub}' BatteryReportsCount='{BatteryReportsCount}' BatteryReportsMax='{BatteryReportsMax}' BatteryReplacementDue='{BatteryReplacementDue}' AlertMailingListName='{AlertMailingListName}' ]";
		}
		
        /// <summary>
        /// Parameter order follows the SELECT list in SelectList, which passes the values by name.
        /// </summary>
        private FlAssetTrackerBatteryHistory(int id, string terminalId, DateTime batteryInstall, string compCode, string vehCode, int? vehRtid, string terminalTypeSub, int batteryReportsCount, int batteryReportsMax, bool batteryReplacementDue, string alertMailingListName, DateTime created, DateTime updated)
        {
            Id = id;
            TerminalId = terminalId;
            BatteryInstall = batteryInstall;
            CompCode = compCode;
            VehCode = vehCode;
            VehRtid = vehRtid;
            TerminalTypeSub = terminalTypeSub;
            BatteryReportsCount = batteryReportsCount;
            BatteryReportsMax = batteryReportsMax;
            BatteryReplacementDue = batteryReplacementDue;
            AlertMailingListName = alertMailingListName;
            Created = created;
            Updated = updated;
        }
		
		/// <summary>
		/// The statement text comes from SqlAtt for this instance's current property values and is
		/// returned after running once.
		/// </summary>
		public string Update(ISql sql)
		{
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

        public string Insert(ISql sql)
        {
            // The primary key is included here, unlike FlAssetTrackerBattery.Insert.
            string query = SqlAtt.GetInsertQuery(this, includePrimaryKey: true);
            sql.ExecNon(query);
            // Runs after ExecNon so Id holds the value the database reports for this insert; the
            // cast narrows LastInsertID to int.
            Id = (int)sql.LastInsertID;
            return query;
        }

        public static FlAssetTrackerBatteryHistory Select(ISql sql, int id)
		{
			// Joining the int id into the filter needs no escaping; no match yields null.
			string where = "id = " + id;
            List<FlAssetTrackerBatteryHistory> args = SelectList(sql, where);
            if (args.Count == 0)
            {
                return null;
            }
            else
            {
                return args[0];
            }
        }

        public static List<FlAssetTrackerBatteryHistory> SelectList(ISql sql, string where = null)
        {
            List<FlAssetTrackerBatteryHistory> ret = new List<FlAssetTrackerBatteryHistory>();

            // A null or empty filter returns every row; any other text goes after WHERE unchanged,
            // so callers must escape values themselves.
            string retSqlString = "SELECT id, terminal_id, battery_install, comp_code, veh_code, veh_rtid, terminal_type_sub, battery_reports_count, battery_reports_max, battery_replacement_due, alert_mailing_list_name, created, updated FROM fl_asset_tracker_battery_history";
            if (!string.IsNullOrEmpty(where))
            {
                retSqlString = retSqlString + " WHERE " + where;
            }

            int i = 0;
            using (IRtMySqlDataReader reader = sql.Exec(retSqlString))
            {
                while (reader.Read())
                {
                    // Reset for each row so that the reads start again at column 0.
                    i = 0;
                    // The arguments read columns 0 to 12 in SELECT order. Reordering the SELECT
                    // without reordering these arguments would put values in the wrong properties,
                    // or fail on a type mismatch.
                    FlAssetTrackerBatteryHistory newOne = new FlAssetTrackerBatteryHistory(id: reader.GetInt32(i++), terminalId: reader.GetString(i++), batteryInstall: reader.GetDateTime(i++), compCode: reader.GetStringN(i++), vehCode: reader.GetStringN(i++), vehRtid: reader.GetInt32N(i++), terminalTypeSub: reader.GetStringN(i++), batteryReportsCount: reader.GetInt32(i++), batteryReportsMax: reader.GetInt32(i++), batteryReplacementDue: reader.GetBoolean(i++), alertMailingListName: reader.GetStringN(i++), created: reader.GetDateTime(i++), updated: reader.GetDateTime(i++));

                    ret.Add(newOne);
                }
            }

            // If no rows match, the list is empty, never null.
            return ret;
        }
    }
}
