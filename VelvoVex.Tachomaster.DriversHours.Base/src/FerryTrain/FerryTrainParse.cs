using System;
using System.Collections.Generic;
using VelvoVex.Core.DAO;
using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Tachomaster.DriversHours.Base.src.FerryTrain
{
	/// <summary>
	/// Statemachine to parse ferry trains.
	/// </summary>
	public class FerryTrainParse
	{
		#region Static values
		
		/// <summary>
		/// Maximum gross length of all ferries train interruptions
		/// </summary>
		public static readonly TimeSpan MaxGrossLength = TimeSpan.FromMinutes( 60 );

		/// <summary>
		/// Maximum count of ferry train interruptions
		/// </summary>
		public static readonly int MaxInterruptCount = 2;

        #endregion

        #region Ferry arg class for infringements

        public class InfringementArgs : EventArgs
		{
            public DateTime T { get; private set; }
            public int? I { get; private set; }
            public int? J { get; private set; }

            #region Constructors

            public InfringementArgs(DateTime t, int? i) { T = t; I = i; }
			public InfringementArgs(DateTime t, int? i, int? j) { T = t; I = i; J = j; }
			public InfringementArgs(DateTime t) { T = t; I = null; }

			#endregion

			public override string ToString()
			{
				return string.Format("[InfringementArgs t='{0}' i='{1}', j='{2}']", T.MyDtMin(), I, J);
			}
        }

		#endregion

		#region Recursive call class

		/// <summary>The mode in which we are currently</summary>
		public EFerryFlag State { get; private set; }
		/// <summary>The length of the previous full ferry block, plus this block from the start of the ferry train</summary>
		public TimeSpan PrevInteruptsLength { get; private set; }
		/// <summary>The number of ferry train interrupts that have been declared in this run</summary>
		public int InterruptCount { get; private set; }
		/// <summary>The current start time of a ferry train interrupt</summary>
		public DateTime? InterruptStart { get; private set; }
        /// <summary>If we need to log the interruptions, we need somewhere to write them to</summary>
		public List<DailyRestInterruption> DailyRestInterruptionItems { get; private set; }
        /// <summary>Needed if writing to DailyRestInterruptionItems</summary>
		public int MemCode { get; private set; }

        #endregion

		#region Infringement event signalling

        public event EventHandler<InfringementArgs> Infrinement_Both;
		public event EventHandler<InfringementArgs> Infrinement_TooManyTimes;
		public event EventHandler<InfringementArgs> Infrinement_TooLong;

		/// <summary>
		/// Events fire only if a handler is attached; with none, breaches pass silently.
		/// </summary>
		void OnInfrinement_Both(DateTime t, int count, int lengthMins) { Infrinement_Both?.Invoke( this, new InfringementArgs( t, count, lengthMins ) ); }
		void OnInfrinement_TooManyTimes(DateTime t, int count) { Infrinement_TooManyTimes?.Invoke( this, new InfringementArgs( t, count ) ); }
		void OnInfrinement_TooLong(DateTime t, int lengthMins) { Infrinement_TooLong?.Invoke( this, new InfringementArgs( t, lengthMins ) ); }
		
		#endregion

        #region Constructor -- with parameter documents

        /// <summary>
        /// State is restored from the document after MemCode and the log list are set, so a run can
        /// continue across calls.
        /// </summary>
        public FerryTrainParse( List<DailyRestInterruption> ferryTrainOnsetItems, IDhStateDocument doc, int memCode )
            : this( ferryTrainOnsetItems, memCode )
        {
            PopulateFromXml( doc );
        }

        public FerryTrainParse( List<DailyRestInterruption> ferryTrainOnsetItems, int memCode )
            : this( )
        {
			MemCode = memCode;
			DailyRestInterruptionItems = ferryTrainOnsetItems;
        }

        #endregion

        #region Constructor -- default

        public FerryTrainParse( )
        {
			State = EFerryFlag.Idle;
			InterruptStart = null;
			PrevInteruptsLength = TimeSpan.Zero;
			InterruptCount = 0;
        }
		
		#endregion

		#region Handy

		public override string ToString()
		{
			return string.Format( "[FerryTrain state='{0}' thisStart='{1}' prevLength='{2}' count='{3}' interItems='{4}']", State, InterruptStart.MyDtMin(), PrevInteruptsLength.MyTime_DayHourMinSecMilli(), InterruptCount, (DailyRestInterruptionItems == null ? 0 : DailyRestInterruptionItems.Count) );
		}

        #endregion

		#region Processing

		/// <summary>
		/// Processes one tacho mode against the ferry train state.
		/// </summary>
        /// <param name="ferryFlag">True if flag from journey, false otherwise</param>
		/// <param name="tachoMode">The mode we are currently in</param>
		/// <param name="tachoModeLength">The total length of this mode</param>
		/// <param name="tModeStart">Start date of this mode</param>
		/// <param name="candidateInterruptableRest">Candidate daily rests that interruptions are restricted to; null if not used</param>
		/// <returns>An object that if returned, InvokeRecursively() will call into itself again with the specified parameters to DoStuff -- this prevents gigantic recursion in applications.</returns>
		public RecursiveCall DoLogic( bool ferryFlag, EDrive tachoMode, int tachoModeLength, DateTime tModeStart, InterruptedDailyRestCandidate_Collection candidateInterruptableRest = null )
        {
            bool interuptionAttemptedOutOfRange = false;                                /// At the point of setting up the mode, we know the i,count pair.  And also whether this was attempted to be set. 
			DateTime tModeEnd = tModeStart.AddMinutes( tachoModeLength );				/// End time for the current tacho mode, for tracking infringements.

			#region Local functions

			// Checks must run in this order. A mode outside a candidate rest is only recorded as
			// blocked and raises no breach. The combined over-count and over-length case has to be
			// caught before the two single checks.
			bool FerryFlagToFlagInterrupt()
			{
				interuptionAttemptedOutOfRange = false;

				// We must have the ferry flag set in the journey state
				if ( ferryFlag == false )
					return false;


				// If we are restricting interruptions to within valid daily rests, then check this is in a candidate daily rest, if not, fail
				if ( candidateInterruptableRest != null && candidateInterruptableRest.IsInCandidateDailyRest( tModeStart ) == false )
				{
					candidateInterruptableRest.AddBlockedMode( tModeStart, tachoMode, tachoModeLength, MemCode );
					return false;
				}


				// A fun trick if we are over AND the start is over: We can be too long and too many times at the same time.  Stupid way of checking.  We track the invalid run anyway, just for the logging.
				if ( InterruptCount >= MaxInterruptCount && PrevInteruptsLength >= MaxGrossLength )
				{
					// The count reported is the attempt number, one past those already made. The
					// length is the gross time before this attempt.
					OnInfrinement_Both( tModeEnd, InterruptCount + 1, (int)PrevInteruptsLength.TotalMinutes );
					interuptionAttemptedOutOfRange = true;
					return false;
				}


				// Declare too many times
				if ( InterruptCount >= MaxInterruptCount )
				{
					OnInfrinement_TooManyTimes( tModeEnd, InterruptCount + 1 );
					interuptionAttemptedOutOfRange = true;
					return false;
				}


				// Declare too long
				if ( PrevInteruptsLength >= MaxGrossLength )
				{
					OnInfrinement_TooLong( tModeEnd, (int)PrevInteruptsLength.TotalMinutes );
					return false;
				}


				// Just let me in!
				State = EFerryFlag.Flag;
				return true;
			}

			RecursiveCall DoCurrentInterruptionLogic()
			{
				// Length of interruption
				TimeSpan lengthThisInterrupt = tModeStart - InterruptStart.Value;


				// We may or may not end the interrupt, too much happens in a ferry train interrupt
				switch ( tachoMode )
				{
					case EDrive.Rest:
						// A rest closes the interruption at the rest's start, so the rest itself
						// never counts toward gross length.
						PrevInteruptsLength += lengthThisInterrupt;
						EndThisInterrupt( tModeStart );
						return null;


					default: // Activity; irrelevant to end timing of interrupt, maybe
						// Example: 40 minutes earlier plus 15 minutes so far gives 55, leaving 5.
						// A 10-minute mode then returns RecursiveCall(5, 5).
						TimeSpan totalLength = PrevInteruptsLength + lengthThisInterrupt;
						TimeSpan remainingLength = MaxGrossLength - totalLength;
						int remainingLengthMins = (int)remainingLength.TotalMinutes;


						// Interuption ends in middle of this activity?
						if ( remainingLengthMins <= 0 )
						{
							// Already at or past the limit: gross length is capped at the maximum,
							// and the end is moved back to the moment the limit was reached
							// (remainingLength is zero or negative).
							PrevInteruptsLength = MaxGrossLength;
							EndThisInterrupt( tModeStart + remainingLength );
							return null;
						}


						// Interrupt ends
						if ( remainingLengthMins < tachoModeLength )
						{
							// The caller must split this mode into two calls of these minute
							// lengths, so the second part is processed after the interruption
							// ends.
							return new RecursiveCall( remainingLengthMins, tachoModeLength - remainingLengthMins );
						}


						// Interrupt does not end at this point
						return null;
				}
			}

			/// <summary>
			/// Add an interruption to the number and log of them
			/// </summary>
			void AddInterruption( DateTime tStart )
			{
				State = EFerryFlag.Interruption;
				InterruptStart = tStart;
				InterruptCount++;
				AddLog( tStart, DailyRestInterruption.EEvent.start, PrevInteruptsLength, InterruptCount );
			}

			/// <summary>
			/// Add log of interruption
			/// </summary>
			void AddLog( DateTime dt, DailyRestInterruption.EEvent eEvent, TimeSpan grossLen, int interruptNo )
			{
				if ( DailyRestInterruptionItems == null )
					return;

				DailyRestInterruptionItems.Add( new DailyRestInterruption( dt, eEvent, grossLen, interruptNo ) );
			}

			/// <summary>
			/// Locally end any interruption state logic
			/// </summary>
			void EndThisInterrupt( DateTime tEnd )
			{
				AddLog( tEnd, DailyRestInterruption.EEvent.stop, PrevInteruptsLength, InterruptCount );
				InterruptStart = null;
				State = EFerryFlag.Idle;

				// A new interruption can chain straight on from the one just ended, using the same
				// limit checks.
				if ( FerryFlagToFlagInterrupt() && tachoMode != EDrive.Rest ) // Start a new interrupt that is _inside_ this previous interrupt?!
				{
					// An interruption only begins when we are not resting
					AddInterruption( tModeStart );
				}
			}
			
			#endregion

			switch ( State )
			{
				case EFerryFlag.Idle:
					if ( !FerryFlagToFlagInterrupt() )
					{
						// A refused attempt flagged as over the limit still counts, so later
						// events report the next attempt number.
						if ( interuptionAttemptedOutOfRange )
							InterruptCount++;
						return null;
					}
					break;

				// Armed but not yet interrupting: it waits for a non-rest mode below.
				case EFerryFlag.Flag:
					break;

				case EFerryFlag.Interruption:
					return DoCurrentInterruptionLogic( );

				default:
					// Unknown state, nothing to do.
					return null;
			}


			// An interruption only begins when we are not resting
			if ( tachoMode == EDrive.Rest )
				return null;


			// Only trigger an interruption if we are not resting
			AddInterruption( tModeStart );


			// The interruption started at tModeStart, so its length so far is zero. This only
			// checks whether this mode runs past the remaining allowance.
			return DoCurrentInterruptionLogic( );
        }


		/// <summary>
		/// Hard reset
		/// </summary>
		public void Reset( DateTime tDebug )
		{
			// MemCode and the interruption log list are kept; only the run state is cleared.
			InterruptCount = 0;
			PrevInteruptsLength = TimeSpan.Zero;
			State = EFerryFlag.Idle;
			InterruptStart = null;
		}


		/// <summary>
		/// If we are in a ferry train, return a rest instead of act.
		/// </summary>
		public EDrive GetActivity( EDrive act )
		{
			// While an interruption is active, any activity is treated as rest.
			if ( State == EFerryFlag.Interruption )
				return EDrive.Rest;

			return act;
		}

		#endregion

		#region Recursion

		/// <summary>
		/// Returned instead of recursing, so the caller splits one mode into two consecutive
		/// lengths in minutes.
		/// </summary>
		public class RecursiveCall
		{
			public int Minutes_Call1 { get; private set; }
			public int Minutes_Call2 { get; private set; }
			public RecursiveCall( int minutes_call1, int minutes_call2 ) { Minutes_Call1 = minutes_call1; Minutes_Call2 = minutes_call2; }

			public override string ToString()
			{
				return string.Format( "[RecursiveCall mins1='{0}' mins2='{1}']", Minutes_Call1, Minutes_Call2 );
			}
		}

		#endregion
		
		#region Recursive call class

        public void PopulateFromXml( IDhStateDocument doc )
        {
			State = doc.Main_FerryFlag;
			InterruptStart = doc.Main_FerryCurrentStart;
			// Gross time is stored in whole minutes; seconds are truncated on the way out.
			PrevInteruptsLength = TimeSpan.FromMinutes( doc.Main_FerryGrossTime );
			InterruptCount = doc.Main_FerryFlagCount;
        }

        public void PopulateToXml( IDhStateDocument doc )
        {
            doc.Main_FerryFlag = State;
			doc.Main_FerryCurrentStart = InterruptStart;
			doc.Main_FerryGrossTime = (int)PrevInteruptsLength.TotalMinutes;
			doc.Main_FerryFlagCount = InterruptCount;
        }
		
		#endregion
	}
}
