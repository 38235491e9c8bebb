/*
 * Decodes a binary DDS record into the inherited Dds properties. The type byte at offset 1 picks
 * the Stoneridge (0x02) or VDO (0x03) layout. The header holds a big-endian time in seconds since
 * 1970, a card number terminated by a zero byte, a mode byte, and big-endian 16-bit counters from
 * offset 21 to 33. From offset 34 the two makers lay out fields differently, so one of two
 * populate methods fills its own fields and sets the other maker's fields to null. Throughout, an
 * all-ones value (0xFF or 0xFFFF) means not available and is stored as null.
 */
using System;

using VelvoVex.Core.DAO.Objects;

namespace VelvoVex.Core.DAO.BI.Objects
{
    public class TachosysDdsDetail : Dds
    {
        public ETachographType TypeOfTachograph { get; protected set; }

        public string CardNo { get; private set; }

        /// <summary>
        /// The data needs at least 47 bytes for the Stoneridge layout and 60 for VDO. A shorter
        /// array fails with IndexOutOfRangeException. The length byte at offset 0 is not checked.
        /// </summary>
        public TachosysDdsDetail(byte[] data)
        {
        // 00 uint8 Data length
        // 01 uint8 DDS type 0x02 or 0x03
        // 02 uint32 Timestamp Seconds since 1/1/1970
        // 06 char[14] Card No
        // 20 uint8 Mode
        // 21 uint16 Duration Time in current mode in minutes
        if (data[1] != 0x02 && data[1] != 0x03)
            throw new Exception(string.Format("Unknown DDS type: '0x{0:X2}'", data[1]));

        // The check above already rejects other type bytes, so the default branch is not reached
        // here.
        switch (data[1])
        {
            case 0x02:
                TypeOfTachograph = ETachographType.stoneridge; 
                break;
            case 0x03:
                TypeOfTachograph = ETachographType.vdo; 
                break;
            default: 
                TypeOfTachograph = ETachographType.unknown; 
                break;
        }

        // Big-endian seconds from offsets 2–5. For example, bytes 00 00 0E 10 give 3600, which is
        // 01:00 on 1 January 1970, before ZeroSeconds is applied.
        double iT = (data[2] << 24) + (data[3] << 16) + (data[4] << 8) + data[5];
        System.DateTime d = new System.DateTime(1970, 1, 1);
        T = d.AddSeconds(iT).ZeroSeconds();
        CardNo = string.Empty;
        // Reads at most 14 bytes, stopping at the first zero byte. Each byte is cast straight to a
        // char.
        for (int i = 6; i < 20 && data[i] != 0x00; i++)
            CardNo += (char)data[i];

        byte mode = data[20];
        // Values above 4 throw. Any accepted value is cast directly to ETachoMode.
        if (mode < 0 || mode > 4)
            throw new Exception(string.Format("Bad mode: '{0}'.  Modes can be {{0, 1, 2, 3}} only.", mode));
        Mode = (ETachoMode)mode;

        // Big-endian 16-bit value. For example, bytes 01 2C give 300, and FF FF gives null.
        Duration = (ushort)((data[21] << 8) + data[22]);
        if (Duration == 0xFFFF) Duration = null;

        // A single byte, where 0xFF means not available.
        TimeRelatedState = data[23];
        if (TimeRelatedState == 0xFF) TimeRelatedState = null;

        ContinousDrive = (ushort)((data[24] << 8) + data[25]);
        if (ContinousDrive == 0xFFFF) ContinousDrive = null;

        DailyDrive = (ushort)((data[26] << 8) + data[27]);
        if (DailyDrive == 0xFFFF) DailyDrive = null;

        WeeklyDrive = (ushort)((data[28] << 8) + data[29]);
        if (WeeklyDrive == 0xFFFF) WeeklyDrive = null;

        FortnightlyDrive = (ushort)((data[30] << 8) + data[31]);
        if (FortnightlyDrive == 0xFFFF) FortnightlyDrive = null;

        CumulativeBreak = (ushort)((data[32] << 8) + data[33]);
        if (CumulativeBreak == 0xFFFF) CumulativeBreak = null;

        // The unknown case is decoded with the VDO layout.
        switch (TypeOfTachograph)
        {
            case ETachographType.unknown:
            case ETachographType.vdo: PopulateFromVDO(data); break;
            case ETachographType.stoneridge: PopulateFromStroneridge(data); break;
        }
        }

