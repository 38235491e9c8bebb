/*
 * Caches TgCardIssue_Driver rows keyed by the card number string as given, either 16 characters
 * long or 14 short. Any other length returns null without a query. A long number selects one exact
 * issue, while a short one selects the issue with the latest first_non_manual_card_activity.
 * Entries expire by MaxMemberMetricsCacheAge, and all work happens under a lock on the dictionary.
 */
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvoVex.Core.DAO.Cache
{
    public static class TgCardIssue_DriverCache
    {
        private static readonly Dictionary<string, TgCardIssue_DriverCacheRec> _ht = new Dictionary<string, TgCardIssue_DriverCacheRec>();


        /// <summary>
        /// Warning: the return value could be NULL, indicating nothing can be found!  Call
        /// with discretion.
        /// </summary>
        public static TgCardIssue_Driver Get(ISql sqlMain, string cardNoLongOrShort)
        {
            lock (_ht)
            {
                // A length of 15 or an empty string returns null. A null argument throws on
                // .Length.
                if ((cardNoLongOrShort.Length != 16) && (cardNoLongOrShort.Length != 14))
                {
                    return null; // Should not be looking this up; should have been empty or invalid.
                }

                TgCardIssue_DriverCacheRec recr;
                // Short and long forms of the same card are separate entries and expire
                // independently.
                if (_ht.ContainsKey(cardNoLongOrShort))
                {
                    recr = _ht[cardNoLongOrShort];
                    if (recr.Age < CacheSettings.MaxMemberMetricsCacheAge)
                    {
                        return recr.Rec;
                    }
                }

                TgCardIssue_Driver rec;
                // A 16-character key is split into its parts. A 14-character key is matched
                // directly against card_no.
                if (cardNoLongOrShort.Length == 16)
                {
                    rec = Get_Db_ShortLong(sqlMain, cardNoLongOrShort);
                }
                else
                {
                    rec = Get_Db_ShortShort(sqlMain, cardNoLongOrShort);
                }

                // Not-found results are not cached. A stale entry stays in place and is queried
                // again on the next call.
                if (rec == null)
                {
                    return null;
                }

                recr = new TgCardIssue_DriverCacheRec(cardNoLongOrShort, rec);
                if (_ht.ContainsKey(cardNoLongOrShort))
                {
                    _ht[cardNoLongOrShort] = recr;
                }
                else
                {
                    _ht.Add(cardNoLongOrShort, recr);
                }
                return rec;
            }
        }




        /// <summary>
        /// Use tg_card.card_no, which uses the 14-character version, for the lookup.
        /// </summary>
        private static TgCardIssue_Driver Get_Db_ShortShort(ISql sqlMain, string cardNoShort)
        {
            // DESC with LIMIT 1 returns only the newest issue for the short number.
            string qry = $"card_no = {sqlMain.Esc(cardNoShort)} ORDER BY first_non_manual_card_activity DESC LIMIT 1";
            List<TgCardIssue_Driver> many = TgCardIssue_Driver.SelectList(sqlMain, qry);
            if (many.Count == 0)
            {
                return null;
            }
            return many[0];
        }


        private static TgCardIssue_Driver Get_Db_ShortLong(ISql sqlMain, string cardNoLong)
        {
            // "12345678901234" + "0" + "1" splits into short number "12345678901234", replacement
            // index "0" and renewal index "1".
            string cardNoShort = cardNoLong.Substring(0, 14);
            string cardReplacementIndex = cardNoLong.Substring(14, 1);
            string cardRenewalIndex = cardNoLong.Substring(15, 1);
            TgCardIssue_Driver rec = TgCardIssue_Driver.Select(sqlMain,
                cardNoShort,
                cardReplacementIndex,
                cardRenewalIndex);
            return rec;
        }


        /// <summary>
        /// Cache entry whose Age is measured from construction. Key holds the lookup string, either
        /// long or short.
        /// </summary>
        private class TgCardIssue_DriverCacheRec
        {
            public string Key { get; }
            public DateTime TRead { get; }
            public TgCardIssue_Driver Rec { get; }
            public TimeSpan Age { get { return DateTime.UtcNow - TRead; } }

            public TgCardIssue_DriverCacheRec(string key, TgCardIssue_Driver rec)
            {
                Key = key;
                Rec = rec;
                TRead = DateTime.UtcNow;
            }

            public override string ToString()
            {
                return $"[TCR terminalId='{this.Rec.CardNoLong}' key='{Key}' read='{TRead.MyDt()}']";
            }
        }
    }
}
