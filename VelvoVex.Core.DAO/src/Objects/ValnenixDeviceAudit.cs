/*
 * Represents one read-only row of valnenix_device_audit: a snapshot of a device's settings at time
 * T, tagged with the kind of change. SelectList reads rows with a fixed column list and optional
 * WHERE text, passing each row positionally to the private constructor; Select narrows this to one
 * id. The dml and site_allocation columns hold text, which is converted to and from the EDml and
 * ESiteAllocation enums through the Description attributes on their members.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.ComponentModel;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("valnenix_device_audit")]
	public class ValnenixDeviceAudit
	{
		// audit properties
		[SqlName("id", true, true)]
		public int Id { get; private set; }
		[SqlName("serial_number")]
		public string SerialNumber { get; private set; }
		[SqlName("t", false, true, false, true)]
		public DateTime T { get; private set; }
		/// <summary>
		/// Bridge for the dml column. Reading it gives the Description text of Dml, and assigning
		/// text sets Dml through EnumExtension.Parse.
		/// </summary>
		[SqlName("dml")]
		public string _dml { get { return Dml.GetEnumDescription(); } set { Dml = (EDml)EnumExtension.Parse(typeof(EDml), value); } }
		public EDml Dml { get; private set; }

		// unit identification properties
		[SqlName("unit_type")]
		public string UnitType { get; private set; }
		[SqlName("comp_code")]
		public string CompCode { get; private set; }
		[SqlName("site_no")]
		public int? SiteNo { get; private set; }
		[SqlName("descript")]
		public string Descript { get; private set; }
		[SqlName("imsi")]
		public string Imsi { get; private set; }

		// unit system properties 
		[SqlName("firmware_version")]
		public string FirmwareVersion { get; private set; }

		// user and vehicle properties 
		[SqlName("registration")]
		public string Registration { get; private set; }

		/// <summary>
		/// The same bridge as _dml, for the site_allocation column and ESiteAllocation.
		/// </summary>
		[SqlName("site_allocation")]
		public string _siteAllocation { get { return SiteAllocation.GetEnumDescription(); } set { SiteAllocation = (ESiteAllocation)EnumExtension.Parse(typeof(ESiteAllocation), value); } }
		public ESiteAllocation SiteAllocation { get; private set; }

		[SqlName("dead")]
		public bool Dead { get; private set; }

		[SqlName("authorised")]
		public bool Authorised { get; private set; }

		[SqlName("bad_veh_reg")]
		public string BadVehReg { get; private set; }


		// config pushes 
		[SqlName("conf_send_modes")]
		public bool ConfSendModes { get; private set; }

		[SqlName("conf_send_dds")]
		public bool ConfSendDds { get; private set; }

		[SqlName("conf_check_tasks")]
		public byte ConfCheckTasks { get; private set; }

		[SqlName("conf_wake_from_sleep")]
		public byte ConfWakeFromSleep { get; private set; }

		[SqlName("conf_send_logs")]
		public byte ConfSendLogs { get; private set; }

		[SqlName("conf_can_address")]
		public byte ConfCanAddress { get; private set; }

		public override string ToString()
		{
			return $"[ValnenixDeviceAudit "
			+ $"Id='{Id}' "
			+ $"SerialNumber='{SerialNumber}' "
			+ $"Dml='{Dml}' "
			+ $"UnitType='{UnitType}' " 
			+ $"CompCode='{CompCode}' "
			+ $"SiteNo='{SiteNo}' "
			+ $"Descript='{Descript}' "
			+ $"Imsi='{Imsi}' "
			+ $"FirmwareVersion='{FirmwareVersion}' "
			+ $"Registration='{Registration}' "
			+ $"SiteAllocation='{SiteAllocation}' "
			+ $"Dead='{Dead}' "
			+ $"Authorised='{Authorised}' "
			+ $"BadVehReg='{BadVehReg}' "
			+ $"ConfSendModes='{ConfSendModes}' "
			+ $"ConfSendDds='{ConfSendDds}' "
			+ $"ConfCheckTasks='{ConfCheckTasks}' "
			+ $"ConfWakeFromSleep='{ConfWakeFromSleep}' "
			+ $"ConfSendLogs='{ConfSendLogs}' "
			+ $"ConfCanAddress='{ConfCanAddress}' "
			+ $"]";
		}

		/// <summary>
		/// Argument order matches the column order of the SELECT in SelectList. The constructor
		/// assigns _dml and _siteAllocation so that their setters fill Dml and SiteAllocation.
		/// </summary>
		private ValnenixDeviceAudit(int id, string serialNumber, DateTime t, string dml, string unitType, string compCode, int? siteNo, string descript, string imsi, string firmwareVersion, string registration, string siteAllocation, bool dead, bool authorised, string badVehReg, bool confSendModes, bool confSendDds, byte confCheckTasks, byte confWakeFromSleep, byte confSendLogs, byte confCanAddress)
		{
			Id = id;
			SerialNumber = serialNumber;
			T = t;
			_dml = dml;
			UnitType = unitType;
			CompCode = compCode;
			SiteNo = siteNo;
			Descript = descript;
			Imsi = imsi;
			FirmwareVersion = firmwareVersion;
			Registration = registration;
			_siteAllocation = siteAllocation;
			Dead = dead;
			Authorised = authorised;
			BadVehReg = badVehReg;
			ConfSendModes = confSendModes;
			ConfSendDds = confSendDds;
			ConfCheckTasks = confCheckTasks;
			ConfWakeFromSleep = confWakeFromSleep;
			ConfSendLogs = confSendLogs;
			ConfCanAddress = confCanAddress;
		}

		public static ValnenixDeviceAudit Select(ISql sql, int id)
		{
			// The clause is built from the integer's digits; null is returned when no row matches.
			string where = "id = " + id.ToString();
			var x = SelectList(sql, where);
			return (x.Count == 0 ? null : x[0]);
		}

		public static System.Collections.Generic.List<ValnenixDeviceAudit> SelectList(ISql sql, string where = null)
		{
			System.Collections.Generic.List<ValnenixDeviceAudit> retVal = new();

			string q = "SELECT id, serial_number, t, dml, unit_type, comp_code, site_no, descript, imsi, firmware_version, registration, site_allocation, dead, authorised, bad_veh_reg, conf_send_modes, conf_send_dds, conf_check_tasks, conf_wake_from_sleep, conf_send_logs, conf_can_address FROM valnenix_device_audit";
			
			// The where text is appended after WHERE exactly as given; null or empty returns every
			// audit row.
			if(!string.IsNullOrEmpty(where))
				q += " WHERE " + where;

			int i = 0;
			using (var dr = sql.Exec(q))
			{
				while (dr.Read())
				{
					// The index restarts for each row, and C# evaluates arguments left to right,
					// so each i++ reads the next column in SELECT order. Columns that may be NULL
					// use the N getters.
					i = 0;
					var rec = new ValnenixDeviceAudit(dr.GetInt32(i++), dr.GetString(i++), dr.GetDateTime(i++), dr.GetString(i++), dr.GetString(i++), dr.GetStringN(i++), dr.GetInt32N(i++), dr.GetString(i++), dr.GetStringN(i++), dr.GetString(i++), dr.GetStringN(i++), dr.GetString(i++), dr.GetBoolean(i++), dr.GetBoolean(i++), dr.GetStringN(i++), dr.GetBoolean(i++), dr.GetBoolean(i++), dr.GetByte(i++), dr.GetByte(i++), dr.GetByte(i++), dr.GetByte(i++));
					retVal.Add(rec);
				}
			}
			return retVal;
		}

		public enum EDml
		{
			/// <summary>
			/// These descriptions are the text exchanged with the dml column through _dml, so
			/// renaming one changes what is read and written.
			/// </summary>
			[Description("insert")]
			insert = 0,
			[Description("update")]
			update = 1,
			[Description("delete")]
			delete = 2
		}

		public enum ESiteAllocation
		{
			/// <summary>
			/// Likewise for the site_allocation column, through _siteAllocation.
			/// </summary>
			[Description("device")]
			device = 0,
			[Description("member")]
			member = 1
		}
	}
}
