/*
 * Models one tachograph mode period for a vehicle card slot. It starts at Start and has no End
 * until SetEnd is called, so until then its Length is zero. Events come from a raw timeline row,
 * from explicit values or as copies, and carry the odometer, raw flags and source row id along for
 * later processing. StartMinute keeps a minute-truncated copy of Start, and StartOrig keeps the
 * start from before any shifting so it can be checked against a file's range. Ordering, equality
 * and hashing use Start alone, and LogItems prints a list in a compressed form that shows each
 * change of mode.
 */
using System;
using VelvoVex.Core.DAO.Objects;

using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.BusinessIntelligence
{
    public class ModeEvent : IComparable<ModeEvent>, IEqualityComparer<ModeEvent>
    {
        private DateTime _start;

        public ETachoMode Mode { get; set; }  // Relates to the movement of the vehicle/crew
        /// <summary>
        /// Setting Start also sets StartMinute to the same time with seconds zeroed, so 08:15:42
        /// gives a StartMinute of 08:15:00.
        /// </summary>
        public DateTime Start { get { return _start; } set { _start = value; StartMinute = _start.ZeroSeconds(); } }  // T
        public DateTime StartOrig { get; private set; } // The original start.  Used to check that a ModeEvent's start is within a file's range.
        public DateTime? End { get; set; }  // T
        /// <summary>
        /// Zero while End is null; negative if End was set earlier than Start.
        /// </summary>
        public TimeSpan Length { get { if (End == null) return TimeSpan.Zero; return (TimeSpan)(End - Start); } }
        /// <summary>
        /// Same span as Length in whole seconds, with fractions truncated; 0 while End is null.
        /// </summary>
        public int LengthSecs { get { if (End == null) return 0; TimeSpan ts = (TimeSpan)(End - Start); return (int)ts.TotalSeconds; } }
        public DateTime StartMinute { get; private set; }
        public EWorkAfterDrive WorkAfterDrive { get; set; }
        public bool EventReturned { get; set; }
        public CardSlotNumberCode Slot { get; private set; }
        public ECrew Crew { get; private set; }
        public TgVehicle Veh { get; private set; }
        public ITachograph Tacho { get; private set; }
        public decimal? Odo { get; set; }
        public int C4 { get; set; }     // TimeAdjustmentC4.  Needed for vu_activity
        public int C8 { get; set; }     // C8 Raw
        public bool Mark { get; set; }  // To mark this event for some other processing.
        public int MemCode { get; private set; }
        public bool DdsMode { get; set; }
        public long? OrigId { get; set; }
        public ETerminalType TerminalType { get; private set; }

        /// <summary>
        /// Copies the mode, start and source data, but not End, WorkAfterDrive or EventReturned, so
        /// the copy has no end and a Length of zero. Its StartOrig is the source's current Start,
        /// not the source's StartOrig. Clone gives a fuller copy.
        /// </summary>
        public ModeEvent(ModeEvent modeEvent)
        {
            Mode = modeEvent.Mode;
            this.Start = modeEvent.Start;
            this.StartOrig = modeEvent.Start;
            Veh = modeEvent.Veh;
            Slot = modeEvent.Slot;
            Crew = modeEvent.Crew;
            Tacho = modeEvent.Tacho;
            Odo = modeEvent.Odo;
            MemCode = modeEvent.MemCode;
            C4 = modeEvent.C4;
            C8 = modeEvent.C8;
            Mark = false;
            DdsMode = modeEvent.DdsMode;
            OrigId = modeEvent.OrigId;
            TerminalType = modeEvent.TerminalType;
        }

        /// <summary>
        /// StartOrig equals start. The event begins with no end, WorkAfterDrive set to miss, and
        /// not yet returned.
        /// </summary>
        public ModeEvent(
            ETachoMode mode,
            DateTime start,
            TgVehicle veh,
            CardSlotNumberCode slot,
            ECrew crew,
            ITachograph tacho,
            decimal? odo,
            int memCode,
            bool ddsMode,
            ETerminalType terminalType,
            long? origId,
            int c4,     // timeAdjustments
            int c8)     // Raw events yield inaccurate modes.
        {
            Mode = mode;
            this.Start = start;
            this.StartOrig = start;
            End = null;
            WorkAfterDrive = EWorkAfterDrive.miss;
            EventReturned = false;
            Veh = veh;
            Slot = slot;
            Crew = crew;
            Tacho = tacho;
            Odo = odo;
            C4 = c4;
            C8 = c8;
            Mark = false;
            this.MemCode = memCode;
            this.DdsMode = ddsMode;
            OrigId = origId;
            TerminalType = terminalType;
        }

        /// <summary>
        /// Same as the previous constructor, except that StartOrig is given separately from start;
        /// Clone relies on this.
        /// </summary>
        public ModeEvent(
            ETachoMode mode,
            DateTime start,
            DateTime startOrig,
            TgVehicle veh,
            CardSlotNumberCode slot,
            ECrew crew,
            ITachograph tacho,
            decimal? odo,
            int memCode,
            bool ddsMode,
            ETerminalType terminalType,
            long? origId,
            int c4,     // timeAdjustments
            int c8)     // Raw events yield inaccurate modes.
        {
            Mode = mode;
            this.Start = start;
            this.StartOrig = startOrig;
            End = null;
            WorkAfterDrive = EWorkAfterDrive.miss;
            EventReturned = false;
            Veh = veh;
            Slot = slot;
            Crew = crew;
            Tacho = tacho;
            Odo = odo;
            C4 = c4;
            C8 = c8;
            Mark = false;
            this.MemCode = memCode;
            this.DdsMode = ddsMode;
            OrigId = origId;
            TerminalType = terminalType;
        }

        /// <summary>
        ///  Makes the events use the time settings from the driver_cards.
        /// </summary>
        public ModeEvent(
            TgTmlRaw raw,
            TgVehicle veh,
            ITachograph tacho)
        {
            // Throws when the raw row yields no mode. DdsMode is true only when raw.ModeDds is
            // set.
            ETachoMode? mode_dds = raw.GetModeDdsOrOut();
            if (mode_dds == null)
            {
                throw new Exception("tg_tml_raw with NULL mode.  id=" + raw.Id);
            }
            Mode = (ETachoMode)mode_dds;
            // Starts on the row's minute, so Start and StartMinute agree. C4 and C8 start at zero.
            Start = raw.TMinute;
            StartOrig = raw.TMinute;
            End = null;
            WorkAfterDrive = EWorkAfterDrive.miss;
            EventReturned = false;
            Veh = veh;
            Slot = raw.Slot;
            Crew = raw.Crew;
            Tacho = tacho;
            Odo = raw.Odo;
            C4 = 0;
            C8 = 0;
            Mark = false;
            MemCode = raw.MemCode;
            DdsMode = raw.ModeDds != null;
            OrigId = raw.Id;
            TerminalType = raw.TerminalType;
        }

        /// <summary>
        /// Passes StartOrig through the 14-argument constructor, then copies End, StartMinute,
        /// WorkAfterDrive, EventReturned and Mark in the initializer.
        /// </summary>
        public ModeEvent Clone()
        {
            return new ModeEvent(this.Mode, Start, this.StartOrig, Veh, Slot, Crew, Tacho, Odo, MemCode, DdsMode, TerminalType, OrigId, C4, C8)
            {
                End = End,
                StartMinute = StartMinute,
                WorkAfterDrive = WorkAfterDrive,
                EventReturned = EventReturned,
                Mark = Mark,
            };
        }

        public void SetEnd(DateTime end)
        {
            End = end;
        }

        /// <summary>
        /// Shifts start and end by the same span, so Length stays the same; a null End stays null.
        /// StartOrig does not move, so it still shows where the event first began.
        /// </summary>
        public void IncTime(TimeSpan ts)
        {
            Start += ts;

            // Adjust end
            End += ts;
        }

        public override string ToString()
        {
            string mode = $"'{Mode}'";
            return $"[ModeEvent " +
                $"Mode={mode,-7} " +
                $"T0='{Start.MyDt()}' " +
                $"T1={(End == null ? "'NULL'" : ("'" + (((DateTime)End).MyTime() + "'"))),-10} " +
                $"Secs='{Length.TotalSeconds:00}' " +
                $"Ret={$"'{EventReturned}'",-7} " +
                $"mem='{MemCode}' " +
                $"odo='{(Odo == null ? "null" : Odo.Value.ToString())}' " +
                $"c8='0x{C8:X}' " +
                $"veh='{(Veh == null ? "null" : Veh.VehCode)}' " +
                $"dds='{DdsMode}' " +
                $"orig='{OrigId}'" +
            $"]";
        }

        public int CompareTo(ModeEvent other)
        {
            if (Start > other.Start) return 1;
            if (Start < other.Start) return -1;
            return 0;
        }

        /// <summary>
        /// Two events are equal when their Starts are equal, whatever their modes or ends. A
        /// hash-based set of ModeEvents therefore keeps only one event per start time.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is ModeEvent)) return false;
            if ((obj as ModeEvent).Start == Start) return true;
            return false;
        }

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
            set
            {
                switch (value)
                {
                    // Only "0" and "1" are accepted, so setting through C1 can never give None.
                    case "0": Slot = CardSlotNumberCode.Driver; break;
                    case "1": Slot = CardSlotNumberCode.CoDriver; break;
                    default: throw new Exception($"Bad Slot from c0: '{value}'");
                }
            }
        }

        public int C2    // crew, driver
        {
            get
            {
                return (int)Crew;
            }
            set
            {
                // There is no range check: any integer is cast to ECrew.
                Crew = (ECrew)value;
            }
        }
        #region Eqquals

        public override int GetHashCode()
        {
            return Start.GetHashCode();
        }

        public bool Equals(ModeEvent x, ModeEvent y)
        {
            return x.Start == y.Start;
        }

        public int GetHashCode(ModeEvent obj)
        {
            return this.Start.GetHashCode();
        }
        #endregion

        public string ShortDescript()
        {
            return $"[mode='{Mode}@{StartMinute.MyTimeNoSeconds()}' len='{Length.MyTimeNoSeconds()}']";
        }
        #region "Statics"

        /// <summary>
        /// Logs the first item, every item whose mode differs from the one before it, and the last
        /// item. After a logged item, the first repeat of the same mode prints one "  ..." line and
        /// the rest of that run prints nothing. For modes d, d, d, r the output is d, "...", r; for
        /// d, d it is both items with no "...". With longFormat each chosen item is logged by its
        /// ToString instead of the short mem/mode/odo form.
        /// </summary>
        public static void LogItems(List<ModeEvent> items, Log.LogDelegate log, bool longFormat = false)
        {
            ModeEvent prevItem = null;
            bool bSkipping = true;

            int iterCount = items.Count;
            for (int i = 0; i < iterCount; ++i)
            {
                ModeEvent item = items[i];
                if (prevItem == null || prevItem.Mode != item.Mode || i == iterCount - 1)
                {
                    if (longFormat)
                    {
                        log("  {0}", item);
                    }
                    else
                    {
                        log(
                            "  [Mode " +
                            "mem='{0}' " +
                            "mode='{1}@{2}' " +
                            "odo='{3}'" +
                        "]",
                        item.MemCode,
                        item.Mode,
                        (item.StartMinute).MyTimeNoSeconds(),
                        (item.Odo == null ? "null" : String.Format("{0:0.0}", item.Odo))
                        );
                    }
                    bSkipping = false;
                }
                else
                {
                    if (!bSkipping)
                    {
                        log("  ...");
                        bSkipping = true;
                    }
                }
                prevItem = item;
            }
        }
        #endregion
    }
}
