using TachoFile.Decoding;
using TachoFile.Model;
using TachoFile.Raw;

namespace VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared
{
    /// <summary>
    /// EF Driver_Activity_Data: the daily records of the card's activity cyclic buffer, oldest
    /// first.
    /// </summary>
    public class CardDriverActivity
    {
        public List<CardActivityDailyRecord> ActivityDailyRecords { get; } = new();

        /// <summary>
        /// Reads the two buffer pointers and the buffer of activityLengthRange bytes behind them.
        /// </summary>
        public static CardDriverActivity Read(PackedAlignedReader reader, int activityLengthRange)
        {
            var file = new RawCardEf
            {
                Fid = 0x0504,
                BlockType = CardBlockType.Gen1Data,
                Offset = 0,
                Payload = reader.ReadBytes(4 + activityLengthRange),
            };
            var decoded = CardCyclicActivityDecoder.Decode(file.Payload.Span, file, new List<TachoDiagnostic>());
            var activity = new CardDriverActivity();
            foreach (var day in decoded?.DailyRecords ?? [])
            {
                var record = new CardActivityDailyRecord { ActivityRecordDate = TimeReal.From(day.Date) };
                record.ActivityChangeInfoData.AddRange(day.Changes.Select(ActivityChangeInfo.From));
                activity.ActivityDailyRecords.Add(record);
            }
            return activity;
        }
    }

    public class CardActivityDailyRecord
    {
        public TimeReal ActivityRecordDate { get; internal set; }
        public List<ActivityChangeInfo> ActivityChangeInfoData { get; } = new();
    }

    /// <summary>
    /// One activity change word: bit 15 slot, bit 14 driving status, bit 13 card status (0 =
    /// inserted), bits 11-12 activity, bits 0-10 minutes since midnight.
    /// </summary>
    public class ActivityChangeInfo
    {
        /// <summary>
        /// The activity bits; NoActivity when no card was inserted and the driving status bit is 0
        /// (activity unknown).
        /// </summary>
        public ActivityTypeCode Activity { get; private set; }
        public uint TimeMins { get; private set; }
        public string Time => TimeToString(TimeMins);
        public bool CardInserted => CardStatus == 0;
        /// <summary>
        /// Single or Team with a card inserted, Two without.
        /// </summary>
        public EDrivingCrew DrivingCrew { get; private set; }
        /// <summary>
        /// NotSet when no card was inserted.
        /// </summary>
        public CardSlotNumberCode Slot { get; private set; }
        /// <summary>
        /// The driving status bit: with a card, 1 is crew; without, 1 is a known (manually
        /// entered) activity.
        /// </summary>
        public uint DrivingStatus { get; private set; }
        /// <summary>
        /// The card status bit: 0 inserted, 1 not inserted.
        /// </summary>
        public uint CardStatus { get; private set; }

        /// <summary>
        /// Minutes since midnight as "HH:MM", e.g. 240 gives "04:00".
        /// </summary>
        public static string TimeToString(uint timeMins)
        {
            return $"{timeMins / 60:00}:{timeMins % 60:00}";
        }

        internal static ActivityChangeInfo From(ActivityChange change)
        {
            var info = new ActivityChangeInfo
            {
                TimeMins = (uint)change.TimeOfDay.TotalMinutes,
                DrivingStatus = change.Crew ? 1u : 0u,
                CardStatus = change.CardInserted ? 0u : 1u,
                Activity = change.CardInserted || change.Crew ? (ActivityTypeCode)change.Activity : ActivityTypeCode.NoActivity,
            };
            info.Slot = change.CardInserted ? (CardSlotNumberCode)change.Slot : CardSlotNumberCode.NotSet;
            info.DrivingCrew = !change.CardInserted ? EDrivingCrew.Two : change.Crew ? EDrivingCrew.Team : EDrivingCrew.Single;
            return info;
        }
    }
}
