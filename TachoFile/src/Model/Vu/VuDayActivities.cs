/*
 * Bundles one day's data into a single immutable record, with a read-only list for each kind of
 * entry.
 */
using System;
using System.Collections.Generic;

using TachoFile.Model.Card;

namespace TachoFile.Model.Vu;

/// <summary>
/// Date and midnight odometer are nullable, so a day can be held without either; the lists are
/// stored as given.
/// </summary>
public sealed record VuDayActivities(
  DateTime? Date,
  uint? OdometerMidnight,
  IReadOnlyList<VuCardIwRecord> CardInsertions,
  IReadOnlyList<ActivityChange> ActivityChanges,
  IReadOnlyList<VuPlaceRecord> Places,
  IReadOnlyList<VuGnssRecord> GnssPositions,
  IReadOnlyList<SpecificConditionRecord> SpecificConditions,
  IReadOnlyList<VuBorderCrossingRecord> BorderCrossings,
  IReadOnlyList<VuLoadUnloadRecord> LoadUnloadOperations,
  IReadOnlyList<VuCardRecord> CardRecords,
  IReadOnlyList<VuItsConsentRecord> ItsConsentRecords);
