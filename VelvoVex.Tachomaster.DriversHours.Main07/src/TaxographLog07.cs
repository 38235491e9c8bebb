/*
 * Holds the record types for daily and weekly rests used by the drivers' hours calculation.
 * TgDhDayRestLogItems turns each finished daily rest into an XML-serializable TgDhDayRestLog and
 * keeps it in a bounded list and a per-session list. TWeeklyRest describes one weekly rest:
 * WeekRestLog indexes these by iTime, WeekRestTest picks the ones that satisfy a two-week window,
 * and WeekRestScenario filters them against a combination of reduced and already-used conditions.
 * WeekRestStats keeps recent weekly rest lengths and start times for averages, while ActLength and
 * ActMode hold ferry and normal counters and modes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using VelvoVex.Tachomaster.DriversHours.Base;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;



namespace VelvoVex.Tachomaster.DriversHours.Main07
{
	//------------------------------------------------------------------
	#region 414 TgDhDayRestLogItems
	[XmlType(TypeName = "TLogNewDay")]
	public class TgDhDayRestLog
	{
		/// <summary>
		/// Element names are set explicitly and differ from the member names, so renaming members
		/// does not change the XML.
		/// </summary>
		[XmlElement(ElementName = "startEvent")]
		public EDayStartEvent StartEvent;
		[XmlElement(ElementName = "dt")]
		public DateTime T;
		[XmlElement(ElementName = "iTime")]
		public int TInt;
		/// <summary>
		/// Length itself is not serialized; LengthInt carries it as whole minutes, so seconds are
		/// lost on a round trip.
		/// </summary>
		[XmlIgnore]
		public TimeSpan Length;

		[XmlElement(ElementName = "iMinutesRest")]
		public int LengthInt
		{
			get { return (int)Length.TotalMinutes; }
			set { Length = new TimeSpan(0, value, 0); }
		}

		[XmlElement(ElementName = "activityExternal")]
		public long TgStoryRecId;
		/// <summary>
		/// These two public fields have no attributes, so they are serialized under their own
		/// names.
		/// </summary>
		public DateTime TStartDay;
		public DateTime TMaxEndDayRest;

		[XmlElement(ElementName = "is_crew")]
		public Boolean IsCrew
		{
			get;
			set;
		}

		/// <summary>
		/// The part of the rest lying before TStartDay + 24h, capped at the rest length. Only the
		/// constructor sets it, so an item read back from XML has no value.
		/// </summary>
		[XmlIgnore]
		public TimeSpan? LIn24h
		{
			get;
			private set;
		}

		[XmlIgnore]
		public int? LIn24h_Minutes
		{
			get
			{
				if (LIn24h.HasValue)
					return (int)(LIn24h ?? new TimeSpan()).TotalMinutes;
				return null;
			}
		}

		[XmlIgnore]
		public string LIn24h_Text
		{
			get
			{
				if(LIn24h != null)
					return ( LIn24h??new TimeSpan()).ToString();
				return null;
			}
		}

		/// <summary>
		/// Same as LIn24h, measured against TStartDay + 30h.
		/// </summary>
		[XmlIgnore]
		public TimeSpan? LIn30h
		{
			get;
			private set;
		}

		[XmlIgnore]
		public int? LIn30h_Minutes
		{
			get
			{
				if (LIn30h.HasValue)
					return (int)(LIn30h ?? new TimeSpan()).TotalMinutes;
				return null;
			}
		}

		[XmlIgnore]
		public string LIn30h_Text
		{
			get
			{
				if (LIn30h != null)
					return (LIn30h ?? new TimeSpan()).ToString();
				return null;
			}
		}

		[XmlIgnore]
		public string LengthDesc
		{
			get 
			{
				return Length.ToString(); 
			}
		}

		public TgDhDayRestLog(){}
		public TgDhDayRestLog(EDayStartEvent startEvent, DateTime t, TimeSpan length, long tgStoryRecId, int tInt, DateTime tStartDay, DateTime tMaxEndDayRest, Boolean isCrew, TimeSpan? lIn24h = null, TimeSpan? lIn30h = null)
		{
			StartEvent = startEvent;
			T = t;
			TInt = tInt;
			Length = length;
			TgStoryRecId = tgStoryRecId;
			TStartDay = tStartDay;
			TMaxEndDayRest = tMaxEndDayRest;
			LIn24h = lIn24h;
			LIn30h = lIn30h;
			IsCrew = isCrew;
		}

		public override string ToString()
		{
			return string.Format("[DailyRest StartEvent='{0}' TStart='{1}' TEnd='{2}' Length='{3}' LMins='{4}' TStartDay='{5}' TMaxEndDayRest='{6}']",
				StartEvent, T.MyDtMin(), (T+Length).MyDtMin(),
				Length.MyTime_DayHourMinSecMilli(),	(int)Length.TotalMinutes, TStartDay.MyDtMin(), TMaxEndDayRest.MyDtMin());
		}
	}

	//------------------------------------------------------------------
	public class TgDhDayRestLogItems : IEnumerable<TgDhDayRestLog>
	{
		/// <summary>
		/// Holds at most the last 30 added items; SetItems replaces this list and GetList hands it
		/// out directly.
		/// </summary>
		private List<TgDhDayRestLog> _items = new List<TgDhDayRestLog>();
		/// <summary>
		/// Every item added through this instance, without a limit; enumeration walks this list,
		/// not _items.
		/// </summary>
		private readonly List<TgDhDayRestLog> _items_session = new List<TgDhDayRestLog>();

		public TgDhDayRestLogItems(){}

		/// <summary>
		/// Builds the item from the rest's end time and length, appends it to both lists and
		/// returns it.
		/// </summary>
		public TgDhDayRestLog AddLog(EDayStartEvent type,
			int minutesRest,
			DateTime dtEndRest, long activityExternal,
			int iTime, DateTime dtStartDay, DateTime dtMaxDayLength, Boolean isCrew)
		{
			TimeSpan tsRest = TimeSpan.FromMinutes(minutesRest);
			DateTime dtBeginRest = dtEndRest - tsRest;
			// Example: a 600-minute rest ending at 08:00 the day after a 06:00 day start begins at
			// 22:00. ts24 is 8 hours; ts30 would be 14 hours and is capped at 10. If the rest
			// begins after a limit, that value is negative.
			DateTime dt24 = dtStartDay.AddHours(24);
			DateTime dt30 = dtStartDay.AddHours(30);
			TimeSpan ts24 = dt24 - dtBeginRest;
			TimeSpan ts30 = dt30 - dtBeginRest;

			if (ts24 > tsRest) ts24 = tsRest;
			if (ts30 > tsRest) ts30 = tsRest;

			// TInt is moved back by the rest length, so it marks the rest's start on the same
			// integer scale as iTime.
			TgDhDayRestLog newItem = new TgDhDayRestLog(
				type, dtBeginRest, tsRest, activityExternal, iTime - minutesRest, dtStartDay, dtMaxDayLength, isCrew, ts24, ts30);

			_items.Add(newItem);
			while (_items.Count > 30)
				_items.RemoveAt(0);

			_items_session.Add(newItem);

			return newItem;
		}

		public void SetItems(List<TgDhDayRestLog> items)
		{
			_items = items;
		}

		internal List<TgDhDayRestLog> GetList()
		{
			return _items;
		}

		public IEnumerator<TgDhDayRestLog> GetEnumerator()
		{
			return _items_session.GetEnumerator();
		}

		System.Collections.IEnumerator
			System.Collections.IEnumerable.GetEnumerator()
		{
			return _items_session.GetEnumerator();
		}

		/// <summary>
		/// Removes the last entry from each list, checking each one separately so an empty list is
		/// skipped.
		/// </summary>
		public void RemoveLast()
		{
			if (_items != null && _items.Count != 0)
				_items.RemoveAt(_items.Count - 1);

			if (_items_session != null && _items_session.Count != 0)
				_items_session.RemoveAt(_items_session.Count - 1);
		}
	}

	#endregion

	/// <summary>
	/// One weekly rest: iTime and dtTime mark its start and iLength its length in minutes, while
	/// the flags record whether it was used for a weekly rest and how its compensation stands.
	/// </summary>
	public class TWeeklyRest	: IComparable , IWeekRest
	{
		public int iTime;
		public DateTime dtTime;
		public int iLength;
		public long activityExternal;

		public bool bUsedForWeeklyRest;
		public bool bCompensationAccounted;
		public EWeekCompensation eWeekCompensation;

		[XmlIgnore]
		public bool bOld;
		[XmlIgnore]
		public bool bLoadedFromXml; 
		public TWeeklyRest()
		{

		}
		public TWeeklyRest(int iTime, DateTime dtTime, int iLength, long activityExternal, bool bUsedForWeeklyRest, bool bCompensationAccounted)
		{
			this.iTime = iTime;
			this.dtTime = dtTime;
			this.iLength = iLength;
			this.activityExternal = activityExternal;
			this.bUsedForWeeklyRest = bUsedForWeeklyRest;
			this.bCompensationAccounted = bCompensationAccounted;
		}

		/// <summary>
		/// Copies every field, including the XmlIgnore ones.
		/// </summary>
		public TWeeklyRest(TWeeklyRest wr)
		{
			this.iTime=wr.iTime;
			this.dtTime=wr.dtTime;
			this.iLength=wr.iLength;
			this.activityExternal=wr.activityExternal;
			this.bUsedForWeeklyRest=wr.bUsedForWeeklyRest;
			this.bCompensationAccounted=wr.bCompensationAccounted;
			this.eWeekCompensation=wr.eWeekCompensation;
			this.bOld=wr.bOld;
			this.bLoadedFromXml = wr.bLoadedFromXml;
		}
		public void setUsedForWeekRest(bool b)
		{
			bUsedForWeeklyRest = b;
		}

		public DateTime dtEnd { get { return dtTime.AddMinutes(iLength); } }

		/// <summary>
		/// Setting true also resets eWeekCompensation to unmatched; setting false leaves it as it
		/// is.
		/// </summary>
		public void setCompensationAccounted(bool b)
		{
			bCompensationAccounted = b;
			if (b)
			{
				eWeekCompensation=EWeekCompensation.unmatched;
			}
		}

		public bool isReduced
		{
			get { return iLength < Const.cMinWeeklyRest.iValue; }
		}

		public override string ToString()
		{
			var reg = iLength >= Const.cMinWeeklyRest.iValue ? "regu" : "redu";
			string wc=string.Empty;
			switch (eWeekCompensation)
			{
				case EWeekCompensation.na:
					wc="---";
					break;
				case EWeekCompensation.unmatched:
					wc="not";
					break;
				case EWeekCompensation.matched:
					wc="yes";
					break;
				case EWeekCompensation.infringe:
					wc="inf";
					break;
			}
			// For example, 1985 minutes prints as 33:05.
			var hourLen = string.Format("{0:00}:{1:00}", iLength / 60, iLength % 60);

			return "[R"
                + " dt=\""  + dtTime.ToString("yyyy-MM-dd HH:mm") + "\""
                + " l=\"" + iLength.ToString() + "\""
			    + " lh=\"" + hourLen + "\""
                + " t=\""  + reg + "\"" 
                + " used=\"" + ((bUsedForWeeklyRest) ? "1" : "0")  + "\""
                + " compAcc=\"" + ((bCompensationAccounted) ? "1" : "0")  + "\""
                + " old=\"" + ((bOld) ? "1" : "0")  + "\""
                + " comp=\"" + wc + "\""
                + " t=\"" + iTime.ToString() + "\""
                + " a=\"" + activityExternal.ToString() + "\""
                + "]";
		}

		#region IComparable Members

		/// <summary>
		/// Orders by dtTime, so ArrayList.Sort in WeekRestTest lists rests chronologically; an
		/// object of any other exact type compares as equal.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj.GetType() != typeof(TWeeklyRest))
				return 0;

			TWeeklyRest wr2 = (TWeeklyRest)obj;
			if (wr2.dtTime < dtTime) return 1;
			if (wr2.dtTime > dtTime) return -1;
			return 0;
		}

		#endregion

		#region IWeekRest Members

		public int Length
		{
			get { return iLength; }
		}

		public DateTime Start
		{
			get { return dtTime; }
		}

		public bool Reduced
		{
			get { return isReduced; }
		}

		public int ReducedMakeup
		{
			// For a reduced rest this is the shortfall below Const.cMinWeeklyRest.iValue, and 0
			// otherwise; RegularExtra is the matching surplus.
			get { return (isReduced) ? Const.cMinWeeklyRest.iValue - iLength : 0; }
		}

		public int RegularExtra
		{
			get { return (!isReduced) ? iLength - Const.cMinWeeklyRest.iValue : 0; }
		}

		#endregion
	}
	public class TWeekMark
	{
		public DateTime dt;
		public int score;
		public int weekRestLast, weekRestThis, weekRestNext;
		public string weekRestLastString, weekRestThisString, weekRestNextString;

		public TWeekMark()
		{
		}
	}

	/// <summary>
	/// Gathers weekly rests for the two weeks from dtWeek1Monday up to dtWeek3Monday and judges
	/// them, holding at most two regular rests and one reduced rest in dtTime order.
	/// </summary>
	public class WeekRestTest : IEnumerable, VelvoVex.Tachomaster.DriversHours.Base.IWeekRestTest
	{
		public DateTime dtWeek1Monday;
		public DateTime dtWeek2Monday;
		public DateTime dtWeek3Monday;
		private int iRegularCount;
		private int iReducedCount;
		public ArrayList alRest = new ArrayList();
	
		public WeekRestTest(DateTime dtWeek1Monday)
		{
			this.dtWeek1Monday = dtWeek1Monday;
			dtWeek2Monday = dtWeek1Monday.AddDays(7);
			dtWeek3Monday = dtWeek1Monday.AddDays(14);
		}

		public void add(TWeeklyRest rest)
		{
			if (rest.dtEnd < dtWeek1Monday && rest.dtTime >= dtWeek3Monday)
				throw new Exception("Attempt to add an out-of-scope week rest.");

			if (rest.isReduced)
				addReduced(rest);
			else
				addRegular(rest);
		}

		private void addRegular(TWeeklyRest rest)
		{
			// The first two regular rests are kept as they come. A third replaces the first held
			// regular rest, in time order, that is shorter than it; otherwise it is dropped.
			switch (iRegularCount)
			{
				case 0:
					alRest.Add(rest);
					alRest.Sort();
					iRegularCount++;
					return;
				case 1:
					alRest.Add(rest);
					alRest.Sort();
					// When this makes two regular rests, the loop below removes every held reduced
					// rest, stepping i back after each RemoveAt so no element is skipped.
					iRegularCount++;

					// Remove reduced rest in presence of two regular ones.
					for (int i = 0; i < alRest.Count; i++)
						if (((TWeeklyRest)alRest[i]).isReduced)
							alRest.RemoveAt(i--);
					iReducedCount = 0;
					return;
				case 2:
					for (int i = 0; i < alRest.Count; i++)
					{
						TWeeklyRest wr = (TWeeklyRest)alRest[i];
						if (!wr.isReduced && wr.iLength < rest.iLength)
						{
							alRest[i] = rest;
							alRest.Sort();
							return;
						}
					}
					return;
				default:
					throw new Exception("Addition of more than two regular weekly rests to WeekRestTest.");
			}
		}

		/// <summary>
		/// Adds an additional (reduced) rest to the test, if found any.
		/// </summary>
		/// <param name="rest"></param>
		private void addReduced(TWeeklyRest rest)
		{
			if (iRegularCount == 2)
				return;	//-- no reduced rests considered if two regular rests are found

			switch (iReducedCount)
			{
				case 0:
					alRest.Add(rest);
					alRest.Sort();
					iReducedCount++;
					return;
				// A second reduced rest replaces the held one only if it is longer.
				case 1:
					for (int i = 0; i < alRest.Count; i++)
					{
						TWeeklyRest wr = (TWeeklyRest)alRest[i];
						if (wr.isReduced && wr.iLength < rest.iLength)
						{
							alRest[i] = rest;
							alRest.Sort();
							return;
						}
					}
					return;
				default:
					throw new Exception("Addition of more than one reduced weekly rest to WeekRestTest.");
			}
		}

		/// <summary>
		/// Passes with two regular rests, or with one regular rest plus one reduced rest.
		/// </summary>
		private bool isValid()
		{
			if (iRegularCount > 2)
				throw new Exception("WeekRestTest contains more than two regular rests");
			if (iReducedCount > 1)
				throw new Exception("WeekRestTest contains more than one reduced rest");

			if (iRegularCount == 2)
				return true;
			if (iRegularCount == 1 && iReducedCount == 1)
				return true;

			return false;
		}

		public string showRest()
		{
			string sRet=string.Empty;
			foreach(TWeeklyRest wr in alRest)
			{
				if(sRet==string.Empty)
					sRet="<Rest \"";
				else
					sRet+="\" \"";
				sRet+=string.Format("{0} @ {1}",
					wr.iLength, wr.dtTime.ToString("MM-dd_HH:mm"));
			}
			if(sRet==string.Empty)
				sRet="<Rest>";
			else
				sRet+="\">";
			return sRet;
		}

		/// <summary>
		/// Marks every held rest as used, changing the TWeeklyRest objects that were passed to add.
		/// </summary>
		public void setUsedForRest()
		{
			foreach (object o in alRest)
			{
				((TWeeklyRest)o).bUsedForWeeklyRest = true;
			}
		}

		public void clear()
		{
			alRest.Clear();
			iRegularCount = 0;
			iReducedCount = 0;
		}

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return alRest.GetEnumerator();
		}

		#endregion

		#region IWeekRestTest Members

		public VelvoVex.Tachomaster.DriversHours.Base.IWeekRest[] Rest
		{
			// Each element is converted to IWeekRest, which TWeeklyRest implements.
			get { return (VelvoVex.Tachomaster.DriversHours.Base.IWeekRest[])alRest.ToArray(typeof(VelvoVex.Tachomaster.DriversHours.Base.IWeekRest)); }
		}

		public DateTime Test
		{
			get { return dtWeek1Monday; }
		}

		public int CountReduced
		{
			get { return iReducedCount; }
		}

		public int CountRegular
		{
			get { return iRegularCount; }
		}

		public bool Passed
		{
			get { return isValid(); }
		}

		#endregion
	}

	public class WeekRestLog : IEnumerable
	{
		/// <summary>
		/// Keyed by iTime, so enumeration runs in ascending iTime order.
		/// </summary>
		public SortedList log;

		public WeekRestLog()
		{
			log = new SortedList();
		}
		public void add(TWeeklyRest wr)
		{
			// An entry at the same iTime is replaced by the new one.
			if (log.ContainsKey(wr.iTime))
				log.Remove(wr.iTime);
			log.Add(wr.iTime, wr);
		}

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return log.Values.GetEnumerator();
		}
		#endregion

		/// <summary>
		/// Does nothing when no rest starts at iStart.
		/// </summary>
		public void setCompensated(int iStart, EWeekCompensation eWeekCompensation)
		{
			if (!log.ContainsKey(iStart))
				return;
			((TWeeklyRest)log[iStart]).eWeekCompensation = eWeekCompensation;
		}
	}
	public class WeekRestStats
	{
		public const int MaxStats = 10;
		private ArrayList al=new ArrayList();

		public WeekRestStats(){}

		public void add(VelvoVex.Tachomaster.DriversHours.Base.TWeekRestStats wrs)
		{
			// Only lengths from 2700 to 8100 inclusive are kept.
			if (wrs.weekRestLength < 2700 ||
				wrs.weekRestLength > 8100)
				return;

			// The oldest entries are trimmed from the front before the new one is appended.
			while (al.Count > MaxStats)
				al.RemoveAt(0);

			al.Add(wrs);
		}

		public int getAverageLength
		{
			get
			{
				int length = 0;
				int lengths = 0;
				foreach (VelvoVex.Tachomaster.DriversHours.Base.TWeekRestStats wrs in al)
				{
					lengths += wrs.weekRestLength;
					length++;
				}
				if (length == 0)
					return 0;
				// Integer division truncates the result, and an empty list gives 0.
				return lengths / length;
			}
		}
		public VelvoVex.Tachomaster.DriversHours.Base.TWeekRestStats[] data
		{
			get { return (VelvoVex.Tachomaster.DriversHours.Base.TWeekRestStats[])al.ToArray(typeof(VelvoVex.Tachomaster.DriversHours.Base.TWeekRestStats)); }
			set 
			{ 
				// The setter replaces the contents without the length filter that add applies.
				al.Clear();
				foreach (VelvoVex.Tachomaster.DriversHours.Base.TWeekRestStats wrs in value)
					al.Add(wrs);
			}
		}

		/// <summary>
		/// Averages the gaps in minutes between startRest values, in insertion order. prev moves
		/// only when a gap exceeds 14 days, so other gaps are measured from that same prev.
		/// Example: starts on days 0, 7 and 14 give gaps of 7 and 14 days, averaging 15120 minutes.
		/// </summary>
		public int getAverageInterval
		{
			get
			{
				int length=0;
				int lengths=0;
				DateTime prev=DateTime.MinValue;
				foreach (VelvoVex.Tachomaster.DriversHours.Base.TWeekRestStats wrs in al)
				{
					if (prev == DateTime.MinValue)
					{
						prev = wrs.startRest;
					}
					else
					{
						var ts = wrs.startRest - prev;
						if (ts.TotalDays > 14)
						{
							prev = wrs.startRest;
						}
						else
						{
							lengths += (int)ts.TotalMinutes;
							length++;
						}
					}
				}
				if (length == 0)
					return 0;
				return lengths / length;
			}
		}
	}

	/// <summary>
	/// Logs weekly rest with regard to the weekly rest calulation
	/// scenario it was used in.
	/// </summary>
	public class WeekRestScenario
	{
		public EScenario reduced;
		public EScenario reguAlreadyUsed;
		public EScenario reduAlreadyUsed;

		/// <summary>
		/// These count the already-used rests accepted so far, which makes the maxOne checks depend
		/// on the order of test calls.
		/// </summary>
		int iUsedRegular = 0, iUsedReduced = 0;

		public WeekRestScenario(EScenario reduced, EScenario reguAlreadyUsed, EScenario reduAlreadyUsed)
		{
			this.reduced = reduced;
			this.reguAlreadyUsed = reguAlreadyUsed;
			this.reduAlreadyUsed = reduAlreadyUsed;
		}

		public override string ToString()
		{
			return
			string.Format("[Scenario reduced=\"{0}\" reguAlreadyUsed=\"{1}\" reduAlreadyUsed=\"{2}\"]",
				this.reduced, this.reguAlreadyUsed, this.reduAlreadyUsed);
		}

		/// <summary>
		/// Returns false as soon as the rest breaks a condition; an accepted rest that is already
		/// used bumps a counter, so the instance keeps state across calls.
		/// </summary>
		public bool test(TWeeklyRest rest)
		{
			// test the current rest if it is compatible with the guessed scenario target.
			switch (this.reduced)
			{
				case EScenario.must:
					if (!rest.isReduced)
						return false;
					break;
				case EScenario.maxOne:
					// maxOne is not supported for the reduced condition.
					throw new Exception("Unsuppored scenario: " + this.ToString());
				case EScenario.mustNot:
					if (rest.isReduced)
						return false;
					break;
				case EScenario.ignore:
				default:
					break;
			}

			// Regular rests are checked against reguAlreadyUsed and reduced ones against
			// reduAlreadyUsed. must requires a used rest, mustNot requires an unused one, and
			// maxOne lets only the first used rest pass.
			if (!rest.isReduced)
				switch (this.reguAlreadyUsed)
				{
					case EScenario.ignore:
						break;
					case EScenario.must:
						if (!rest.bUsedForWeeklyRest)
							return false;
						break;
					case EScenario.maxOne:
						if (this.iUsedRegular >= 1 && rest.bUsedForWeeklyRest)
							return false;
						break;
					case EScenario.mustNot:
						if (rest.bUsedForWeeklyRest)
							return false;
						break;
					default:	//NOP
						break;
				}
			else
				switch (this.reduAlreadyUsed)
				{
					case EScenario.must:
						if (!rest.bUsedForWeeklyRest)
							return false;
						break;
					case EScenario.maxOne:
						if (this.iUsedReduced >= 1 && rest.bUsedForWeeklyRest)
							return false;
						break;
					case EScenario.mustNot:
						if (rest.bUsedForWeeklyRest)
							return false;
						break;
					case EScenario.ignore:
						break;
					default:	//NOP
						break;
				}

			// The counters rise only for rests that passed every check above.
			if (!rest.isReduced && rest.bUsedForWeeklyRest)
				++this.iUsedRegular;
			if (rest.isReduced && rest.bUsedForWeeklyRest)
				++this.iUsedReduced;

			return true;
		}
	}
}

namespace VelvoVex.Tachomaster.DriversHours.Main07.src
{
	using VelvoVex.Core.DAO;

	/// <summary>
	/// Counters for ferry and normal activity, both starting at 0.
	/// </summary>
	internal class ActLength
	{
		public int Ferry;
		public int Normal;

		public ActLength()
		{
			this.Ferry = this.Normal = 0;
		}
		public override string ToString()
		{
			return string.Format("[ActLength ferry='{0}' normal='{1}']", Ferry, Normal);
		}
	}

	/// <summary>
	/// Ferry, normal and crew modes, each starting as Single.
	/// </summary>
	internal class ActMode
	{
		public EDrive eFerry = EDrive.Single, eNormal = EDrive.Single;
		public ECrew eCrew = ECrew.Single;

		public ActMode()
		{
		}

		public override string ToString()
		{
			return string.Format("[ActMode eFerry='{0}' eNormal='{1}' eCrew='{2}']", eFerry, eNormal, eCrew);
		}
	}
}
