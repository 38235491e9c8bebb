using TachoFile;

namespace VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared
{
    /// <summary>
    /// A decoded field; Val holds its value.
    /// </summary>
    public class TachoValue<T>
    {
        public T Val { get; set; }

        public override string ToString()
        {
            return Val?.ToString() ?? string.Empty;
        }
    }

    /// <summary>
    /// Annex 1B TimeReal: seconds since 1970-01-01 00:00 UTC. Two TimeReals with the same Val are
    /// equal, so one can key a dictionary.
    /// </summary>
    public class TimeReal
    {
        public enum ETimeLength
        {
            FourByte = 4,
        }

        public long Val { get; set; }

        /// <summary>
        /// The UTC time; null for 0 and 0xFFFFFFFF, which mark no time.
        /// </summary>
        public DateTime? Time => Val is 0 or uint.MaxValue ? null : DateTime.UnixEpoch.AddSeconds(Val);

        public static TimeReal Read(PackedAlignedReader reader, ETimeLength length)
        {
            return From(new TachoSpanReader(reader.ReadBytes((int)length)).ReadTimeReal());
        }

        internal static TimeReal From(DateTime? time)
        {
            return new TimeReal { Val = time is null ? 0 : (long)(time.Value - DateTime.UnixEpoch).TotalSeconds };
        }

        public override bool Equals(object obj)
        {
            return obj is TimeReal other && other.Val == Val;
        }

        public override int GetHashCode()
        {
            return Val.GetHashCode();
        }

        public override string ToString()
        {
            return Time?.ToString() ?? string.Empty;
        }
    }

    /// <summary>
    /// Annex 1B Datef, a BCD date. Val is "yyyy-MM-dd", empty with the parts at 0 when the card
    /// holds no valid date.
    /// </summary>
    public class Datef
    {
        public TachoValue<int> Year { get; } = new();
        public TachoValue<int> Month { get; } = new();
        public TachoValue<int> Day { get; } = new();
        public string Val { get; private set; } = string.Empty;

        internal static Datef From(DateOnly? date)
        {
            var datef = new Datef();
            if (date is { } d)
            {
                datef.Year.Val = d.Year;
                datef.Month.Val = d.Month;
                datef.Day.Val = d.Day;
                datef.Val = d.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            }
            return datef;
        }
    }
}
