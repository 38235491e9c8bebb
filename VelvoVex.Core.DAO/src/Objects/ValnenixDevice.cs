/*
 * Represents one row of the valnenix_device table. Select and update queries are built by SqlAtt
 * from the SqlName attributes, while a filtered bulk read and the insert are written out by hand.
 * A caller loads a device with one of the Select overloads and passes values reported by the unit
 * to DigiCentralSetFields. That method compares each value with the one held and sets the dirty
 * flag on any change, then hands off to DigiCentralInsertAmend to write. After a full write, the
 * registration and driver card number are cleared from other device rows so that no other serial
 * number holds them. GetConfMessage packs the config-push properties into a checksummed byte
 * frame.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("valnenix_device", false, true)]
	public class ValnenixDevice
	{
		// privates
		private bool dirty;
		/// <summary>
		/// When set, DigiCentralInsertAmend issues a hand-built INSERT instead of the
		/// attribute-built UPDATE. That INSERT uses fixed values for descript,
		/// card_upload_interval, clocking_enabled, both timestamps and authorised.
		/// </summary>
		private bool insert;

		// unit identification properties
		[SqlName("serial_number", true, true)]
		public string SerialNumber { get; private set; }

		[SqlName("comp_code", false, true)]
		public string CompCode { get; set; }

		[SqlName("site_no", false, true, true)]
		public int? SiteNo { get; set; }

		[SqlName("authorised", false, true)]
		public bool Authorised { get; set; }

		[SqlName("imsi", false, true)]
		public string Imsi { get; set; }

		[SqlName("first_use", false, true)]
		public DateTime FirstUse { get; private set; }

		[SqlName("ip_address", false, true)]
		public string IPAddress { get; set; }

		// unit system properties
		[SqlName("firmware_version", false, true)]
		public string FirmwareVersion { get; set; }

		[SqlName("firmware_language", false, true)]
		public string FirmwareLanguage { get; set; }

		[SqlName("firmware_wait_on_command", false, true)]
		public int? FirmwareWaitOnCommand { get; set; }

		[SqlName("network_info", false, true)]
		public string NetworkInfo { get; set; }

		// user and vehicle properties
		[SqlName("driver_card_number", false, true)]
		public string DriverCardNumber { get; set; }

		[SqlName("driver_card_number_2", false, true)]
		public string DriverCardNumber2 { get; set; }

		[SqlName("registration", false, true)]
		public string Registration { get; set; }

		[SqlName("mem_code", false, true)]
		public int? MemCode { get; private set; }

		[SqlName("mem_code_2", false, true)]
		public int? MemCode2 { get; private set; }

		[SqlName("digidl_bad_odo", false, true)]
		public string DigiDlBadOdo { get; private set; }

		[SqlName("last_accessed", false, true)]
		public DateTime LastAccess { get; private set; }

		[SqlName("firmware_upgrade_id", false, true)]
		public int? FirmwareUpgradeId { get; private set; }

		// config pushes
		[SqlName("conf_send_modes", false, true)]
		public bool ConfSendModes { get; set; }

		[SqlName("conf_send_dds", false, true)]
		public bool ConfSendDds { get; set; }

		[SqlName("conf_check_tasks", false, true)]
		public byte ConfCheckTasks { get; set; }

		[SqlName("conf_wake_from_sleep", false, true)]
		public byte ConfWakeFromSleep { get; set; }

		[SqlName("conf_send_logs", false, true)]
		public byte ConfSendLogs { get; set; }

		[SqlName("conf_can_address", false, true)]
		public byte ConfCanAddress { get; set; }

		[SqlName("descript", false, true)]
		public string Descript { get; set; }

		[SqlName("dead", false, true)]
		public bool Dead { get; set; }

		[SqlName("dead_reason", false, true)]
		public string DeadReason { get; set; }

		[SqlName("imsi_from_unit", false, true)]
		public string ImsiFromUnit { get; set; }

		[SqlName("imei_from_unit", false, true)]
		public string ImeiFromUnit { get; set; }

		[SqlName("last_auth_comp_card", false, true)]
		public string LastAuthCompCard { get; set; }

		[SqlName("last_auth_t", false, true)]
		public DateTime? LastAuthT { get; set; }

		[SqlName("last_vu_img_rec_id", false, true)]
		public long? LastVuImgRecId { get; set; }

		[SqlName("last_vu_img_lock_fail", false, true)]
		public bool? LastVuImgLockFail { get; set; }

		[SqlName("last_vu_img_comp_card", false, true)]
		public string LastVuImgCompCard { get; set; }

		[SqlName("dpp2_use_clocking", false, true)]
		public bool? Dpp2UseClocking { get; set; }

		[SqlName("dc_to_dc_forwarding", false, true)]
		public bool? DcToDcForwarding { get; set; }

		[SqlName("comp_card_miss", false, true)]
		public bool? CompCardMiss { get; set; }

		[SqlName("parked_veh", false, true)]
		public int? ParkedVeh { get; set; }

		// constructor

		public ValnenixDevice(string serialNumber)
		{
			// set some default properties
			SerialNumber = serialNumber;
			// A new object starts with the current UTC time; SelectAllDigiDl overwrites it with
			// the stored first_use.
			FirstUse = DateTime.UtcNow;
			IPAddress = "";

			FirmwareVersion = "";
			FirmwareLanguage = "";
			NetworkInfo = "";

			FirmwareUpgradeId = null;

			// Both send flags default to on, which GetConfMessage turns into a send byte of 6 (4 +
			// 2).
			ConfSendDds = true;
			ConfSendModes = true;
			ConfCheckTasks = 6;
			ConfWakeFromSleep = 2;
			ConfSendLogs = 6;
			ConfCanAddress = 251;

			Descript = "";
			Dead = false;
			DeadReason = "";

			ImsiFromUnit = null;
			ImeiFromUnit = null;
			Imsi = null;
			FirmwareWaitOnCommand = null;
			LastAuthCompCard = null;
			LastAuthT = null;
			LastVuImgRecId = null;
			LastVuImgLockFail = null;
			LastVuImgCompCard = null;
			Dpp2UseClocking = null;
			DcToDcForwarding = null;

			CompCardMiss = null;
			ParkedVeh = null;
		}

		// methods

		public override string ToString()
		{
			// A null compCode, site or upgrade id prints as the text null, while a null
			// registration prints as empty quotes.
			return $"[ValnenixDevice serial='{SerialNumber}' registration='{Registration}' compCode='{(CompCode == null ? "null" : CompCode)}' site='{(SiteNo == null ? "null" : SiteNo.ToString())}' version='{FirmwareVersion}' upgrade='{(FirmwareUpgradeId == null ? "null" : FirmwareUpgradeId.Value.ToString())}' ]";
		}

		public string Update(ISql sql)
		{
			// Returns the statement text that was executed, not a row count.
			string q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}

		public static ValnenixDevice Select(ISql sqlMain, string serialNumber)
		{
			// The serial number is the only value set before SqlAtt builds the select. Null is
			// returned when PopulateSingle reports no populated row.
			ValnenixDevice retVal = new ValnenixDevice(serialNumber);
			string q = SqlAtt.GetSelectQuery(retVal);
			using var dr = sqlMain.Exec(q);
			return SqlAtt.PopulateSingle(retVal, dr) ? retVal : null;
		}

		public byte[] GetConfMessage()
		{
			//UUCC0006<2><check><sleep><logs><can><chk>
			var l = new List<byte>(11);
			// DDS adds 4 and modes adds 2, so the send byte is always 0, 2, 4 or 6.
			int sendByte =
				(ConfSendDds ? 4 : 0) +
				(ConfSendModes ? 2 : 0);

			l.Add(0x55);
			l.Add(0xCC);
			l.Add(0x00);
			l.Add(0x06);
			l.Add(0x02);
			l.Add((byte)sendByte);
			l.Add(ConfCheckTasks);
			l.Add(ConfWakeFromSleep);
			l.Add(ConfSendLogs);
			l.Add(ConfCanAddress);

			// The checksum covers the ten bytes added so far. With the constructor defaults the
			// sum is 85+204+0+6+2+6+6+2+6+251 = 568, and 568 % 256 gives 56.
			byte chk = GetCheckSum(l);
			l.Add(chk);

			return l.ToArray();
		}

		private byte GetCheckSum(List<byte> l)
		{
			// Summing into an int keeps the full total; only its low eight bits become the
			// checksum.
			int sum = 0;
			foreach (var i in l)
				sum += i;
			return (byte)(sum % 256);
		}

		public bool DigiCentralSetFields(ISql sql, string ipAddress, string firmwareVersion, string firmwareLanguage, string networkInfo, string driverCardNumber1, string driverCardNumber2, 
			string registration, int? memCode1, int? memCode2, bool setLastAccess, string imsiFromUnit, string imeiFromUnit, bool? dcToDcForwarding)
		{
			// LastAccess changes only in memory here and does not set dirty, so a call that
			// changes nothing else still reaches the last_accessed-only update in
			// DigiCentralInsertAmend.
			if (setLastAccess)
				LastAccess = DateTime.UtcNow;

			//We should not need to do this, device are created as they connect now.
			if (FirstUse.Year <= 2000 || FirstUse.Year > 2030)
			{
				// A first-use year outside 2001 to 2030 is replaced with the current UTC time. For
				// example, a default DateTime (year 1) is replaced and forces a full write.
				FirstUse = DateTime.Now.ToUniversalTime();
				dirty = true;
			}

			// Plain string comparison, so null and empty count as different here, unlike the IMEI
			// and IMSI checks below.
			if (IPAddress != ipAddress)
			{
				IPAddress = ipAddress;
				dirty = true;
			}
			if (FirmwareVersion != firmwareVersion)
			{
				FirmwareVersion = firmwareVersion;
				dirty = true;
			}

			if (FirmwareLanguage != firmwareLanguage)
			{
				FirmwareLanguage = firmwareLanguage;
				dirty = true;
			}

			if (NetworkInfo != networkInfo)
			{
				NetworkInfo = networkInfo;
				dirty = true;
			}

			if (DriverCardNumber != driverCardNumber1)
			{
				DriverCardNumber = driverCardNumber1;
				dirty = true;
			}

			if (DriverCardNumber2 != driverCardNumber2)
			{
				DriverCardNumber2 = driverCardNumber2;
				dirty = true;
			}

			// BoolToInt maps null to 0, true to 1 and false to 2, so going from null to false
			// counts as a change.
			if (BoolToInt(DcToDcForwarding) != BoolToInt(dcToDcForwarding))
			{
				DcToDcForwarding = dcToDcForwarding;
				dirty = true;
			}

			// A null registration argument leaves the stored registration untouched rather than
			// clearing it.
			if (registration != null && Registration != registration)
			{
				Registration = registration;
				dirty = true;
			}

			// GetValueOrDefault makes null and 0 compare equal, so switching between them does not
			// mark the row dirty and the old value is kept.
			if (MemCode.GetValueOrDefault() != memCode1.GetValueOrDefault())
			{
				MemCode = memCode1;
				dirty = true;
			}

			if (MemCode2.GetValueOrDefault() != memCode2.GetValueOrDefault())
			{
				MemCode2 = memCode2;
				dirty = true;
			}

			// Null and empty are treated alike here, so a move from null to "" is not a change.
			if ((ImeiFromUnit ?? "") != (imeiFromUnit ?? ""))
			{
				ImeiFromUnit = imeiFromUnit;
				dirty = true;
			}

			if ((ImsiFromUnit ?? "") != (imsiFromUnit ?? ""))
			{
				ImsiFromUnit = imsiFromUnit;
				dirty = true;
			}

			// True only when a full insert or update ran; a last_accessed-only touch returns
			// false.
			return DigiCentralInsertAmend(sql, setLastAccess);
		}

		private int BoolToInt(bool? b)
		{
			if (b == null)
				return 0;
			// Gives null, true and false three distinct values, so no two of them compare equal.
			return (bool)b ? 1 : 2;
		}

		public static ValnenixDevice Select(ISql sqlMain, string compCode, string vehCode)
		{
			// Two round trips are made: this query only finds a serial number, then the full row
			// is loaded through the attribute-built select. If several devices share the company
			// code and registration, only the first row returned is used.
			string q = "SELECT serial_number FROM valnenix_device WHERE comp_code = " + sqlMain.Esc(compCode) + " AND registration = " + sqlMain.Esc(vehCode);
			ValnenixDevice retVal;
			using (var dr = sqlMain.Exec(q))
			{
				if (!dr.Read())
					return null;
				// The first reader is disposed before the second query runs on the same connection
				// object.
				retVal = new ValnenixDevice(dr.GetString(0));
			}
			q = SqlAtt.GetSelectQuery(retVal);
			using (var dr = sqlMain.Exec(q))
				return SqlAtt.PopulateSingle(retVal, dr) ? retVal : null;
		}

		public static List<ValnenixDevice> SelectAllDigiDl(ISql sqlMain)
		{
			List<ValnenixDevice> retVal = new();

			// Column positions here must match the index reads below. Rows are limited to the two
			// listed unit types and to serial numbers starting with 8, 18 or 21.
			string q = "SELECT serial_number, comp_code, site_no, authorised, first_use, ip_address, firmware_version, firmware_language, network_info, driver_card_number, registration, mem_code, digidl_bad_odo, last_accessed, firmware_upgrade_id, imsi_from_unit, imei_from_unit, imsi, firmware_wait_on_command, last_auth_comp_card, last_auth_t, last_vu_img_rec_id, last_vu_img_lock_fail, last_vu_img_comp_card, driver_card_number_2, mem_code_2, dpp2_use_clocking, dc_to_dc_forwarding, comp_card_miss, parked_veh FROM valnenix_device WHERE unit_type IN ('digiDL', 'digiDlEx') AND (serial_number LIKE '8%' OR serial_number LIKE '18%' OR serial_number LIKE '21%')";

			using (var dr = sqlMain.Exec(q))
			{
				while (dr.Read())
				{
					var se = new ValnenixDevice(dr.GetString(0));
					se.CompCode = (dr.IsDBNull(1) ? null : dr.GetString(1));
					se.SiteNo = dr.GetInt32N(2);
					se.Authorised = dr.GetBoolean(3);
					se.FirstUse = dr.GetDateTime(4);
					se.IPAddress = (dr.GetString(5));
					se.FirmwareVersion = (dr.GetString(6));
					se.FirmwareLanguage = (dr.GetString(7));
					se.NetworkInfo = (dr.IsDBNull(8) ? null : dr.GetString(8));
					se.DriverCardNumber = (dr.GetStringN(9));
					se.Registration = (dr.IsDBNull(10) ? null : dr.GetString(10));
					se.MemCode = dr.GetInt32N(11);
					se.DigiDlBadOdo = (dr.IsDBNull(12) ? null : dr.GetString(12));
					se.LastAccess = dr.GetDateTime(13);
					se.FirmwareUpgradeId = dr.GetInt32N(14);
					se.ImsiFromUnit = dr.GetStringN(15);
					se.ImeiFromUnit = dr.GetStringN(16);
					se.Imsi = dr.GetStringN(17);
					se.FirmwareWaitOnCommand = dr.GetInt32N(18);
					se.LastAuthCompCard = dr.GetStringN(19);
					se.LastAuthT = dr.GetDateTimeN(20);
					se.LastVuImgRecId = dr.GetInt64N(21);
					se.LastVuImgLockFail = dr.GetBooleanN(22);
					se.LastVuImgCompCard = dr.GetStringN(23);
					se.DriverCardNumber2 = dr.GetStringN(24);
					se.MemCode2 = dr.GetInt32N(25);
					se.Dpp2UseClocking = dr.GetBooleanN(26);
					se.DcToDcForwarding = dr.GetBooleanN(27);
					se.CompCardMiss = dr.GetBooleanN(28);
					se.ParkedVeh = dr.GetInt32N(29);
					retVal.Add(se);
				}
			}
			return retVal;
		}

		public bool DigiCentralInsertAmend(ISql sql, bool setLastAccess)
		{
			string q;
			// With neither flag set, only last_accessed is touched (when asked) and false is
			// returned. The clean-up of other devices below is then skipped.
			if (dirty == false && insert == false)
			{
				if (setLastAccess)
				{
					q = "UPDATE valnenix_device SET last_accessed = NOW() WHERE serial_number = " + sql.Esc(SerialNumber);
					sql.ExecNon(q);
				}
				return false;
			}
			if (insert)
			{
				//insert it
				q = "INSERT INTO valnenix_device (" +
					"serial_number, " +
					"unit_type, " +
					"ip_address, " +
					"firmware_version, " +
					"firmware_language, " +
					"network_info, " +
					"driver_card_number, " +
					"registration, " +
					"descript, " +
					"card_upload_interval, " +
					"clocking_enabled, " +
					"first_use, " +
					"last_accessed, " +
					"authorised, " +
					"mem_code, " +
					"imsi_from_unit, " +
					"imei_from_unit, " +
					"imsi, " +
					"firmware_wait_on_command, " +
					"last_auth_comp_card, " +
					"last_auth_t, " +
					"last_vu_img_rec_id, " +
					"last_vu_img_lock_fail, " +
					"last_vu_img_comp_card, " +
					"driver_card_number_2, " +
					"mem_code_2, " +
					"dpp2_use_clocking, " +
					"dc_to_dc_forwarding, " +
					"comp_card_miss, " +
					"parked_veh" +
					") VALUES (" +
					sql.Esc(SerialNumber) + "," +
					sql.Esc(BI.Objects.DeviceType.Get(SerialNumber).ToString()) + "," +
					sql.Esc(IPAddress) + "," +
					sql.Esc(FirmwareVersion) + "," +
					sql.Esc(FirmwareLanguage) + "," +
					sql.Esc(NetworkInfo) + "," +
					sql.Esc(DriverCardNumber) + "," +
					sql.Esc(Registration) + "," +
					"'Auto created by digiCentral',0,FALSE,NOW(),NOW(),1," +
					sql.Esc(MemCode) + "," +
					sql.Esc(ImsiFromUnit) + "," +
					sql.Esc(ImeiFromUnit) + "," +
					(string.IsNullOrEmpty(Imsi) ? "NULL" : sql.Esc(Imsi)) + "," +
					sql.Esc(FirmwareWaitOnCommand) + "," +
					sql.Esc(LastAuthCompCard) + "," +
					sql.Esc(LastAuthT) + "," +
					sql.Esc(LastVuImgRecId) + "," +
					sql.Esc(LastVuImgLockFail) + "," +
					sql.Esc(LastVuImgCompCard) + "," +
					sql.Esc(DriverCardNumber2) +  "," +
					sql.Esc(MemCode2) + "," +
					sql.Esc(Dpp2UseClocking) + "," +
					sql.Esc(DcToDcForwarding) + "," +
					sql.Esc(CompCardMiss) + "," +
					sql.Esc(ParkedVeh) + ")";
			}
			else
			{
				q = SqlAtt.GetUpdateQuery(this);
			}
			sql.ExecNon(q);
			// Runs after the main write, so this device keeps the registration while any other row
			// holding it has it set to NULL.
			if (Registration != null)
			{
				//remove reg number from other devices
				q = "UPDATE valnenix_device SET registration = NULL WHERE registration = " + sql.Esc(Registration) + " AND serial_number != " + sql.Esc(SerialNumber);
				sql.ExecNon(q);
			}

			// Same rule for the driver card: other devices holding it lose both driver_card_number
			// and mem_code.
			if (DriverCardNumber != null)
			{
				RemoveMemberFromOtherDevices(sql);
			}

			// Cleared only after every statement has run, so if one throws, the flags stay set and
			// the next call writes again.
			dirty = false;
			insert = false;
			return true;
		}

		private void RemoveMemberFromOtherDevices(ISql sql)
		{
			//search
			List<string> l = new List<string>();
			// Only driver_card_number is matched, so a device holding this card in
			// driver_card_number_2 is left alone.
			string q = "SELECT serial_number FROM valnenix_device WHERE driver_card_number = " + sql.Esc(DriverCardNumber) + " AND serial_number != " + sql.Esc(SerialNumber);
			using (var dr = sql.Exec(q))
				while (dr.Read())
					l.Add(dr.GetString(0));
			// Returning early avoids sending an UPDATE with an empty IN () list, which is not
			// valid SQL.
			if (l.Count == 0)
				return;

			//remove
			System.Text.StringBuilder sb = new System.Text.StringBuilder("UPDATE valnenix_device SET driver_card_number = NULL, mem_code = NULL WHERE serial_number IN (");
			for (int i = 0; i < l.Count; i++)
			{
				if (i != 0)
					sb.Append(",");
				sb.Append(sql.Esc(l[i]));
			}
			sb.Append(")");
			sql.ExecNon(sb);
		}
	}
}
