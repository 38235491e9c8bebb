/*
 * Maps rows of the tg_gnss table, which have a database-generated id and created/updated columns,
 * to objects and writes them back. Callers build new rows with the public constructor and Insert,
 * which reads the new id back through LastInsertID. Reads go through SelectList, whose column
 * order feeds the private constructor position by position. The daily work period is held as a
 * nullable enum in DailyWorkPeriod and converted to and from the column's text through
 * _dailyWorkPeriod. BulkInsert packs rows into multi-row INSERT statements capped by size.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {


	[SqlName("tg_gnss", false, true, false, false, false)]
	public class TgGnss : IDbCrud {
		// -------------------------------------
		#region Constructor/destructor/init/readonly


		[DebuggerStepThrough]
		public TgGnss(DateTime t, int? memCode, string compCode, string vehCode, int? vehRtid, byte gnssAccuracy, decimal gnssLat, decimal gnssLon, long? tgStoryP, long? tgVuOnlyStory, DateTime? tConstDrive, EDailyWorkPeriod? dailyWorkPeriod, int? provRrid, int? provTgPlaceDaily, int? provTgConstDrive, long? provTgVuPlaceDaily, int? provTgVuConstDrive) {
			T = t;
			MemCode = memCode;
			CompCode = compCode;
			VehCode = vehCode;
			VehRtid = vehRtid;
			GnssAccuracy = gnssAccuracy;
			GnssLat = gnssLat;
			GnssLon = gnssLon;
			TgStoryP = tgStoryP;
			TgVuOnlyStory = tgVuOnlyStory;
			TConstDrive = tConstDrive;
			DailyWorkPeriod = dailyWorkPeriod;
			ProvRrid = provRrid;
			ProvTgPlaceDaily = provTgPlaceDaily;
			ProvTgConstDrive = provTgConstDrive;
			ProvTgVuPlaceDaily = provTgVuPlaceDaily;
			ProvTgVuConstDrive = provTgVuConstDrive;
		}


		// Used when reading from db, created/updated is handled in db, so no set's here
		[DebuggerStepThrough]
		private TgGnss(uint id, DateTime t, int? memCode, string compCode, string vehCode, int? vehRtid, byte gnssAccuracy, decimal gnssLat, decimal gnssLon, long? tgStoryP, long? tgVuOnlyStory, DateTime? tConstDrive, string dailyWorkPeriod, int? provRrid, int? provTgPlaceDaily, int? provTgConstDrive, long? provTgVuPlaceDaily, int? provTgVuConstDrive, DateTime created, DateTime updated) {
			// Only this constructor sets Id, Created and Updated. The work period arrives as
			// column text and is parsed by the _dailyWorkPeriod setter into DailyWorkPeriod.
			Id = id;
			T = t;
			MemCode = memCode;
			CompCode = compCode;
			VehCode = vehCode;
			VehRtid = vehRtid;
			GnssAccuracy = gnssAccuracy;
			GnssLat = gnssLat;
			GnssLon = gnssLon;
			TgStoryP = tgStoryP;
			TgVuOnlyStory = tgVuOnlyStory;
			TConstDrive = tConstDrive;
			_dailyWorkPeriod = dailyWorkPeriod;
			ProvRrid = provRrid;
			ProvTgPlaceDaily = provTgPlaceDaily;
			ProvTgConstDrive = provTgConstDrive;
			ProvTgVuPlaceDaily = provTgVuPlaceDaily;
			ProvTgVuConstDrive = provTgVuConstDrive;
			Created = created;
			Updated = updated;
		}


		#endregion
		// -------------------------------------
		#region Public properties set/get


		[SqlName("id", true, true, false, false, false)]
		public uint Id { get; private set; }
	
		[SqlName("t", false, true, false, false, false)]
		public DateTime T { get; private set; }
	
		[SqlName("mem_code", false, true, false, false, false)]
		public int? MemCode { get; private set; }
	
		[SqlName("comp_code", false, true, false, false, false)]
		public string CompCode { get; set; }
	
		[SqlName("veh_code", false, true, false, false, false)]
		public string VehCode { get; set; }
	
		[SqlName("veh_rtid", false, true, false, false, false)]
		public int? VehRtid { get; set; }
	
		[SqlName("gnss_accuracy", false, true, false, false, false)]
		public byte GnssAccuracy { get; set; }
	
		[SqlName("gnss_lat", false, true, false, false, false)]
		public decimal GnssLat { get; set; }
	
		[SqlName("gnss_lon", false, true, false, false, false)]
		public decimal GnssLon { get; set; }
	
		[SqlName("tg_story_p", false, true, false, false, false)]
		public long? TgStoryP { get; set; }
	
		[SqlName("tg_vu_only_story", false, true, false, false, false)]
		public long? TgVuOnlyStory { get; set; }
	
		[SqlName("t_const_drive", false, true, false, false, false)]
		public DateTime? TConstDrive { get; set; }
	
		/// <summary>
		/// Column value for DailyWorkPeriod: reading yields the enum's description text or null.
		/// Writing null clears the enum, and any other text is parsed with EnumExtension.Parse into
		/// EDailyWorkPeriod.
		/// </summary>
		[SqlName("daily_work_period", false, true, false, false, false)]
		public string _dailyWorkPeriod { 
			get{ 
				if(!DailyWorkPeriod.HasValue)
					return null;
				return DailyWorkPeriod.GetEnumDescription(); 
			}
			set {
				if(value == null) {
					DailyWorkPeriod = null;
					return;
				}
				DailyWorkPeriod = (EDailyWorkPeriod) EnumExtension.Parse(typeof(EDailyWorkPeriod), value);
			}
		}
		/// <summary>
		/// Carries no SqlName attribute; its column is mapped by _dailyWorkPeriod instead.
		/// </summary>
		public EDailyWorkPeriod? DailyWorkPeriod { get; set; }
	
		[SqlName("prov_rrid", false, true, false, false, false)]
		public int? ProvRrid { get; set; }
	
		[SqlName("prov_tg_place_daily", false, true, false, false, false)]
		public int? ProvTgPlaceDaily { get; set; }
	
		[SqlName("prov_tg_const_drive", false, true, false, false, false)]
		public int? ProvTgConstDrive { get; set; }
	
		[SqlName("prov_tg_vu_place_daily", false, true, false, false, false)]
		public long? ProvTgVuPlaceDaily { get; set; }
	
		[SqlName("prov_tg_vu_const_drive", false, true, false, false, false)]
		public int? ProvTgVuConstDrive { get; set; }
	
		/// <summary>
		/// Created and Updated differ from the other columns in their fourth SqlName flag and are
		/// set only by the reading constructor.
		/// </summary>
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }
	
		[SqlName("updated", false, true, false, true, false)]
		public DateTime Updated { get; private set; }
		
		#endregion
		// -------------------------------------
		#region Public methods


		[DebuggerStepThrough]
		public override string ToString() {
			return string.Format("[TgGnss Id='{0}' T='{1}' MemCode='{2}' CompCode='{3}' VehCode='{4}' VehRtid='{5}' GnssAccuracy='{6}' GnssLat='{7}' GnssLon='{8}' TgStoryP='{9}' TgVuOnlyStory='{10}' TConstDrive='{11}' DailyWorkPeriod='{12}' ProvRrid='{13}' ProvTgPlaceDaily='{14}' ProvTgConstDrive='{15}' ProvTgVuPlaceDaily='{16}' ProvTgVuConstDrive='{17}' ]", Id, T.MyDt(), MemCode, CompCode, VehCode, VehRtid, GnssAccuracy, GnssLat, GnssLon, TgStoryP, TgVuOnlyStory, TConstDrive.MyDt(), DailyWorkPeriod, ProvRrid, ProvTgPlaceDaily, ProvTgConstDrive, ProvTgVuPlaceDaily, ProvTgVuConstDrive);
		}

		[DebuggerStepThrough]
		public string ToString_PrimaryKey() {
			return string.Format("[PK Id='{0}' ]", Id);
		}

		[DebuggerStepThrough]
		public string Update(ISql sql) {
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql) {
			// Passes false as the second argument, then copies sql.LastInsertID into Id right
			// after executing, so the object can later be updated or selected by id.
			var query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.Insert);
			sql.ExecNon(query);
			this.Id = (uint) sql.LastInsertID;
			return query;
		}


		#endregion
		// -------------------------------------
		#region Public static methods


		[DebuggerStepThrough]
		public static TgGnss Select(ISql sql, uint id) {
			// Reuses SelectList with an id filter and returns the first row, or null when none
			// matches.
			var where = "id = " + sql.Esc(id);
			var list = SelectList(sql, where);
			return list.Count == 0 ? 
					null:
					list[0];
		}	

		[DebuggerStepThrough]
		public static List<TgGnss> SelectList(ISql sql, string where = null) {
			var list = new List<TgGnss>();
			// The column order must match the private constructor's parameter order, since each
			// value is read by position.
			var query = @"SELECT id, t, mem_code, comp_code, veh_code, veh_rtid, gnss_accuracy, gnss_lat, gnss_lon, tg_story_p, tg_vu_only_story, t_const_drive, daily_work_period, prov_rrid, prov_tg_place_daily, prov_tg_const_drive, prov_tg_vu_place_daily, prov_tg_vu_const_drive, created, updated FROM tg_gnss";
			if(! string.IsNullOrEmpty(where))
				query += " WHERE " + where;
			int idx = 0;

			using(var r = sql.Exec(query)) {
				while(r.Read()) {
					// Reset for each row so every record reads columns 0 through 19.
					idx = 0;	//*** Allways starts at 0 for every new row
					// Nullable columns use the N getters, while t, gnss_accuracy, the coordinates,
					// created and updated use the non-nullable ones.
					TgGnss rec = new TgGnss(
							r.GetUInt32(idx++),
							r.GetDateTime(idx++),
							r.GetInt32N(idx++),
							r.GetStringN(idx++),
							r.GetStringN(idx++),
							r.GetInt32N(idx++),
							r.GetByte(idx++),
							r.GetDecimal(idx++),
							r.GetDecimal(idx++),
							r.GetInt64N(idx++),
							r.GetInt64N(idx++),
							r.GetDateTimeN(idx++),
							r.GetStringN(idx++),
							r.GetInt32N(idx++),
							r.GetInt32N(idx++),
							r.GetInt32N(idx++),
							r.GetInt64N(idx++),
							r.GetInt32N(idx++),
							r.GetDateTime(idx++),
							r.GetDateTime(idx++)
					);
					list.Add(rec);
				}
			}
			return list;
		}


		[DebuggerStepThrough]
		public static void BulkInsert(ISql sqlPar, IEnumerable<TgGnss> items, bool includePrimaryKey = false) {
			// Empty input returns without executing anything.
			if(items.Count() == 0)
				return;

			var sb = new StringBuilder();
			foreach(var itm in items) {
				// Each batch begins with a header built from its first item, and later rows are
				// comma-joined. includePrimaryKey defaults to false here, matching Insert, which
				// also leaves id out.
				if(sb.Length == 0)
					sb.Append(SqlAtt.GetInsertHeader(itm, includePrimaryKey, SqlAtt.EInsertOption.Insert));
				else
					sb.Append(", ");
				sb.Append(SqlAtt.GetInsertRow(itm, includePrimaryKey));

				// The builder is executed and cleared once it passes this character count, and the
				// final partial batch is sent after the loop; unlike Insert, this never fills in
				// the items' Id properties.
				const uint maxGrowth = 1047552;
				if(sb.Length > maxGrowth) {		// exec and start over
					sqlPar.ExecNon(sb);
					sb.Length = 0;
				}
			}
			if(sb.Length > 0)
				sqlPar.ExecNon(sb);
		}


		#endregion
		// -------------------------------------
	}
}
