/*
 * Represents one tachograph activity period (mode, start, duration) together with its vehicle,
 * card slot, crew, odometer, speed and raw flag values, and converts it to and from the short
 * column codes of a stored story row. Instances can be built from explicit values, from an 'act'
 * story row, as a copy, or from a ModeEvent. When built from a row or a ModeEvent, the start also
 * becomes StartChain. The C0, C1, C2 and C5 getters encode mode, slot, crew and minutes, and the
 * private C02C0 and C22Crew decode them when a row is read, so both sides must stay in step.
 */
using System;
using System.Linq;
using VelvoVex.Core.DAO.Objects;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;
using VelvoVex.Core.DAO.Cache;

namespace VelvoVex.Core.DAO.BusinessIntelligence
{
    public class ModeActivityStory : ModeActivity, IComparable<ModeActivityStory>, IComparable<ModeActivity>
    {
        public TgVehicle Veh { get; set; }
        public CardSlotNumberCode Slot { get; set; }
        public ECrew Crew { get; set; }
        public ITachograph Tacho { get; set; }
        public decimal? Odo { get; set; }
        public decimal? Speed { get; set; }
        public int C4 { get; set; }
        public int C8 { get; set; }
        public long? OrigId { get; private set; }
        /// <summary>
        /// Start of the chain this activity belongs to. The story-row and ModeEvent constructors
        /// set it to the activity's own start; the others take it from the caller or from the
        /// source activity.
        /// </summary>
        public DateTime StartChain { get; set; }
        public ETerminalType TerminalType { get; private set; }

        public ModeActivityStory(
            ETachoMode mode,
            DateTime t,
            TimeSpan duration,
            TgVehicle veh,
            CardSlotNumberCode slot,
            ECrew crew,
            ITachograph tacho,
            decimal? odo,
            decimal? speed,
            DateTime startChain,
            long? origId,
            ETerminalType terminalType) : base(mode, t, duration)
        {
            Veh = veh;
            Slot = slot;
            Crew = crew;
            Tacho = tacho;
            Odo = odo;
            Speed = speed;
            C4 = 0;
            C8 = 0;
            StartChain = startChain;
            OrigId = origId;
            TerminalType = terminalType;
        }

        /// <summary>
        /// Duration comes from the minute count in C5, and the mode comes from C0 through C02C0.
        /// C02C0 has to be static because it runs in the base-constructor call, before the instance
        /// exists. Because that call runs first, a non-'act' row whose C0 is not a mode letter
        /// throws from C02C0 before the rec_type check below is reached.
        /// </summary>
        public ModeActivityStory(ISql sqlMain, TgTmlStory story, ITachograph tacho) :
            base(C02C0(story.C0), story.T, TimeSpan.FromMinutes(Convert.ToInt32(story.C5)))
        {
            if (story.RecType != ERecType.act)
                throw new Exception("ModeActivityStory can only be formed from rec_type = 'act' records.");

            TgVehicle veh = TgVehicleCache.Get(sqlMain, story.CompCode, story.VehCode);
            Veh = veh;
            // Only 0 means the driver slot; any other value is taken as co-driver.
            Slot = (story.C1 == 0) ? CardSlotNumberCode.Driver : CardSlotNumberCode.CoDriver;
            // Bytes 0, 1 and 2 map to single, duel and unknown; any other byte throws.
            Crew = C22Crew(story.C2);
            Tacho = tacho;
            Odo = story.Odo;
            Speed = story.Speed;
            C4 = story.C4;
            C8 = story.C8;
            StartChain = story.T;
            OrigId = story.OrigId;
            // Rows with no terminal type get unknown rather than null.
            TerminalType = story.TerminalType ?? ETerminalType.unknown;
        }

        public ModeActivityStory(ModeActivityStory ma) :
            base(ma.Mode, ma.T, ma.Duration)
        {
            Veh = ma.Veh;
            Slot = ma.Slot;
            Crew = ma.Crew;
            Tacho = ma.Tacho;
            Odo = ma.Odo;
            Speed = ma.Speed;
            C4 = ma.C4;
            C8 = ma.C8;
            StartChain = ma.StartChain;
            OrigId = ma.OrigId;
            TerminalType = ma.TerminalType;
        }

