/*
 * Maps one row of the terminal_log table, a timestamped report from a terminal with position,
 * power, vehicle bus, tachograph and message readings. The reason column is held as the EReason
 * enum and crosses to and from database text only through the string property _reason. The full
 * constructor sets that property, so reason text from SelectList is parsed during construction.
 * SelectList reads columns positionally into the full constructor, then sets course and
 * speed_knots on the new object. Insert lets the database assign entry_no and reads it back, while
 * the short constructor builds a partial record with every other field at its default.
 */
#nullable enable
#pragma warning disable 1591 

namespace VelvoVex.Core.DAO.Objects
{
	using VelvoVex.Data.DataClients.Interface;
	using VelvoVex.Data.DataClients.MySqlConnector;
	using VelvoVex.Foundation.BaseException;
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.ComponentModel;

	[SqlName("terminal_log")]
	public class TerminalLog
	{
		/// <summary>
		/// Each member carries a Description text in snake_case, such as battery_low for
		/// batteryLow, that differs from the member name. Because timed is the first member, it is
		/// the value of Reason on any instance whose reason was never set.
		/// </summary>
		public enum EReason
        {
            [Description("timed")]
			timed,
			[Description("geofence")]
            geofence,
			[Description("unknown")]
			unknown,
			[Description("motion")]
			motion,
            [Description("battery_low")]
			batteryLow,
			[Description("heading_change")]
            headingChange,
			[Description("raw_power_loss")]
            rawPowerLoss,
			[Description("raw_power_restore")]
            rawPowerRestore,
			[Description("idle_start")]
			idleStart,
			[Description("idle_end")]
			idleEnd
		}
		
		[SqlName("entry_no", PrimaryKey: true)]
		public int EntryNo { get; private set; }

		[SqlName("mem_code")]
		public int? MemCode { get; private set; }

		[SqlName("comp_code")]
		public string? CompCode { get; private set; }

		[SqlName("terminal_id")]
		public string TerminalId { get; private set; }

		[SqlName("last_call")]
		public DateTime LastCall { get; private set; }

		[SqlName("latitude")]
		public double? Latitude { get; private set; }

		[SqlName("longitude")]
		public double? Longitude { get; private set; }

		[SqlName("ignition_on")]
		public bool IgnitionOn { get; private set; }

		[SqlName("stationary_on")]
		public bool StationaryOn { get; private set; }

		[SqlName("battery_on")]
		public bool BatteryOn { get; private set; }

		[SqlName("battery_percent")]
		public decimal? BatteryPercent { get; private set; }

		[SqlName("battery_voltage")]
		public decimal? BatteryVoltage { get; private set; }

		[SqlName("ignition_voltage")]
		public decimal? IgnitionVoltage { get; private set; }

		[SqlName("lights_on")]
		public bool LightsOn { get; private set; }

		[SqlName("ip_addr")]
		public string IpAddr { get; private set; }

		[SqlName("cablink_string")]
		public byte[]? CablinkString { get; private set; }

		[SqlName("temperature")]
		public decimal? Temperature { get; private set; }

		[SqlName("created", CreatedTimeStamp: true)]
		public DateTime Created { get; private set; }

		[SqlName("reason")]
		public string _reason { get => Reason.GetEnumDescription(); set => Reason = (EReason)EnumExtension.Parse(typeof(EReason), value); }

		public EReason Reason { get; private set; }

		[SqlName("flags")]
		public uint Flags { get; private set; }

		[SqlName("odo")]
		public decimal? Odo { get; private set; }

		[SqlName("fuel")]
		public decimal? Fuel { get; private set; }

		[SqlName("fuel_level")]
		public decimal? FuelLevel { get; private set; }

		[SqlName("service_distance")]
		public int? ServiceDistance { get; private set; }

		[SqlName("cat_level")]
		public decimal? CatLevel { get; private set; }

		[SqlName("engine_on")]
		public bool? EngineOn { get; private set; }

		[SqlName("axle_1")]
		public decimal? Axle1 { get; private set; }

		[SqlName("axle_2")]
		public decimal? Axle2 { get; private set; }

		[SqlName("axle_3")]
		public decimal? Axle3 { get; private set; }

		[SqlName("axle_4")]
		public decimal? Axle4 { get; private set; }

		[SqlName("tacho_flag_1")]
		public byte TachoFlag1 { get; private set; }

