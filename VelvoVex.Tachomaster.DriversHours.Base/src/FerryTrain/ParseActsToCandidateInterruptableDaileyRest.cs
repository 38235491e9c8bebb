using VelvoVex.Core.DAO;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;


namespace VelvoVex.Tachomaster.DriversHours.Base.src.FerryTrain
{
	/// <summary>
	/// From a collection of activities, find lengths of activity, and return a
	/// potential 13 hour rest if exists.
	/// </summary>
	public static class ParseActsToCandidateInterruptableDaileyRest
	{
		/// <summary>
		/// Passing itemsNew relays scop and actvities.
		/// </summary>
		public static InterruptedDailyRestCandidate_Collection Parse(
			IEnumerable<IDrivingData> itemsNew,
			IEnumerable<IDrivingData> itemsFromDh = null)
		{
			// Empty input returns an empty collection at once; First and Last below would throw on
			// it.
			if (itemsNew.Count() == 0) {
				return new InterruptedDailyRestCandidate_Collection();
			}
			// The collection spans the first to last timestamp of itemsNew only, even when
			// itemsFromDh adds earlier records.
			var _itemsOut = new InterruptedDailyRestCandidate_Collection(itemsNew.First().T, itemsNew.Last().T);
			var _ferryTrainParse = new FerryTrainParse();
			InterruptedDailyRestCandidate _candidateRest = null;

			InterruptedDailyRestCandidate_Collection DoWork()
			{
				// Rest lengths in minutes, keyed by record start time. Only the first length
				// stored for a start time is kept.
				var _htRestLength = new Dictionary<DateTime, int>();
				IDrivingData itemPrev = null, itemPrevPrev = null;

				void AddItems(IEnumerable<IDrivingData> items)
				{
					void ParseItem(IDrivingData item, int length, DateTime t)
					{
						var drive = item.Scope == EScope.immediate ? item.Act : EDrive.unknown;
						// When a recall comes back, the span is split and each part parsed on its
						// own: Minutes_Call1 from t, then Minutes_Call2 from t plus Minutes_Call1.
						var recall = _ferryTrainParse.DoLogic(item.FerryFlag, item.Act,
							length, t);
						if (recall != null) {
							ParseItem(item, recall.Minutes_Call1, t);
							ParseItem(item, recall.Minutes_Call2, t.AddMinutes(recall.Minutes_Call1));
							return;
						}
						// While the ferry/train state is both, any activity counts as rest.
						if (_ferryTrainParse.State == EFerryFlag.both) {
							drive = EDrive.unknown;
						}
						if (drive == EDrive.unknown && !_htRestLength.ContainsKey(item.T)) {
							_htRestLength.Add(item.T, length);
						}

						// A rest with no open candidate opens one. Other activity with no open
						// candidate is dropped.
						if (_candidateRest == null && drive == EDrive.unknown) {
							var isLastSplitRestFirstPart = IsLastSplitRestFirstPart(item);
							/// Now start the candidate.
							_candidateRest = new InterruptedDailyRestCandidate(
							t,
							length,
							isLastSplitRestFirstPart);

							_itemsOut.Add(_candidateRest);
							return;
						}
						/// Previous length of trip is outwith range.
						else if (_candidateRest == null) {
							return;
						}

						_candidateRest.Extend(length, drive, item.T);

						// Once interruptions reach an hour, the candidate closes and ferry/train
						// state restarts from t, so the next rest opens a fresh candidate.
						if (_candidateRest.LengthInterruption.TotalHours >= 1) {
							_ferryTrainParse.Reset(t);
							_candidateRest = null;
						}
					}


					/// Screen for loads which can be dismissed as being 
					/// a 14 hr rest that has been split into 2 separate
					/// rests.
					/// For example:
					/// 11 hr rest.
					/// 4 hr drive.
					/// 2 hr rest.
					/// End point: is this a 13 hr rest?
					/// 
					/// Even tests where there is only a 13 hr rest, as
					/// in:
					/// 11 hr rest.
					/// 3 hr drive.
					/// 10 hr rest.
					/// As this may be the second of 2 x 13hr rests,
					/// test is needed.
					bool IsLastSplitRestFirstPart(IDrivingData itemTest)
					{
						// Earlier rests that touch or overlap are summed into blocks, in whole
						// hours. A block of 3 to under 9 hours sets the flag, and 9 or more clears
						// it. For example, 120+60 minutes gives 3 h and sets it, but 179 minutes
						// gives 2 h and does not.
						var foundThreeHours = false;
						var itemso = items
							.Where(x=>x.Act==EDrive.unknown && x.T<itemTest.T)
							.OrderBy(x=>x.T);
						var minsPrev = 0;
						var mins = 0;
						IDrivingData itemPrev = null;
						void update_found_three_hours()
						{
							var s = (mins + minsPrev)/60;
							if (s >= 9) {
								foundThreeHours = false;
								return;
							}
							if (s>=3 && s<9) {
								foundThreeHours = true;
							}
						}
						foreach (var item in itemso) {
							if (itemPrev != null) {
								_htRestLength.TryGetValue(itemPrev.T, out mins);
								if (itemPrev.T.AddMinutes(mins) >= item.T) {
									minsPrev += mins;
								}
								else {
									update_found_three_hours();
									minsPrev = 0;
								}
							}
							itemPrev = item;
						}
						if (itemPrev != null) {
							_htRestLength.TryGetValue(itemPrev.T, out mins);
							update_found_three_hours();
						}
						return foundThreeHours;
					}

					// itemPrev carries over between the two calls, so the last itemsFromDh record
					// takes its length from the first itemsNew record.
					if (items == null || items.Count() == 0) {
						return;
					}
					foreach (var item in items!) {
						try {
							// A record's length is the gap to the next record, so it is parsed
							// only once its successor arrives. The final record is never parsed.
							if (itemPrev == null) {
								continue;
							}
							var span = item.T - itemPrev.T;
							// Records sharing a timestamp have zero length and are skipped.
							if (span == TimeSpan.Zero) {
								continue;
							}
							ParseItem(itemPrev, (int)span.TotalMinutes, itemPrev.T);
						}
						finally {
							// This runs in finally so that itemPrev still advances when the loop
							// continues.
							itemPrevPrev = itemPrev;
							itemPrev = item;
						}
					}
				}

				// Older itemsFromDh records go first so that gaps run forward in time.
				AddItems(itemsFromDh);
				AddItems(itemsNew);
				_itemsOut.FilterToLongDailyRest();

				return _itemsOut;
			}

			return DoWork();	
		}
	}
}