        /// <summary>
        /// Stoneridge tail: five 16-bit fields at offsets 34–43 and three single-byte fields at
        /// 44–46. Fields that only the VDO layout carries are set to null explicitly.
        /// </summary>
        private void PopulateFromStroneridge(byte[] data)
        {
            CumulativeRest = (ushort)((data[34] << 8) + data[35]);
            if (CumulativeRest == 0xFFFF) CumulativeRest = null;

            TimeLeftUntilNextDailyRest = (ushort)((data[36] << 8) + data[37]);
            if (TimeLeftUntilNextDailyRest == 0xFFFF) TimeLeftUntilNextDailyRest = null;

            TimeLeftUntilNextWeeklyRest = (ushort)((data[38] << 8) + data[39]);
            if (TimeLeftUntilNextWeeklyRest == 0xFFFF) TimeLeftUntilNextWeeklyRest = null;

            MinimumDurationOfNextDailyRest = (ushort)((data[40] << 8) + data[41]);
            if (MinimumDurationOfNextDailyRest == 0xFFFF) MinimumDurationOfNextDailyRest = null;

            MinimumDurationOfNextWeeklyRest = (ushort)((data[42] << 8) + data[43]);
            if (MinimumDurationOfNextWeeklyRest == 0xFFFF) MinimumDurationOfNextWeeklyRest = null;

            // One byte each, with 0xFF stored as null.
            MaximumDailyDrive = data[44];
            if (MaximumDailyDrive == 0xFF) MaximumDailyDrive = null;

            ExtendedDriveUsed = data[45];
            if (ExtendedDriveUsed == 0xFF) ExtendedDriveUsed = null;

            ReducedRestUsed = data[46];
            if (ReducedRestUsed == 0xFF) ReducedRestUsed = null;

            RemainingDrive = null;
            TimeLeftUntilNextRestPeriod = null;
            DurationOfNextBreakRest = null;
            RemainingBreakRest = null;
            TimeLeftUntilNextDrivingPeriod = null;
            MaximumDurationOfNextDrivingPeriod = null;
            RemainingDailyDrive = null;
            RemainingWeeklyDrive = null;
            BitMask = null;
        }

        /// <summary>
        /// VDO tail: thirteen big-endian 16-bit fields at offsets 34–59, ending with BitMask.
        /// Fields that only the Stoneridge layout carries are set to null.
        /// </summary>
        private void PopulateFromVDO(byte[] data)
        {
            RemainingDrive = (ushort)((data[34] << 8) + data[35]);
            if (RemainingDrive == 0xFFFF) RemainingDrive = null;

            TimeLeftUntilNextRestPeriod = (ushort)((data[36] << 8) + data[37]);
            if (TimeLeftUntilNextRestPeriod == 0xFFFF) TimeLeftUntilNextRestPeriod = null;

            DurationOfNextBreakRest = (ushort)((data[38] << 8) + data[39]);
            if (DurationOfNextBreakRest == 0xFFFF) DurationOfNextBreakRest = null;

            RemainingBreakRest = (ushort)((data[40] << 8) + data[41]);
            if (RemainingBreakRest == 0xFFFF) RemainingBreakRest = null;

            TimeLeftUntilNextDrivingPeriod = (ushort)((data[42] << 8) + data[43]);
            if (TimeLeftUntilNextDrivingPeriod == 0xFFFF) TimeLeftUntilNextDrivingPeriod = null;

            MaximumDurationOfNextDrivingPeriod = (ushort)((data[44] << 8) + data[45]);
            if (MaximumDurationOfNextDrivingPeriod == 0xFFFF) MaximumDurationOfNextDrivingPeriod = null;

            RemainingDailyDrive = (ushort)((data[46] << 8) + data[47]);
            if (RemainingDailyDrive == 0xFFFF) RemainingDailyDrive = null;

            // Same property as in the Stoneridge layout but at offset 48 rather than 36, so the
            // two offset sets must not be mixed.
            TimeLeftUntilNextDailyRest = (ushort)((data[48] << 8) + data[49]);
            if (TimeLeftUntilNextDailyRest == 0xFFFF) TimeLeftUntilNextDailyRest = null;

            MinimumDurationOfNextDailyRest = (ushort)((data[50] << 8) + data[51]);
            if (MinimumDurationOfNextDailyRest == 0xFFFF) MinimumDurationOfNextDailyRest = null;

            RemainingWeeklyDrive = (ushort)((data[52] << 8) + data[53]);
            if (RemainingWeeklyDrive == 0xFFFF) RemainingWeeklyDrive = null;

            TimeLeftUntilNextWeeklyRest = (ushort)((data[54] << 8) + data[55]);
            if (TimeLeftUntilNextWeeklyRest == 0xFFFF) TimeLeftUntilNextWeeklyRest = null;

            MinimumDurationOfNextWeeklyRest = (ushort)((data[56] << 8) + data[57]);
            if (MinimumDurationOfNextWeeklyRest == 0xFFFF) MinimumDurationOfNextWeeklyRest = null;

            // A mask with every bit set is stored as null, like the other fields.
            BitMask = (ushort)((data[58] << 8) + data[59]);
            if (BitMask == 0xFFFF) BitMask = null;

            CumulativeRest = null;
            MaximumDailyDrive = null;
            ExtendedDriveUsed = null;
            ReducedRestUsed = null;
        }
    }
}
