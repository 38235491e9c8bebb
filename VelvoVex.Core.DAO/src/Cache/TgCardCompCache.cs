/*
 * Caches the TgCardComp row for each member code and expires it by MaxMemberMetricsCacheAge. Get
 * returns a fresh entry or reloads it through Select_ByMem. Add stores a row under its member
 * code, and Clear and Remove both evict an entry. Every method works on the dictionary under a
 * lock on it.
 */
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Cache
{
    public static class TgCardCompCache
    {
        private static readonly Dictionary<int, TgCardComp_CacheRec> _ht = new Dictionary<int, TgCardComp_CacheRec>();

        /// <summary>
        /// Has the same effect as Remove: the next Get for this member reloads from the database.
        /// </summary>
        public static void Clear(int memCode)
        {
            lock (_ht)
            {
                if(_ht.ContainsKey(memCode))
                {
                    _ht.Remove(memCode);
                }
            }
        }

        public static TgCardComp Get(ISql sqlMain, int memCode)
        {
            lock (_ht)
            {
                TgCardComp_CacheRec recr;
                // A stale entry stays in the map until a reload finds a row and overwrites it.
                if (_ht.ContainsKey(memCode))
                {
                    recr = _ht[memCode];
                    if (recr.Age < CacheSettings.MaxMemberMetricsCacheAge)
                    {
                        return recr.Rec;
                    }
                }

                TgCardComp rec = Get_Db(sqlMain, memCode);
                // A member with no row is not cached, so each Get for it queries the database.
                if (rec == null)
                {
                    return null;
                }

                recr = new TgCardComp_CacheRec(memCode, rec);
                if (_ht.ContainsKey(memCode))
                {
                    _ht[memCode] = recr;
                }
                else
                {
                    _ht.Add(memCode, recr);
                }

                return rec;
            }
        }


        /// <summary>
        /// Stores a row under its member code and replaces any existing entry, which restarts its
        /// age.
        /// </summary>
        public static void Add(TgCardComp cardComp)
        {
            lock (_ht)
            {
                // The key comes from MemCode, so a row without one cannot be cached and is
                // rejected with an exception.
                if (!cardComp.MemCode.HasValue)
                {
                    throw new Exception("tg_card_comp.mem_code IS NULL");
                }
                TgCardComp_CacheRec recr = new TgCardComp_CacheRec(cardComp.MemCode.Value, cardComp);
                if (_ht.ContainsKey(cardComp.MemCode.Value))
                {
                    _ht[cardComp.MemCode.Value] = recr;
                }
                else
                {
                    _ht.Add(cardComp.MemCode.Value, recr);
                }
            }
        }


        /// <summary>
        /// Evicts the member's entry. A missing key is ignored.
        /// </summary>
        public static void Remove(int memCode)
        {
            lock (_ht)
            {
                if (_ht.ContainsKey(memCode))
                {
                    _ht.Remove(memCode);
                }
            }
        }


        

        /// <summary>
        /// Runs while Get holds the cache lock, so other callers wait for this query.
        /// </summary>
        private static TgCardComp Get_Db(ISql sqlMain, int memCode)
        {
            TgCardComp cardComp= TgCardComp.Select_ByMem(sqlMain, memCode);
            return cardComp;
        }


        private class TgCardComp_CacheRec
        {
            public int MemCode { get; }
            public DateTime TRead { get; }
            public TgCardComp Rec { get; }
            public TimeSpan Age { get { return DateTime.UtcNow - TRead; } }

            public TgCardComp_CacheRec(int memCode, TgCardComp rec)
            {
                MemCode = memCode;
                Rec = rec;
                TRead = DateTime.UtcNow;
            }

            public override string ToString()
            {
                return $"[TCC memCode='{this.MemCode}' read='{this.TRead.MyDt()}' cardNo='{this.Rec.CardNo}']";
            }
        }
    }
}
