using VelvoVex.Foundation.BaseException;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace VelvoVex.Core.DAO.Cache
{
    /// <summary>
    /// Cache of the "recs_veh" tablle used when analysing records.
    /// </summary>
    /// <remarks>
    /// <para>
    /// For speed of access, the vehicle data is loaded at the start of processing into a list in memory.
    /// Two access orders are provided, one in ascending order of date and the other in descending order.
    /// The descending order cache is needed when looking for vehicle periods where vehicle end times are not to
    /// be considered.
    /// </para>
    /// </remarks>
    public class VehicleCache : IEnumerable<VehicleCacheRec_BeginEnd> 
    {
        /// <summary>
        /// Various interfaces provide for sorting the list of vehicles used in the cache.
        /// </summary>
        private IComparer<VehicleCacheRec_BeginEnd> _endTimeComparer;

        /// <summary>
        /// Cleared whenever AddEntry inserts a new record, so the next PrepareForUse rebuilds the
        /// derived lists. Every query refuses to run while it is false.
        /// </summary>
        private bool _prepareCalled;
        /// <summary>
        /// This is the master list. AddEntry keeps it sorted as records are inserted. The other
        /// three lists are copies rebuilt from it in PrepareForUse, so they are out of date between
        /// an insert and the next PrepareForUse.
        /// </summary>
        private List<VehicleCacheRec_BeginEnd> _cacheByBeginAscending = new List<VehicleCacheRec_BeginEnd>();
        private List<VehicleCacheRec_BeginEnd> _cacheByBeginDescending = new List<VehicleCacheRec_BeginEnd>();
        private List<VehicleCacheRec_BeginEnd> _cacheByEndAscending = new List<VehicleCacheRec_BeginEnd>();
        private List<VehicleCacheRec_BeginEnd> _cacheByEndDescending = new List<VehicleCacheRec_BeginEnd>();
        /// <summary>
        /// Holds one entry per begin or end point, keyed by VehicleCacheRec_Simple.Key. When two
        /// points share a key, the one added first is kept.
        /// </summary>
        private Dictionary<string, VehicleCacheRec_Simple> _cacheList = new Dictionary<string, VehicleCacheRec_Simple>();

        public VehicleCache()
        {
            _endTimeComparer = GetEndDateComparer();
        }


        /// <summary>
        /// Compares DtEnd only, so records with equal end times compare equal. Their relative order
        /// after List.Sort is not defined. SortReverse is read on every call, so this one instance
        /// serves both the ascending and the descending end orders.
        /// </summary>
        private class EndDateComparer : IComparer<VehicleCacheRec_BeginEnd>
        {
            int IComparer<VehicleCacheRec_BeginEnd>.Compare(VehicleCacheRec_BeginEnd v1, VehicleCacheRec_BeginEnd v2)
            {
                if (v1.DtEnd > v2.DtEnd)
                {
                    return VehicleCacheRec_BeginEnd.SortReverse ? -1 : 1;
                }
                if (v1.DtEnd < v2.DtEnd)
                {
                    return VehicleCacheRec_BeginEnd.SortReverse ? 1 : -1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Defined the sort order for users of the cache.
        /// </summary>
        /// <returns>An IComper implementation</returns>

        private IComparer<VehicleCacheRec_BeginEnd> GetEndDateComparer()
        {
            return new EndDateComparer();
        }

        /// <summary>
        /// Add a record to the cache.
        /// </summary>
        /// <param name="newVehicleRecord">The vehicle record to be added</param>
        public void AddEntry(VehicleCacheRec_BeginEnd newVehicleRecord)
        {
            // Normalised before the duplicate search, so the comparison and the stored points use
            // the same values that queries later match with ZeroSeconds. This changes the caller's
            // record even when it turns out to be a duplicate.
            newVehicleRecord.SetZeroSeconds();

            // Check that it has not already been added to the list. Tacho process can generate identical entries.
            int i = _cacheByBeginAscending.BinarySearch(newVehicleRecord);
            // A non-negative index means an equal record is already cached, and the new one is
            // dropped. Otherwise ~i is the insertion point that keeps the list sorted; for
            // example, a result of -3 gives position 2.
            if (i < 0)
            {
                // Ordered by begin ascending.
                _cacheByBeginAscending.Insert(~i, newVehicleRecord);
                // Only a real insert invalidates the derived lists. A duplicate leaves a prepared
                // cache prepared.
                _prepareCalled = false;
            }

            // Begin and end are stored as separate points, even for a duplicate span. The
            // dictionary check below stops them being stored twice.
            AddEntry(new VehicleCacheRec_Simple(newVehicleRecord.DtBegin, newVehicleRecord.VehCode,
                newVehicleRecord.OdoBegin, newVehicleRecord.RecIdBegin, newVehicleRecord.OrigIdBegin));
            AddEntry(new VehicleCacheRec_Simple(newVehicleRecord.DtEnd, newVehicleRecord.VehCode,
                newVehicleRecord.OdoEnd, newVehicleRecord.RecIdEnd, newVehicleRecord.OrigIdEnd));
        }

        private void AddEntry(VehicleCacheRec_Simple rec)
        {
            if (!_cacheList.ContainsKey(rec.Key()))
            {
                _cacheList.Add(rec.Key(), rec);
            }
        }

        /// <summary>
        /// Prepare the cache for use by ordering it into the various lists.
        /// </summary>

        public void PrepareForUse()
        {
            if (!_prepareCalled)
            {
                _cacheByBeginAscending.Sort();

                // The descending copy is sorted while SortReverse is set. The flag is reset
                // straight afterwards because the ascending lists, and every search on them, rely
                // on it being false.
                VehicleCacheRec_BeginEnd.SortReverse = true;
                _cacheByBeginDescending = new List<VehicleCacheRec_BeginEnd>(_cacheByBeginAscending);
                _cacheByBeginDescending.Sort();
                VehicleCacheRec_BeginEnd.SortReverse = false;

                // Copied from the begin-ascending list and then sorted by end time alone, with
                // SortReverse false.
                _cacheByEndAscending = new List<VehicleCacheRec_BeginEnd>(_cacheByBeginAscending);
                _cacheByEndAscending.Sort(_endTimeComparer);

                VehicleCacheRec_BeginEnd.SortReverse = true;
                _cacheByEndDescending = new List<VehicleCacheRec_BeginEnd>(_cacheByBeginAscending);
                _cacheByEndDescending.Sort(_endTimeComparer);
                VehicleCacheRec_BeginEnd.SortReverse = false;
                // Set only after all four lists have been rebuilt.
                _prepareCalled = true;
            }
        }

        /// <summary>
        /// Get the list in beginning time descending order.
        /// </summary>
        /// <returns>List of vehicle data</returns>

        public List<VehicleCacheRec_BeginEnd> GetListBeginDateTimeDescending()
        {
            if (!_prepareCalled)
            {
                // Misuse is recorded through RTException.AddException rather than thrown, and null
                // is returned. Callers of every query must therefore handle null.
                RTException.AddException("An attempt was made to access the vehicle cache without calling PrepareForUse.");
                return null;
            }
            // Returns the internal list itself, not a copy.
            return _cacheByBeginDescending;
        }

        /// <summary>
        /// Get the vehicle that was allocated at the time.
        /// </summary>
        /// <param name="target">The target time</param>
        /// <returns>The name of the vehicle en route before or on the target time</returns>

        public string GetVehicleCodeIncludingEndTime(DateTime target)
        {
            var vehData = GetVehicleDataIncludingEndTime(target);
            if (vehData != null)
            {
                return vehData.VehCode;
            }
            return string.Empty;
        }

        public VehicleCacheRec_BeginEnd GetVehicleDataIncludingEndTime(DateTime target)
        {
            if (!_prepareCalled)
            {
                RTException.AddException("An attempt was made to access the vehicle cache without calling PrepareForUse.");
                return null;
            }
            // Also accepts a span whose end equals the target. For a span 08:00–09:00 and target
            // 09:00, this finds the span, but the excluding version does not.
            return FindVehicleByBeginDescending(target.ZeroSeconds(), false);
        }

        public string GetVehicleCodeExcludingEndTime(DateTime target)
        {
            var veh = GetVehicleDataExcludingEndTime(target);
            if (veh != null)
            {
                return veh.VehCode;
            }
            return string.Empty;
        }

        /// <summary>
        /// Appends one description line to s. When nothing matches, only the message line is
        /// written.
        /// </summary>
        public string GetVehicleCodeExcludingEndTime(DateTime target, ref StringBuilder s)
        {
            var veh = GetVehicleDataExcludingEndTime(target);

            if (veh == null)
            {
                s.AppendLine("No veh_code for time period. ");
                return string.Empty;
            }

            s.AppendFormat($"RecIdBegin: {veh.RecIdBegin}, RecIdEnd: {veh.RecIdEnd}, ");
            if (veh.OrigIdBegin != veh.OrigIdEnd)
            {
                s.AppendFormat($"OrigIdBegin: {veh.OrigIdBegin}, OrigIdEnd: {veh.OrigIdEnd} ");
            }
            else
            {
                s.AppendFormat($"OrigId: {veh.OrigIdBegin} ");
            }

            s.AppendFormat($"VehCode: '{veh.VehCode}', DtBegin: '{veh.DtBegin}', DtEnd: '{veh.DtEnd}', OdoBegin: {veh.OdoBegin}, OdoEnd: {veh.OdoEnd} {Environment.NewLine}");
            return veh.VehCode;
        }

        public VehicleCacheRec_BeginEnd GetVehicleDataExcludingEndTime(DateTime target)
        {
            if (!_prepareCalled)
            {
                RTException.AddException("An attempt was made to access the vehicle cache without calling PrepareForUse.");
                return null;
            }
            return FindVehicleByBeginDescending(target.ZeroSeconds(), true);
        }

        /// <summary>
        /// Find the VehicleCacheRecord with the earliest end time between the start and end dates.
        /// </summary>
        /// <param name="begin">Start of date range</param>
        /// <param name="end">End of date range</param>
        /// <returns>VehicleCacheRecord</returns>

        public VehicleCacheRec_BeginEnd GetPeriodWithEarliestEndBetween(DateTime begin, DateTime end)
        {
            if (!_prepareCalled)
            {
                RTException.AddException("An attempt was made to access the vehicle cache without calling PrepareForUse.");
                return null;
            }

            // Searches the end-ascending list for a probe whose DtEnd is begin. On a miss, ~i is
            // the first record ending after begin. Only that one record is checked against end.
            // For example, with ends 08:00, 09:30 and 11:00, begin 09:00 and end 10:00, the result
            // is the 09:30 record. Here begin and end are used as given, without ZeroSeconds.
            int i = _cacheByEndAscending.BinarySearch(new VehicleCacheRec_BeginEnd(DateTime.MinValue, begin), _endTimeComparer);
            if (i < 0)
            {
                i = ~i;
            }

            if (_cacheByEndAscending.Count > i &&
                _cacheByEndAscending[i].DtEnd >= begin &&
                _cacheByEndAscending[i].DtEnd <= end)
            {
                return _cacheByEndAscending[i];
            }
            return null;
        }

        /// <summary>
        /// Find the VehicleCacheRecord with the latest start time between the start and end dates.
        /// </summary>
        /// <param name="begin">Start of date range</param>
        /// <param name="end">End of date range</param>
        /// <returns>VehicleCacheRecord</returns>

        public VehicleCacheRec_BeginEnd GetPeriodWithLatestBeginBetween(DateTime begin, DateTime end)
        {
            if (!_prepareCalled)
            {
                RTException.AddException("An attempt was made to access the vehicle cache without calling PrepareForUse.");
                return null;
            }

            // The descending list was sorted with SortReverse set, so the probe must be compared
            // the same way. A BinarySearch under a different ordering gives meaningless indices.
            VehicleCacheRec_BeginEnd.SortReverse = true;
            int i = _cacheByBeginDescending.BinarySearch(new VehicleCacheRec_BeginEnd(end, DateTime.MinValue));
            VehicleCacheRec_BeginEnd.SortReverse = false;

            if (i < 0)
            {
                i = ~i;
            }

            if (_cacheByBeginDescending.Count > i &&
                _cacheByBeginDescending[i].DtBegin >= begin &&
                _cacheByBeginDescending[i].DtBegin <= end)
            {
                return _cacheByBeginDescending[i];
            }

            return null;
        }

        /// <summary>
        /// Find all the vehicle periods that begin within the date range.
        /// </summary>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <returns>List of VehicleCacheRecords</returns>

        public List<VehicleCacheRec_BeginEnd> GetAllPeriodsWithinTimeRange(DateTime begin, DateTime end)
        {
            if (!_prepareCalled)
            {
                RTException.AddException("An attempt was made to access the vehicle cache without calling PrepareForUse.");
                return null;
            }

            var zeroBegin = begin.ZeroSeconds();
            var zeroEnd = end.ZeroSeconds();
            var earliest = new TimeSpan(0, 0, 0);

            var result = new List<VehicleCacheRec_BeginEnd>();

            // The search starts from begin.StartOfDay() rather than from begin. That way spans
            // that begin before begin but run past it can still be reached. Spans beginning before
            // that point are never examined.
            int i = _cacheByBeginAscending.BinarySearch(new VehicleCacheRec_BeginEnd(begin.StartOfDay(), DateTime.MinValue));
            if (i < 0)
            {
                i = ~i;
            }

            // The range end is exclusive: the walk stops at the first span beginning at or after
            // zeroEnd.
            while ((i < _cacheByBeginAscending.Count) && (_cacheByBeginAscending[i].DtBegin < zeroEnd))
            {
                // Skip entries that lie wholly before this period.
                if ((_cacheByBeginAscending[i].DtBegin >= zeroBegin) || (_cacheByBeginAscending[i].DtEnd > zeroBegin))
                {
                    // Check for special case where vehicle begins at midnight.
                    bool appendToLast = false;
                    // A span beginning at time of day zero is merged into an earlier result span
                    // of the same vehicle that ended one minute before. For example, 20:00–23:59
                    // and then 00:00–06:00 become a single 20:00–06:00 entry.
                    if (_cacheByBeginAscending[i].DtBegin.TimeOfDay == earliest)
                    {
                        // Look for record that exact preceeds this record, has the same veh code and ends at midnight.
                        for (int k = 0; k < result.Count; k++)
                        {
                            // Slots must match only when both records carry one. A missing Slot on
                            // either side matches any slot.
                            if (result[k].VehCode == _cacheByBeginAscending[i].VehCode &&
                                (!result[k].Slot.HasValue || !_cacheByBeginAscending[i].Slot.HasValue ||
                                 result[k].Slot == _cacheByBeginAscending[i].Slot) &&
                                result[k].DtEnd == (_cacheByBeginAscending[i].DtBegin.AddMinutes(-1)))
                            {
                                // SetEnd works on a copy: the cached record is shared by all
                                // four lists and is returned by later calls.
                                result[k] = new VehicleCacheRec_BeginEnd(result[k]);
                                result[k].SetEnd(_cacheByBeginAscending[i].DtEnd,
                                                 _cacheByBeginAscending[i].OdoEnd,
                                                 _cacheByBeginAscending[i].RecIdEnd,
                                                 _cacheByBeginAscending[i].OrigIdEnd);
                                // There is no break here, so every matching earlier entry is
                                // extended.
                                appendToLast = true;
                            }
                        }
                    }
                    if (!appendToLast)
                    {
                        result.Add(_cacheByBeginAscending[i]);
                    }
                }
                i++;
            }
            // Returns null rather than an empty list when nothing qualifies.
            if (result.Count > 0)
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// Find the cache entry for a particular vehicle code that matches the start time exactly.
        /// </summary>
        /// <param name="start"></param>
        /// <returns>The record or null if vehicle notfound.</returns>


        public VehicleCacheRec_BeginEnd GetVehicleMatchingBeginTime(DateTime start)
        {
            return GetVehicleMatchingBeginTime(start, false);
        }

        /// <summary>
        /// Find the cache entry for a particular vehicle code that matches the start time exactly,
        /// or on the first record after that time.
        /// </summary>
        /// <param name="start">The time to be matched</param>
        /// <param name="findClosestLaterRecord">Match on exact time or closest later time</param>
        /// <returns>The record or null if vehicle notfound.</returns>

        public VehicleCacheRec_BeginEnd GetVehicleMatchingBeginTime(DateTime start, bool findClosestLaterRecord)
        {
            if (!_prepareCalled)
            {
                RTException.AddException("An attempt was made to access the vehicle cache without calling PrepareForUse.");
                return null;
            }

            // Whether this is an exact hit depends on the probe comparing equal under the record's
            // default ordering. On a miss, ~i is the first record ordered after the probe.
            int i = _cacheByBeginAscending.BinarySearch(new VehicleCacheRec_BeginEnd(start.ZeroSeconds()));
            if (i >= 0)
            {
                return _cacheByBeginAscending[i];
            }

            if (~i >= _cacheByBeginAscending.Count)
            {
                return null;
            }

            if (!findClosestLaterRecord)
            {
                return null;
            }

            return _cacheByBeginAscending[~i];
        }

        /// <summary>
        /// Find the cache entry for a particular vehicle code that matches the end time exactly.
        /// </summary>
        /// <param name="end"></param>
        /// <returns>The record or null if vehicle notfound.</returns>

        public VehicleCacheRec_BeginEnd GetVehicleMatchingEndTime(DateTime end)
        {
            return GetVehicleMatchingEndTime(end, false);
        }

        /// <summary>
        /// Find the cache entry for a particular vehicle code that matches the end_time exactly,
        /// or on the first record before that time.
        /// </summary>
        /// <param name="end"></param>
        /// <param name="findClosestEarlierRecord"></param>
        /// <returns>The record or null if vehicle notfound.</returns>

        public VehicleCacheRec_BeginEnd GetVehicleMatchingEndTime(DateTime end, bool findClosestEarlierRecord)
        {
            if (!_prepareCalled)
            {
                RTException.AddException("An attempt was made to access the vehicle cache without calling PrepareForUse.");
                return null;
            }

            // On a miss, ~i - 1 is the last record ending before the target. ~i == 0 means every
            // record ends later. For example, with ends 08:00, 09:30 and 11:00 and a target of
            // 10:00, ~i is 2 and the 09:30 record is returned.
            int i = _cacheByEndAscending.BinarySearch(new VehicleCacheRec_BeginEnd(DateTime.MinValue, end.ZeroSeconds()), _endTimeComparer);
            if (i >= 0)
            {
                return _cacheByEndAscending[i];
            }

            if (~i == 0)
            {
                return null;
            }

            if (!findClosestEarlierRecord)
            {
                return null;
            }

            return _cacheByEndAscending[~i - 1];
        }

        /// <summary>
        /// Find the cache entry for a particular vehicle code that matches over the date range.
        /// </summary>
        /// <param name="vehicleCode"></param>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <returns>The record or null if vehicle notfound.</returns>

        public VehicleCacheRec_BeginEnd GetEarliestEntryForVehicleInRange(string vehicleCode, DateTime begin, DateTime end)
        {
            if (!_prepareCalled)
            {
                RTException.AddException("An attempt was made to access the vehicle cache without calling PrepareForUse.");
                return null;
            }

            VehicleCacheRec_BeginEnd result = null;

            int i = _cacheByBeginAscending.BinarySearch(
                new VehicleCacheRec_BeginEnd(begin.ZeroSeconds(), vehicleCode, 0, 0, 0));

            if (i < 0)
            {
                i = ~i;
            }

            // Walks forward through later begins, including those exactly at end, and returns the
            // first span of the vehicle.
            while ((i < _cacheByBeginAscending.Count) && _cacheByBeginAscending[i].DtBegin <= end)
            {
                if (_cacheByBeginAscending[i].VehCode == vehicleCode)
                {
                    result = _cacheByBeginAscending[i];
                    break;
                }
                i++;
            }

            return result;
        }

        /// <summary>
        /// Find the last cache entry for a particular vehicle code over the date range.
        /// </summary>
        /// <param name="vehicleCode"></param>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <returns>The record or null if vehicle notfound.</returns>

        public VehicleCacheRec_BeginEnd GetLatestEntryForVehicleInRange(string vehicleCode, DateTime begin, DateTime end)
        {
            if (!_prepareCalled)
            {
                RTException.AddException("An attempt was made to access the vehicle cache without calling PrepareForUse.");
                return null;
            }

            VehicleCacheRec_BeginEnd result = null;

            VehicleCacheRec_BeginEnd.SortReverse = true;
            // The end comparer ignores the vehicle code, so the code in the probe does not affect
            // the position. Walking forward moves to earlier ends, and the first span of the
            // vehicle ending no earlier than begin is returned.
            int i = _cacheByEndDescending.BinarySearch(new VehicleCacheRec_BeginEnd(DateTime.MinValue, end.ZeroSeconds(), vehicleCode), _endTimeComparer);
            VehicleCacheRec_BeginEnd.SortReverse = false;

            if (i < 0)
            {
                i = ~i;
            }

            while ((i < _cacheByEndDescending.Count) && _cacheByEndDescending[i].DtEnd >= begin)
            {
                if (_cacheByEndDescending[i].VehCode == vehicleCode)
                {
                    result = _cacheByEndDescending[i];
                    break;
                }
                i++;
            }

            return result;
        }

        /// <summary>
        /// Search the cache list by begin date.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="excludeEndTime"></param>
        /// <returns></returns>

        private VehicleCacheRec_BeginEnd FindVehicleByBeginDescending(DateTime target, bool excludeEndTime)
        {
            VehicleCacheRec_BeginEnd result = null;
            // In this order, walking forward moves to earlier begins. The first span that is still
            // running at the target is returned. For spans 06:00–07:00 and 07:30–08:30, a target
            // of 08:00 gives the 07:30 span. A target of 07:15 gives null, because the only
            // earlier span ended at 07:00.
            VehicleCacheRec_BeginEnd.SortReverse = true;
            int i = _cacheByBeginDescending.BinarySearch(new VehicleCacheRec_BeginEnd(target));
            VehicleCacheRec_BeginEnd.SortReverse = false;
            if (i < 0)
            {
                i = ~i;
            }

            while (i < _cacheByBeginDescending.Count)
            {
                if ((_cacheByBeginDescending[i].DtEnd > target) ||
                    ((!excludeEndTime) && (_cacheByBeginDescending[i].DtEnd == target)))
                {
                    result = _cacheByBeginDescending[i];
                    break;
                }
                i++;
            }
            return result;
        }

        /// <summary>
        /// Search the cache list by begin date.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="excludeEndTime"></param>
        /// <returns></returns>

        private VehicleCacheRec_BeginEnd FindVehicleByBeginDescending(DateTime target, bool excludeEndTime, ref int resultIndex)
        {
            // Performs the same search as the overload above and also writes the matched index
            // into resultIndex. resultIndex is left unchanged when nothing matches.
            VehicleCacheRec_BeginEnd result = null;
            VehicleCacheRec_BeginEnd.SortReverse = true;
            int i = _cacheByBeginDescending.BinarySearch(new VehicleCacheRec_BeginEnd(target));
            VehicleCacheRec_BeginEnd.SortReverse = false;
            if (i < 0)
            {
                i = ~i;
            }

            while (i < _cacheByBeginDescending.Count)
            {
                if ((_cacheByBeginDescending[i].DtEnd > target) ||
                    ((!excludeEndTime) && (_cacheByBeginDescending[i].DtEnd == target)))
                {
                    result = _cacheByBeginDescending[i];
                    resultIndex = i;
                    break;
                }
                i++;
            }
            return result;
        }

        public IEnumerator<VehicleCacheRec_BeginEnd> GetEnumerator()
        {
            // Preparing first means the lists are rebuilt if records were added. Adding entries
            // while enumerating makes the List enumerator throw InvalidOperationException.
            PrepareForUse();
            return _cacheByBeginAscending.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            PrepareForUse();
            return _cacheByBeginAscending.GetEnumerator();
        }

        public VehicleCacheRec_Simple GetSimple(string vehCode, DateTime dt)
        {
            // dt is used as given. Stored points carry times that were normalised by
            // SetZeroSeconds.
            var key = VehicleCacheRec_Simple.Key(vehCode, dt);
            if (_cacheList.ContainsKey(key))
            {
                return _cacheList[key];
            }
            return null;
        }

        /// <summary>
        /// Prints the lists as they currently stand. The derived lists are empty or out of date if
        /// PrepareForUse has not run since the last insert.
        /// </summary>
        internal string GetReport()
        {
            var result = new StringBuilder();

            result.AppendLine("Format: by begin ascending.");
            result.Append(GetReport(_cacheByBeginAscending));
            result.AppendLine();

            result.AppendLine("Format: by begin descending.");
            result.Append(GetReport(_cacheByBeginDescending));
            result.AppendLine();

            result.AppendLine("Format: by end ascending.");
            result.Append(GetReport(_cacheByEndAscending));
            result.AppendLine();

            result.AppendLine("Format: by end descenfing.");
            result.Append(GetReport(_cacheByEndDescending));
            result.AppendLine();

            result.AppendLine("Format: list.");
            result.Append(GetReport(_cacheList));

            return result.ToString();
        }

        private string GetReport(Dictionary<string, VehicleCacheRec_Simple> lIn)
        {
            var list = new List<VehicleCacheRec_Simple>(lIn.Count);
            list.AddRange(lIn.Values);
            list.Sort();

            var result = new StringBuilder();

            result.AppendLine("+------------+---------------------+----------+");
            result.AppendFormat("| {0,-10} | {1,-19} | {2,-8} | {3,-10} | {4,-10} |\r\n", "Veh", "Dt", "Odo", "RecId", "OrigId");
            result.AppendLine("+------------+---------------------+----------+");

            foreach (var rec in list)
            {
                result.AppendFormat("| {0,-10} | {1,-19} | {2,-8} | {3,-10} | {4,-10} |\r\n",
                                    rec.VehCode, rec.Dt.MyDt(), rec.Odo, rec.RecId, rec.OrigId);
            }

            result.AppendLine("+------------+---------------------+----------+------------+------------+");

            return result.ToString();
        }

        private string GetReport(List<VehicleCacheRec_BeginEnd> cache)
        {
            var result = new StringBuilder();

            result.AppendLine("+------------+---------------------+---------------------+----------+----------+------+");
            result.AppendFormat("| {0,-10} | {1,-19} | {2,-19} | {3,-8} | {4,-8} | {5,-4} |\r\n",
                                "Veh", "Dt0", "Dt1", "Odo0", "Odo1", "Slot");
            result.AppendLine("+------------+---------------------+---------------------+----------+----------+------+");

            foreach (var rec in cache)
            {
                // A null Slot is printed as blank padding.
                result.AppendFormat("| {0,-10} | {1,-19} | {2,-19} | {3,8} | {4,8} | {5,4} |\r\n",
                                    rec.VehCode,
                                    rec.DtBegin.MyDt(), rec.DtEnd.MyDt(),
                                    rec.OdoBegin, rec.OdoEnd,
                                    rec.Slot);
            }

            result.AppendLine("+------------+---------------------+---------------------+----------+----------+------+");

            return result.ToString();
        }
    }
}
