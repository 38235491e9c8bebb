/*
 * Extension helpers for TgParseELog convert its raw UInt32 Flags to and from ETgParseELogFlags and
 * append call dates to the comma-separated ParserCallDates text.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;

namespace VelvoVex.Core.DAO.Objects
{
    public static class TgParseELogExtensions
    {
        public static ETgParseELogFlags GetFlags(this TgParseELog rec)
        {
            return (ETgParseELogFlags)rec.Flags;
        }
        public static void SetFlags(this TgParseELog rec, ETgParseELogFlags eFlags)
        {
            rec.Flags = (UInt32)eFlags;
        }
        public static void AddParseCallDates(this TgParseELog rec, DateTime dt0, DateTime? dt1 = null)
        {
            // A comma goes in only before later entries, so entries build up as "d0", then
            // "d0,d1_d2".
            if (rec.ParserCallDates.Length != 0) rec.ParserCallDates += ",";
            if (dt1 == null)
            {
                rec.ParserCallDates += $"{dt0.MyDate()}";
            }
            else
            {
                rec.ParserCallDates += $"{dt0.MyDate()}_{dt1.MyDate()}";
            }
        }
    }
}
