/*
 * Carries a tachograph mode change for a terminal and vehicle, either as raw bytes or as a decoded
 * TachosysModeSwitchDetail. Detail is skipped by data-contract serialization and stays null after
 * the parameterless constructor, so a deserialized instance needs SetDetail to decode it from
 * Data. The raw-byte constructor decodes at once, while the detail and queue-row constructors
 * leave Data null. SetRepeat marks the event as repeated and moves its detail time.
 * TachosysModeSwitchDetail decodes the byte layout: a big-endian time since 1970, two card numbers
 * each followed by a mode byte, and an optional odometer.
 */
using System;
using System.Runtime.Serialization;

using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.BI.Objects
{
    public class TachosysModeSwitch
    {
        public byte[] Data;
        public bool Repeat;
        public long? TachosysDatalogId;

        /// <summary>Only use this property if you are carefull deserializing the object</summary>
        [IgnoreDataMember]
        public TachosysModeSwitchDetail Detail { get; private set; }
        public string TerminalId = "";
        public string VehCode = "";

        public TachosysModeSwitch()
        {
            Repeat = false;
        }

        public TachosysModeSwitch(string terminalId, string vehCode, byte[] data, long? tachosysDatalogId = null)
        {
            this.TerminalId = terminalId;
            this.VehCode = vehCode;
            this.Data = data;
            Detail = new TachosysModeSwitchDetail(this.Data);
            Repeat = false;
            TachosysDatalogId = tachosysDatalogId;
        }

        public TachosysModeSwitch(string terminalId, string vehCode, TachosysModeSwitchDetail detail, long? tachosysDatalogId = null)
        {
            this.TerminalId = terminalId;
            this.VehCode = vehCode;
            this.Data = null;
            this.Detail = detail;
            Repeat = false;
            TachosysDatalogId = tachosysDatalogId;
        }

        public TachosysModeSwitch(TgTmlModeQueue mode)
        {
            this.TerminalId = mode.TerminalId;
            this.VehCode = mode.VehCode;
            this.Data = null;
            this.Detail = new TachosysModeSwitchDetail(mode);
            this.Repeat = mode.RepeatMode;
            // The queue row's table id is converted through int before being widened to long.
            this.TachosysDatalogId = (mode.OrigTableId.HasValue) ? (long?)(int)mode.OrigTableId.Value : null;
        }

        public override string ToString()
        {
            return string.Format("[TachosysModeSwitch term='{0}' veh='{1}' repeat='{2}' data='{3}' id='{4}']", 
                TerminalId, 
                VehCode, 
                Repeat,
                this.Data == null ? "null" : this.Data.Length.ToString(), 
                TachosysDatalogId.HasValue ? TachosysDatalogId.Value.ToString(): "null");
        }

        /// <summary>
        /// Returns early once Detail exists, so decoding and the TgVehicle.Filter step on VehCode
        /// run only on the first call that finds Detail null.
        /// </summary>
        public void SetDetail()
        {
            if (Detail != null)
                return;
            Detail = new TachosysModeSwitchDetail(this.Data);
            this.VehCode = TgVehicle.Filter(this.VehCode);
        }

        /// <summary>
        /// The clone shares the same Data array and decodes a fresh detail from it, so Repeat, the
        /// detail's repeat time and TachosysDatalogId are not carried over.
        /// </summary>
        public TachosysModeSwitch Clone()
        {
            TachosysModeSwitch x = new TachosysModeSwitch(TerminalId, VehCode, this.Data, null);
            x.SetDetail();
            return x;
        }

        /// <summary>
        /// Throws while Detail is null, so a deserialized instance must call SetDetail first.
        /// </summary>
        public void SetRepeat(DateTime t)
        {
            if (Detail == null)
                throw new Exception("Detail is null");
            Detail.SetRepeat(t);
            Repeat = true;
        }
    }

    public class TachosysModeSwitchDetail
    {
        /// <summary>
        /// The Unix epoch, 1 January 1970.
        /// </summary>
        private static readonly DateTime T1971 = new DateTime(1970, 1, 1);

        public DateTime T { get; private set; }

        public string Card1 { get; private set; }

        public ETachoMode Mode1 { get; private set; }

        public string Card2 { get; private set; }

        public ETachoMode Mode2 { get; private set; }

        public decimal? Odo { get; private set; }

        public bool Repeat { get; private set; }

        public override string ToString()
        {
            return string.Format("[Detail t='{0}' card1='{1}' mode1='{2}' card2='{3}' mode2='{4}' ]",
                T.MyDt(), 
                Card1, 
                Mode1, 
                Card2,
                Mode2);
        }

        public TachosysModeSwitchDetail(DateTime t, string card1, ETachoMode mode1, string card2, ETachoMode mode2, decimal? odo, bool repeat)
        {
            this.T = t;
            this.Card1 = card1;
            this.Mode1 = mode1;
            this.Card2 = card2;
            this.Mode2 = mode2;
            this.Odo = odo;
            this.Repeat = repeat;
        }

        /// <summary>
        /// Layout: time at offsets 2–5, card 1 at 6–19, mode 1 at 20, card 2 at 21–34, mode 2 at
        /// 35, and the odometer at 36–39 only when the array has 40 or more bytes. At least 36
        /// bytes are needed. Mode bytes are cast without range checks.
        /// </summary>
        public TachosysModeSwitchDetail(byte[] data)
        {
            Repeat = false;

            // Casting to uint before shifting keeps a top byte of 0x80 or more from going
            // negative. For example, 00 00 0E 10 gives 3600 seconds.
            uint iT = ((uint)data[2] << 24) + ((uint)data[3] << 16) + ((uint)data[4] << 8) + (uint)data[5];
            T = T1971.AddSeconds(iT);
            Card1 = string.Empty;
            for (int i = 6; i < 20 && data[i] != 0x00; i++)
                Card1 += (char)data[i];

            Mode1 = (ETachoMode)data[20];

            Card2 = string.Empty;
            for (int i = 21; i < 35 && data[i] != 0x00; i++)
                Card2 += (char)data[i];

            Mode2 = (ETachoMode)data[35];

            if (data.Length >= 40)
                Odo = ((data[36] << 24) + (data[37] << 16) + (data[38] << 8) + data[39]) * 0.005M;
            else
                Odo = null;
        }

        public TachosysModeSwitchDetail(TgTmlModeQueue mode)
        {
            // Rejects queue rows that lack either mode.
            if (mode.Mode1 == null || mode.Mode2 == null)
                throw new Exception("Modes are null?");

            Repeat = mode.RepeatMode;
            Card1 = mode.Card1;
            Card2 = mode.Card2;
            Mode1 = mode.Mode1.Value;
            Mode2 = mode.Mode2.Value;
            Odo = mode.Odo;
        }

        /// <summary>
        /// Called from TachosysModeSwitch.SetRepeat, which also sets the outer Repeat flag.
        /// </summary>
        internal void SetRepeat(DateTime t)
        {
            Repeat = true;
            T = t;
        }
    }
}