		[SqlName("tacho_flag_2")]
		public byte TachoFlag2 { get; private set; }

		[SqlName("tacho_flag_3")]
		public byte TachoFlag3 { get; private set; }

		[SqlName("tacho_drv_1")]
		public string TachoDrv1 { get; private set; }

		[SqlName("tacho_drv_2")]
		public string TachoDrv2 { get; private set; }

		[SqlName("tacho_speed")]
		public decimal? TachoSpeed { get; private set; }

		[SqlName("flag_device")]
		public byte FlagDevice { get; private set; }

		[SqlName("flag_can")]
		public byte FlagCan { get; private set; }

		[SqlName("message_a")]
		public bool MessageA { get; private set; }

		[SqlName("message_b")]
		public bool MessageB { get; private set; }

		[SqlName("message_c")]
		public bool MessageC { get; private set; }

		[SqlName("message_d")]
		public bool MessageD { get; private set; }

		[SqlName("message_t")]
		public bool MessageT { get; private set; }

		[SqlName("message_u")]
		public bool MessageU { get; private set; }

		[SqlName("uptime")]
		public int? Uptime { get; private set; }

		[SqlName("md_flag1")]
		public byte MdFlag1 { get; private set; }

		[SqlName("md_flag2")]
		public byte MdFlag2 { get; private set; }

		[SqlName("trailer_tag")]
		public int? TrailerTag { get; private set; }

		/// <summary>
		/// None of the constructors takes Course; only SelectList fills it, after construction.
		/// </summary>
		[SqlName("course")]
		public float? Course { get; private set; }

		[SqlName("speed_knots")]
		public double? SpeedKnots { get; private set; }


		/// <summary>
		/// Prints all fields except Created, Course and SpeedKnots; CablinkString is a byte array,
		/// so it shows as the array type name and not its bytes.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		public override string ToString() => $"[TerminalLog EntryNo='{EntryNo}' MemCode='{MemCode}' CompCode='{CompCode}' TerminalId='{TerminalId}' LastCall='{LastCall.MyDt()}' Latitude='{Latitude}' Longitude='{Longitude}' IgnitionOn='{IgnitionOn}' StationaryOn='{StationaryOn}' BatteryOn='{BatteryOn}' BatteryPercent='{BatteryPercent}' BatteryVoltage='{BatteryVoltage}' IgnitionVoltage='{IgnitionVoltage}' LightsOn='{LightsOn}' IpAddr='{IpAddr}' CablinkString='{CablinkString}' Temperature='{Temperature}' Reason='{Reason}' Flags='{Flags}' Odo='{Odo}' Fuel='{Fuel}' FuelLevel='{FuelLevel}' ServiceDistance='{ServiceDistance}' CatLevel='{CatLevel}' EngineOn='{EngineOn}' Axle1='{Axle1}' Axle2='{Axle2}' Axle3='{Axle3}' Axle4='{Axle4}' TachoFlag1='{TachoFlag1}' TachoFlag2='{TachoFlag2}' TachoFlag3='{TachoFlag3}' TachoDrv1='{TachoDrv1}' TachoDrv2='{TachoDrv2}' TachoSpeed='{TachoSpeed}' FlagDevice='{FlagDevice}' FlagCan='{FlagCan}' MessageA='{MessageA}' MessageB='{MessageB}' MessageC='{MessageC}' MessageD='{MessageD}' MessageT='{MessageT}' MessageU='{MessageU}' Uptime='{Uptime}' MdFlag1='{MdFlag1}' MdFlag2='{MdFlag2}' TrailerTag='{TrailerTag}' ]";

		/// <summary>
		/// Leaves every property at its default: EntryNo 0, Reason timed, strings and nullable
		/// fields null, flag bytes zero and booleans false.
		/// </summary>
		public TerminalLog()
		{ }

		/// <summary>
		/// Sets only the key; all other properties keep the same defaults as with the parameterless
		/// constructor.
		/// </summary>
		public TerminalLog(int entryNo)
		{
			EntryNo = entryNo;
		}

