/*
 * Maps rows of the tg_duty_2 table to objects whose property setters are all private, so within
 * this class values are filled by the full constructor. SelectList runs a fixed SELECT, reads each
 * row column by column in the same order as the constructor's parameters, and builds one object
 * per row. Select narrows that to a single id. Update and Insert pass the instance to SqlAtt to
 * build the statement, run it through ISql.ExecNon and return the statement text. Three enum
 * columns are stored as their Description strings, and paired string properties convert them on
 * every get and set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;

using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects {

	/// <summary>
	/// The class-level SqlName names the table; each property's SqlName names its column, and only
	/// Id carries true as its second argument.
	/// </summary>
	[SqlName("tg_duty_2", false, true, false, false, false)]
	public class TgDuty2
	{
		/// <summary>
		/// The start and end enums have identical members, and each Description equals the member
		/// name; that text is what the bridge getters return, so changing a Description changes the
		/// value written for that column.
		/// </summary>
		public enum ETachoWtdStart
		{
			[Description("tacho")] tacho,
			[Description("wtd")] wtd,
			[Description("unknown")] unknown
		}

		public enum ETachoWtdEnd
		{
			[Description("tacho")] tacho,
			[Description("wtd")] wtd,
			[Description("unknown")] unknown
		}


		/// <summary>
		/// Unlike the start and end enums, this one has mixed in place of unknown, and it backs a
		/// nullable property, so the column can also be null.
		/// </summary>
		public enum ETachoWtd
		{
			[Description("tacho")] tacho,
			[Description("wtd")] wtd,
			[Description("mixed")] mixed
		}

		/// <summary>
		/// Id is a ulong, while Select takes an int and builds its filter from that.
		/// </summary>
		[SqlName("id", true, true, false, false, false)]
		public ulong Id { get; private set; }

		[SqlName("mem_code", false, true, false, false, false)]
		public int MemCode { get; private set; }

		[SqlName("comp_code", false, true, false, false, false)]
		public string CompCode { get; private set; }

		[SqlName("site", false, true, false, false, false)]
		public int Site { get; private set; }

		[SqlName("site_mem", false, true, false, false, false)]
		public int? SiteMem { get; private set; }

		[SqlName("site_veh", false, true, false, false, false)]
		public int? SiteVeh { get; private set; }

		[SqlName("veh_code", false, true, false, false, false)]
		public string VehCode { get; private set; }

		[SqlName("veh_rtid", false, true, false, false, false)]
		public int? VehRtid { get; private set; }

		[SqlName("t_start", false, true, false, false, false)]
		public DateTime TStart { get; private set; }

		[SqlName("t_end", false, true, false, false, false)]
		public DateTime TEnd { get; private set; }

		[SqlName("event_start", false, true, false, false, false)]
		public string EventStart { get; private set; }

		[SqlName("event_end", false, true, false, false, false)]
		public string EventEnd { get; private set; }

		[SqlName("place_start", false, true, false, false, false)]
		public string PlaceStart { get; private set; }

		[SqlName("place_end", false, true, false, false, false)]
		public string PlaceEnd { get; private set; }

		[SqlName("country_start", false, true, false, false, false)]
		public int? CountryStart { get; private set; }

		[SqlName("country_end", false, true, false, false, false)]
		public int? CountryEnd { get; private set; }

		/// <summary>
		/// This string property bridges the tacho_wtd_start column. The getter renders
		/// TachoWtdStart as its Description text, and the setter parses text back through
		/// EnumExtension.Parse. On a default-constructed instance TachoWtdStart is tacho, the zero
		/// member, so the getter returns "tacho" even though nothing was ever set.
		/// </summary>
		[SqlName("tacho_wtd_start", false, true, false, false, false)]
		public string _tachoWtdStart
		{
			get { return TachoWtdStart.GetEnumDescription(); }

			set { TachoWtdStart = (ETachoWtdStart)EnumExtension.Parse(typeof(ETachoWtdStart), value); }
		}

		/// <summary>
		/// This is the typed view of the column; outside the class it changes only through
		/// _tachoWtdStart.
		/// </summary>
		public ETachoWtdStart TachoWtdStart { get; private set; }

		[SqlName("tacho_wtd_end", false, true, false, false, false)]
		public string _tachoWtdEnd
		{
			get { return TachoWtdEnd.GetEnumDescription(); }

			set { TachoWtdEnd = (ETachoWtdEnd)EnumExtension.Parse(typeof(ETachoWtdEnd), value); }
		}

		public ETachoWtdEnd TachoWtdEnd { get; private set; }

		/// <summary>
		/// This is the nullable variant. Null is checked before GetEnumDescription or Parse is
		/// called, so a null column stays null in both directions. For example, "mixed" becomes
		/// ETachoWtd.mixed and renders back as "mixed", while null round-trips as null.
		/// </summary>
		[SqlName("tacho_wtd", false, true, false, false, false)]
		public string _tachoWtd
		{
			get { return TachoWtd == null ? null : TachoWtd.GetEnumDescription(); }

			set { TachoWtd = value == null ? (ETachoWtd?)null : (ETachoWtd)EnumExtension.Parse(typeof(ETachoWtd), value); }
		}

		public ETachoWtd? TachoWtd { get; private set; }

		[SqlName("count_act_tacho", false, true, false, false, false)]
		public int? CountActTacho { get; private set; }

		[SqlName("count_act_wtd", false, true, false, false, false)]
		public int? CountActWtd { get; private set; }

		[SqlName("s_lead_in", false, true, false, false, false)]
		public int? SLeadIn { get; private set; }

		[SqlName("s_lead_out", false, true, false, false, false)]
		public int? SLeadOut { get; private set; }

		[SqlName("s_lead_in_tol", false, true, false, false, false)]
		public uint SLeadInTol { get; private set; }

		[SqlName("s_lead_out_tol", false, true, false, false, false)]
		public uint SLeadOutTol { get; private set; }

		[SqlName("wtd_method_start", false, true, false, false, false)]
		public string WtdMethodStart { get; private set; }

		[SqlName("wtd_method_end", false, true, false, false, false)]
		public string WtdMethodEnd { get; private set; }

		[SqlName("lat_start", false, true, false, false, false)]
		public decimal? LatStart { get; private set; }

		[SqlName("lon_start", false, true, false, false, false)]
		public decimal? LonStart { get; private set; }

		[SqlName("lat_end", false, true, false, false, false)]
		public decimal? LatEnd { get; private set; }

		[SqlName("lon_end", false, true, false, false, false)]
		public decimal? LonEnd { get; private set; }

		/// <summary>
		/// Created is read by SelectList and passed to the constructor, but ToString leaves it out.
		/// </summary>
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }

		[SqlName("slot", false, true, false, false, false)]
		public byte Slot { get; private set; }


		/// <summary>
		/// Builds a diagnostic dump of every mapped value except Created. Dates go through MyDt,
		/// and nullable values that are null print as nothing between the quotes.
		/// </summary>
		[DebuggerStepThrough]
		public override string ToString()
		{
			return $"[TgDuty2 Id='{Id}' MemCode='{MemCode}' CompCode='{CompCode}' Site='{Site}' SiteMem='{SiteMem}' SiteVeh='{SiteVeh}' VehCode='{VehCode}' VehRtid='{VehRtid}' TStart='{TStart.MyDt()}' TEnd='{TEnd.MyDt()}' EventStart='{EventStart}' EventEnd='{EventEnd}' PlaceStart='{PlaceStart}' PlaceEnd='{PlaceEnd}' CountryStart='{CountryStart}' CountryEnd='{CountryEnd}' TachoWtdStart='{TachoWtdStart}' TachoWtdEnd='{TachoWtdEnd}' TachoWtd='{TachoWtd}' CountActTacho='{CountActTacho}' CountActWtd='{CountActWtd}' SLeadIn='{SLeadIn}' SLeadOut='{SLeadOut}' SLeadInTol='{SLeadInTol}' SLeadOutTol='{SLeadOutTol}' WtdMethodStart='{WtdMethodStart}' WtdMethodEnd='{WtdMethodEnd}' LatStart='{LatStart}' LonStart='{LonStart}' LatEnd='{LatEnd}' LonEnd='{LonEnd}' Slot='{Slot}' ]";
		}


		/// <summary>
		/// Leaves every property at its default: numbers are zero, strings and nullables are null,
		/// dates are DateTime.MinValue, TachoWtdStart and TachoWtdEnd are tacho, and TachoWtd is
		/// null.
		/// </summary>
		public TgDuty2()
		{
		}


		/// <summary>
		/// The parameters match the SELECT column list in SelectList one for one. The three enum
		/// columns arrive as strings and are parsed here through their bridge properties.
		/// </summary>
		public TgDuty2(ulong id, int memCode, string compCode, int site, int? siteMem, int? siteVeh, string vehCode, int? vehRtid, DateTime tStart, DateTime tEnd, string eventStart, string eventEnd, string placeStart, string placeEnd, int? countryStart, int? countryEnd, string tachoWtdStart, string tachoWtdEnd, string tachoWtd, int? countActTacho, int? countActWtd, int? sLeadIn, int? sLeadOut, uint sLeadInTol, uint sLeadOutTol, string wtdMethodStart, string wtdMethodEnd, decimal? latStart, decimal? lonStart, decimal? latEnd, decimal? lonEnd, DateTime created, byte slot)
		{
			Id = id;
			MemCode = memCode;
			CompCode = compCode;
			Site = site;
			SiteMem = siteMem;
			SiteVeh = siteVeh;
			VehCode = vehCode;
			VehRtid = vehRtid;
			TStart = tStart;
			TEnd = tEnd;
			EventStart = eventStart;
			EventEnd = eventEnd;
			PlaceStart = placeStart;
			PlaceEnd = placeEnd;
			CountryStart = countryStart;
			CountryEnd = countryEnd;
			// Assigning through the bridge properties runs EnumExtension.Parse, so the stored text
			// becomes the typed enum values.
			_tachoWtdStart = tachoWtdStart;
			_tachoWtdEnd = tachoWtdEnd;
			_tachoWtd = tachoWtd;
			CountActTacho = countActTacho;
			CountActWtd = countActWtd;
			SLeadIn = sLeadIn;
			SLeadOut = sLeadOut;
			SLeadInTol = sLeadInTol;
			SLeadOutTol = sLeadOutTol;
			WtdMethodStart = wtdMethodStart;
			WtdMethodEnd = wtdMethodEnd;
			LatStart = latStart;
			LonStart = lonStart;
			LatEnd = latEnd;
			LonEnd = lonEnd;
			Created = created;
			Slot = slot;
		}

		
		/// <summary>
		/// Builds the UPDATE text from this instance via SqlAtt, executes it, and returns the
		/// executed text to the caller.
		/// </summary>
		public string Update(ISql sql)
		{
			var query = SqlAtt.GetUpdateQuery(this);
			
			sql.ExecNon(query);
			return query;
		}

		
		/// <summary>
		/// Follows the same pattern with an INSERT built in the plain insert mode.
		/// </summary>
		public string Insert(ISql sql)
		{
			var query = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.insert);
			
			sql.ExecNon(query);
			return query;
		}

		
		/// <summary>
		/// The id is concatenated into the filter as a number, so 42 gives "id = 42". Only the
		/// first returned row is used, and null means no row matched.
		/// </summary>
		public static TgDuty2 Select(ISql sql, int id)
		{
			string where = "id = " + id;
			List<TgDuty2> list = SelectList(sql, where);
			if (list.Count == 0)
			{
				return null;
			}

			return list[0];
		}


		/// <summary>
		/// The where text is appended after WHERE exactly as given, so callers supply valid SQL
		/// including any quoting. A null or empty value reads the whole table.
		/// </summary>
		public static List<TgDuty2> SelectList(ISql sql, string where = null)
		{
			var ret = new List<TgDuty2>();
			string query = "SELECT id, mem_code, comp_code, site, site_mem, site_veh, veh_code, veh_rtid, t_start, t_end, event_start, event_end, place_start, place_end, country_start, country_end, tacho_wtd_start, tacho_wtd_end, tacho_wtd, count_act_tacho, count_act_wtd, s_lead_in, s_lead_out, s_lead_in_tol, s_lead_out_tol, wtd_method_start, wtd_method_end, lat_start, lon_start, lat_end, lon_end, created, slot FROM tg_duty_2";
			if (!string.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}
			
			// iCol is reset for every row, so each record reads indices 0 through 32 in turn.
			// Reader calls must stay in the exact order of the SELECT list and the constructor
			// parameters, because adding or moving one column shifts every later index.
			int iCol = 0;
			
			// The using block disposes the reader once all rows are read, or if a read throws.
			using(var dataReader = sql.Exec(query))
			{
				while(dataReader.Read())
				{
					iCol = 0;
					// Each reader method must match its parameter's type, and the N-suffixed
					// readers supply the nullable positions. GetStringN is used for veh_code,
					// tacho_wtd and the two wtd_method columns; tacho_wtd's bridge is the one
					// built to accept null.
					var _record = new TgDuty2(
						dataReader.GetUInt64(iCol++),
						dataReader.GetInt32(iCol++),
						dataReader.GetString(iCol++),
						dataReader.GetInt32(iCol++),
						dataReader.GetInt32N(iCol++),
						dataReader.GetInt32N(iCol++),
						dataReader.GetStringN(iCol++),
						dataReader.GetInt32N(iCol++),
						dataReader.GetDateTime(iCol++),
						dataReader.GetDateTime(iCol++),
						dataReader.GetString(iCol++),
						dataReader.GetString(iCol++),
						dataReader.GetString(iCol++),
						dataReader.GetString(iCol++),
						dataReader.GetInt32N(iCol++),
						dataReader.GetInt32N(iCol++),
						dataReader.GetString(iCol++),
						dataReader.GetString(iCol++),
						dataReader.GetStringN(iCol++),
						dataReader.GetInt32N(iCol++),
						dataReader.GetInt32N(iCol++),
						dataReader.GetInt32N(iCol++),
						dataReader.GetInt32N(iCol++),
						dataReader.GetUInt32(iCol++),
						dataReader.GetUInt32(iCol++),
						dataReader.GetStringN(iCol++),
						dataReader.GetStringN(iCol++),
						dataReader.GetDecimalN(iCol++),
						dataReader.GetDecimalN(iCol++),
						dataReader.GetDecimalN(iCol++),
						dataReader.GetDecimalN(iCol++),
						dataReader.GetDateTime(iCol++),
						dataReader.GetByte(iCol++)
					);
					ret.Add(_record);
				}
			}
			return ret;
		}
	}
}
