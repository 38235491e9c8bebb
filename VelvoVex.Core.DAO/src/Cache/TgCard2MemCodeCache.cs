/*
 * Keeps per-process caches for driver-card lookups. One cache maps a company code and short card
 * number to a member code. The others map a member code to its short card number, to all its
 * driver card issues, and to its most recent card issue. Each public method locks its own
 * dictionary and returns an entry younger than the configured maximum age. Otherwise it drops the
 * entry and reloads from the database while still holding that lock. A miss in GetMostRecentCard
 * calls GetAllCards, which calls GetCardNoShort, so the shown code takes the three locks only in
 * the order latest, all, short number.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;

namespace VelvoVex.Core.DAO.Cache
{
    public static class TgCard2MemCodeCache
    {
        /// <summary>
        /// Keyed by compCode + "_" + cardNoShort, so company "C1" with card "X9" gives key "C1_X9".
        /// </summary>
        private static readonly Dictionary<string, Card2Member> _htCard2Mem = new Dictionary<string, Card2Member>();
        /// <summary>
        /// Most recent issue per member code. The stored issue may be null when the member has no
        /// cards.
        /// </summary>
        private static readonly Dictionary<int, MemberCardIssueRecent> _htCardIssueLatest = new Dictionary<int, MemberCardIssueRecent>();
        /// <summary>
        /// Every driver card issue per member code, kept as an array that may be empty but is never
        /// null.
        /// </summary>
        private static readonly Dictionary<int, MemberCardIssueAll> _htCardIssueAll = new Dictionary<int, MemberCardIssueAll>();
        /// <summary>
        /// Short card number per member code. The stored number may be null when tg_card_comp has
        /// no row for the member.
        /// </summary>
        private static readonly Dictionary<int, MemberCardNoShort> _htCardNoShort = new Dictionary<int, MemberCardNoShort>();

        /// <summary>
        /// Returns the member code for a company and short card number, or null when none is found.
        /// </summary>
        public static int? GetMember(ISql sqlMain, string compCode, string cardNoShort)
        {
            lock (_htCard2Mem)
            {
                string key = compCode + "_" + cardNoShort;
                if (_htCard2Mem.ContainsKey(key))
                {
                    Card2Member rec = _htCard2Mem[key];
                    // This cache expires on MaxMemberCacheAge, while the member-keyed caches use
                    // MaxMemberMetricsCacheAge.
                    if (rec.Age < CacheSettings.MaxMemberCacheAge)
                    {
                        return rec.MemCode;
                    }
                    _htCard2Mem.Remove(key);
                }

                int? memCode = GetMember_int(sqlMain, compCode, cardNoShort);
                // Only found members are stored, so a card with no member is queried again on
                // every call.
                if (memCode.HasValue)
                {
                    Card2Member rec = new Card2Member(memCode.Value, cardNoShort);
                    _htCard2Mem.Add(key, rec);
                }
                return memCode;
            }
        }
        /// <summary>
        /// Single-value query on tg_card_comp. Both values are passed through Esc before being
        /// joined into the SQL text.
        /// </summary>
        private static int? GetMember_int(ISql sqlMain, string compCode, string cardNoShort)
        {
            string sqlPt2 = "SELECT mem_code FROM tg_card_comp WHERE comp_code = " + sqlMain.Esc(compCode) + " AND card_no = " + sqlMain.Esc(cardNoShort);
            int? memCode = sqlMain.ExecScIntN(sqlPt2);
            return memCode;
        }

        /// <remarks>
        /// IMPORTANT, WARNING: this function will return NULL if the card has no
        /// recorded activity.
        /// </remarks>
        public static TgCardIssue_Driver GetMostRecentCard(ISql sqlMain, int memCode)
        {
            // This lock stays held while GetAllCards and GetCardNoShort take their own locks on a
            // miss.
            lock (_htCardIssueLatest)
            {
                if (_htCardIssueLatest.ContainsKey(memCode))
                {
                    MemberCardIssueRecent rec = _htCardIssueLatest[memCode];
                    if (DateTime.UtcNow - rec.LookupTime < CacheSettings.MaxMemberMetricsCacheAge)
                    {
                        return rec.TgCardIssue;
                    }
                    _htCardIssueLatest.Remove(memCode);
                }

                // A null issue is cached like any other result, so a member without cards is not
                // queried again until the entry expires.
                MemberCardIssueRecent data = GetMostRecentCards_Db(sqlMain, memCode);
                _htCardIssueLatest.Add(memCode, data);
                return data.TgCardIssue;
            }
        }
        /// <summary>
        /// Takes the last element because GetAllCards returns issues in ascending
        /// first_non_manual_card_activity, rrid order.
        /// </summary>
        private static MemberCardIssueRecent GetMostRecentCards_Db(ISql sqlMain, int memCode)
        {
            TgCardIssue_Driver[] cards = GetAllCards(sqlMain, memCode);
            if ((cards == null) || (cards.Length == 0))
            {
                return new MemberCardIssueRecent(memCode, DateTime.UtcNow, null);
            }
            return new MemberCardIssueRecent(memCode, DateTime.UtcNow, cards[cards.Length - 1]);
        }

        /// <summary>
        /// Returns all driver card issues for a member, oldest first, served from cache while
        /// fresh.
        /// </summary>
        public static TgCardIssue_Driver[] GetAllCards(ISql sqlMain, int memCode)
        {
            lock (_htCardIssueAll)
            {
                if (_htCardIssueAll.ContainsKey(memCode))
                {
                    MemberCardIssueAll rec = _htCardIssueAll[memCode];
                    if (DateTime.UtcNow - rec.LookupTime < CacheSettings.MaxMemberMetricsCacheAge)
                    {
                        return rec.TgCardIssueItems;
                    }
                    _htCardIssueAll.Remove(memCode);
                }

                MemberCardIssueAll data = GetAllCards_Db(sqlMain, memCode);
                _htCardIssueAll.Add(memCode, data);
                return data.TgCardIssueItems;
            }
        }
        private static MemberCardIssueAll GetAllCards_Db(ISql sqlMain, int memCode)
        {
            // Given member, find old cards
            string cardNoShort = GetCardNoShort(sqlMain, memCode);
            // No short card number means no issues can be matched, so an empty array is cached in
            // place of a query.
            if (string.IsNullOrEmpty(cardNoShort))
            {
                return new MemberCardIssueAll(memCode, DateTime.UtcNow, new TgCardIssue_Driver[0]);
            }

            // Only rows with card_type 'd' are selected. The ORDER BY sets the order that
            // GetMostRecentCards_Db relies on to pick the newest issue.
            List<TgCardIssue_Driver> cards = TgCardIssue_Driver.SelectList(sqlMain, "card_no = " + sqlMain.Esc(cardNoShort) + " AND card_type = 'd' ORDER BY first_non_manual_card_activity, rrid");
            return new MemberCardIssueAll(memCode, DateTime.UtcNow, cards.ToArray());
        }

        /// <summary>
        /// Returns the short card number stored in tg_card_comp for a member, cached with expiry.
        /// </summary>
        public static string GetCardNoShort(ISql sqlMain, int memCode)
        {
            lock (_htCardNoShort)
            {
                if (_htCardNoShort.ContainsKey(memCode))
                {
                    MemberCardNoShort rec = _htCardNoShort[memCode];
                    if (DateTime.UtcNow - rec.LookupTime < CacheSettings.MaxMemberMetricsCacheAge)
                    {
                        return rec.CardNoShort;
                    }
                    _htCardNoShort.Remove(memCode);
                }

                // A null or empty number is cached too, and GetAllCards_Db treats it as a member
                // with no cards.
                MemberCardNoShort data = GetCardnoShort_Db(sqlMain, memCode);
                _htCardNoShort.Add(memCode, data);
                return data.CardNoShort;
            }
        }
        private static MemberCardNoShort GetCardnoShort_Db(ISql sqlMain, int memCode)
        {
            // memCode is an int, so it is joined into the SQL text directly without Esc.
            string sql = "SELECT card_no FROM tg_card_comp WHERE mem_code = " + memCode;
            string cardNoShort = sqlMain.ExecScString(sql);
            return new MemberCardNoShort(memCode, DateTime.UtcNow, cardNoShort);
        }

        /// <summary>
        /// Entry for the company-and-card cache. Age is computed on each read from the construction
        /// time.
        /// </summary>
        private class Card2Member
        {
            public int MemCode { get; }
            public DateTime LookupTime { get; }
            public string CardNo { get; }
            public TimeSpan Age { get { return DateTime.UtcNow - LookupTime; } }

            public Card2Member(int memCode, string cardNo)
            {
                this.MemCode = memCode;
                this.LookupTime = DateTime.UtcNow;
                this.CardNo = cardNo;
            }
            public override string ToString()
            {
                return $"[Card2Member mem='{this.MemCode}' lookup='{this.LookupTime.MyDt()}' cardNo='{this.CardNo}']";
            }
        }

        /// <summary>
        /// Entry for the most recent issue cache. TgCardIssue may be null.
        /// </summary>
        private class MemberCardIssueRecent
        {
            public int MemCode { get; }
            public DateTime LookupTime { get; }
            public TgCardIssue_Driver TgCardIssue { get; }

            public MemberCardIssueRecent(int memCode, DateTime lookupTime, TgCardIssue_Driver tgCardIssue)
            {
                MemCode = memCode;
                LookupTime = lookupTime;
                TgCardIssue = tgCardIssue;
            }
            public override string ToString()
            {
                return $"[Data mem='{MemCode}' lookup='{LookupTime.MyDt()}' rrid='{this.TgCardIssue.Rrid}']";
            }
        }

        /// <summary>
        /// Entry for the all-issues cache, holding the ordered array from GetAllCards_Db.
        /// </summary>
        private class MemberCardIssueAll
        {
            public int MemCode { get; }
            public DateTime LookupTime { get; }
            public TgCardIssue_Driver[] TgCardIssueItems { get; }

            public MemberCardIssueAll(int memCode, DateTime lookupTime, TgCardIssue_Driver[] tgCardIssue)
            {
                this.MemCode = memCode;
                this.LookupTime = lookupTime;
                this.TgCardIssueItems = tgCardIssue;
            }
            public override string ToString()
            {
                return $"[Data mem='{MemCode}' lookup='{LookupTime.MyDt()}' cards='{TgCardIssueItems.Length}']";
            }
        }

        /// <summary>
        /// Entry for the short card number cache. ToString prints "null" when no number was found.
        /// </summary>
        private class MemberCardNoShort
        {
            public int MemCode { get; }
            public DateTime LookupTime { get; }
            public string CardNoShort { get; }
            public MemberCardNoShort(int memCode, DateTime lookupTime, string cardNoShort)
            {
                MemCode = memCode;
                LookupTime = lookupTime;
                CardNoShort = cardNoShort;
            }
            public override string ToString()
            {
                string cardNoShort = this.CardNoShort == null ? "null" : this.CardNoShort;
                return $"[Data mem='{MemCode}' lookup='{LookupTime.MyDt()}' cardNoShort='{cardNoShort}']";
            }
        }
    }
}
