/*
 * Builds three in-memory caches of vehicle-usage periods for one mem_code and answers time-based
 * vehicle lookups from them. The constructor fills each cache in turn. A query on tg_vu_log,
 * tg_vu_log_2 or tg_vu_log_reg streams begin and end events into PopVehCache_any, which pairs them
 * into VehicleCacheRec_BeginEnd periods. The first two caches are then rebuilt by
 * RemoveFullDayNestedRecords, which splits any 00:00–23:59 period around events of other mem_code
 * values on the same vehicle. The lookups read the three caches in a fixed priority and return the
 * first hit: tg_vu_log_2 comes first, except in GetAtTime, which tries tg_vu_log first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Foundation.BaseException;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;

namespace VelvoVex.Core.DAO.Cache
{
    public class VehicleCacheCollection
    {
        /// <summary>
        /// _sqlPar runs the tg_vu_log and tg_vu_log_2 reads and the full-day splitting; _sqlMain
        /// runs the tg_vu_log_reg read and escapes the start time used in all three queries.
        /// </summary>
        private readonly ISql _sqlMain;
        private readonly ISql _sqlPar;
        /// <summary>
        /// Filters the tg_vu_log and tg_vu_log_2 rows. During full-day splitting, rows with this
        /// mem_code count as this member's own, and rows with any other code mark where a period is
        /// cut.
        /// </summary>
        private readonly int _memCode;
        /// <summary>
        /// Selects tg_vu_log_reg rows by d_id; null or 0 leaves that cache empty.
        /// </summary>
        private readonly int? _driverId;
        /// <summary>
        /// DateTime.MinValue disables the time filter. Any other value loads events from one day
        /// before it, so a period that began during that earlier day can still be paired with its
        /// begin event.
        /// </summary>
        private readonly DateTime _start;
        /// <summary>
        /// Restricts the rows read during full-day splitting to this comp_code.
        /// </summary>
        private readonly string _compCode;

        public VehicleCache VcTgVuLog;
        public VehicleCache VcTgVuLog_2;
        public VehicleCache VcTgVuLogReg;

        /// <summary>
        /// Static, so setting it traces the cache building and lookups of every instance to the
        /// console.
        /// </summary>
        public static bool
            LogToConsole = false;

        //---------------------------------------------------------
        public VehicleCacheCollection(ISql sqlMain, ISql sqlPar, DateTime dtStart, int memCode, int? driverId,
            string compCode)
        {
            _sqlMain = sqlMain;
            _sqlPar = sqlPar;
            _start = dtStart;
            _memCode = memCode;
            _driverId = driverId;
            _compCode = compCode;

            // The field must be assigned before PopTgVehRecCache_tgVuLog runs, because that method
            // fills VcTgVuLog directly instead of returning a cache.
            VcTgVuLog = new VehicleCache();
            PopTgVehRecCache_tgVuLog();
            VcTgVuLog.PrepareForUse();
            // RemoveFullDayNestedRecords returns a new cache, so the field is reassigned and
            // PrepareForUse runs again on the result; the earlier call runs on the unsplit cache
            // before it is iterated.
            VcTgVuLog = RemoveFullDayNestedRecords(sqlPar, VcTgVuLog, "tg_vu_log", "mem_code", "comp_code", "veh_code");
            VcTgVuLog.PrepareForUse();

            VcTgVuLog_2 = new VehicleCache();
            PopTgVehRecCache_tgVuLog_2();
            VcTgVuLog_2.PrepareForUse();
            // Passing the slot column makes the split count only foreign events on the same slot
            // as this member's latest event.
            VcTgVuLog_2 = RemoveFullDayNestedRecords(sqlPar, VcTgVuLog_2, "tg_vu_log_2", "mem_code", "comp_code",
                "veh_code", "slot");
            VcTgVuLog_2.PrepareForUse();

            // The registration-number cache gets no full-day splitting; it is used as
            // PopVehCache_any built it.
            VcTgVuLogReg = new VehicleCache();
            PopTgVehRecCache_tgVuLogReg();
            VcTgVuLogReg.PrepareForUse();
            VcTgVuLogReg.PrepareForUse();
        }

        /// <summary>
        /// Returns a new cache. Each period that does not begin at 00:00 and end at 23:59 is copied
        /// unchanged, comparing hour and minute only. Each exact full-day period is replaced by the
        /// pieces the private overload adds. For example, 00:00–23:59 is split, while 00:00–23:58
        /// or 00:01–23:59 is kept. On an exception the error is logged and passed to
        /// RTException.AddException, and the cache built so far is returned, so periods not yet
        /// visited are left out.
        /// </summary>
        private VehicleCache RemoveFullDayNestedRecords(ISql sql, VehicleCache vcIn, string tableName,
            string memberColumn, string compCodeColumn, string vehCodeColumn, string slotColumn = null)
        {
            var vcOut = new VehicleCache();
            try
            {
                foreach (VehicleCacheRec_BeginEnd vc in vcIn.GetListBeginDateTimeDescending())
                {
                    if (vc.DtBegin.Hour != 0 || vc.DtBegin.Minute != 0 || vc.DtEnd.Hour != 23 || vc.DtEnd.Minute != 59)
                    {
                        vcOut.AddEntry(vc);
                    }
                    else
                    {
                        RemoveFullDayNestedRecords(sql, vcOut, vc, tableName, memberColumn, compCodeColumn, vehCodeColumn, slotColumn);
                    }
                }
            }
            catch (Exception ex)
            {
                log("Exception: {0} at:\r\n{1}", ex.Message, ex.StackTrace);
                RTException.AddException(ex.Message);
            }
            return vcOut;
        }

        /// <summary>
        /// Cuts one full-day period vc at the events of other mem_code values recorded on the same
        /// vehicle inside it, and adds the pieces to vcOut. Rows are read in time order. A run of
        /// foreign rows closes the current piece one minute before the run starts. The next own row
        /// opens a new piece one minute after the run's last row, taking that foreign row's
        /// odometer and ids as its begin values.
        /// </summary>
        private void RemoveFullDayNestedRecords(ISql sql, VehicleCache vcOut, VehicleCacheRec_BeginEnd vc, string tableName,
            string memberColumn, string compCodeColumn, string vehCodeColumn, string slotColumn = null)
        {
            // Adds a comp_code filter with _compCode only when compCodeColumn is non-null. Rows
            // with a null member value are excluded, and a null odo reads as 0. The optional slot
            // column is appended last, so it sits at ordinal 6.
            string sel = $"SELECT t, {memberColumn}, event, IFNULL(odo,0), rec_id, orig_id" +
                (slotColumn == null ? "" : $", {slotColumn}") +
                $" FROM {tableName} WHERE" +
                (compCodeColumn == null ? "" : $" comp_code = {sql.Esc(_compCode)} AND") +
                $" {vehCodeColumn} = {sql.Esc(vc.VehCode)} AND t BETWEEN {sql.Esc(vc.DtBegin)} AND {sql.Esc(vc.DtEnd)} AND {memberColumn} IS NOT NULL ORDER BY t";

            IRtMySqlDateTime dtField;
            DateTime dt = DateTime.MinValue;
            DateTime? dtLast = null;
            int memCode;
            // True while inside a run of foreign rows. dtLast and the secondMember values hold the
            // run's latest row and seed the begin of the next piece.
            bool enRecordStarted = false;
            VehicleCacheRec_BeginEnd vcRecord = null;
            int odo = 0;
            int secondMemberCode = 0;
            int secondMemberOdo = 0;
            long recId = 0;
            long origId = 0;
            long secondMemberRecId = 0;
            long secondMemberOrigId = 0;
            // Records whether any piece reached vcOut; if none did, the original period is kept
            // whole.
            bool addedToBE = false;

            // Both slot values read as 0 in the slot test until the first own row, so before that
            // row only foreign rows with a null or 0 slot cut the period.
            int? slotId = 0;
            int? slotIdCurrent = null;

            using var reader = sql.Exec(sel);
            while (reader.Read())
            {
                dtField = reader.GetMySqlDateTime(0);
                // An invalid timestamp stops the split: the original period is added unchanged,
                // and any pieces already added stay in vcOut as well.
                if (!dtField.IsValidDateTime)
                {
                    vcOut.AddEntry(vc);
                    return;
                }

                dt = dtField.GetDateTime();
                memCode = reader.GetInt32(1);
                odo = reader.GetInt32(3);
                recId = reader.GetInt64(4);
                origId = reader.GetInt64(5);

                if (slotColumn != null)
                {
                    slotId = reader.IsDBNull(6) ? (int?)null : reader.GetInt32(6);
                }

                // Example for 00:00–23:59: an own row at 08:00 changes nothing yet; a foreign row
                // at 12:00 adds 00:00–11:59; a foreign row at 14:00 moves dtLast; an own row at
                // 16:00 opens 14:01 ending at 16:00, which is added after the loop. The result is
                // 00:00–11:59 and 14:01–16:00, so the last piece ends at the last own row, not at
                // 23:59.
                if (_memCode == memCode)
                {
                    // A new piece starts only after a foreign run; further own rows just move the
                    // end of the open piece forward.
                    if (enRecordStarted && dtLast != null)
                    {
                        vcRecord = new VehicleCacheRec_BeginEnd(dtLast.Value.AddMinutes(1), vc.VehCode, secondMemberOdo, secondMemberRecId, secondMemberOrigId);
                    }

                    enRecordStarted = false;

                    vcRecord?.SetEnd(dt, odo, recId, origId);
                    // The slot of the latest own row becomes the slot that foreign rows must match
                    // to count.
                    slotIdCurrent = slotId;
                }
                else if (slotColumn == null || slotId.GetValueOrDefault() == slotIdCurrent.GetValueOrDefault())
                {
                    // Only the first foreign row of a run closes a piece; later rows in the same
                    // run just update dtLast.
                    if (!enRecordStarted)
                    {
                        if (vcRecord == null)
                        {
                            // With no open piece yet, the first piece starts at the full-day
                            // period's own begin time, odometer and ids.
                            vcRecord = new VehicleCacheRec_BeginEnd(vc.DtBegin, vc.VehCode, vc.OdoBegin, vc.RecIdBegin, vc.OrigIdBegin);
                        }
                        // The piece ends one minute before the foreign row. vcRecord is cleared so
                        // the next own row has to open a fresh piece.
                        vcRecord.SetEnd(dt.AddMinutes(-1), odo, recId, origId);
                        vcOut.AddEntry(vcRecord);
                        addedToBE = true;
                        vcRecord = null;
                        enRecordStarted = true;
                    }

                    dtLast = dt;
                    secondMemberCode = memCode;
                    secondMemberOdo = odo;
                    secondMemberRecId = recId;
                    secondMemberOrigId = origId;
                }
            }

            // A piece still open after the last row is closed with that row's time, odometer and
            // ids.
            if (vcRecord != null)
            {
                vcRecord.SetEnd(dt, odo, recId, origId);
                vcOut.AddEntry(vcRecord);
                addedToBE = true;
            }

            if (!addedToBE)
            {
                vcOut.AddEntry(vc);
            }
        }


        #region popVehRecCache()

        private void PopTgVehRecCache_tgVuLog()
        {
            DateTime start;
            // The check is needed because DateTime.MinValue.AddDays(-1) throws
            // ArgumentOutOfRangeException; with MinValue the query gets no lower time bound.
            if (_start == DateTime.MinValue)
            {
                start = _start;
            }
            else
            {
                start = _start.AddDays(-1);
            }

            log(
                "VEH_1: Pop veh cache from: " + _sqlMain.Esc(start),
                Array.Empty<object>());

            // Rows come ordered by t across all vehicles, which PopVehCache_any needs to pair each
            // begin with the events that follow it.
            var query = @$"SELECT veh_code, event, t, odo, rec_id, orig_id FROM tg_vu_log WHERE mem_code = {_memCode}{(start != DateTime.MinValue ? $" AND t >= {_sqlMain.Esc(start)}" : "")} ORDER BY t";

            log("{0}", query);

            using var reader = _sqlPar.Exec(query);
            PopVehCache_any(reader, VcTgVuLog, "VEH_1");
        }

        private void PopTgVehRecCache_tgVuLog_2()
        {
            DateTime start;
            if (_start == DateTime.MinValue)
            {
                start = _start;
            }
            else
            {
                start = _start.AddDays(-1);
            }
            
            log(
                "VEH_2: Pop veh cache from: " + _sqlMain.Esc(start), Array.Empty<object>());

            // slot is column 6; PopVehCache_any reads it only because addSlot is passed as true.
            var query = @$"SELECT veh_code, event, t, odo, rec_id, orig_id, slot FROM tg_vu_log_2 WHERE mem_code = {_memCode}{(start != DateTime.MinValue ? $" AND t >= {_sqlMain.Esc(start)}" : "")} ORDER BY t";

            log("{0}", query);

            using var reader = _sqlPar.Exec(query);
            PopVehCache_any(reader, VcTgVuLog_2, "VEH_2", true);
        }

        private void PopTgVehRecCache_tgVuLogReg()
        {
            // Null and 0 both skip the load, leaving VcTgVuLogReg empty so the lookups fall
            // through it.
            if (_driverId.GetValueOrDefault() == 0)
            {
                log("VEH_3: No driver ID, return.", Array.Empty<object>());
                return;
            }

            DateTime start;
            if (_start == DateTime.MinValue)
            {
                start = _start;
            }
            else
            {
                start = _start.AddDays(-1);
            }

            log(
                "VEH_3: Pop veh cache from: " + _sqlMain.Esc(start), Array.Empty<object>());

            // reg_no takes the vehicle-code column position, so periods in this cache carry a
            // registration number as VehCode.
            var query = "SELECT reg_no, event, t, odo, rec_id, orig_id FROM tg_vu_log_reg WHERE d_id = " +
                _driverId.Value;
            if (start != DateTime.MinValue)
            {
                query += " AND t >= " + _sqlMain.Esc(start);
            }

            query += " ORDER BY t";

            log("{0}", query);

            // Unlike the other two loads, this query runs on _sqlMain.
            using var reader = _sqlMain.Exec(query);
            PopVehCache_any(reader, VcTgVuLogReg, "VEH_3");
        }

        /// <summary>
        /// Pairs begin and end events into periods, keeping at most one open period per vehicle
        /// code. A period is committed to vcOut in three cases: when a later begin for the same
        /// vehicle arrives after it has an end, when an end for another vehicle arrives after it
        /// has an end, or after the last row if it has an end. Periods still without an end are
        /// dropped, and periods that IsMultipleRecord flags are never committed. Event texts other
        /// than begin and end are ignored.
        /// </summary>
        private void PopVehCache_any(IRtMySqlDataReader reader, VehicleCache vcOut, string sLabel,
            bool addSlot = false)
        {
            string s, vehCode = String.Empty;
            IRtMySqlDateTime dtField;
            DateTime dt;
            int odo;
            int? slot = null;
            long recId, origId;

            // Keyed by vehicle code alone, so in tg_vu_log_2 the events of one vehicle on
            // different slots share one open period.
            Dictionary<string, VehicleCacheRec_BeginEnd> uncommittedRecords =
                new Dictionary<string, VehicleCacheRec_BeginEnd>();

            while (reader.Read())
            {
                // note: sql select returns in order: veh_code, event, t, odo
                vehCode = reader.GetString(0);
                s = reader.GetString(1);
                dtField = reader.GetMySqlDateTime(2);
                recId = reader.GetInt64(4);
                // Rows with an invalid timestamp are skipped entirely. A null odo or orig_id reads
                // as 0, while a null slot stays null.
                if (dtField.IsValidDateTime)
                {
                    dt = dtField.GetDateTime();
                    odo = reader.IsDBNull(3) ? 0 : reader.GetInt32(3);
                    origId = reader.IsDBNull(5) ? 0 : reader.GetInt64(5);
                    if (addSlot)
                    {
                        slot = reader.IsDBNull(6) ? (int?) null : reader.GetInt32(6);
                    }

                    log("{0}: | {1,-19} | {2,-10} | {3} |",
                        sLabel, dt.ToString("yyyy-MM-dd HH:mm"), vehCode, s);

                    switch (s)
                    {
                        case "begin":
                        {
                            // Example: begin A 08:00, end A 10:00, begin A 10:30 commits
                            // 08:00–10:00 and opens a new A period at 10:30.
                            if (uncommittedRecords.ContainsKey(vehCode))
                            {
                                var vcRec = uncommittedRecords[vehCode];
                                log(sLabel + ":                         Found Uncommitted:  " + vcRec,
                                    Array.Empty<object>());

                                // record start, so need to complete and commit
                                if (vcRec.DoesHaveEndTime)
                                {
                                    // A closed period that IsMultipleRecord flags (a repeated
                                    // begin or end and longer than 48 hours) is discarded instead
                                    // of committed; either way a new period opens at this begin.
                                    if (vcRec.IsMultipleRecord)
                                    {
                                        log(
                                            sLabel + ":                         Uncommitted record is (probably) two records concatinated, with anther vehicle between.  Ignore.",
                                            Array.Empty<object>());
                                    }
                                    else
                                    {
                                        log(
                                            sLabel + ":                         Uncommitted is Complete, COMMIT!",
                                            Array.Empty<object>());
                                        vcOut.AddEntry(vcRec);
                                    }

                                    uncommittedRecords.Remove(vehCode);
                                    vcRec = new VehicleCacheRec_BeginEnd(dt, vehCode, odo, recId, origId, slot);
                                    log(
                                        sLabel + ":                         Begin New1: " + vcRec,
                                        Array.Empty<object>());
                                    uncommittedRecords.Add(vehCode, vcRec);
                                }
                                else
                                {
                                    log(
                                        sLabel + ":                         Begin: Second or more time.",
                                        Array.Empty<object>());
                                    // A repeated begin on a period without an end keeps the first
                                    // begin time, unless the new begin is more than 24 hours
                                    // later, in which case the open period is replaced. For
                                    // example, begins at 08:00 and 20:00 keep 08:00, while begins
                                    // at 08:00 and at 08:30 the next day restart at the later one.
                                    vcRec.MultipleStart = true;
                                    if (dt > vcRec.DtBegin.AddHours(24))
                                    {
                                        log(
                                            sLabel + ":                             Subsequent begin after 24 hours.  Assume corrupt record.  Start new one.",
                                            Array.Empty<object>());
                                        uncommittedRecords.Remove(vehCode);
                                        vcRec = new VehicleCacheRec_BeginEnd(dt, vehCode, odo, recId, origId, slot);
                                        log(
                                            sLabel + ":                         Begin New2: " + vcRec,
                                            Array.Empty<object>());
                                        uncommittedRecords.Add(vehCode, vcRec);
                                    }
                                    else
                                    {
                                        log(
                                            sLabel + ":                             Subsequent begin within 24 hours: assume same record.",
                                            Array.Empty<object>());
                                    }
                                }
                            }
                            else
                            {
                                var vcRec = new VehicleCacheRec_BeginEnd(dt, vehCode, odo, recId, origId, slot);
                                log(
                                    sLabel + ":                         Begin New3: " + vcRec,
                                    Array.Empty<object>());
                                uncommittedRecords.Add(vehCode, vcRec);

                            }

                            break;
                        }
                        case "end":
                        {
                            // An end with no open period for its vehicle is dropped. Repeated ends
                            // move DtEnd to the latest one and set MultipleEnd.
                            if (uncommittedRecords.ContainsKey(vehCode))
                            {
                                var vcRec = uncommittedRecords[vehCode];
                                if (vcRec.DoesHaveEndTime)
                                {
                                    vcRec.MultipleEnd = true;
                                }

                                var bWasMultipleEnd = vcRec.DoesHaveEndTime;
                                vcRec.SetEnd(dt, odo, recId, origId);
                                log(sLabel + ":                         End:    " + vcRec,
                                    Array.Empty<object>());
                                if (bWasMultipleEnd)
                                {
                                    log(
                                        sLabel + ":                            (Second or more time.)",
                                        Array.Empty<object>());
                                }

                                // If an end is for our vehCode, but other prev. records with diff. veh-code also
                                // started, then those other prev. records have ended, so need to commit them
                                var lstRemove = new List<string>();
                                // Example: begin A 08:00, end A 10:00, begin B 10:05, end B 12:00.
                                // The end of B commits A 08:00–10:00, and B stays open until a
                                // later trigger or the final pass. Keys are collected first
                                // because the dictionary cannot be modified while its values are
                                // being enumerated.
                                foreach (VehicleCacheRec_BeginEnd vcRecT in uncommittedRecords.Values)
                                {
                                    if (vcRecT.VehCode == vehCode || !vcRecT.DoesHaveEndTime)
                                    {
                                        continue;
                                    }

                                    // commit this one and remove it
                                    lstRemove.Add(vcRecT.VehCode);
                                }

                                foreach (string key in lstRemove)
                                {
                                    var vcRec2 = uncommittedRecords[key];
                                    log(sLabel + ": SUBMIT valid prev veh record:   " + vcRec2,
                                        Array.Empty<object>());
                                    vcOut.AddEntry(vcRec2);
                                    uncommittedRecords.Remove(key);
                                }
                            } // else will be ignored.
                            break;
                        }
                    }
                }
            }

            // incomplete ones...

            log("{0}: -----------Now import all outstaning------------", sLabel);
            foreach (var vc in uncommittedRecords.Values)
            {
                // complete records
                if (vc.DoesHaveEndTime)
                {
                    log(sLabel + ": Complete valid veh record: " + vc, Array.Empty<object>());
                    if (vc.IsMultipleRecord)
                    {
                        log(
                            sLabel + ": (Record is (probably) two records concatinated, with anther vehicle between.  Ignore.)",
                            Array.Empty<object>());
                        continue;
                    }

                    vcOut.AddEntry(vc);
                }
            }

            vcOut.PrepareForUse();

            log("{0}: -----------Final Content of Veh-Cache reverse ordered------------", sLabel);
            foreach (var vc in vcOut.GetListBeginDateTimeDescending())
            {
                log(sLabel + ": " + vc, Array.Empty<object>());
            }
        }

        #endregion

        #region Applies Cached Entries

        /// <summary>
        /// With givePriorityToExactEndMatch set, all three caches are searched for a period whose
        /// end matches dt before any containment lookup, so an exact end in tg_vu_log_reg beats a
        /// containing period in tg_vu_log_2. Otherwise, or when no end matches, the first cache in
        /// priority order whose period includes dt, end included, wins; null means none do.
        /// </summary>
        public VehicleCacheRec_BeginEnd GetVehicleDataIncludingEndTime(DateTime dt, bool givePriorityToExactEndMatch)
        {
            VehicleCacheRec_BeginEnd vc = null;
            if (givePriorityToExactEndMatch)
            {
                vc = VcTgVuLog_2.GetVehicleMatchingEndTime(dt);
                if (vc == null)
                {
                    vc = VcTgVuLog.GetVehicleMatchingEndTime(dt);
                    if (vc == null)
                    {
                        vc = VcTgVuLogReg.GetVehicleMatchingEndTime(dt);
                    }
                }

                if (vc != null)
                {
                    return vc;
                }
            }

            vc = VcTgVuLog_2.GetVehicleDataIncludingEndTime(dt);
            if (vc == null)
            {
                vc = VcTgVuLog.GetVehicleDataIncludingEndTime(dt);
                if (vc == null)
                {
                    vc = VcTgVuLogReg.GetVehicleDataIncludingEndTime(dt);
                }
            }

            return vc;
        }

        /// <summary>
        /// Merges periods from all three caches. Every tg_vu_log_2 period is kept, and the others
        /// are added only when no period already in the list has the same DtBegin; vehicle and end
        /// are not compared. Example: tg_vu_log_2 has 08:00 and tg_vu_log has 08:00 and 13:00, so
        /// only 13:00 is added. The result is sorted by CompareTo, whose direction depends on the
        /// static SortReverse.
        /// </summary>
        public List<VehicleCacheRec_BeginEnd> GetVehicleDataWithinTimeRange(DateTime dtStart, DateTime dtEnd)
        {
            var vehiclePeriods = VcTgVuLog_2.GetAllPeriodsWithinTimeRange(dtStart, dtEnd);
            var vehiclePeriods_vuLog = VcTgVuLog.GetAllPeriodsWithinTimeRange(dtStart, dtEnd);
            var vehiclePeriods_vuLogReg = VcTgVuLogReg.GetAllPeriodsWithinTimeRange(dtStart, dtEnd);

            if (vehiclePeriods_vuLog != null)
            {
                // ToList runs the filter before AddRange, so each source is checked only against
                // what the list already held, and the tg_vu_log_reg periods are also checked
                // against those taken from tg_vu_log.
                var addList = vehiclePeriods_vuLog.Where(x => vehiclePeriods.All(x2 => x2.DtBegin != x.DtBegin))
                    .ToList();
                vehiclePeriods.AddRange(addList);
            }

            if (vehiclePeriods_vuLogReg != null)
            {
                var addList = vehiclePeriods_vuLogReg.Where(x => vehiclePeriods.All(x2 => x2.DtBegin != x.DtBegin))
                    .ToList();
                vehiclePeriods.AddRange(addList);
            }

            vehiclePeriods?.Sort();
            return vehiclePeriods;
        }

        /// <summary>
        /// Returns the first non-empty vehicle code in priority order; the tg_vu_log_reg result is
        /// returned as is, which may be String.Empty.
        /// </summary>
        public string GetIncFinalTime(DateTime dt)
        {
            string sVehCode = VcTgVuLog_2.GetVehicleCodeIncludingEndTime(dt);
            if (sVehCode != String.Empty)
            {
                return sVehCode;
            }

            sVehCode = VcTgVuLog.GetVehicleCodeIncludingEndTime(dt);
            if (sVehCode != String.Empty)
            {
                return sVehCode;
            }

            sVehCode = VcTgVuLogReg.GetVehicleCodeIncludingEndTime(dt);
            return sVehCode;
        }

        /// <summary>
        /// Writes the trace collected by the other overload to the log and returns only the code.
        /// </summary>
        public string GetExFinalTime(DateTime dt)
        {
            var sb = new StringBuilder();
            var sVehCode = GetExFinalTime(dt, out sb);
            log(sb.ToString(), Array.Empty<object>());
            return sVehCode;
        }

        /// <summary>
        /// Looks up the code with each cache's GetVehicleCodeExcludingEndTime in the usual priority
        /// order, writing a table-name label to s before each cache. Each cache receives s by ref,
        /// so it can add to the trace. On a hit in the first two caches the trace is also logged
        /// here.
        /// </summary>
        public string GetExFinalTime(DateTime dt, out StringBuilder s)
        {
            s = new StringBuilder();
            s.Append("tg_vu_log_2: ");
            string sVehCode = VcTgVuLog_2.GetVehicleCodeExcludingEndTime(dt, ref s);
            if (sVehCode != String.Empty)
            {
                log(s.ToString(), Array.Empty<object>());
                return sVehCode;
            }

            s.Append("tg_vu_log: ");
            sVehCode = VcTgVuLog.GetVehicleCodeExcludingEndTime(dt, ref s);
            if (sVehCode != String.Empty)
            {
                log(s.ToString(), Array.Empty<object>());
                return sVehCode;
            }

            s.Append("tg_vu_log_reg: ");
            sVehCode = VcTgVuLogReg.GetVehicleCodeExcludingEndTime(dt, ref s);
            return sVehCode;
        }

        /// <summary>
        /// Unlike the other lookups, this one tries VcTgVuLog before VcTgVuLog_2; it returns null
        /// when no cache has a simple record for vehCode at dt.
        /// </summary>
        public VehicleCacheRec_Simple GetAtTime(string vehCode, DateTime dt)
        {
            var key = VehicleCacheRec_Simple.Key(vehCode, dt);
            var vc = VcTgVuLog.GetSimple(vehCode, dt);
            if (vc != null)
            {
                return vc;
            }

            vc = VcTgVuLog_2.GetSimple(vehCode, dt);
            if (vc != null)
            {
                return vc;
            }

            vc = VcTgVuLogReg.GetSimple(vehCode, dt);
            if (vc != null)
            {
                return vc;
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Concatenates each cache's own report under its table name, in the order tg_vu_log,
        /// tg_vu_log_2, tg_vu_log_reg, separated by blank lines.
        /// </summary>
        public string GetReport()
        {
            var sb = new StringBuilder();

            sb.AppendLine("Table tg_vu_log:");
            sb.AppendLine();
            sb.Append(VcTgVuLog.GetReport());

            sb.AppendLine();
            sb.AppendLine();

            sb.AppendLine("Table tg_vu_log_2:");
            sb.AppendLine();
            sb.Append(VcTgVuLog_2.GetReport());

            sb.AppendLine();
            sb.AppendLine();

            sb.AppendLine("Table tg_vu_log_reg:");
            sb.AppendLine();
            sb.Append(VcTgVuLogReg.GetReport());

            return sb.ToString();
        }

        /// <summary>
        /// Nothing is formatted or written while LogToConsole is false; DebuggerStepThrough keeps
        /// the debugger from stepping into this helper.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static void log(string sFormat, params object[] args)
        {
            if (!LogToConsole)
            {
                return;
            }

            Console.Write("VC: ");
            Console.WriteLine(sFormat, args);
        }
    }
}
