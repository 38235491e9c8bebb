/*
 * Reads rows of the tachosys_digivu_audit table into objects whose properties cannot be set from
 * outside. SelectList builds a fixed-column SELECT, optionally appends a caller's WHERE text, and
 * turns each row into an object by column position through the private constructor. Select narrows
 * that to one audit_id. Update and Insert always throw, so the type fulfils IDbCrud only for
 * reading. The _dml property converts the dml text column to and from the EDml enum.
 */
using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("tachosys_digivu_audit")]
	public class TachosysDigivuAudit : IDbCrud
	{
		[SqlName("audit_id", true, true, false, false, true)]
		public int AuditId { get; private set; }
		[SqlName("t", false, true, false, true, false)]
		public DateTime T { get; private set; }
		/// <summary>
		/// Text form of Dml used for the dml column. The getter returns the enum's description and
		/// the setter parses incoming text into Dml, so Dml and _dml always describe the same
		/// value.
		/// </summary>
		[SqlName("dml")]
		public string _dml { get { return Dml.GetEnumDescription(); } 
			set { Dml = (EDml)EnumExtension.Parse(typeof(EDml), value); } }
		public EDml Dml { get; private set; }
		[SqlName("serial_number")]
		public string SerialNumber { get; private set; }
		[SqlName("unit_type")]
		public string UnitType { get; private set; }
		[SqlName("last_accessed")]
		public DateTime LastAccessed { get; private set; }
		[SqlName("firmware_version")]
		public string FirmwareVersion { get; private set; }
		[SqlName("firmware_upgrade_id")]
		public int? FirmwareUpgradeId { get; private set; }
		[SqlName("firmware_upgrade_start")]
		public DateTime? FirmwareUpgradeStart { get; private set; }
		[SqlName("firmware_upgrade_sent")]
		public DateTime? FirmwareUpgradeSent { get; private set; }
		[SqlName("firmware_upgrade_recived")]
		public DateTime? FirmwareUpgradeRecived { get; private set; }
		[SqlName("server_name")]
		public string ServerName { get; private set; }
		
		/// <summary>
		/// Each Description equals its member name, so the text "update" in the dml column and
		/// EDml.update line up.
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

		[DebuggerStepThrough]
		public override string ToString()
		{
			// T is left out of this text, and the three nullable upgrade times are formatted with
			// MyDt, as LastAccessed is.
			return $"[TachosysDigivuAudit AuditId='{AuditId}' Dml='{Dml}' SerialNumber='{SerialNumber}' UnitType='{UnitType}' LastAccessed='{LastAccessed.MyDt()}' FirmwareVersion='{FirmwareVersion}' FirmwareUpgradeId='{FirmwareUpgradeId}' FirmwareUpgradeStart='{FirmwareUpgradeStart.MyDt()}' FirmwareUpgradeSent='{FirmwareUpgradeSent.MyDt()}' FirmwareUpgradeRecived='{FirmwareUpgradeRecived.MyDt()}' ServerName='{ServerName}' ]";
		}

		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return $"[PK AuditId='{AuditId}' ]";
		}

		/// <summary>
		/// Only SelectList calls this constructor, and its parameter order follows the SELECT
		/// column order.
		/// </summary>
		[DebuggerStepThrough]
		private TachosysDigivuAudit(int auditId, DateTime t, string dml, string serialNumber, string unitType, DateTime lastAccessed, string firmwareVersion, int? firmwareUpgradeId, DateTime? firmwareUpgradeStart, DateTime? firmwareUpgradeSent, DateTime? firmwareUpgradeRecived, string serverName)
		{
			AuditId = auditId;
			T = t;
			// Set through _dml rather than Dml so the raw column text is parsed into the enum
			// here.
			_dml = dml;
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

		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			throw new Exception("Cannot UPDATE, this table is read-only.");
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			throw new Exception("Cannot INSERT, this table is read-only.");
		}

		[DebuggerStepThrough]
		public static TachosysDigivuAudit Select(ISql sql, int auditId)
		{
			// The id is passed through sql.Esc before it is joined into the WHERE text.
			string where = "audit_id = " + sql.Esc(auditId);

			var itemList = SelectList(sql, where);
			// No matching row gives null; otherwise the first row read is returned.
			if (itemList.Count == 0)
				return null;
			return itemList[0];
		}

		[DebuggerStepThrough]
		public static List<TachosysDigivuAudit> SelectList(ISql sql, string where = null)
		{
			List<TachosysDigivuAudit> itemList = new List<TachosysDigivuAudit>();

			// Values are read by index, so this column list must stay in step with the
			// constructor's parameter order; adding a column means changing both.
			var q = "SELECT audit_id, t, dml, serial_number, unit_type, last_accessed, firmware_version, firmware_upgrade_id, firmware_upgrade_start, firmware_upgrade_sent, firmware_upgrade_recived, server_name FROM tachosys_digivu_audit";
			// The where text is appended as given, so callers must escape their own values. A null
			// or empty where reads the whole table.
			if (!string.IsNullOrEmpty(where))
				q += " WHERE " + where;

			int col = 0;
			// The using block disposes the reader even if building a row throws.
			using (var dr = sql.Exec(q))
			{
				while (dr.Read())
				{
					// col is reset for each row so every row is read from column 0: audit_id at 0,
					// t at 1, dml at 2, and so on up to server_name at 11.
					col = 0;
					// The first seven columns use the plain readers. The last five use the N
					// variants, which feed the nullable upgrade parameters and ServerName.
					var item = new TachosysDigivuAudit(
						dr.GetInt32(col++),
						dr.GetDateTime(col++),
						dr.GetString(col++),
						dr.GetString(col++),
						dr.GetString(col++),
						dr.GetDateTime(col++),
						dr.GetString(col++),
						dr.GetInt32N(col++),
						dr.GetDateTimeN(col++),
						dr.GetDateTimeN(col++),
						dr.GetDateTimeN(col++),
						dr.GetStringN(col++));
					itemList.Add(item);
				}
			}

			return itemList;
		}
	}
}
