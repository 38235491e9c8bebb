/*
 * Holds one mode change within a minute: the new mode, its exact time, slot, crew, and whether it
 * repeats the current mode. All of these members are excluded from data-contract serialization. A
 * switch can be built directly or parsed from one raw token such as "W30", and written back
 * through ModeTranslation. Ordering uses only the seconds within the minute, so it is meaningful
 * only for switches that share a minute.
 */
using System;
using System.Runtime.Serialization;

using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;

namespace VelvoVex.Core.DAO.BusinessIntelligence
{
    public class ModeSwitch : IComparable<ModeSwitch>
    {
        [IgnoreDataMember] public ETachoMode Mode;
        [IgnoreDataMember] public DateTime T;
        [IgnoreDataMember] public CardSlotNumberCode Slot;
        [IgnoreDataMember] public ECrew Crew;
        [IgnoreDataMember] public bool Repeat;
        [IgnoreDataMember] public decimal? Odo;
        [IgnoreDataMember] public bool DdsMode;

        [IgnoreDataMember]
        public int Seconds
        {
            get
            {
                return T.Second;
            }
        }

        [IgnoreDataMember]
        public ETerminalType TerminalType { get; private set; }
        [IgnoreDataMember]
        public long? OrigId { get; private set; }

        public ModeSwitch()
        {
        }

        public ModeSwitch(
            ETachoMode mode,
            DateTime t,
            CardSlotNumberCode slot,
            ECrew crew,
            bool repeat,
            decimal? odo,
            bool ddsMode,
            ETerminalType terminalType,
            long? origId)
        {
            Mode = mode;
            T = t;
            Slot = slot;
            Crew = crew;
            Repeat = repeat;
            Odo = odo;
            DdsMode = ddsMode;
            TerminalType = terminalType;
            OrigId = origId;
        }

        /// <summary>
        /// The first character gives the mode and repeat flag, and the rest is the second count
        /// parsed as a byte, so non-digits or values above 255 throw. The seconds are added to
        /// tMinute with its seconds zeroed. For example, "D17" at 10:04 gives a repeated drive at
        /// 10:04:17, and "d75" would roll over to 10:05:15.
        /// </summary>
        public ModeSwitch(
            string modeFromRawString,
            DateTime tMinute,
            CardSlotNumberCode slot,
            ECrew crew,
            decimal? odo,
            ETerminalType terminalType,
            long? origId)
        {
            Mode = ModeTranslation.ModeChar2ModeEnum(modeFromRawString[0], out Repeat);
            int secs = Convert.ToByte(modeFromRawString.Substring(1));
            T = tMinute.ZeroSeconds().AddSeconds(secs);
            Slot = slot;
            Crew = crew;
            Odo = odo;
            DdsMode = false;
            TerminalType = terminalType;
            OrigId = origId;
        }

        public override string ToString()
        {
            return $"[ModeSwitch t='{T.MyDt()}' mode='{this.Mode}' >";
        }

        public string ToShortString()
        {
            return $"{Seconds}:{this.Mode}";
        }

        public string AsRawString
        {
            get
            {
                return ModeTranslation.ModeSwitch2RawString(this);
            }
        }

        public int CompareTo(ModeSwitch other)
        {
            if (Seconds > other.Seconds) return 1;
            if (Seconds < other.Seconds) return -1;
            return 0;
        }
    }
}