		/// <summary>
		/// Takes the columns in SelectList's order from entry_no up to trailer_tag; course and
		/// speed_knots are not parameters.
		/// </summary>
		public TerminalLog
		(
			int entryNo
			, int? memCode
			, string? compCode
			, string terminalId
			, DateTime lastCall
			, double? latitude
			, double? longitude
			, bool ignitionOn
			, bool stationaryOn
			, bool batteryOn
			, decimal? batteryPercent
			, decimal? batteryVoltage
			, decimal? ignitionVoltage
			, bool lightsOn
			, string ipAddr
			, byte[]? cablinkString
			, decimal? temperature
			, DateTime created
			, string reason
			, uint flags
			, decimal? odo
			, decimal? fuel
			, decimal? fuelLevel
			, int? serviceDistance
			, decimal? catLevel
			, bool? engineOn
			, decimal? axle1
			, decimal? axle2
			, decimal? axle3
			, decimal? axle4
			, byte tachoFlag1
			, byte tachoFlag2
			, byte tachoFlag3
			, string tachoDrv1
			, string tachoDrv2
			, decimal? tachoSpeed
			, byte flagDevice
			, byte flagCan
			, bool messageA
			, bool messageB
			, bool messageC
			, bool messageD
			, bool messageT
			, bool messageU
			, int? uptime
			, byte mdFlag1
			, byte mdFlag2
			, int? trailerTag
		)
		{
			EntryNo = entryNo;
			MemCode = memCode;
			CompCode = compCode;
			TerminalId = terminalId;
			LastCall = lastCall;
			Latitude = latitude;
			Longitude = longitude;
			IgnitionOn = ignitionOn;
			StationaryOn = stationaryOn;
			BatteryOn = batteryOn;
			BatteryPercent = batteryPercent;
			BatteryVoltage = batteryVoltage;
			IgnitionVoltage = ignitionVoltage;
			LightsOn = lightsOn;
			IpAddr = ipAddr;
			CablinkString = cablinkString;
			Temperature = temperature;
			Created = created;
			// Goes through the _reason setter, so the text is parsed into Reason here instead of
			// being stored as given.
			_reason = reason;
			Flags = flags;
			Odo = odo;
			Fuel = fuel;
			FuelLevel = fuelLevel;
			ServiceDistance = serviceDistance;
			CatLevel = catLevel;
			EngineOn = engineOn;
			Axle1 = axle1;
			Axle2 = axle2;
			Axle3 = axle3;
			Axle4 = axle4;
			TachoFlag1 = tachoFlag1;
			TachoFlag2 = tachoFlag2;
			TachoFlag3 = tachoFlag3;
			TachoDrv1 = tachoDrv1;
			TachoDrv2 = tachoDrv2;
			TachoSpeed = tachoSpeed;
			FlagDevice = flagDevice;
			FlagCan = flagCan;
			MessageA = messageA;
			MessageB = messageB;
			MessageC = messageC;
			MessageD = messageD;
			MessageT = messageT;
			MessageU = messageU;
			Uptime = uptime;
			MdFlag1 = mdFlag1;
			MdFlag2 = mdFlag2;
			TrailerTag = trailerTag;
		}

		public string Update(ISql sql)
		{
			string q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}

		public string Insert(ISql sql)
		{
			// Passes false and then reads sql.LastInsertID into EntryNo, so the ISql must be the
			// one that ran this INSERT and EntryNo holds the new key only after the call returns.
			string q = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.INSERT);
			sql.ExecNon(q);
			EntryNo = (int)sql.LastInsertID;
			return q;
		}

		public static TerminalLog Select(ISql sql, int entryNo)
		{
			// entryNo is an int, so it is formatted into the WHERE text without escaping; no match
			// returns null.
			string where = "entry_no = " + entryNo.ToString();
			var l = SelectList(sql, where);
			if (l.Count == 0) return null;
			return l[0];
		}

