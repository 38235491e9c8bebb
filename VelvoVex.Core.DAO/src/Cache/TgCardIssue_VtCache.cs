/*
 * Caches one TgCardIssue per member code, each stamped with the UTC time it was stored. Get
 * returns a stored record while it is younger than CacheSettings.MaxMemberMetricsCacheAge.
 * Otherwise it loads a record from the database by the TgCardComp's card number and the fixed
 * CardType, then stores it. Add overwrites or inserts an entry directly, and Remove drops one. All
 * three run under the lock on the shared dictionary, so calls for different members are
 * serialised.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvoVex.Core.DAO.Cache
{
    /// <summary>
    /// Publisher of vehicle card issue record
    /// </summary>
    public static class TgCardIssue_VtCache
    {
        /// <summary>
        /// Value placed in the card_type condition of the database lookup, so only issue records
        /// with this card type are read.
        /// </summary>
        public static readonly string CardType = "t";

        /// <summary>
        /// Keyed by member code, while the database lookup filters by card number.
        /// </summary>
        private static readonly Dictionary<int, TgCardIssue_VtCacheRec> _ht = new Dictionary<int, TgCardIssue_VtCacheRec>();

        /// <summary>
        /// Get by member code from cache or db
        /// </summary>
        /// <param name="sqlMain"></param>
        /// <param name="cardComp"></param>
        public static TgCardIssue Get(ISql sqlMain, TgCardComp cardComp)
        {
            // The whole check, load and store sequence runs under the lock, so a concurrent caller
            // for any member waits until the database read finishes.
            lock (_ht)
            {
                // The member code is the cache key, so a record cannot be looked up or stored
                // without it.
                if (!cardComp.MemCode.HasValue)
                    throw new Exception("tg_card_comp.mem_code IS NULL");

                if (_ht.ContainsKey(cardComp.MemCode.Value))
                {
                    TgCardIssue_VtCacheRec c = _ht[cardComp.MemCode.Value];

                    // An entry at or past the maximum age is not removed here; it falls through to
                    // the reload and is replaced below.
                    if (c.Age < CacheSettings.MaxMemberMetricsCacheAge)                    
                        return c.Rec;
                }

                TgCardIssue rec = Get_Db(sqlMain, cardComp);

                // A missing database record returns null and leaves any older entry in place, so
                // the next call queries again.
                if (rec == null)
                    return null;

                // The new wrapper records the current UTC time, restarting the age for this
                // member.
                TgCardIssue_VtCacheRec item = new TgCardIssue_VtCacheRec(cardComp.MemCode.Value, rec);

                if (_ht.ContainsKey(cardComp.MemCode.Value))
                    _ht[cardComp.MemCode.Value] = item;
                else
                    _ht.Add(cardComp.MemCode.Value, item);

                return rec;
            }
        }

        /// <summary>
        /// Change or Add cache given a transaction obj
        /// </summary>
        /// <param name="cardComp">TgCardComp transaction object</param>
        /// <param name="item">TgCardIssue</param>
        public static void Add(TgCardComp cardComp, TgCardIssue item)
        {
            lock (_ht)
            {
                if (!cardComp.MemCode.HasValue)
                    throw new Exception("tg_card_comp.mem_code IS NULL");

                // Records pushed in here get a fresh timestamp, so they stay valid for the full
                // maximum age from now.
                TgCardIssue_VtCacheRec c = new TgCardIssue_VtCacheRec(cardComp.MemCode.Value, item);

                if (_ht.ContainsKey(cardComp.MemCode.Value))
                    _ht[cardComp.MemCode.Value] = c;
                else
                    _ht.Add(cardComp.MemCode.Value, c);
            }
        }

        public static void Remove(int memCode)
        {
            lock (_ht)
            {
                // Removing a member code that is not cached does nothing.
                if(_ht.ContainsKey(memCode))
                    _ht.Remove(memCode);
            }
        }

        /// <summary>
        /// Get by member code from the database
        /// </summary>
        /// <param name="sqlMain"></param>
        /// <param name="tgCardComp"></param>
        private static TgCardIssue Get_Db(ISql sqlMain, TgCardComp tgCardComp)
        {
            // Both the card number and the card type pass through sqlMain.Esc before being joined
            // into the WHERE text.
            string sqlWhere = "card_no = " + sqlMain.Esc(tgCardComp.CardNo) + " AND card_type = " + sqlMain.Esc(CardType);

            // When several rows match, the first one the select list returns is used; no match
            // gives null.
            return TgCardIssue.SelectList(sqlMain, sqlWhere, false).FirstOrDefault();
        }

        /// <summary>
        /// Class to hold cached data
        /// </summary>
        private class TgCardIssue_VtCacheRec
        {
            public int MemCode { get; private set; }
            public DateTime TRead { get; private set; }
            public TgCardIssue Rec { get; private set; }

            public TimeSpan Age
            {
                get
                {
                    // Measured in UTC to match TRead, and compared against the maximum age in Get.
                    return (DateTime.UtcNow - this.TRead);
                }
            }

            public TgCardIssue_VtCacheRec(int memCode, TgCardIssue rec)
            {
                MemCode = memCode;
                Rec = rec;

                TRead = DateTime.UtcNow;
            }

            public override string ToString()
            {
                // Reads Rec.Rrid, so Rec must be non-null when this is called.
                return $"[TCI memCode='{MemCode}' " +
                    $"read='{TRead.MyDt()}' " +
                    $"rrid='{Rec.Rrid}']";
            }
        }
    }
}
