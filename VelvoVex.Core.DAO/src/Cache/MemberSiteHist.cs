using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Foundation.BaseException;
using VelvoVex.Data.DataClients;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.BusinessIntelligence;
using Newtonsoft.Json;

////For a member, what site has been the member record at time stamp t?
namespace VelvoVex.Core.DAO.Cache
{
    /// <summary>
    /// Stores a cached table version of the tg_site_hist for a member.
    /// This indicates what the "TgMem.site" value was for a telegram.
    /// </summary>
    public class MemberSiteHist
    {
        /// <summary>
        /// The date set in this is UTC.  Remember that t (the telegram) is always UTC
        /// </summary>
        private static readonly DateTime dtMM = new DateTime(2000, 1, 1);

        /// <summary>
        /// Every change point from the start onwards, plus one entry at or before the start. Get
        /// relies on this list being sorted by T.
        /// </summary>
        private readonly List<SiteHistDayRec> _fullCacheHist = new List<SiteHistDayRec>();
        /// <summary>
        /// Keyed by UTC date. Each list opens with an entry at midnight of that day, followed by
        /// the points in the day where the site changed.
        /// </summary>
        private readonly Dictionary<DateTime, List<SiteHistDayRec>> _cacheByDay = new Dictionary<DateTime, List<SiteHistDayRec>>();

        /// <summary>
        /// The member this site cache is for.
        /// </summary>
        public int MemCode {
            get;
            private set;
        }

        /// <summary>
        /// The date of the first timestamp for the cache
        /// </summary>
        public DateTime DtStart {
            get;
            private set;
        }

        /// <summary>
        /// Is the site set in the member telegram.
        /// This will only be the same as StartingSiteNo IF the member record is the earliest one.
        /// </summary>
        public int MemberRecordSiteNo {
            get;
            private set;
        }

        /// <summary>
        /// This is the site that the member was at when we started the first day, because the member might have moved on that first day.
        /// </summary>
        public int StartingSiteNo { get; private set; }

