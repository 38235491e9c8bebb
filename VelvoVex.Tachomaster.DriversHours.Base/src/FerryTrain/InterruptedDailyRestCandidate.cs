using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Core.DAO;

namespace VelvoVex.Tachomaster.DriversHours.Base.src.FerryTrain
{
	/// <summary>
	/// Allow Ferry Trains interruptions to only occur in valid daily rests, NOT anywhere you please.
	/// 
	/// A candidate daily rest is only valid for a ferry train if it is atleast 11hrs long, or atleast 9hrs long
	/// when a 3hr rest came before it.
	/// </summary>
	public class InterruptedDailyRestCandidate : IComparable<InterruptedDailyRestCandidate>
	{
		#region Properties

		public DateTime TStart { get; private set; }
		public DateTime TEnd { get; private set; }
		/// <summary>
		/// Computed from TEnd, so it grows when Extend moves the end.
		/// </summary>
		public TimeSpan LengthDailyRest { get { return TEnd - TStart; } }
		public bool ThreeHourRestBeforeThis { get; private set; }
		public TimeSpan LengthInterruption { get; set; }
		/// <summary>
		/// Example: a 9h30 rest is valid only with a three-hour rest before it. 11h or more is
		/// valid either way.
		/// </summary>
		public bool ValidForFerryTrain { get { return LengthDailyRest.TotalHours >= 11 || ( ThreeHourRestBeforeThis && LengthDailyRest.TotalHours >= 9 ); } }

		#endregion

		#region Constructor

		public InterruptedDailyRestCandidate( DateTime tStart, DateTime tEnd, bool threeHourRestBeforeThis )
		{
			TStart = tStart; TEnd = tEnd; ThreeHourRestBeforeThis = threeHourRestBeforeThis; 
			LengthInterruption = TimeSpan.Zero;
		}

		public InterruptedDailyRestCandidate( DateTime tStart, int length, bool threeHourRestBeforeThis )
		{
			// length is in minutes.
			TStart = tStart; TEnd = TStart.AddMinutes( length ); ThreeHourRestBeforeThis = threeHourRestBeforeThis;
			LengthInterruption = TimeSpan.Zero;
		}
		
		#endregion

		#region Overrides

		public override string ToString()
		{
			return string.Format( "[InterruptedDailyRestCandidate TStart='{0}' TEnd='{1}' LengthRest='{2}' LMins='{3}' ValidForFerryTrain='{4}' 3hFlag='{5}' LengthInterrupt='{6}']", TStart.MyDtMin(), TEnd.MyDtMin(), LengthDailyRest.MyTime_DayHourMinSecMilli(), (int)LengthDailyRest.TotalMinutes, ValidForFerryTrain, ThreeHourRestBeforeThis, LengthInterruption.MyTime_DayHourMinSecMilli() );
		}

		#endregion

		#region Comparable

		/// <summary>
		/// Ordered by start time only; two candidates with the same start compare equal.
		/// </summary>
		public int CompareTo( InterruptedDailyRestCandidate other )
		{
			return TStart.CompareTo( other.TStart );
		}

        #endregion

		#region Lengthening of ALL rests only

		public void Extend( int length, EDrive act, DateTime startAct )
		{
			// Anything other than rest counts towards the interruption; rest lengthens the daily rest itself.
			if ( act != EDrive.Rest )
			{
				// Non-rest time adds to the interruption total but does not move TEnd.
				LengthInterruption += TimeSpan.FromMinutes( length );
				return;
			}

			// TEnd is set to the end of this rest rather than increased by length.
			TEnd = startAct.AddMinutes( length );
		}

		#endregion
	}


	/// <summary>
	/// Collection of InterruptedDailyRestCandidate.  Sorted when first enumerating.
	/// </summary>
	public class InterruptedDailyRestCandidate_Collection : IEnumerable<InterruptedDailyRestCandidate>
	{
        #region Private variables

        List<InterruptedDailyRestCandidate> _items = new List<InterruptedDailyRestCandidate>();
		bool _sorted = false;

        #endregion

        #region Properties

        /// <summary>
        /// RestHit and RestMiss count the results of IsInCandidateDailyRest. RestCount counts items
        /// added, minus those filtered out.
        /// </summary>
        public int RestHit { get; private set; }
		public int RestMiss { get; private set; }
		public int RestCount { get; private set; }
		public DateTime? TFirstAct { get; private set; }
		public DateTime? TLastAct { get; private set; }
		public int Count { get { return _items.Count; } }
        public StringBuilder RestErrorLog = new StringBuilder();

		#endregion
        
        #region Constructor

