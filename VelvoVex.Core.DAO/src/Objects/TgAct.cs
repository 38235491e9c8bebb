/*
 * Maps rows of the `tg_act` table to TgAct objects, reading with a fixed column list and writing
 * through SqlAtt. The two enum fields are stored as their Description text: SqlName sits on the
 * string properties _drivingStatus and _activity, which convert to and from the enum properties.
 * New objects get RecId from the database after Insert, and Select by RecId is a filtered
 * SelectList call.
 */
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects {
	[SqlName("tg_act", false, true, false, false, false)]
	public class TgAct {
		[SqlName("rec_id", true, true, false, false, false)]
		public long RecId { get; private set; }
		
		[SqlName("rrid", false, true, false, false, false)]
		public int Rrid { get; private set; }
		
		[SqlName("at_time_date", false, true, false, false, false)]
		public DateTime AtTimeDate { get; private set; }
		
		[SqlName("slot", false, true, false, false, false)]
		public sbyte Slot { get; private set; }
		
		/// <summary>
		/// The getter writes the enum's Description, so EDrivingStatus.crew becomes "crew". The
		/// setter parses such text back through EnumExtension.Parse.
		/// </summary>
		[SqlName("driving_status", false, true, false, false, false)]
		public string _drivingStatus { get { return DrivingStatus.GetEnumDescription(); } set { DrivingStatus = (EDrivingStatus)EnumExtension.Parse(typeof(EDrivingStatus), value); } }
		public EDrivingStatus DrivingStatus { get; private set; }
		
		[SqlName("card_inserted", false, true, false, false, false)]
		public bool CardInserted { get; private set; }
		
		[SqlName("activity", false, true, false, false, false)]
		public string _activity { get { return Activity.GetEnumDescription(); } set { Activity = (EActivity)EnumExtension.Parse(typeof(EActivity), value); } }
		public EActivity Activity { get; private set; }
		
		[SqlName("manual_entry", false, true, false, false, false)]
		public byte ManualEntry { get; private set; }
		
		[SqlName("last_update", false, true, false, true, false)]
		public DateTime LastUpdate { get; private set; }
		
		[SqlName("orig_rec_id", false, true, false, false, false)]
		public long? OrigRecId { get; private set; }
		
		[DebuggerStepThrough]
		public override string ToString() { return $"[TgAct RecId='{RecId}' Rrid='{Rrid}' AtTimeDate='{AtTimeDate.MyDt()}' Slot='{Slot}' DrivingStatus='{DrivingStatus}' CardInserted='{CardInserted}' Activity='{Activity}' ManualEntry='{ManualEntry}' OrigRecId='{OrigRecId}' ]"; }

		/// <summary>
		/// Builds a new record. RecId and LastUpdate are left at their defaults, and Insert fills
		/// in RecId.
		/// </summary>
		[DebuggerStepThrough]
		public TgAct(int rrid, DateTime atTimeDate, sbyte slot, EDrivingStatus drivingStatus, bool cardInserted, EActivity activity, byte manualEntry, long? origRecId) {
			Rrid = rrid;
			AtTimeDate = atTimeDate;
			Slot = slot;
			DrivingStatus = drivingStatus;
			CardInserted = cardInserted;
			Activity = activity;
			ManualEntry = manualEntry;
			OrigRecId = origRecId;
		}

		/// <summary>
		/// Called by SelectList. The status and activity strings pass through the _drivingStatus
		/// and _activity setters, so each is parsed into its enum here.
		/// </summary>
		[DebuggerStepThrough]
		private TgAct(long recId, int rrid, DateTime atTimeDate, sbyte slot, string drivingStatus, bool cardInserted, string activity, byte manualEntry, DateTime lastUpdate, long? origRecId) {
			RecId = recId;
			Rrid = rrid;
			AtTimeDate = atTimeDate;
			Slot = slot;
			_drivingStatus = drivingStatus;
			CardInserted = cardInserted;
			_activity = activity;
			ManualEntry = manualEntry;
			LastUpdate = lastUpdate;
			OrigRecId = origRecId;
		}
		
        #region Database CRUD Actions
		[DebuggerStepThrough]
		public string Update(ISql sql) {
			string q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}
		
		[DebuggerStepThrough]
		public string Insert(ISql sql) {
			// Passes false to GetInsertQuery, then reads sql.LastInsertID right after the insert
			// on the same ISql, so RecId reflects the row just added.
			string q = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.Normal);
			sql.ExecNon(q);
			RecId = sql.LastInsertID;
			return q;
		}

		[DebuggerStepThrough]
		public static TgAct Select(ISql sql, long recId) {
			// Filters on rec_id alone. The first row of the list is returned, or null when none
			// match.
			string where = $"rec_id = {sql.Esc(recId)}";
			List<TgAct> _list = SelectList(sql, where);
			if(_list.Count == 0) { return null; }
			return _list[0];
		}
        #endregion Database CRUD Actions
		
		#region Database Pull DataTable Lists
		[DebuggerStepThrough]
		public static List<TgAct> SelectList(ISql sql, string @where = null) {
			List<TgAct> _result = new List<TgAct>();

			// Column names here are unqualified. The where text is appended as raw SQL, so the
			// caller must escape any values in it. The column order must match the private
			// constructor's parameters.
			string q = "SELECT rec_id, rrid, at_time_date, slot, driving_status, card_inserted, activity, manual_entry, last_update, orig_rec_id FROM tg_act";
			if(!string.IsNullOrEmpty(where)) { q += " WHERE " + where; }

			int c = 0;
			using(IRtMySqlDataReader r = sql.Exec(q)) {
				while(r.Read()) {
					// Reset for each row because the readers index columns from 0. orig_rec_id
					// uses GetInt64N to produce the nullable long?.
					c = 0;
					TgAct _item = new TgAct(
						r.GetInt64(c++),  // rec_id
						r.GetInt32(c++),  // rrid
						r.GetDateTime(c++),  // at_time_date
						r.GetSByte(c++),  // slot
						r.GetString(c++),  // driving_status
						r.GetBoolean(c++),  // card_inserted
						r.GetString(c++),  // activity
						r.GetByte(c++),  // manual_entry
						r.GetDateTime(c++),  // last_update
						r.GetInt64N(c++)  // orig_rec_id
					);

					_result.Add(_item);
				}
			}
			return _result;
		}
		#endregion Database Pull DataTable Lists
		
		/// <summary>
		/// The Description strings, not the numeric values, are what this class writes to the
		/// activity column.
		/// </summary>
		public enum EActivity {
			[Description("Rest")] Rest = 0,
			[Description("Availability")] Availability = 1,
			[Description("Work")] Work = 2,
			[Description("Driving")] Driving = 3,
			[Description("Unknown")] Unknown = 4
		}
		
		/// <summary>
		/// These descriptions are lower case, unlike those of EActivity, and that exact text is
		/// what the driving_status column holds.
		/// </summary>
		public enum EDrivingStatus {
			[Description("single")] single = 0,
			[Description("crew")] crew = 1,
			[Description("unknown")] unknown = 2
		}
	}
}