        /// <summary>
        /// C4 is set to 0 even though the ModeEvent carries its own C4; only C8 is carried over.
        /// The caller supplies the duration and speed.
        /// </summary>
        public ModeActivityStory(ModeEvent modeEvent, TimeSpan duration, decimal? speed) :
            base(modeEvent.Mode, modeEvent.Start, duration)
        {
            Veh = modeEvent.Veh;
            Slot = modeEvent.Slot;
            Crew = modeEvent.Crew;
            Tacho = modeEvent.Tacho;
            Odo = modeEvent.Odo;
            Speed = speed;
            C4 = 0;
            C8 = modeEvent.C8;
            StartChain = modeEvent.Start;
            OrigId = modeEvent.OrigId;
            TerminalType = modeEvent.TerminalType;
        }

        /// <summary>
        /// Duration is the event's Length, which is zero while the event has no End. Speed defaults
        /// to null.
        /// </summary>
        public ModeActivityStory(ModeEvent modeEvent, decimal? speed = null) :
            base(modeEvent.Mode, modeEvent.Start, modeEvent.Length)
        {
            Veh = modeEvent.Veh;
            Slot = modeEvent.Slot;
            Crew = modeEvent.Crew;
            Tacho = modeEvent.Tacho;
            Odo = modeEvent.Odo;
            Speed = speed;
            C4 = 0;
            C8 = modeEvent.C8;
            StartChain = modeEvent.Start;
            OrigId = modeEvent.OrigId;
            TerminalType = modeEvent.TerminalType;
        }

        public override string ToString()
        {
            return $"[ModeActivity " +
                $"mode='{this.Mode}' " +
                $"t='{T.MyDtMin()}' " +
                $"duration='{(int)Duration.TotalMinutes}m' " +
                $"odo='{(Odo == null ? "null" : Odo.Value.ToString())}' " +
                $"speed='{(Speed == null ? "null" : String.Format("{0:0.00}", (decimal)Speed))}' " +
                $"c8='0x{C8:X}' " +
                $"sc='{StartChain.MyDtMin()}' " +
            $"]";
        }

        /// <summary>
        /// Encodes the mode as one letter. poa is written as 'a', while C02C0 reads back either 'a'
        /// or 'p'. Any other mode throws.
        /// </summary>
        public string C0  // mode
        {
            get
            {
                switch (this.Mode)
                {
                    case ETachoMode.drive: return "d";
                    case ETachoMode.poa: return "a";
                    case ETachoMode.rest: return "r";
                    case ETachoMode.work: return "w";
                    default: throw new Exception("Unhandled mode: " + this.Mode.ToString());
                }
            }
        }

        /// <summary>
        /// None is written as "0", so reading it back through the story constructor gives Driver.
        /// </summary>
        public string C1
        {
            get
            {
                switch (Slot)
                {
                    case CardSlotNumberCode.Driver: return "0";
                    case CardSlotNumberCode.CoDriver: return "1";
                    case CardSlotNumberCode.None: return "0";
                    default: throw new Exception("Unhandled slot: " + Slot.ToString());
                }
            }
        }

        public byte C2    // crew, driver
        {
            get
            {
                return (byte)Crew;
            }
        }

        /// <summary>
        /// Whole minutes, truncated: a duration of 5 m 50 s is written as "5".
        /// </summary>
        public string C5        // dur
        {
            get
            {
                return $"{(int)Duration.TotalMinutes}";
            }
        }

        public string ShortDescript()
        {
            return $"[mode='{Mode}@{T.MyTimeNoSeconds()}' len='{Duration.MyTimeNoSeconds()}']";
        }

        /// <summary>
        /// Orders by start time T only, so activities with the same start compare equal whatever
        /// their mode or duration.
        /// </summary>
        public int CompareTo(ModeActivityStory other)
        {
            if (T > other.T) return 1;
            if (T < other.T) return -1;
            return 0;
        }

        private ECrew C22Crew(byte c2)
        {
            switch (c2)
            {
                case 0x00: return ECrew.single;
                case 0x01: return ECrew.duel;
                case 0x02: return ECrew.unknown;
                default: throw new Exception("Unhandled c2: " + c2);
            }
        }

        private static ETachoMode C02C0(string c0)
        {
            switch (c0)
            {
                case "r": return ETachoMode.rest;
                case "a":
                case "p": return ETachoMode.poa;
                case "w": return ETachoMode.work;
                case "d": return ETachoMode.drive;
                default: throw new Exception("Unexpected activity in c0: '" + c0 + "'");
            }
        }
    }
}
