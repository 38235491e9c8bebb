using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
	/// For drivers to contactless clock on/off duty/breaks.
	/// </summary>
	[SqlName("tachosys_clockinglog_dpp2")]
	public class TachosysClockinglogDpp2: IDbCrud
	{

		#region Members
		/// <summary>
		/// Auto incremental primary key.
		/// </summary>
		/// <param name="Text size">10 characters</param>

		[SqlName("id", true, true, false, false, true)]
		public int Id { get; private set; }

		/// <summary>
		/// Time of scanning in UTC.
		/// </summary>
		/// <param name="Text size">6 characters</param>

		[SqlName("t", false, true, false, true, false)]
		public DateTime T { get; set; }

		/// <summary>
		/// Serial number on contact device on which clocking scanning was performed. When scan is into DPP2 serial numbers auto incremental starts from "D12000001".
		/// </summary>
		/// <param name="Text size">16 characters</param>

		[SqlName("serial_number")]
		public string SerialNumber { get; private set; }

		/// <summary>
		/// Short representation of decimal national card number on which clocking scanning was performed.
		/// </summary>
		/// <param name="Text size">10 characters</param>

		[SqlName("card_number_short")]
		public string CardNumberShort { get; private set; }

		/// <summary>
		/// Reference set in DMS by management to better identify drivers.
		/// </summary>
		/// <param name="Text size">32 characters</param>

		[SqlName("user_reference")]
		public string UserReference { get; private set; }

		/// <summary>
		/// SQL String type is "enum('undefined','end_duty','start_duty','start_break','end_break')".
		/// </summary>

		[SqlName("clock_status")]
		public string _clockStatus { get { return EnumExtension.GetEnumDescription(ClockStatus); } set { ClockStatus = (EClockStatus)EnumExtension.Parse(typeof(EClockStatus), value); } }
		/// For <see cref="TachosysClockinglogDpp2._clockStatus">_clockStatus</see>;
		public EClockStatus ClockStatus { get; private set; }

		/// <summary>
		/// SQL String type is "enum('matched','unavailable','failed','new')".
		/// </summary>

		[SqlName("finger_print")]
		public string _fingerPrint { get { return EnumExtension.GetEnumDescription(FingerPrint); } set { FingerPrint = (EFingerPrint)EnumExtension.Parse(typeof(EFingerPrint), value); } }
		/// For <see cref="TachosysClockinglogDpp2._fingerPrint">_fingerPrint</see>;
		public EFingerPrint FingerPrint { get; private set; }

		/// <summary>
		/// Member company code.
		/// </summary>
		/// <param name="Text size">10 characters</param>

		[SqlName("comp_code")]
		public string CompCode { get; private set; }

		/// <summary>
		/// Member code string in DMS.
		/// </summary>
		/// <param name="NULL values allowed">Yes</param>
		/// <param name="Text size">10 characters</param>

		[SqlName("mem_code")]
		public int? MemCode { get; private set; }

		/// <summary>
		/// Varchar(64), SQL String type is "enum('pass','wrong_card_type','card_delete','card_not_started','card_expired','card_clocking_false','comp_card_clocking_false','card_unknown')".
		/// </summary>

		[SqlName("reject_reason")]
		public string _rejectReason { get { return EnumExtension.GetEnumDescription(RejectReason); } set { RejectReason = (ERejectReason)EnumExtension.Parse(typeof(ERejectReason), value); } }
		/// For <see cref="TachosysClockinglogDpp2._rejectReason">_rejectReason</see>;
		public ERejectReason RejectReason { get; private set; }

		/// <summary>
		/// Insertion into database date.
		/// </summary>
		/// <param name="Text size">6 characters</param>

		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }

		/// <summary>
		/// Updated on database level.
		/// </summary>
		/// <param name="Text size">6 characters</param>

		[SqlName("updated", false, true, false, true, false)]
		public DateTime Updated { get; private set; }

		#endregion // Members
		
		
		
		
		
		#region ObjectDescription

		/// <summary>
		///  Textual summary of the row object, think ToString.
		/// </summary>
		/// <remarks>
		/// Use the <see cref="TachosysClockinglogDpp2.ToString()" />, only if object in its entirety needs to be dumped:<br />
		///	  table summary description and all (non-null) member values.</remarks>
		[DebuggerStepThrough]
		public override string ToString() { return string.Format("[TachosysClockinglogDpp2 Id='{0}' T='{1}' SerialNumber='{2}' CardNumberShort='{3}' UserReference='{4}' ClockStatus='{5}' FingerPrint='{6}' CompCode='{7}' MemCode='{8}' RejectReason='{9}' ]", Id, T.MyDt(), SerialNumber, CardNumberShort, UserReference, ClockStatus, FingerPrint, CompCode, MemCode, RejectReason); }

		/// <summary>
		///  Textual representation of primary key for debugging output.
		/// </summary>
		/// <remarks>Table tachosys_clockinglog_dpp2:<br />
		/// Use the <see cref="TachosysClockinglogDpp2.ToString()" />, only if object in its entirety needs to be dumped:<br />
		///	  table summary description and all (non-null) member values.</remarks>
		[DebuggerStepThrough]
		public string ToString_PrimaryKey() { return string.Format("[PK Id='{0}' ]", Id); }
		#endregion // ObjectDescription





		#region Constructors

		/// <summary>
		/// Constructor for a complete (de-serialised) row.
		/// Includes all mandatory members.
		///	Use <see cref="TachosysClockinglogDpp2.Select(ISql, int)" /> for constructing existing objects form the DB.
		/// </summary>
		[DebuggerStepThrough]
		public TachosysClockinglogDpp2(DateTime t, string serialNumber, string cardNumberShort, string userReference, EClockStatus clockStatus, EFingerPrint fingerPrint, string compCode, int? memCode, ERejectReason rejectReason)
		{
			// Id stays 0 until Insert reads it back. Created and Updated keep default(DateTime)
			// until the row is read from the table.
			T = t;
			SerialNumber = serialNumber;
			CardNumberShort = cardNumberShort;
			UserReference = userReference;
			ClockStatus = clockStatus;
			FingerPrint = fingerPrint;
			CompCode = compCode;
			MemCode = memCode;
			RejectReason = rejectReason;
		}

		/// <summary>
		///  Convenience constructor while constructing an object from DB.
		/// </summary>
		[DebuggerStepThrough]
		private TachosysClockinglogDpp2(int id, DateTime t, string serialNumber, string cardNumberShort, string userReference, string clockStatus, string fingerPrint, string compCode, int? memCode, string rejectReason, DateTime created, DateTime updated)
		{
			// The parameter order follows the SELECT column list in SelectList.
			Id = id;
			T = t;
			SerialNumber = serialNumber;
			CardNumberShort = cardNumberShort;
			UserReference = userReference;
			// The three enum columns go through their string setters. Each text must be one of the
			// Description values of its enum so that it writes back unchanged.
			_clockStatus = clockStatus;
			_fingerPrint = fingerPrint;
			CompCode = compCode;
			MemCode = memCode;
			_rejectReason = rejectReason;
			Created = created;
			Updated = updated;
		}

		#endregion // Constructors




		#region DB Access Methods

		/// <summary>
		/// Update a row in DB.
		/// </summary>
		[DebuggerStepThrough]
		public string /*Query*/ Update(ISql sql)
		{
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}
		/// <summary>
		/// Create a row in the DB, primary key - usually auto incremental, insert and read back its value.
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql) { return Insert(sql, SqlAtt.EInsertOption.Normal); }
		/// <summary>
		/// Create a row in the DB, primary key - usually auto incremental, insert and read back its value with <paramref name="insertOption"/>.
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// The primary key is left out so that the database assigns id.
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			// LastInsertID is read straight after the insert on the same ISql and is cast to int.
			Id = (int)sql.LastInsertID;
			return query;
		}



		/// <summary>
		/// Constructs an object from a typical where clause.
		/// </summary>
		/// <returns>Null if not found, otherwise the first row returned.</returns>
		[DebuggerStepThrough]
		public static TachosysClockinglogDpp2 Select(ISql sql, int id)
		{
			// id is passed through sql.Esc before it is joined into the WHERE text.
			string where = "id = " + sql.Esc(id);
			List<TachosysClockinglogDpp2> items = SelectList(sql, where);
			if (items.Count == 0)
			{
				return null;
			}
			// id is the primary key, so at most one row is expected.
			return items[0];
		}
		/// <summary>
		/// Select a list of objects with standard where clause.
		/// </summary>
		[DebuggerStepThrough]
		public static List<TachosysClockinglogDpp2> SelectList(ISql sql, string where = null)
		{
			List<TachosysClockinglogDpp2> items = new List<TachosysClockinglogDpp2>();
			// The column order must match the private constructor, because each value is read by
			// position.
			string sqlStr = "SELECT id, t, serial_number, card_number_short, user_reference, clock_status, finger_print, comp_code, mem_code, reject_reason, created, updated FROM tachosys_clockinglog_dpp2";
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

					// Only comp_code and mem_code are read with the null-allowing getters. A null
					// in any other string column goes to GetString.
					TachosysClockinglogDpp2 item = new TachosysClockinglogDpp2(
						sdr.GetInt32(i++),
						sdr.GetDateTime(i++),
						sdr.GetString(i++),
						sdr.GetString(i++),
						sdr.GetString(i++),
						sdr.GetString(i++),
						sdr.GetString(i++),
						sdr.GetStringN(i++),
						sdr.GetInt32N(i++),
						sdr.GetString(i++),
						sdr.GetDateTime(i++),
						sdr.GetDateTime(i++)
						);
					items.Add(item);
				}
			}

			return items;
		}
		#endregion // DB Access Methods




		#region Bulk operations

		/// <summary>
		/// Faster bulk insert.
		/// </summary>
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<TachosysClockinglogDpp2> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
		{
			// No items, nothing to insert.
			if (items == null || items.Count() == 0)
				return;

			// A single INSERT statement is built up here. includePrimaryKey defaults to false, so
			// the database assigns ids, and the Id of each item is not read back.
			StringBuilder sb = new StringBuilder();
			foreach (TachosysClockinglogDpp2 item in items)
			{
				// An empty builder means a new statement, so the first row after a flush gets a
				// fresh header.
				if (sb.Length == 0)
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				else
					sb.Append(", ");
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// Packet size, make sure it's not > max_allowed_packet, which is 1048576 by default.
				if (sb.Length > 1023 * 1024)
				{
					// The flush happens once the text passes 1023 * 1024 = 1047552 characters. The
					// check runs after a row is appended, so a statement can go past that by up to
					// one row.
					sql.ExecNon(sb);
					// Clearing the builder makes the next item start a new INSERT header.
					sb.Length = 0;
				}
			}

			// Remainders after loop ends.
			if (sb.Length > 0)
			{
				// This sends the rows left after the last flush. It is skipped when the final item
				// happened to trigger a flush.
				sql.ExecNon(sb);
			}
		}
		#endregion // Bulk operations



		/// <summary>
		/// Each Description holds the exact text of the clock_status SQL enum. The member names are
		/// the camel-case forms of that text.
		/// </summary>
		public enum EClockStatus
		{
			[Description("undefined")]
			undefined, //!< undefined
			[Description("end_duty")]
			endDuty, //!< end_duty
			[Description("start_duty")]
			startDuty, //!< start_duty
			[Description("start_break")]
			startBreak, //!< start_break
			[Description("end_break")]
			endBreak, //!< end_break
		}
		public enum EFingerPrint
		{	
			[Description("matched")]
			matched, //!< matched
			[Description("unavailable")]
			unavailable, //!< unavailable
			[Description("failed")]
			failed, //!< failed
			[Description("new")]
			@new, //!< new
		}
		/// <summary>
		/// These Description values match the reject_reason SQL enum listed on the property.
		/// </summary>
		public enum ERejectReason
		{
			[Description("pass")]
			pass, //!< pass
			[Description("wrong_card_type")]
			wrongCardType, //!< wrong_card_type
			[Description("card_delete")]
			cardDelete, //!< card_delete
			[Description("card_not_started")]
			cardNotStarted, //!< card_not_started
			[Description("card_expired")]
			cardExpired, //!< card_expired
			[Description("card_clocking_false")]
			cardClockingFalse, //!< card_clocking_false
			[Description("comp_card_clocking_false")]
			compCardClockingFalse, //!< comp_card_clocking_false
			[Description("card_unknown")]
			cardUnknown, //!< card_unknown
		}
	}
} // namespace
