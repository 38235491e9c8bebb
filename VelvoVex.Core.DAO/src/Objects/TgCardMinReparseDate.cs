/*
 * Maps tg_card_min_reparse_date, keyed by tg_card_img_id, and implements IDbCrud. Each row holds
 * null and empty flags plus a date for three card record groups: driver activity, places and
 * vehicles used. SelectList fills objects through a private constructor that also sets the
 * ReadOnly Created column. The public constructor leaves Created at its default, for objects about
 * to be inserted. The flag and date properties have public setters, so a loaded object can be
 * changed and saved with Update. BulkInsert joins many objects into multi-row INSERT statements
 * and flushes whenever the text grows past a size threshold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Runtime.Serialization; // ignoring in serialization
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects
{
	/*******************************************
	 * Made in dbclass-gen 4
	 * REGION: AUTO GENERATION CODE. 
	 * DO NOT MODIFY.
	 *
	 * If schema has changed, please use tool to generate it.
	 * If you want to add a partial class, please use separate file.
	 * Working on tg_card_min_reparse_date table
	 * See also: tg_card_min_reparse_date.sql
	 */
	[SqlName("tg_card_min_reparse_date")]
	public class TgCardMinReparseDate : IDbCrud
	{
		#region Fields
		///<summary>Column 'tg_card_img_id' </summary>
		[SqlName("tg_card_img_id", PrimaryKey: true)]
		public long TgCardImgId { get; private set; }
		///<summary>Column 'mem_code' </summary>
		[SqlName("mem_code")]
		public int? MemCode { get; private set; }
		///<summary>Column 'card_driver_record_null' </summary>
		[SqlName("card_driver_record_null")]
		public bool CardDriverRecordNull { get; set; }
		///<summary>Column 'card_driver_record_activity_daily_record_null' </summary>
		[SqlName("card_driver_record_activity_daily_record_null")]
		public bool CardDriverRecordActivityDailyRecordNull { get; set; }
		///<summary>Column 'card_driver_record_activity_daily_record_empty' </summary>
		[SqlName("card_driver_record_activity_daily_record_empty")]
		public bool CardDriverRecordActivityDailyRecordEmpty { get; set; }
		///<summary>Column 'card_driver_record_activity_daily_record_date' </summary>
		[SqlName("card_driver_record_activity_daily_record_date")]
		public DateTime? CardDriverRecordActivityDailyRecordDate { get; set; }
		///<summary>Column 'card_place_daily_record_null' </summary>
		[SqlName("card_place_daily_record_null")]
		public bool CardPlaceDailyRecordNull { get; set; }
		///<summary>Column 'card_place_daily_place_record_null' </summary>
		[SqlName("card_place_daily_place_record_null")]
		public bool CardPlaceDailyPlaceRecordNull { get; set; }
		///<summary>Column 'card_place_daily_place_record_empty' </summary>
		[SqlName("card_place_daily_place_record_empty")]
		public bool CardPlaceDailyPlaceRecordEmpty { get; set; }
		///<summary>Column 'card_place_daily_place_record_entrytime_date' </summary>
		[SqlName("card_place_daily_place_record_entrytime_date")]
		public DateTime? CardPlaceDailyPlaceRecordEntrytimeDate { get; set; }
		///<summary>Column 'card_vehicle_used_record_null' </summary>
		[SqlName("card_vehicle_used_record_null")]
		public bool CardVehicleUsedRecordNull { get; set; }
		///<summary>Column 'card_vehicle_used_place_record_null' </summary>
		[SqlName("card_vehicle_used_place_record_null")]
		public bool CardVehicleUsedPlaceRecordNull { get; set; }
		///<summary>Column 'card_vehicle_used_place_record_empty' </summary>
		[SqlName("card_vehicle_used_place_record_empty")]
		public bool CardVehicleUsedPlaceRecordEmpty { get; set; }
		///<summary>Column 'card_vehicle_used_place_record_vehiclefirstuse_date' </summary>
		[SqlName("card_vehicle_used_place_record_vehiclefirstuse_date")]
		public DateTime? CardVehicleUsedPlaceRecordVehiclefirstuseDate { get; set; }
		///<summary>Column 'created' </summary>
		[SqlName("created", ReadOnly: true)]
		public DateTime Created { get; private set; }
		#endregion

		#region ToString
		/// <summary>
		/// The debugger steps over this method; the printed text leaves out Created.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public override string ToString()
		{
			return $"[TgCardMinReparseDate TgCardImgId='{TgCardImgId}' MemCode='{MemCode}' CardDriverRecordNull='{CardDriverRecordNull}' CardDriverRecordActivityDailyRecordNull='{CardDriverRecordActivityDailyRecordNull}' CardDriverRecordActivityDailyRecordEmpty='{CardDriverRecordActivityDailyRecordEmpty}' CardDriverRecordActivityDailyRecordDate='{CardDriverRecordActivityDailyRecordDate.MyDt()}' CardPlaceDailyRecordNull='{CardPlaceDailyRecordNull}' CardPlaceDailyPlaceRecordNull='{CardPlaceDailyPlaceRecordNull}' CardPlaceDailyPlaceRecordEmpty='{CardPlaceDailyPlaceRecordEmpty}' CardPlaceDailyPlaceRecordEntrytimeDate='{CardPlaceDailyPlaceRecordEntrytimeDate.MyDt()}' CardVehicleUsedRecordNull='{CardVehicleUsedRecordNull}' CardVehicleUsedPlaceRecordNull='{CardVehicleUsedPlaceRecordNull}' CardVehicleUsedPlaceRecordEmpty='{CardVehicleUsedPlaceRecordEmpty}' CardVehicleUsedPlaceRecordVehiclefirstuseDate='{CardVehicleUsedPlaceRecordVehiclefirstuseDate.MyDt()}' ]";
		}

		/// <summary>
		/// Prints only the key, which is shorter to log than the full ToString.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return $"[PK TgCardImgId='{TgCardImgId}' ]";
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Public constructor for new rows; it takes no created value, because that column is
		/// ReadOnly for SqlAtt and is filled by the database.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public TgCardMinReparseDate(
			long tgCardImgId,
			int? memCode,
			bool cardDriverRecordNull,
			bool cardDriverRecordActivityDailyRecordNull,
			bool cardDriverRecordActivityDailyRecordEmpty,
			DateTime? cardDriverRecordActivityDailyRecordDate,
			bool cardPlaceDailyRecordNull,
			bool cardPlaceDailyPlaceRecordNull,
			bool cardPlaceDailyPlaceRecordEmpty,
			DateTime? cardPlaceDailyPlaceRecordEntrytimeDate,
			bool cardVehicleUsedRecordNull,
			bool cardVehicleUsedPlaceRecordNull,
			bool cardVehicleUsedPlaceRecordEmpty,
			DateTime? cardVehicleUsedPlaceRecordVehiclefirstuseDate)
		{
			this.TgCardImgId = tgCardImgId;
			this.MemCode = memCode;
			this.CardDriverRecordNull = cardDriverRecordNull;
			this.CardDriverRecordActivityDailyRecordNull = cardDriverRecordActivityDailyRecordNull;
			this.CardDriverRecordActivityDailyRecordEmpty = cardDriverRecordActivityDailyRecordEmpty;
			this.CardDriverRecordActivityDailyRecordDate = cardDriverRecordActivityDailyRecordDate;
			this.CardPlaceDailyRecordNull = cardPlaceDailyRecordNull;
			this.CardPlaceDailyPlaceRecordNull = cardPlaceDailyPlaceRecordNull;
			this.CardPlaceDailyPlaceRecordEmpty = cardPlaceDailyPlaceRecordEmpty;
			this.CardPlaceDailyPlaceRecordEntrytimeDate = cardPlaceDailyPlaceRecordEntrytimeDate;
			this.CardVehicleUsedRecordNull = cardVehicleUsedRecordNull;
			this.CardVehicleUsedPlaceRecordNull = cardVehicleUsedPlaceRecordNull;
			this.CardVehicleUsedPlaceRecordEmpty = cardVehicleUsedPlaceRecordEmpty;
			this.CardVehicleUsedPlaceRecordVehiclefirstuseDate = cardVehicleUsedPlaceRecordVehiclefirstuseDate;
		}
		/// <summary>
		/// Private so that only SelectList can set Created, from the value read out of the table.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private TgCardMinReparseDate(
			long tgCardImgId,
			int? memCode,
			bool cardDriverRecordNull,
			bool cardDriverRecordActivityDailyRecordNull,
			bool cardDriverRecordActivityDailyRecordEmpty,
			DateTime? cardDriverRecordActivityDailyRecordDate,
			bool cardPlaceDailyRecordNull,
			bool cardPlaceDailyPlaceRecordNull,
			bool cardPlaceDailyPlaceRecordEmpty,
			DateTime? cardPlaceDailyPlaceRecordEntrytimeDate,
			bool cardVehicleUsedRecordNull,
			bool cardVehicleUsedPlaceRecordNull,
			bool cardVehicleUsedPlaceRecordEmpty,
			DateTime? cardVehicleUsedPlaceRecordVehiclefirstuseDate,
			DateTime created)
		{
			this.TgCardImgId = tgCardImgId;
			this.MemCode = memCode;
			this.CardDriverRecordNull = cardDriverRecordNull;
			this.CardDriverRecordActivityDailyRecordNull = cardDriverRecordActivityDailyRecordNull;
			this.CardDriverRecordActivityDailyRecordEmpty = cardDriverRecordActivityDailyRecordEmpty;
			this.CardDriverRecordActivityDailyRecordDate = cardDriverRecordActivityDailyRecordDate;
			this.CardPlaceDailyRecordNull = cardPlaceDailyRecordNull;
			this.CardPlaceDailyPlaceRecordNull = cardPlaceDailyPlaceRecordNull;
			this.CardPlaceDailyPlaceRecordEmpty = cardPlaceDailyPlaceRecordEmpty;
			this.CardPlaceDailyPlaceRecordEntrytimeDate = cardPlaceDailyPlaceRecordEntrytimeDate;
			this.CardVehicleUsedRecordNull = cardVehicleUsedRecordNull;
			this.CardVehicleUsedPlaceRecordNull = cardVehicleUsedPlaceRecordNull;
			this.CardVehicleUsedPlaceRecordEmpty = cardVehicleUsedPlaceRecordEmpty;
			this.CardVehicleUsedPlaceRecordVehiclefirstuseDate = cardVehicleUsedPlaceRecordVehiclefirstuseDate;
			this.Created = created;
		}
		#endregion
		#region Update, Insert, Select

		[System.Diagnostics.DebuggerStepThrough]
		public string Update(ISql sql)
		{
		 	// Built from the current property values, so flags and dates set through the public
		 	// setters are written here.
		 	var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		[System.Diagnostics.DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			// Defaults to NormalInsert; call the two-argument overload to choose another
			// EInsertOption.
			return Insert(sql, SqlAtt.EInsertOption.NormalInsert);
		}

		[System.Diagnostics.DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// Passes true for the second argument, where TgCardIssue_Driver passes false; no key
			// is read back afterwards, because TgCardImgId is supplied by the caller.
			var query = SqlAtt.GetInsertQuery(this, true, insertOption);
			sql.ExecNon(query);
			return query;
		}

		[System.Diagnostics.DebuggerStepThrough]
		public static TgCardMinReparseDate Select(ISql sql, long tgCardImgId)
		{
			// Unlike the int lookup in TgCardIssue_Driver, the long key goes through sql.Esc
			// before it is put into the clause.
			var where = $"tg_card_img_id = {sql.Esc(tgCardImgId)}";
			var items = SelectList(sql, where);
			if (items.Count == 0)
			{
				return null;
			}
			return items[0];
		}

		[System.Diagnostics.DebuggerStepThrough]
		public static List<TgCardMinReparseDate> SelectList(ISql sql, string where = null)
		{
			var items = new List<TgCardMinReparseDate>();
			// The column order here must match both the reader indexes below and the private
			// constructor's parameter order.
			string query = "SELECT tg_card_img_id, mem_code, card_driver_record_null, card_driver_record_activity_daily_record_null, card_driver_record_activity_daily_record_empty, card_driver_record_activity_daily_record_date, card_place_daily_record_null, card_place_daily_place_record_null, card_place_daily_place_record_empty, card_place_daily_place_record_entrytime_date, card_vehicle_used_record_null, card_vehicle_used_place_record_null, card_vehicle_used_place_record_empty, card_vehicle_used_place_record_vehiclefirstuse_date, created FROM tg_card_min_reparse_date";
			if (string.IsNullOrEmpty(where) == false)
			{
				// The where text is added exactly as given; callers must escape any values inside
				// it themselves.
				query += " WHERE " + where;
			}
			int loc = 0;
			using (IRtMySqlDataReader r = sql.Exec(query))
			{
				while (r.Read())
				{
					loc = 0;
					// MemCode uses GetInt32N and the three dates use GetDateTimeN, so NULL columns
					// become null; the flags use GetBoolean, and created uses the plain
					// GetDateTime.
					var z = new TgCardMinReparseDate(
						r.GetInt64(loc++),
						r.GetInt32N(loc++),
						r.GetBoolean(loc++),
						r.GetBoolean(loc++),
						r.GetBoolean(loc++),
						r.GetDateTimeN(loc++),
						r.GetBoolean(loc++),
						r.GetBoolean(loc++),
						r.GetBoolean(loc++),
						r.GetDateTimeN(loc++),
						r.GetBoolean(loc++),
						r.GetBoolean(loc++),
						r.GetBoolean(loc++),
						r.GetDateTimeN(loc++),
						r.GetDateTime(loc++));
					items.Add(z);
				}
			}
			return items;
		}

		/// <summary>
		/// It is recommended item count is in range 'less than 100'. If you put more, the inserter will automatically spit the items.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<TgCardMinReparseDate> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.NormalInsert)
		{
			// A null or empty sequence returns at once and sends nothing to the database.
			if (items == null || items.Count() == 0)
			{
				return;
			}
			var query = new StringBuilder();
			foreach (var x in items)
			{
				// An empty builder means either the first item or the first item after a flush, so
				// a fresh INSERT header is written before the row.
				if (query.Length == 0)
				{
					query.Append(SqlAtt.GetInsertHeader(x, includePrimaryKey, insertOption));
				}
				else
				{
					// Items after the first in the same statement are joined with commas, so one
					// statement reads header, row1, row2 and so on.
					query.Append(", ");
				}
				// The same includePrimaryKey value is passed to both the header and the row, so
				// the column list and the values list match.
				query.Append(SqlAtt.GetInsertRow(x, includePrimaryKey));
				// Checked only after a whole row has been appended, so a flushed statement can be
				// longer than 1047552 characters by up to one row.
				if (query.Length > 1047552)
				{
					sql.ExecNon(query);
					// Clearing the builder makes the next item start a new statement with its own
					// header.
					query.Length = 0;
				}
			}
			// Sends whatever rows are left after the last flush; nothing is sent if the last item
			// set off a flush.
			if(query.Length > 0)
			{
				sql.ExecNon(query);
			}
		}
		#endregion
	}
}
