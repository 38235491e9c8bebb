/*
 * Converts between tachograph modes and the one-letter codes of a raw mode-switch string, where a
 * lowercase letter is a plain switch and an uppercase letter is a repeat. A raw string is a
 * comma-separated list of letter-plus-seconds tokens such as "d0,W30,r45". ModeSwitch2RawString
 * writes one token, and the list methods join tokens together or split them apart.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;

namespace VelvoVex.Core.DAO.BusinessIntelligence
{
    public static class ModeTranslation
    {
        /// <summary>
        /// Only d, w, r and a, in either case, are accepted; any other character throws.
        /// </summary>
        public static ETachoMode ModeChar2ModeEnum(char mode, out bool repeat)
        {
            switch (mode)
            {
                case 'd': repeat = false; return ETachoMode.drive;
                case 'D': repeat = true; return ETachoMode.drive;
                case 'w': repeat = false; return ETachoMode.work;
                case 'W': repeat = true; return ETachoMode.work;
                case 'r': repeat = false; return ETachoMode.rest;
                case 'R': repeat = true; return ETachoMode.rest;
                case 'a': repeat = false; return ETachoMode.poa;
                case 'A': repeat = true; return ETachoMode.poa;
                default: throw new Exception("Unknown mode char: '" + mode + "'");
            }
        }

        public static char ModeEnum2ModeChar(ETachoMode mode, bool repeat)
        {
            if (repeat)
            {
                switch (mode)
                {
                    case ETachoMode.drive: return 'D';
                    case ETachoMode.work: return 'W';
                    case ETachoMode.rest: return 'R';
                    case ETachoMode.poa: return 'A';
                    default: throw new Exception("Unexpected mode switch: '" + mode + "'");
                }
            }
            switch (mode)
            {
                case ETachoMode.drive: return 'd';
                case ETachoMode.work: return 'w';
                case ETachoMode.rest: return 'r';
                case ETachoMode.poa: return 'a';
                default: throw new Exception("Unexpected mode switch: '" + mode + "'");
            }
        }

        /// <summary>
        /// Joins tokens with commas and no spaces, and an empty list gives an empty string. Every
        /// token has at least two characters, so the length check puts a comma before each token
        /// after the first.
        /// </summary>
        public static string ModeSwitchList2RawStringList(List<ModeSwitch> modeItems)
        {
            string retString = string.Empty;
            foreach (ModeSwitch modeItem in modeItems)
            {
                if (retString.Length != 0)
                {
                    retString += ",";
                }
                retString += ModeSwitch2RawString(modeItem);
            }
            return retString;
        }

        /// <summary>
        /// Only the seconds part of T is written, so the minute is lost and must be supplied again
        /// when parsing.
        /// </summary>
        public static string ModeSwitch2RawString(ModeSwitch modeSwitch)
        {
            return $"{ModeEnum2ModeChar(modeSwitch.Mode, modeSwitch.Repeat)}{modeSwitch.Seconds}";
        }

        /// <summary>
        /// An empty string gives an empty list. Otherwise each comma-separated token becomes one
        /// ModeSwitch in the given minute, and all of them share the same slot, crew, odometer,
        /// terminal type and source id. An empty token, such as one after a trailing comma, throws
        /// in the ModeSwitch constructor.
        /// </summary>
        public static List<ModeSwitch> ModeSwitchStringList2ModeSwitchList(
            string modeSwitches,
            DateTime tMinute,
            CardSlotNumberCode slot,
            ECrew crew,
            decimal? odo,
            ETerminalType terminalType,
            long? origId)
        {
            List<ModeSwitch> retList = new List<ModeSwitch>();

            if (modeSwitches.Length != 0)
            {
                string[] items = modeSwitches.Split(',');
                foreach (string item in items)
                {
                    ModeSwitch sw = new(
                        item,
                        tMinute,
                        slot,
                        crew,
                        odo,
                        terminalType,
                        origId);
                    retList.Add(sw);
                }
            }

            return retList;
        }
    }
}