		public static List<TerminalLog> SelectList(ISql sql, string where = null)
		{
			List<TerminalLog> l = new();

			// The column order must match the full constructor's parameter order, followed by
			// course and speed_knots. Reason arrives as text and is parsed there.
			string q = "SELECT entry_no, mem_code, comp_code, terminal_id, last_call, latitude, longitude, ignition_on, stationary_on, battery_on, battery_percent, battery_voltage, ignition_voltage, lights_on, ip_addr, cablink_string, temperature, created, reason, flags, odo, fuel, fuel_level, service_distance, cat_level, engine_on, axle_1, axle_2, axle_3, axle_4, tacho_flag_1, tacho_flag_2, tacho_flag_3, tacho_drv_1, tacho_drv_2, tacho_speed, flag_device, flag_can, message_a, message_b, message_c, message_d, message_t, message_u, uptime, md_flag1, md_flag2, trailer_tag, course, speed_knots FROM terminal_log";

			// where is appended verbatim after WHERE, so callers must escape any values in it
			// themselves; null or empty selects the whole table.
			if (!String.IsNullOrEmpty(where))
			{
				q = q + " WHERE " + where;
			}

			int iCol = 0;

			using IRtMySqlDataReader rdr = sql.Exec(q);
			while (rdr.Read())
			{
				// Reset per row so each row's reads start again at entry_no.
				iCol = 0;
				// comp_code, tacho_drv_1 and tacho_drv_2 use the N readers and may come back null,
				// while terminal_id, ip_addr and reason use GetString.
				TerminalLog terminalLog = new TerminalLog
				(
					rdr.GetInt32(iCol++)
					, rdr.GetInt32N(iCol++)
					, rdr.GetStringN(iCol++)
					, rdr.GetString(iCol++)
					, rdr.GetDateTime(iCol++)
					, rdr.GetDoubleN(iCol++)
					, rdr.GetDoubleN(iCol++)
					, rdr.GetBoolean(iCol++)
					, rdr.GetBoolean(iCol++)
					, rdr.GetBoolean(iCol++)
					, rdr.GetDecimalN(iCol++)
					, rdr.GetDecimalN(iCol++)
					, rdr.GetDecimalN(iCol++)
					, rdr.GetBoolean(iCol++)
					, rdr.GetString(iCol++)
					, rdr.GetBlobN(iCol++)
					, rdr.GetDecimalN(iCol++)
					, rdr.GetDateTime(iCol++)
					, rdr.GetString(iCol++)
					, rdr.GetUInt32(iCol++)
					, rdr.GetDecimalN(iCol++)
					, rdr.GetDecimalN(iCol++)
					, rdr.GetDecimalN(iCol++)
					, rdr.GetInt32N(iCol++)
					, rdr.GetDecimalN(iCol++)
					, rdr.GetBooleanN(iCol++)
					, rdr.GetDecimalN(iCol++)
					, rdr.GetDecimalN(iCol++)
					, rdr.GetDecimalN(iCol++)
					, rdr.GetDecimalN(iCol++)
					, rdr.GetByte(iCol++)
					, rdr.GetByte(iCol++)
					, rdr.GetByte(iCol++)
					, rdr.GetStringN(iCol++)
					, rdr.GetStringN(iCol++)
					, rdr.GetDecimalN(iCol++)
					, rdr.GetByte(iCol++)
					, rdr.GetByte(iCol++)
					, rdr.GetBoolean(iCol++)
					, rdr.GetBoolean(iCol++)
					, rdr.GetBoolean(iCol++)
					, rdr.GetBoolean(iCol++)
					, rdr.GetBoolean(iCol++)
					, rdr.GetBoolean(iCol++)
					, rdr.GetInt32N(iCol++)
					, rdr.GetByte(iCol++)
					, rdr.GetByte(iCol++)
					, rdr.GetInt32N(iCol++)
				);

				// After the constructor's 48 reads, iCol is 48, so course is column 48 and
				// speed_knots 49. Course is read as a double and narrowed to float, keeping about
				// seven significant digits: 123.456789012 becomes roughly 123.45679.
				terminalLog.Course = (float?)rdr.GetDoubleN(iCol++);
				terminalLog.SpeedKnots = rdr.GetDoubleN(iCol++);

				l.Add(terminalLog);
			}

			return l;
		}

		/// <summary>
		/// Builds a partial record from position, timing and speed data. Every field not listed
		/// keeps its default, so EntryNo is 0, Reason is timed, flag bytes and booleans are zero or
		/// false, and Course is null.
		/// </summary>
		public TerminalLog
		(
			string compCode
			, string terminalId
			, DateTime lastCall
			, double? latitude
			, double? longitude
			, DateTime created
        
			, decimal? odo
			, decimal? tachoSpeed
			, double? speedKnots
			)
		{
			CompCode = compCode;
			TerminalId = terminalId;
			LastCall = lastCall;
			Latitude = latitude; 
			Longitude = longitude;
			Created = created;
        
			Odo = odo;
			TachoSpeed = tachoSpeed;
			// SpeedKnots is assigned here and in SelectList.
			SpeedKnots = speedKnots;
		}
        
		
	}
}
#pragma warning restore 1591 

// END OF FILE
