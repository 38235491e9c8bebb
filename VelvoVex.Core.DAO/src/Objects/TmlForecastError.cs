/*
 * Holds one row of tml_forecast_error. The row pairs drive-available values from a DDS sample with
 * next-card values across five horizons: period, today, tomorrow, week and fortnight. SetError
 * reads both sets and fills each horizon's absolute difference plus their total, so the NextCard
 * values, which have public setters, must be assigned before it runs. Insert writes the row and
 * copies the generated key into Id. SelectList and Select rebuild objects from stored rows through
 * a private constructor that takes state and unit as their column strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("tml_forecast_error", false, true, false, false, false)]
	public class TmlForecastError
	{
		/// <summary>
		/// The Description strings on these members are the text form used with GetEnumDescription
		/// and EnumExtension.Parse for the state column.
		/// </summary>
		public enum EState
		{
			[Description("waiting_card")]
			waitingCard,
			[Description("card_miss")]
			cardMiss,
			[Description("card_hit")]
			cardHit,
			[Description("oos")]
			oos,
		}

		public enum EUnit
		{
			[Description("falcon")]
			falcon,
			[Description("digidl")]
			digidl
		}

		/// <summary>
		/// Id is set only by the private constructor or by Insert from sql.LastInsertID; before
		/// Insert, an object built with the public constructor has Id 0.
		/// </summary>
		[SqlName("id", true, true, false, false, false)]
		public Int32 Id { get; private set; }

		[SqlName("mem_code", false, true, false, false, false)]
		public Int32 MemCode { get; private set; }

		[SqlName("t_dds_sample", false, true, false, false, false)]
		public DateTime TDdsSample { get; private set; }

		/// <summary>
		/// TNearestCardAct and the NextCardDriveAvailable values have public setters, so they can
		/// be filled after construction; SetError reads the NextCard ones.
		/// </summary>
		[SqlName("t_nearest_card_act", false, true, false, false, false)]
		public DateTime? TNearestCardAct { get; set; }

		[SqlName("t_last_card", false, true, false, false, false)]
		public DateTime TLastCard { get; private set; }

		[SqlName("t_next_card", false, true, false, false, false)]
		public DateTime? TNextCard { get; private set; }

		/// <summary>
		/// This is the column-facing string form of State. The getter calls GetEnumDescription on
		/// State, and the setter parses the text with EnumExtension.Parse and stores the enum, so
		/// State is the only value actually held.
		/// </summary>
		[SqlName("state", false, true, false, false, false)]
		public string _state
		{
			get { return this.State.GetEnumDescription(); }
			set { this.State = (EState)VelvoVex.Data.DataClients.MySqlConnector.EnumExtension.Parse(typeof(EState), value); }
		}
		public EState State { get; set; }

		/// <summary>
		/// Works the same way for Unit. Unit's own setter is private, so after construction Unit
		/// changes only by assigning this string property.
		/// </summary>
		[SqlName("unit", false, true, false, false, false)]
		public string _unit
		{
			get { return this.Unit.GetEnumDescription(); }
			set { this.Unit = (EUnit)VelvoVex.Data.DataClients.MySqlConnector.EnumExtension.Parse(typeof(EUnit), value); }
		}
		public EUnit Unit { get; private set; }

		[SqlName("mins_from_last_card", false, true, false, false, false)]
		public Int32 MinsFromLastCard { get; private set; }

		[SqlName("dds_drive_available_period", false, true, false, false, false)]
		public Int32? DdsDriveAvailablePeriod { get; private set; }

		[SqlName("dds_drive_available_today", false, true, false, false, false)]
		public Int32? DdsDriveAvailableToday { get; private set; }

		[SqlName("dds_drive_available_tomorrow", false, true, false, false, false)]
		public Int32? DdsDriveAvailableTomorrow { get; private set; }

		[SqlName("dds_drive_available_week", false, true, false, false, false)]
		public Int32? DdsDriveAvailableWeek { get; private set; }

		[SqlName("dds_drive_available_fortnight", false, true, false, false, false)]
		public Int32? DdsDriveAvailableFortnight { get; private set; }

		[SqlName("next_card_drive_available_period", false, true, false, false, false)]
		public Int32? NextCardDriveAvailablePeriod { get; set; }

		[SqlName("next_card_drive_available_today", false, true, false, false, false)]
		public Int32? NextCardDriveAvailableToday { get; set; }

		[SqlName("next_card_drive_available_tomorrow", false, true, false, false, false)]
		public Int32? NextCardDriveAvailableTomorrow { get; set; }

		[SqlName("next_card_drive_available_week", false, true, false, false, false)]
		public Int32? NextCardDriveAvailableWeek { get; set; }

		[SqlName("next_card_drive_available_fortnight", false, true, false, false, false)]
		public Int32? NextCardDriveAvailableFortnight { get; set; }

		/// <summary>
		/// The ErrorDriveAvailable values and ErrorSum have private setters; apart from the
		/// constructors, SetError is the only code here that changes them.
		/// </summary>
		[SqlName("error_drive_available_period", false, true, false, false, false)]
		public Int32? ErrorDriveAvailablePeriod { get; private set; }

		[SqlName("error_drive_available_today", false, true, false, false, false)]
		public Int32? ErrorDriveAvailableToday { get; private set; }

		[SqlName("error_drive_available_tomorrow", false, true, false, false, false)]
		public Int32? ErrorDriveAvailableTomorrow { get; private set; }

		[SqlName("error_drive_available_week", false, true, false, false, false)]
		public Int32? ErrorDriveAvailableWeek { get; private set; }

		[SqlName("error_drive_available_fortnight", false, true, false, false, false)]
		public Int32? ErrorDriveAvailableFortnight { get; private set; }

		[SqlName("error_sum", false, true, false, false, false)]
		public Int32? ErrorSum { get; private set; }

		/// <summary>
		/// Created and Updated are set only from a row read by SelectList; the public constructor
		/// leaves both at default(DateTime).
		/// </summary>
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }

		[SqlName("updated", false, true, false, true, false)]
		public DateTime Updated { get; private set; }

		[DebuggerStepThrough]
		public override string ToString()
		{
			// Created and Updated are not in this text, and a null nullable int prints as empty
			// text between its quotes.
			return string.Format("[TmlForecastError Id='{0}' MemCode='{1}' TDdsSample='{2}' TNearestCardAct='{3}' TLastCard='{4}' TNextCard='{5}' State='{6}' Unit='{7}' MinsFromLastCard='{8}' DdsDriveAvailablePeriod='{9}' DdsDriveAvailableToday='{10}' DdsDriveAvailableTomorrow='{11}' DdsDriveAvailableWeek='{12}' DdsDriveAvailableFortnight='{13}' NextCardDriveAvailablePeriod='{14}' NextCardDriveAvailableToday='{15}' NextCardDriveAvailableTomorrow='{16}' NextCardDriveAvailableWeek='{17}' NextCardDriveAvailableFortnight='{18}' ErrorDriveAvailablePeriod='{19}' ErrorDriveAvailableToday='{20}' ErrorDriveAvailableTomorrow='{21}' ErrorDriveAvailableWeek='{22}' ErrorDriveAvailableFortnight='{23}' ErrorSum='{24}' ]", Id, MemCode, TDdsSample.MyDt(), TNearestCardAct.MyDt(), TLastCard.MyDt(), TNextCard.MyDt(), State, Unit, MinsFromLastCard, DdsDriveAvailablePeriod, DdsDriveAvailableToday, DdsDriveAvailableTomorrow, DdsDriveAvailableWeek, DdsDriveAvailableFortnight, NextCardDriveAvailablePeriod, NextCardDriveAvailableToday, NextCardDriveAvailableTomorrow, NextCardDriveAvailableWeek, NextCardDriveAvailableFortnight, ErrorDriveAvailablePeriod, ErrorDriveAvailableToday, ErrorDriveAvailableTomorrow, ErrorDriveAvailableWeek, ErrorDriveAvailableFortnight, ErrorSum);
		}

		/// <summary>
		/// Takes every stored value except Id, Created and Updated; the error values can be passed
		/// directly or left null and computed later by SetError.
		/// </summary>
		[DebuggerStepThrough]
		public TmlForecastError(Int32 memCode, DateTime tDdsSample, DateTime? tNearestCardAct, DateTime tLastCard, DateTime? tNextCard, EState state, EUnit unit, Int32 minsFromLastCard, Int32? ddsDriveAvailablePeriod, Int32? ddsDriveAvailableToday, Int32? ddsDriveAvailableTomorrow, Int32? ddsDriveAvailableWeek, Int32? ddsDriveAvailableFortnight, Int32? nextCardDriveAvailablePeriod, Int32? nextCardDriveAvailableToday, Int32? nextCardDriveAvailableTomorrow, Int32? nextCardDriveAvailableWeek, Int32? nextCardDriveAvailableFortnight, Int32? errorDriveAvailablePeriod, Int32? errorDriveAvailableToday, Int32? errorDriveAvailableTomorrow, Int32? errorDriveAvailableWeek, Int32? errorDriveAvailableFortnight, Int32? errorSum)
		{
			this.MemCode = memCode;
			this.TDdsSample = tDdsSample;
			this.TNearestCardAct = tNearestCardAct;
			this.TLastCard = tLastCard;
			this.TNextCard = tNextCard;
			this.State = state;
			this.Unit = unit;
			this.MinsFromLastCard = minsFromLastCard;
			this.DdsDriveAvailablePeriod = ddsDriveAvailablePeriod;
			this.DdsDriveAvailableToday = ddsDriveAvailableToday;
			this.DdsDriveAvailableTomorrow = ddsDriveAvailableTomorrow;
			this.DdsDriveAvailableWeek = ddsDriveAvailableWeek;
			this.DdsDriveAvailableFortnight = ddsDriveAvailableFortnight;
			this.NextCardDriveAvailablePeriod = nextCardDriveAvailablePeriod;
			this.NextCardDriveAvailableToday = nextCardDriveAvailableToday;
			this.NextCardDriveAvailableTomorrow = nextCardDriveAvailableTomorrow;
			this.NextCardDriveAvailableWeek = nextCardDriveAvailableWeek;
			this.NextCardDriveAvailableFortnight = nextCardDriveAvailableFortnight;
			this.ErrorDriveAvailablePeriod = errorDriveAvailablePeriod;
			this.ErrorDriveAvailableToday = errorDriveAvailableToday;
			this.ErrorDriveAvailableTomorrow = errorDriveAvailableTomorrow;
			this.ErrorDriveAvailableWeek = errorDriveAvailableWeek;
			this.ErrorDriveAvailableFortnight = errorDriveAvailableFortnight;
			this.ErrorSum = errorSum;
		}

		/// <summary>
		/// Used by SelectList; state and unit arrive as column strings and are assigned through
		/// _state and _unit, which parse them into the enums.
		/// </summary>
		[DebuggerStepThrough]
		private TmlForecastError(Int32 id, Int32 memCode, DateTime tDdsSample, DateTime? tNearestCardAct, DateTime tLastCard, DateTime? tNextCard, string state, string unit, Int32 minsFromLastCard, Int32? ddsDriveAvailablePeriod, Int32? ddsDriveAvailableToday, Int32? ddsDriveAvailableTomorrow, Int32? ddsDriveAvailableWeek, Int32? ddsDriveAvailableFortnight, Int32? nextCardDriveAvailablePeriod, Int32? nextCardDriveAvailableToday, Int32? nextCardDriveAvailableTomorrow, Int32? nextCardDriveAvailableWeek, Int32? nextCardDriveAvailableFortnight, Int32? errorDriveAvailablePeriod, Int32? errorDriveAvailableToday, Int32? errorDriveAvailableTomorrow, Int32? errorDriveAvailableWeek, Int32? errorDriveAvailableFortnight, Int32? errorSum, DateTime created, DateTime updated)
		{
			this.Id = id;
			this.MemCode = memCode;
			this.TDdsSample = tDdsSample;
			this.TNearestCardAct = tNearestCardAct;
			this.TLastCard = tLastCard;
			this.TNextCard = tNextCard;
			this._state = state;
			this._unit = unit;
			this.MinsFromLastCard = minsFromLastCard;
			this.DdsDriveAvailablePeriod = ddsDriveAvailablePeriod;
			this.DdsDriveAvailableToday = ddsDriveAvailableToday;
			this.DdsDriveAvailableTomorrow = ddsDriveAvailableTomorrow;
			this.DdsDriveAvailableWeek = ddsDriveAvailableWeek;
			this.DdsDriveAvailableFortnight = ddsDriveAvailableFortnight;
			this.NextCardDriveAvailablePeriod = nextCardDriveAvailablePeriod;
			this.NextCardDriveAvailableToday = nextCardDriveAvailableToday;
			this.NextCardDriveAvailableTomorrow = nextCardDriveAvailableTomorrow;
			this.NextCardDriveAvailableWeek = nextCardDriveAvailableWeek;
			this.NextCardDriveAvailableFortnight = nextCardDriveAvailableFortnight;
			this.ErrorDriveAvailablePeriod = errorDriveAvailablePeriod;
			this.ErrorDriveAvailableToday = errorDriveAvailableToday;
			this.ErrorDriveAvailableTomorrow = errorDriveAvailableTomorrow;
			this.ErrorDriveAvailableWeek = errorDriveAvailableWeek;
			this.ErrorDriveAvailableFortnight = errorDriveAvailableFortnight;
			this.ErrorSum = errorSum;
			this.Created = created;
			this.Updated = updated;
		}

		/// <summary>
		/// Each horizon's error is the absolute difference between the NextCard and DDS values, or
		/// null when either one is null. For example, NextCard today 300 and DDS today 270 give 30,
		/// and 270 against 300 also gives 30. If only DDS week is null, ErrorDriveAvailableWeek
		/// becomes null.
		/// </summary>
		public void SetError()
		{
			this.ErrorDriveAvailablePeriod = NextCardDriveAvailablePeriod != null && DdsDriveAvailablePeriod != null ? ABS((int)NextCardDriveAvailablePeriod - (int)DdsDriveAvailablePeriod) : null;
			this.ErrorDriveAvailableToday = NextCardDriveAvailableToday != null && DdsDriveAvailableToday != null ? ABS((int)NextCardDriveAvailableToday - (int)DdsDriveAvailableToday) : null;
			this.ErrorDriveAvailableTomorrow = NextCardDriveAvailableTomorrow != null && DdsDriveAvailableTomorrow != null ? ABS((int)NextCardDriveAvailableTomorrow - (int)DdsDriveAvailableTomorrow) : null;
			this.ErrorDriveAvailableWeek = NextCardDriveAvailableWeek != null && DdsDriveAvailableWeek != null ? ABS((int)NextCardDriveAvailableWeek - (int)DdsDriveAvailableWeek) : null;
			this.ErrorDriveAvailableFortnight = NextCardDriveAvailableFortnight != null && DdsDriveAvailableFortnight != null ? ABS((int)NextCardDriveAvailableFortnight - (int)DdsDriveAvailableFortnight) : null;
			// Runs after the five assignments above and uses their new values, with null counted
			// as 0, so ErrorSum is never null after SetError and is 0 when no horizon has both
			// inputs.
			this.ErrorSum = ErrorDriveAvailablePeriod.GetValueOrDefault() + ErrorDriveAvailableToday.GetValueOrDefault() + ErrorDriveAvailableTomorrow.GetValueOrDefault() + ErrorDriveAvailableWeek.GetValueOrDefault() + ErrorDriveAvailableFortnight.GetValueOrDefault();
		}

		/// <summary>
		/// Returns the magnitude of i: -30 gives 30, and 30 stays 30.
		/// </summary>
		private int ABS(int i)
		{
			if (i < 0)
				return -i;
			return i;
		}

		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			string q = this.GetUpdateQuery();
			sql.ExecNon(q);
			return q;
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			// Passes false to GetInsertQuery, then copies sql.LastInsertID into Id, cast to Int32,
			// so the object carries the key of the row it just inserted.
			string q = this.GetInsertQuery(false);
			sql.ExecNon(q);
			this.Id = (Int32)sql.LastInsertID;
			return q;
		}

		[DebuggerStepThrough]
		public static TmlForecastError Select(ISql sql, Int32 id)
		{
			// The id goes through sql.Esc like any other value; the result is the first matching
			// row, or null when none exists.
			string where = "id = " + sql.Esc(id);

			List<TmlForecastError> l = TmlForecastError.SelectList(sql, where);
			if (l.Count == 0)
				return null;
			return l[0];
		}

		[DebuggerStepThrough]
		public static List<TmlForecastError> SelectList(ISql sql, string where = null)
		{
			List<TmlForecastError> list = new List<TmlForecastError>();

			// Twenty-seven columns, in exactly the order of the private constructor's parameters;
			// where is appended verbatim, and null or empty returns every row.
			string q = "SELECT id, mem_code, t_dds_sample, t_nearest_card_act, t_last_card, t_next_card, state, unit, mins_from_last_card, dds_drive_available_period, dds_drive_available_today, dds_drive_available_tomorrow, dds_drive_available_week, dds_drive_available_fortnight, next_card_drive_available_period, next_card_drive_available_today, next_card_drive_available_tomorrow, next_card_drive_available_week, next_card_drive_available_fortnight, error_drive_available_period, error_drive_available_today, error_drive_available_tomorrow, error_drive_available_week, error_drive_available_fortnight, error_sum, created, updated FROM tml_forecast_error";
			if (!string.IsNullOrEmpty(where))
				q = q + " WHERE " + where;

			Int32 i = 0;
			// The using block disposes the reader even if a Get call throws partway through.
			using (IRtMySqlDataReader dataReader = sql.Exec(q))
				while (dataReader.Read())
				{
					// i restarts at 0 per row, and left-to-right argument evaluation walks indexes
					// 0 to 26. Nullable columns use the N readers: index 3 (t_nearest_card_act)
					// uses GetDateTimeN, and indexes 9 to 24 use GetInt32N. State and unit, at
					// indexes 6 and 7, are read as strings.
					i = 0;
					TmlForecastError obj = new TmlForecastError(dataReader.GetInt32(i++), dataReader.GetInt32(i++), dataReader.GetDateTime(i++), dataReader.GetDateTimeN(i++), dataReader.GetDateTime(i++), dataReader.GetDateTimeN(i++), dataReader.GetString(i++), dataReader.GetString(i++), dataReader.GetInt32(i++), dataReader.GetInt32N(i++), dataReader.GetInt32N(i++), dataReader.GetInt32N(i++), dataReader.GetInt32N(i++), dataReader.GetInt32N(i++), dataReader.GetInt32N(i++), dataReader.GetInt32N(i++), dataReader.GetInt32N(i++), dataReader.GetInt32N(i++), dataReader.GetInt32N(i++), dataReader.GetInt32N(i++), dataReader.GetInt32N(i++), dataReader.GetInt32N(i++), dataReader.GetInt32N(i++), dataReader.GetInt32N(i++), dataReader.GetInt32N(i++), dataReader.GetDateTime(i++), dataReader.GetDateTime(i++));
					list.Add(obj);
				}

			return list;
		}
	}
}
