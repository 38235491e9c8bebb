/*
 * Caches each site's tg_account_code and each member's company and site in two static dictionaries
 * guarded by one shared lock object. Get by company and site returns a cached code younger than
 * CacheSettings.MaxTgAccountCodeCacheAge. Otherwise it reads the code from the site table and
 * refreshes the existing entry in place. Get by member first resolves the member's company and
 * site through its own cache, with the same age limit. It then runs the site lookup and returns
 * the site number through an out parameter. Clear empties only the site-account map, by
 * company-code prefix.
 */
using Newtonsoft.Json;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Cache
{
    public static class TgAccountCodeCache
    {

        private static readonly object oLock = new object();

        private static readonly Dictionary<String, PaymentCacheObject>  _htSiteAccount      = new();
        /// <summary>
        /// Maps a member code to its company and site. It is filled by GetMemberSite and is not
        /// touched by Clear.
        /// </summary>
        private static readonly Dictionary<Int32, MemberSiteObject>     _htMemSiteMem       = new();

        private class PaymentCacheObject
        {
            public string               CompCode        { get; private set; }
            public Int32                SiteNo          { get; private set; }
            public string               TgAccountCode   { get; private set; }
            public DateTime             Written         { get; private set; }

            /// <summary>
            /// SetAccountCode also resets Written, so Age counts from the last database read rather
            /// than from creation.
            /// </summary>
            public TimeSpan Age => DateTime.UtcNow - Written;

            public PaymentCacheObject(String compCode, Int32 siteNo, string tgAccountCode)
            {
                this.CompCode = compCode;
                this.SiteNo = siteNo;
                this.TgAccountCode = tgAccountCode;
                this.Written = DateTime.UtcNow;
            }

            /// <summary>
            /// For example company "AB" and site 7 give "AB_7", which Clear matches by its company
            /// prefix.
            /// </summary>
            public static string Key(string compCode, Int32 siteNo)
            { 
                return compCode + "_" + siteNo.ToString();
            }
            public string Key()
            {
                return PaymentCacheObject.Key(this.CompCode, this.SiteNo);
            }

            public override string ToString()
            {
                return $"[PaymentCacheObject compCode='{CompCode}' siteNo='{SiteNo}' tgAccountCode='{TgAccountCode}' written='{Written.MyDt()}']";
            }

            internal void SetAccountCode( string tgAccountCode)
            {
                this.TgAccountCode = tgAccountCode;
                this.Written = DateTime.UtcNow;
            }
        }

        private class MemberSiteObject
        {
            public Int32    MemCode     { get; private set; }
            public string   CompCode    { get; private set; }
            public Int32    SiteNo      { get; private set; }
            public DateTime Written     { get; private set; }

            public TimeSpan Age => DateTime.UtcNow - this.Written;

            public MemberSiteObject(Int32 memCode, String compCode, Int32 siteNo)
            {
                this.MemCode = memCode;
                this.CompCode = compCode;
                this.SiteNo = siteNo;
                this.Written = DateTime.UtcNow;
            }

            public override string ToString()
            {
                return $"[MemberSiteObject memCode='{MemCode}' compCode='{CompCode}' siteNo='{SiteNo}' written='{Written.MyDt()}']";
            }
        }


        public static void Clear(string compCode)
        {
            lock (oLock)
            {
                List<string> lKeys = _htSiteAccount.Keys.Where(x => x.StartsWith(compCode)).ToList();
                foreach (string key in lKeys)
                {
                    _htSiteAccount.Remove(key);
                }

            }
        }



        public static string Get(ISql sqlMain, string compCode, Int32 siteNo)
        {

            lock (oLock)
            {

                String key = PaymentCacheObject.Key(compCode, siteNo);
                PaymentCacheObject? item = null;

                // Do we have the thing we need in the cache?
                if (_htSiteAccount.ContainsKey(key))
                {
                    // Yes
                    item = _htSiteAccount[key];
                    // A stale entry stays in item so the code below can update it rather than add
                    // it again.
                    if (item.Age < CacheSettings.MaxTgAccountCodeCacheAge)
                    {
                        return item.TgAccountCode;
                    }

                }

                // Not cache - or cache expired

                String value = Get_db(sqlMain, compCode, siteNo);

                // item is null only on a true miss. An expired entry is updated in place, which
                // keeps its dictionary key valid.
                if (item == null)
                {
                    item = new PaymentCacheObject(compCode, siteNo, value);
                    _htSiteAccount.Add(key, item);
                }
                else
                {
                    item.SetAccountCode(value);
                }

                // Whatever ExecScString returned is cached and served until the entry ages out.
                return value;
            }
           
        }

        /// <summary>
        /// An unknown member throws from the member query before any site lookup, so siteNo is set
        /// only once the member is resolved.
        /// </summary>
        public static string Get(ISql sqlMain, Int32 memCode, out Int32 siteNo)
        {
            MemberSiteObject memSite = GetMemberSite(sqlMain, memCode);
            siteNo = memSite.SiteNo;
            return Get(sqlMain, memSite.CompCode, memSite.SiteNo);
        }


        private static string Get_db(ISql sqlMain, String compCode, Int32 siteNo)
        {

            // The company code is escaped and the site number is an integer, so both are
            // concatenated directly into the query.
            string query = "SELECT tg_account_code FROM site WHERE comp_code = " + sqlMain.Esc(compCode) + " AND site_no = " + siteNo.ToString();
            return sqlMain.ExecScString(query);

        }

        // Lets cache the members site objects - to avoid having to talk to mysql too much
        // these are pretty stable as well
        private static MemberSiteObject GetMemberSite(ISql sqlMain, int memCode)
        {

            lock (oLock)
            {

                MemberSiteObject? item = null;

                // Do we have the thing we need in the cache?
                if (_htMemSiteMem.ContainsKey(memCode))
                {
                    // Yes
                    item = _htMemSiteMem[memCode];
                    // Unlike the site lookup, an expired member entry is removed and then re-added
                    // as a new object.
                    if (item.Age > CacheSettings.MaxTgAccountCodeCacheAge)
                    {
                        _htMemSiteMem.Remove(memCode);
                    }
                    else
                    {
                        return item;
                    }

                }

                // Calls the member overload of Get_db, which throws for an unknown member, so
                // nothing is cached on a miss.
                item = Get_db(sqlMain, memCode);
                _htMemSiteMem.Add(memCode, item);
                return item;
            }

        }
        private static MemberSiteObject Get_db(ISql sqlMain, Int32 memCode)
        {
            MemberSiteObject memSite;
            // memCode is an integer, so it is written into the query without escaping.
            String query = $"SELECT comp_code, site_no FROM member WHERE mem_code = {memCode}";

            using (IRtMySqlDataReader reader = sqlMain.Exec(query))
            {
                if (reader.Read())
                {
                    // Column 0 is comp_code and column 1 is site_no, in the order of the select
                    // list.
                    memSite = new MemberSiteObject(memCode, reader.GetString(0), reader.GetInt32(1));
                }
                else
                {
                    throw new Exception($"No such member: {memCode}");
                }
            }

            return memSite;
        }




    }



}
