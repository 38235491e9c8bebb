/*
 * Maps one row of the tachosys_digivu table, looked up by serial_number, to an object holding a
 * unit type, last access time, firmware version, the id and three timestamps of a firmware
 * upgrade, and a server name. SelectList runs one SELECT over all eleven columns and passes each
 * row, by position, to the private constructor; Select narrows that to one serial number. Update,
 * Insert and BulkInsert hand the object to SqlAtt to build statements and run them through ISql.
 * Objects made with the public constructor carry no Created or Updated value until read back.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Diagnostics; // DebuggerStepThrough

using System.IO; // Path
using System.Linq;

using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects {
[SqlName("tachosys_digivu", false, true, false, false, false)]
public class TachosysDigivu : IDbCrud {

	/// <summary>
	/// SerialNumber is what Select filters on and ToString_PrimaryKey prints; its private setter
	/// keeps it fixed after construction.
	/// </summary>
	[SqlName("serial_number", true, true, false, false, false)]
	public string SerialNumber { get; private set; }

	[SqlName("unit_type", false, true, false, false, false)]
	public string UnitType { get; set; }

	[SqlName("last_accessed", false, true, false, false, false)]
	public DateTime LastAccessed { get; set; }

	[SqlName("firmware_version", false, true, false, false, false)]
	public string FirmwareVersion { get; set; }

	/// <summary>
	/// The upgrade id and its start, sent and received timestamps are nullable and are read with
	/// the N-suffixed getters.
	/// </summary>
	[SqlName("firmware_upgrade_id", false, true, false, false, false)]
	public int? FirmwareUpgradeId { get; set; }

	[SqlName("firmware_upgrade_start", false, true, false, false, false)]
	public DateTime? FirmwareUpgradeStart { get; set; }

	[SqlName("firmware_upgrade_sent", false, true, false, false, false)]
	public DateTime? FirmwareUpgradeSent { get; set; }

	[SqlName("firmware_upgrade_recived", false, true, false, false, false)]
	public DateTime? FirmwareUpgradeRecived { get; set; }

	[SqlName("server_name", false, true, false, false, false)]
	public string ServerName { get; set; }

	/// <summary>
	/// Created and Updated both have private setters and only the private constructor assigns them,
	/// so here they take values only from a row read by SelectList.
	/// </summary>
	[SqlName("created", false, true, false, true, false)]
	public DateTime Created { get; private set; }

	[SqlName("updated", false, true, false, true, false)]
	public DateTime Updated { get; private set; }

	//**************************************************************************
	// CRUD interface methods
	//**************************************************************************

	[DebuggerStepThrough]
	public override string ToString() {
		// Created and Updated are not printed; the nullable timestamps go through MyDt just as
		// LastAccessed does.
		return string.Format("[TachosysDigivu " +
				"SerialNumber='{0}' " +
				"UnitType='{1}' " +
				"LastAccessed='{2}' " +
				"FirmwareVersion='{3}' " +
				"FirmwareUpgradeId='{4}' " +
				"FirmwareUpgradeStart='{5}' " +
				"FirmwareUpgradeSent='{6}' " +
				"FirmwareUpgradeRecived='{7}' " +
				"ServerName='{8}' " +
				"]", 
                SerialNumber,
                UnitType,
                LastAccessed.MyDt(),
                FirmwareVersion,
                FirmwareUpgradeId,
                FirmwareUpgradeStart.MyDt(),
                FirmwareUpgradeSent.MyDt(),
                FirmwareUpgradeRecived.MyDt(),
                ServerName
		);
	}

	[DebuggerStepThrough]
	public string ToString_PrimaryKey() {
		return string.Format("[PK " +
				"SerialNumber='{0}' " +
				"]",
				SerialNumber
		);
	}

	/// <summary>
	/// Leaves Created and Updated at default(DateTime).
	/// </summary>
	[DebuggerStepThrough]
	public TachosysDigivu(string serialNumber, string unitType, DateTime lastAccessed, string firmwareVersion, int? firmwareUpgradeId, DateTime? firmwareUpgradeStart, DateTime? firmwareUpgradeSent, DateTime? firmwareUpgradeRecived, string serverName ) {
		SerialNumber = serialNumber;
		UnitType = unitType;
		LastAccessed = lastAccessed;
		FirmwareVersion = firmwareVersion;
		FirmwareUpgradeId = firmwareUpgradeId;
		FirmwareUpgradeStart = firmwareUpgradeStart;
		FirmwareUpgradeSent = firmwareUpgradeSent;
		FirmwareUpgradeRecived = firmwareUpgradeRecived;
		ServerName = serverName;
	}

	// Will create the instance from database. Constructor should be private and 
	// called from Select() and SelectList().
	[DebuggerStepThrough]
	private TachosysDigivu(string serialNumber, string unitType, DateTime lastAccessed, string firmwareVersion, int? firmwareUpgradeId, DateTime? firmwareUpgradeStart, DateTime? firmwareUpgradeSent, DateTime? firmwareUpgradeRecived, string serverName, DateTime created, DateTime updated) {
		SerialNumber = serialNumber;
		UnitType = unitType;
		LastAccessed = lastAccessed;
		FirmwareVersion = firmwareVersion;
		FirmwareUpgradeId = firmwareUpgradeId;
		FirmwareUpgradeStart = firmwareUpgradeStart;
		FirmwareUpgradeSent = firmwareUpgradeSent;
		FirmwareUpgradeRecived = firmwareUpgradeRecived;
		ServerName = serverName;
		Created = created;
		Updated = updated;
	}

	// Returns the SQL query ran
	[DebuggerStepThrough]
	public string Update(ISql sql) {
		// SqlAtt builds the statement from the current property values; ExecNon runs it and its
		// text is returned.
		string query = SqlAtt.GetUpdateQuery(this);
		sql.ExecNon(query);
		return query;
	}

	// Returns the SQL query ran
	[DebuggerStepThrough]
	public string Insert(ISql sql) {
		return Insert(sql, SqlAtt.EInsertOption.Regular);
	}
	// Returns the SQL query ran
	[DebuggerStepThrough]
	public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
		// Same pattern as Update, with the second argument fixed at true and the insert option
		// passed through.
		string query = SqlAtt.GetInsertQuery(this, true, insertOption);
		sql.ExecNon(query);
		return query;
	}

	[DebuggerStepThrough]
	public static TachosysDigivu Select(ISql sql, string serialNumber) {
		// No match returns null; with several matches the first row the reader yields is returned,
		// as the query has no ORDER BY.
		string where = "serial_number = " + sql.Esc(serialNumber);
		List<TachosysDigivu> items = SelectList(sql, where);
		if (items.Count == 0)
			return null;
		return items[0];
	}

	// Should call the constructor with private access modifier
	[DebuggerStepThrough]
	public static List<TachosysDigivu> SelectList(ISql sql, string where=null) {
		List<TachosysDigivu> ret = new List<TachosysDigivu>();

		string query = "SELECT "
			+"serial_number, "
			+"unit_type, "
			+"last_accessed, "
			+"firmware_version, "
			+"firmware_upgrade_id, "
			+"firmware_upgrade_start, "
			+"firmware_upgrade_sent, "
			+"firmware_upgrade_recived, "
			+"server_name, "
			+"created, "
			+"updated "
			+"FROM tachosys_digivu";
		// where is appended as given after WHERE; null or empty reads the whole table.
		if (!string.IsNullOrEmpty(where))
			query += " WHERE " + where;

		int i = 0;
		using (IRtMySqlDataReader rdr = sql.Exec(query)) {
			while (rdr.Read()) {
				// Values are fetched by position, so the eleven getters must stay in the SELECT
				// order above and in the private constructor's parameter order; among the strings
				// only server_name is read with GetStringN.
				i = 0;
				// Created from private constructor
				TachosysDigivu createdObject = new TachosysDigivu(
					rdr.GetString(i++),
					rdr.GetString(i++),
					rdr.GetDateTime(i++),
					rdr.GetString(i++),
					rdr.GetInt32N(i++),
					rdr.GetDateTimeN(i++),
					rdr.GetDateTimeN(i++),
					rdr.GetDateTimeN(i++),
					rdr.GetStringN(i++),
					rdr.GetDateTime(i++),
					rdr.GetDateTime(i++)
				);
				ret.Add(createdObject);
			}
		}
		return ret;
	}

	[DebuggerStepThrough]
	public static void BulkInsert(ISql sql, IEnumerable<TachosysDigivu> items, bool includePrimaryKey=true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Regular) {
		// A null or empty sequence returns at once; otherwise rows are joined after one header,
		// with a new header after every flush.
		if (items == null || items.Count() == 0)
			return;

		StringBuilder sb = new StringBuilder();
		foreach (TachosysDigivu o in items) {
			if (sb.Length == 0) {
				// First row
				sb.Append(SqlAtt.GetInsertHeader(o, includePrimaryKey, insertOption));
			} else {
				// Continue
				sb.Append(", ");
			}

			// Add row
			sb.Append(SqlAtt.GetInsertRow(o, includePrimaryKey));

			// Send?
			if (sb.Length > 1047552) {
				// The check runs after each append, so one statement can exceed 1047552 characters
				// by up to one row; resetting the length below makes the next row start a new
				// header, and the send after the loop covers whatever remains.
				sql.ExecNon(sb);
				sb.Length = 0;
			}
		}
		if (sb.Length > 0)
			sql.ExecNon(sb);
	}
}
}