        public override string ToString() {
            string s = MemCode.ToString() + "-'" + DtStart.ToString("yyyy-MM-dd HH:mm") + "'";
            foreach(SiteHistDayRec hDay in _fullCacheHist) {
                s = s + "-[" + hDay.T.ToString("yyyy-MM-dd HH:mm") + " : " + hDay.SiteNo.ToString() + "]";
            }
            return s;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sqlMain">Needed to load the member data record</param>
        /// <param name="sqlPar">For reading the history records</param>
        /// <param name="memCode">The member to load</param>
        /// <param name="dtStart">The DateTime of the beginning of the cache</param>
        public MemberSiteHist(ISql sqlMain, ISql sqlPar, int memCode, DateTime dtStart) {
            // DtStart keeps the value as passed. Only the local copy below is cut to whole minutes
            // for the query.
            MemCode = memCode;
            DtStart = dtStart;

            //Get the set value from the member cache, as opposed to the member table,
            StartingSiteNo = MemberRecordSiteNo = MemberCache.Get(sqlMain, memCode, true, false).SiteNo;

            //Make sure the start time (t) has 0 seconds.
            dtStart = new DateTime(dtStart.Year, dtStart.Month, dtStart.Day, dtStart.Hour, dtStart.Minute, 0);

            //Gget all the site records from our start date onwards
            string sql = "SELECT t, site FROM tg_site_hist WHERE mem_code = " + memCode.ToString() + " AND t >= " + sqlMain.Esc(dtStart) + " ORDER BY t";

            using(IRtMySqlDataReader dr = sqlPar.Exec(sql)){
                //Load in all site records in our range.
                while(dr.Read()) {
                    DateTime t = dr.GetDateTime(0);
                    int site = dr.GetInt32(1);

                    //Add the full range cache
                    SiteHistDayRec rec = new SiteHistDayRec(t, dr.GetInt32(1));
                    _fullCacheHist.Add(rec);

                    //Add the start of the day cache.

                    //First, get the day without the hours, minutes and seconds.
                    DateTime dtKey = t.Date;

                    //Does the exist in our cache?
                    if(!_cacheByDay.ContainsKey(dtKey)) {
                        //No, make it so.
                        _cacheByDay.Add(dtKey, new List<SiteHistDayRec>());

                        //We have a new day, so we must add the record of the start of the day, which might be the same as previous day
                        _cacheByDay[dtKey].Add(new SiteHistDayRec(dtKey, site));

                    } else {
                        //If the site changes, then we need to add a new item for the change point.
                        if(_cacheByDay[dtKey].Last().SiteNo != site) {
                            // Repeated records with the same site within a day are collapsed. The
                            // first record of a day is stored at midnight rather than at its own
                            // time.
                            _cacheByDay[dtKey].Add(rec);
                        }
                    }
                }
            }
            //If there is not record, then we will use the member record.
            if(_fullCacheHist.Count == 0) {
                // With no history from the start onwards, one entry at 2000-01-01 carries the
                // member record's site. Get then returns that site for every time.
                SiteHistDayRec hDay = new SiteHistDayRec(dtMM, MemberRecordSiteNo);
                _fullCacheHist.Add(hDay);

                if(!_cacheByDay.ContainsKey(hDay.T.Date)) {
                    _cacheByDay.Add(hDay.T.Date, new List<SiteHistDayRec>());
                }
                _cacheByDay[hDay.T.Date].Add(hDay);

            } else {
                //See if we have a record for before our cache start date.
                //We should have a record, because of cache initialisation.
                sql = "SELECT t, site FROM tg_site_hist WHERE t = (SELECT MAX(t) FROM tg_site_hist WHERE mem_code = " + memCode.ToString() + " AND t < " + sqlPar.Esc(dtStart) + ") AND mem_code = " + memCode.ToString();
                using(IRtMySqlDataReader dr = sqlPar.Exec(sql)) {
                    SiteHistDayRec hDay;
                    if(dr.Read()) {
                        // Seeds FillInEmptyCacheByDayRecords, so days before the first loaded
                        // change take the site held before the start.
                        StartingSiteNo = dr.GetInt32(1);
                        hDay = new SiteHistDayRec(dr.GetDateTime(0), StartingSiteNo);
                    } else {
                        //Member has no history, thus use the one in the tg_mem record.
                        hDay = new SiteHistDayRec(dtMM, MemberRecordSiteNo);
                    }
                    // This entry is appended after the loaded rows, which is why both collections
                    // are sorted at the end.
                    _fullCacheHist.Add(hDay);

                    if(!_cacheByDay.ContainsKey(hDay.T.Date)) {
                        _cacheByDay.Add(hDay.T.Date, new List<SiteHistDayRec>());
                    }
                    _cacheByDay[hDay.T.Date].Add(hDay);
                }
            }

            ///After all that, there is no guarantee that we have a cache entry for each DateTime day, so we will add them all now.
            FillInEmptyCacheByDayRecords();

            //Just to sort it all out into the right order, as loaded from "order by t".
            _fullCacheHist.Sort();

            // A day list can receive the earlier entry after its midnight entry, so each list is
            // sorted as well.
            foreach(List<SiteHistDayRec> cacheList in _cacheByDay.Values) {
                cacheList.Sort();
            }
        }

        /// <summary>
        /// Fills in any missing cache records.
        /// This is required when there is a day without a change in site, so that a data analysis of Day by Day doesn't miss any days.
        /// </summary>
        private void FillInEmptyCacheByDayRecords() {
            //We fill in every day up to and including today.
            DateTime dtToday = DateTime.UtcNow.Date;

            // Example: start 1 Mar, StartingSiteNo 4, change to 7 on 3 Mar. Then 1 and 2 Mar get
            // site 4, 3 Mar keeps its list, and 4 Mar to today get 7.
            int lastSiteNo = StartingSiteNo;

            // Walks every UTC day from the start date up to and including today, one day per step.
            for(DateTime dt = DtStart.Date; dt <= dtToday; dt += TimeSpan.FromDays(1)) {

                if(!_cacheByDay.ContainsKey(dt)) {
                    //Add in a new record, registering that the site didn't change.
                    _cacheByDay.Add(dt, new List<SiteHistDayRec>());
                    _cacheByDay[dt].Add(new SiteHistDayRec(dt, lastSiteNo));

                } else {
                    // Carries forward the site of the latest loaded entry on this day.
                    lastSiteNo = _fullCacheHist.Where(r => r.T.Date == dt).OrderBy(r => r.T).Last().SiteNo;
                }
            }
        }

        /// <summary>
        /// Days outside the filled range return an empty sequence. Otherwise the internal list
        /// itself is returned, not a copy.
        /// </summary>
        public IEnumerable<SiteHistDayRec> GetAllForDay(DateTime t) {
            t = t.Date;
            if(!_cacheByDay.ContainsKey(t)) {
                return Enumerable.Empty<SiteHistDayRec>();
            }
            return _cacheByDay[t];
        }

        /// <summary>
        /// Gets the value of "site" for a telegram that was made at time "t"
        /// </summary>
        /// <param name="t">The UTC time of the telegram</param>
        /// <returns>The value of site</returns>
        public int Get(DateTime t) {
            //Make sure the requested time does not have any seconds.
            t = t.ZeroSeconds();

            // Times before DtStart are refused rather than answered from a partial history.
            if(t < DtStart) { //were not caching this far back.
                throw new DateOutsideCacheException("MemberSiteHist out of range.  memCode=" + MemCode.ToString() + ", cache start='" + DtStart.ToString("yyyy-MM-dd HH:mm") + "', request date='" + t.ToString("yyyy-MM-dd HH:mm") + "'");
            }

            // Used only when no entry has T at or before t.
            int siteNo = MemberRecordSiteNo;

            // The last entry with T <= t wins. Example: 08:00 site 3 and 14:30 site 5 give 3 at
            // 14:29 and 5 at 14:30.
            foreach(SiteHistDayRec hDay in _fullCacheHist) {
                if(hDay.T > t) {
                    break;
                }
                siteNo = hDay.SiteNo;
            }
            return siteNo;
        }

        /// <summary>
        /// Reads the database directly. The strict "t &lt;" skips a row stamped exactly at t,
        /// unlike Get, which counts an entry with T == t. With no earlier row, the member cache
        /// site is used.
        /// </summary>
        public static int GetSingle(ISql sqlMain, ISql sqlPar, DateTime t, int memCode) {
            //Make sure the requested time does not have any seconds.
            t = t.ZeroSeconds();

            //See if we have a record for before our cache start date.
            string sql = "SELECT site FROM tg_site_hist WHERE t = (SELECT MAX(t) FROM tg_site_hist WHERE mem_code = " + memCode.ToString() + " AND t < " + sqlPar.Esc(t) + ") AND mem_code = " + memCode.ToString();
            using(IRtMySqlDataReader dr = sqlPar.Exec(sql))
                if(dr.Read()) {
                    return dr.GetInt32(0);
                } else {
                    return MemberCache.Get(sqlMain, memCode, true, false).SiteNo;
                }
        }

        public static void Write(ISql sqlPar, string compCode, int memCode, DateTime t, SiteEn siteEn) {
            Write(sqlPar, compCode, memCode, t, siteEn.siteAct, siteEn.logic, siteEn.source);
        }
        public static void Write(ISql sqlPar, string compCode, int memCode, DateTime t, int site, ELogic logic, ESource source) {
            // Only entries with both a logic and a source are written.
            if(logic == ELogic.do_not_write) { //"do_not_write" applies when at 0-5 und site is not detemined.
                //Don't store this in the site logger.
                return;
            }
            if(source == ESource.do_not_write) {//Don't edit this one.
                //Don't store this in the site logger.
                return;
            }

            string sql;
            string strLogic;
            // by_default is stored as the text "default". Every other value is stored under its
            // enum name.
            if(logic == ELogic.by_default) {
                strLogic = "default";
            } else {
                strLogic = logic.ToString();
            }
            string strSource = source.ToString();

            //Make sure the requested time does not have any seconds.
            t = t.ZeroSeconds();

            // Seconds are already zeroed, so writes within the same minute target the same t.
            // REPLACE overwrites any existing row that clashes on a unique key.
            sql = "REPLACE INTO tg_site_hist (mem_code, t, site, edited, logic, source) VALUES (" + memCode.ToString() + "," + sqlPar.Esc(t) + "," + site.ToString() + ",FALSE," + sqlPar.Esc(strLogic) + "," + sqlPar.Esc(strSource) + ")";
            sqlPar.ExecNon(sql);

            //Update the existing site count.  Not a big problem if this fails because the tg_site_hist is authorative.
            try {
                //Does the t-1(sec) board exist in the future?
                sql = "t > " + sqlPar.Esc(t) + " AND mem_code = " + memCode.ToString() + " ORDER BY t LIMIT 1";
                // The next later change point bounds the day range that this write owns.
                TgSiteHist tgNextBoard = TgSiteHist.SelectList(sqlPar, sql, false).FirstOrDefault();

                //If there is a next board, then use that is our last day.
                //Otherwise, stop just before today.
                DateTime dtUpTo = tgNextBoard != null ? tgNextBoard.T.AddDays(-1) : DateTime.UtcNow.Date;

                //Bulk update all the member_day_site rows.
                sql = "UPDATE member_day_site SET site = " + site.ToString() + " WHERE mem_code = " + memCode.ToString() + " AND site != " + site.ToString() + " AND t BETWEEN " + sqlPar.EscDate(t) + " AND " + sqlPar.EscDate(dtUpTo);
                // Rows already holding this site are left untouched.
                sqlPar.ExecNon(sql);

            } catch(Exception e) {
                // Failures are recorded and swallowed, so the caller still sees the history write
                // as done.
                RTException.AddException(e);
            }
        }
    }