        public InterruptedDailyRestCandidate_Collection( DateTime tFirstAct, DateTime tLastAct )
        {
			TFirstAct = tFirstAct;
			TLastAct = tLastAct;
			RestCount = RestHit = RestMiss = 0;
        }
		
		/// <summary>For TLastAct when lastact is unknown at the start of an interrupt, call this</summary>
        public InterruptedDailyRestCandidate_Collection()
        {
			TLastAct = TFirstAct = null;
			RestCount = RestHit = RestMiss = 0;
        }

		#endregion

        #region Add

        public void Add( InterruptedDailyRestCandidate item )
        {
			_items.Add( item );
			RestCount++;
        }

		#endregion

		#region Determine whether in candidate rest
		
		/// <summary>
		/// Determines whether the specified time is inside any of the contained rests
		/// </summary>
		/// <param name="t">Time to check</param>
		/// <returns>True if so</returns>
		public bool IsInCandidateDailyRest( DateTime t )
		{
			// Cut it down ...
			t = t.ZeroSeconds();

			// Both bounds are inclusive, so a mode starting exactly at a rest's end is still
			// inside. Any matching item counts, so the list order does not matter here.
			var itemFound = _items.Where(x => t >= x.TStart && t <= x.TEnd).FirstOrDefault();
			if ( itemFound != null )
			{
				RestHit++;
				return true;
			}

			RestMiss++;
			return false;
		}

		#endregion

		#region Ok handling

		/// <summary>
		/// Filter a collection to only comprise of those daily rests that are valid for a ferry train.
		/// </summary>
		public void FilterToLongDailyRest()
		{
			// Filter ferrytrains to only be declarable within valid daily rests
			if ( _sorted == false )
			{
				// Sorting before the filter leaves the filtered list in start order, and Where
				// keeps that order.
				_items.Sort();
				_sorted = true;
			}

			// RestCount drops by exactly the number of candidates removed.
			RestCount -= _items.Count;
			_items = _items.Where(x => x.ValidForFerryTrain).ToList();
			RestCount += _items.Count;
		}

		#endregion

		#region ToString

		public override string ToString()
		{
			return string.Format( "[InterruptedDailyRestCandidate_Collection Count='{0}']", _items.Count );
		}

		#endregion

		#region IEnumerable no-explanation-needed nastiness.

		public IEnumerator<InterruptedDailyRestCandidate> GetEnumerator()
		{
			if ( _sorted == false )
			{
				_items.Sort();
				_sorted = true;
			}

			return _items.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			if ( _sorted == false )
			{
				_items.Sort();
				_sorted = true;
			}

			return _items.GetEnumerator();
		}
		
		#endregion

		#region Blocked mode events

		/// <summary>List of tg_dh_blocked_ferry_flag</summary>
		private readonly List<TgDhBlockedFerryTrainFlag> _blockedModeEvents = new List<TgDhBlockedFerryTrainFlag>( );


		/// <summary>
		/// Add blocked ferry train flag. Used later in ProcessServer to put in database.
		/// </summary>
		public void AddBlockedMode( DateTime tMode, EDrive mode, int tachoModeLength, int memCode )
		{
			// The reason is always NotInDailyRest, the only case in which this is called.
			_blockedModeEvents.Add( new TgDhBlockedFerryTrainFlag(memCode, tMode, TgDhBlockedFerryTrainFlag.EReason.NotInDailyRest, Mode2Mode( mode ), tachoModeLength ) );
		}

		/// <summary>
		/// Simple Mode -> TgDh.EMode and this converts it to a TgDhBlockedFerryTrainFlag.EMode
		/// </summary>
		private TgDhBlockedFerryTrainFlag.EMode Mode2Mode( EDrive mode )
		{
			switch ( mode )
			{
				case EDrive.Availability: return TgDhBlockedFerryTrainFlag.EMode.Availability;
				case EDrive.Work: return TgDhBlockedFerryTrainFlag.EMode.Work;
				case EDrive.Drive: return TgDhBlockedFerryTrainFlag.EMode.Drive;
				case EDrive.Rest: return TgDhBlockedFerryTrainFlag.EMode.Rest;
				// Any other mode throws, and that exception reaches the DoLogic caller through
				// AddBlockedMode.
				default: throw new Exception("Unhanded enumerator: " + mode.ToString());
			}
		}
        
		/// <summary>Get list of tg_dh_blocked_ferry_flag</summary>
		public IEnumerable<TgDhBlockedFerryTrainFlag> GetBlockedModes()
		{
			// The live list is returned, so later AddBlockedMode calls show up in it.
			return _blockedModeEvents;
		}

		#endregion
	}
}
