/*
 * Caches TgCard rows by card number and expires them by MaxMemberMetricsCacheAge. Get returns a
 * fresh entry or reloads it from the database. Add stores or replaces an entry and restarts its
 * age, and Remove evicts one. All access goes through a lock on the dictionary.
 */
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvoVex.Core.DAO.Cache
{
    public static class TgCardCache
    {
        private static readonly Dictionary<string, TgCard_CacheRec> _ht = new Dictionary<string, TgCard_CacheRec>();


        public static TgCard Get(ISql sqlMain, string cardNo)
        {
            lock (_ht)
            {
                TgCard_CacheRec recr;
                // A stale entry is not removed here. It is overwritten only when the reload finds
                // a row, so a card that has gone from the database keeps its stale entry and is
                // queried again on each call.
                if (_ht.ContainsKey(cardNo))
                {
                    recr = _ht[cardNo];
                    if (recr.Age < CacheSettings.MaxMemberMetricsCacheAge)
                    {
                        return recr.Rec;
                    }
                }

                TgCard rec = Get_Db(sqlMain, cardNo);
                // Absent cards are not cached, so every lookup of an unknown card number reaches
                // the database.
                if (rec == null)
                {
                    return null;
                }

                recr = new TgCard_CacheRec(cardNo, rec);
                if (_ht.ContainsKey(cardNo))
                {
                    _ht[cardNo] = recr;
                }
                else
                {
                    _ht.Add(cardNo, recr);
                }

                return rec;
            }
        }


        /// <summary>
        /// Stores the card under its own CardNo and replaces any existing entry, which also resets
        /// the entry's age.
        /// </summary>
        public static void Add(TgCard cardComp)
        {
            lock (_ht)
            {
                TgCard_CacheRec recr = new TgCard_CacheRec(cardComp.CardNo, cardComp);
                if (_ht.ContainsKey(cardComp.CardNo))
                {
                    _ht[cardComp.CardNo] = recr;
                }
                else
                {
                    _ht.Add(cardComp.CardNo, recr);
                }
            }
        }


        /// <summary>
        /// Evicts the card so the next Get reloads it from the database.
        /// </summary>
        public static void Remove(string cardNo)
        {
            lock (_ht)
            {
                if (_ht.ContainsKey(cardNo))
                {
                    _ht.Remove(cardNo);
                }
            }
        }





        private static TgCard Get_Db(ISql sqlMain, string cardNo)
        {
            TgCard cardComp = TgCard.Select(sqlMain, cardNo);
            return cardComp;
        }


        private class TgCard_CacheRec
        {
            public string CardNo { get; }
            public DateTime TRead { get; }
            public TgCard Rec { get; }
            public TimeSpan Age { get { return DateTime.UtcNow - TRead; } }

            /// <summary>
            /// The stored CardNo is taken from rec rather than from the cardNo argument.
            /// </summary>
            public TgCard_CacheRec(string cardNo, TgCard rec)
            {
                CardNo = rec.CardNo;
                Rec = rec;
                TRead = DateTime.UtcNow;
            }

            public override string ToString()
            {
                return $"[TCC CardNo='{this.CardNo}' read='{this.TRead.MyDt()}' cardNo='{this.Rec.CardNo}']";
            }
        }
    }
}