    /// <summary>
    /// Ordered by T only. List.Sort uses the typed CompareTo.
    /// </summary>
    public class SiteHistDayRec : IComparable<SiteHistDayRec> {
        public DateTime T { get; private set; }
        public int SiteNo { get; private set; }
        /// <summary>
        /// Leaves T at DateTime.MinValue and SiteNo at 0.
        /// </summary>
        public SiteHistDayRec() { }
        internal SiteHistDayRec(DateTime t, int site) {
            T = t; SiteNo = site;
        }
        public override string ToString() {
            return string.Format("[SiteHistDayRec t=\"{0}\" site=\"{1}\"]", T.MyDt(), SiteNo);
        }
        /// <summary>
        /// An object of any other type compares as equal.
        /// </summary>
        public int CompareTo(object obj) {
            if(obj.GetType() != typeof(SiteHistDayRec)) {
                return 0;
            }
            SiteHistDayRec hdr = (SiteHistDayRec)obj;
            if(hdr.T < T) {
                return 1;
            }
            if(hdr.T > T) {
                return -1;
            }
            return 0;
        }

        public int CompareTo(SiteHistDayRec other) {
            return T.CompareTo(other.T);
        }
    }

    public class DateOutsideCacheException : Exception {
        public DateOutsideCacheException(string m) : base(m) { }
    }
}
