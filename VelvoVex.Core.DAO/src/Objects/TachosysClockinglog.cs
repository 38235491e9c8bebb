using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("tachosys_clockinglog")]
	public class TachosysClockinglog
	{

		#region Members
		/// <summary>
		/// Like database auto-incremental id column. With the exception that record will be automatically removed and renumbered after 24h storage time.
		/// </summary>
		/// <param name="Text size">10 characters</param>

		[SqlName("rec_id", true, true, false, false, false)]
		public int RecId { get; private set; }

		/// <summary>
		/// Time of scanning in UTC.
		/// </summary>
		/// <param name="Text size">6 characters</param>

		[SqlName("t", false, true, false, true, false)]
		public DateTime T { get; private set; }

		/// <summary>
		/// Identifies contact terminal based on Tachosys DMS incremental configuration number.
		/// </summary>
		/// <param name="Text size">16 characters</param>

		[SqlName("identity")]
		public string Identity { get; private set; }

		/// <summary>
		/// Clocking state.
		/// </summary>
		/// <param name="Text size">16 characters</param>

		[SqlName("clock_state")]
		public string _clockState { get { return ClockState.HasValue ? EnumExtension.GetEnumDescription(ClockState.Value) : null; } set { ClockState = value == null ? new EClockState?() : (EClockState)EnumExtension.Parse(typeof(EClockState), value); } }
		/// For <see cref="TachosysClockinglog._clockState">_clockState</see>;
		public EClockState? ClockState { get; private set; }

		/// <summary>
		/// Short representation of decimal national card number on which clocking scanning was performed.
		/// </summary>
		/// <param name="Text size">10 characters</param>

		[SqlName("card_no_short")]
		public string CardNoShort { get; private set; }

		/// <summary>
		/// Member code string in DMS.
		/// </summary>
		/// <param name="NULL values allowed">Yes</param>
		/// <param name="Text size">10 characters</param>

		[SqlName("mem_code")]
		public int? MemCode { get; private set; }

		/// <summary>
		/// Varchar(25), SQL String type is "enum('pass','wrong_card_type','card_delete','card_not_started','card_expired','card_clocking_false','comp_card_clocking_false','card_unknown')".
		/// </summary>
		[SqlName("reject_reason")]
		public string _rejectReason { get { return RejectReason.ToString(); } set { RejectReason = (ERejectClockingCardReason)Enum.Parse(typeof(ERejectClockingCardReason), value); } }

		/// <summary>
		/// Unlike the other enum columns, reject_reason is written with RejectReason.ToString() and
		/// read with Enum.Parse. The stored text must therefore equal the member name exactly.
		/// Enum.Parse without ignoreCase is case-sensitive and throws on null or unknown text.
		/// </summary>
		public ERejectClockingCardReason RejectReason { get; set; }

		/// <summary>
		/// All eight duration columns are nullable ints read with GetInt32N, so a missing value
		/// stays null rather than becoming 0.
		/// </summary>
		[SqlName("durations_adjusted_available")]
		public int? DurationsAdjustedAvailable { get; private set; }

		[SqlName("durations_adjusted_drive")]
		public int? DurationsAdjustedDrive { get; private set; }

		[SqlName("durations_adjusted_rest")]
		public int? DurationsAdjustedRest { get; private set; }

		[SqlName("durations_adjusted_work")]
		public int? DurationsAdjustedWork { get; private set; }

		[SqlName("durations_recorded_available")]
		public int? DurationsRecordedAvailable { get; private set; }

		[SqlName("durations_recorded_drive")]
		public int? DurationsRecordedDrive { get; private set; }

		[SqlName("durations_recorded_rest")]
		public int? DurationsRecordedRest { get; private set; }

		[SqlName("durations_recorded_work")]
		public int? DurationsRecordedWork { get; private set; }

		/// <summary>
		/// Insertion into database date. Should be same as <see cref="TachosysCardStatus.T">t</see> and is used in database clean up script.
		/// </summary>
		/// <param name="Text size">6 characters</param>

		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }

		/// <summary>
		/// Member company code.
		/// </summary>
		/// <param name="Text size">10 characters</param>

		[SqlName("comp_code")]
		public string CompCode { get; private set; }
		#endregion

		#region ObjectDescription
		/// <summary>
		///  Textual summary of the row object, think ToString.
		/// </summary>
		/// <remarks>
		/// Use the <see cref="TachosysClockinglog.ToString()" />, only if object in its entirety needs to be dumped:<br />
		///	  table summary description and all (non-null) member values.</remarks>
		public override string ToString() { return string.Format("[TachosysClockinglog RecId='{0}' Identity='{1}' ClockState='{2}' CardNoShort='{3}' MemCode='{4}' DurationsAdjustedAvailable='{5}' DurationsAdjustedDrive='{6}' DurationsAdjustedRest='{7}' DurationsAdjustedWork='{8}' DurationsRecordedAvailable='{9}' DurationsRecordedDrive='{10}' DurationsRecordedRest='{11}' DurationsRecordedWork='{12}' CompCode='{13}' RejectReason='{14}']", RecId, Identity, ClockState, CardNoShort, MemCode, DurationsAdjustedAvailable, DurationsAdjustedDrive, DurationsAdjustedRest, DurationsAdjustedWork, DurationsRecordedAvailable, DurationsRecordedDrive, DurationsRecordedRest, DurationsRecordedWork, CompCode, RejectReason); }
		#endregion // ObjectDescription



		#region Constructors

		/// <summary>
		/// RecId stays 0 until Insert reads it back. Created is not set and keeps
		/// default(DateTime). A non-null clock state is required here, although the property itself
		/// allows null.
		/// </summary>
		public TachosysClockinglog(DateTime t, string identity, EClockState clockState, string cardNoShort, int? memCode, string compCode, ERejectClockingCardReason rejectReason, int? durationsAdjustedAvailable, int? durationsAdjustedDrive, int? durationsAdjustedRest, int? durationsAdjustedWork, int? durationsRecordedAvailable, int? durationsRecordedDrive, int? durationsRecordedRest, int? durationsRecordedWork)
		{
			T = t;
			Identity = identity;
			ClockState = clockState;
			CardNoShort = cardNoShort;
			MemCode = memCode;
			CompCode = compCode;
			RejectReason = rejectReason;
			DurationsAdjustedAvailable = durationsAdjustedAvailable;
			DurationsAdjustedDrive = durationsAdjustedDrive;
			DurationsAdjustedRest = durationsAdjustedRest;
			DurationsAdjustedWork = durationsAdjustedWork;
			DurationsRecordedAvailable = durationsRecordedAvailable;
			DurationsRecordedDrive = durationsRecordedDrive;
			DurationsRecordedRest = durationsRecordedRest;
			DurationsRecordedWork = durationsRecordedWork;
		}


		// Helper constructor while constructing an instances from the DB.
		private TachosysClockinglog(int recId, DateTime t, string identity, string clockState, string cardNoShort, int? memCode, int? durationsAdjustedAvailable, int? durationsAdjustedDrive, int? durationsAdjustedRest, int? durationsAdjustedWork, int? durationsRecordedAvailable, int? durationsRecordedDrive, int? durationsRecordedRest, int? durationsRecordedWork, DateTime created, string compCode, string rejectReason)
		{
			// The parameter order follows the SELECT column list in SelectList, with created,
			// compCode and rejectReason last. It does not follow the public constructor's order.
			RecId = recId;
			T = t;
			Identity = identity;
			// A null clock_state leaves ClockState null, because the setter of _clockState checks
			// for null before parsing.
			_clockState = clockState;
			CardNoShort = cardNoShort;
			MemCode = memCode;
			// rejectReason goes through the Enum.Parse setter of _rejectReason, so it must be a
			// member name of ERejectClockingCardReason.
			_rejectReason = rejectReason;
			DurationsAdjustedAvailable = durationsAdjustedAvailable;
			DurationsAdjustedDrive = durationsAdjustedDrive;
			DurationsAdjustedRest = durationsAdjustedRest;
			DurationsAdjustedWork = durationsAdjustedWork;
			DurationsRecordedAvailable = durationsRecordedAvailable;
			DurationsRecordedDrive = durationsRecordedDrive;
			DurationsRecordedRest = durationsRecordedRest;
			DurationsRecordedWork = durationsRecordedWork;
			Created = created;
			CompCode = compCode;
		}

		#endregion // Constructors




		#region DB Access Methods

		/// <summary>
		/// Update a row in DB.
		/// </summary>
		public string /*Query*/ Update(ISql sql)
		{
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}
		/// <summary>
		/// Create a row in the DB, primary key - usually auto incremental, insert and read back its value.
		/// </summary>
		public string /*Query*/ Insert(ISql sql)
		{
			// The primary key is left out so that the database assigns rec_id.
			string query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.Normal);
			sql.ExecNon(query);
			// LastInsertID is read straight after the insert on the same ISql and is cast to int.
			RecId = (int)sql.LastInsertID;
			return query;
		}



		/// <summary>
		/// Constructs an object from a typical where clause.
		/// </summary>
		/// <returns>Null if not found, otherwise the first row returned.</returns>
		public static TachosysClockinglog Select(ISql sql, int recId)
		{
			// recId is an int, so it is formatted as digits and joined into the WHERE text without
			// sql.Esc.
			string where = "rec_id = " + recId;
			List<TachosysClockinglog> items = SelectList(sql, where);
			if (items.Count == 0)
			{
				return null;
			}
			return items[0];
		}
		/// <summary>
		/// Select a list of objects with standard where clause.
		/// </summary>
		public static List<TachosysClockinglog> SelectList(ISql sql, string where = null)
		{
			List<TachosysClockinglog> items = new List<TachosysClockinglog>();
			// The column order must match the private constructor, including created, comp_code
			// and reject_reason at the end.
			string sqlStr = "SELECT rec_id, t, identity, clock_state, card_no_short, mem_code, durations_adjusted_available, durations_adjusted_drive, durations_adjusted_rest, durations_adjusted_work, durations_recorded_available, durations_recorded_drive, durations_recorded_rest, durations_recorded_work, created, comp_code, reject_reason FROM tachosys_clockinglog";
			// Additional criteria.
			if (!string.IsNullOrEmpty(where))
				sqlStr += " WHERE " + where;

			int i = 0;
			// Query the database
			using (IRtMySqlDataReader sdr = sql.Exec(sqlStr))
			{
				while (sdr.Read())
				{
					// Each row's ordinals must start again at column 0.
					i = 0; // Reset before each row.

					// clock_state and card_no_short are read with GetStringN, so they can be null.
					// identity, comp_code and reject_reason use GetString.
					TachosysClockinglog item = new TachosysClockinglog(
						sdr.GetInt32(i++), 
						sdr.GetDateTime(i++), 
						sdr.GetString(i++), 
						sdr.GetStringN(i++), 
						sdr.GetStringN(i++), 
						sdr.GetInt32N(i++),  
						sdr.GetInt32N(i++), 
						sdr.GetInt32N(i++), 
						sdr.GetInt32N(i++), 
						sdr.GetInt32N(i++), 
						sdr.GetInt32N(i++), 
						sdr.GetInt32N(i++), 
						sdr.GetInt32N(i++), 
						sdr.GetInt32N(i++), 
						sdr.GetDateTime(i++), 
						sdr.GetString(i++), 
						sdr.GetString(i++) 
						);
					items.Add(item);
				}
			}

			return items;
		}
		#endregion // DB Access Methods
	}
} // namespace
