using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Foundation.BaseException;
using VelvoVex.Core.DAO.BI.Objects;
using System.Data;
using VelvoVex.Core.DAO.EmploymentMap;
using VelvoVex.Core.DAO.Cache;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;

namespace VelvoVex.Core.DAO.EmploymentMap
{
    /// <summary>
    /// This class contains all methods that is used to determin if an employee was employed on a certain day or not.
    /// It also contains caches that tell whether a member or a company is in demo for this application session.
    /// </summary>
    public static class BuildEmploymentMap
    {
        private static readonly TimeSpan tsOneDay = TimeSpan.FromDays(1);
        /// <summary>
        /// Entries are never removed or refreshed, so a status change only shows after the process
        /// restarts. Every access is done under a lock on the dictionary itself.
        /// </summary>
        private static readonly Dictionary<int, bool> _htMemOnDemo = new Dictionary<int, bool>();
        private static readonly Dictionary<string, bool> _htCompOnDemo = new Dictionary<string, bool>();
        public static List<DateTime> SetMap_Default(ISql sqlMain, ISql sqlPar, int memCode, char cSource, DateTime? forceStartDate, Log.LogDelegate logDelegate = null, DateTime? forceTestDate = null) {
            // The date range object resolves the actual start and end dates. Those dates, not
            // forceStartDate, drive both the builder and the stored defaults date.
            EmploymentMap_DateRange dr = new EmploymentMap_DateRange(sqlMain, memCode, forceStartDate, null, forceTestDate, logDelegate);
            BuildEmploymentMap_Default eb = new BuildEmploymentMap_Default(sqlMain, sqlPar, memCode, dr.DateStart, dr.DateEnd,
                cSource, logDelegate);
            if (!forceTestDate.HasValue) {   //forceTestDate is only used for test-purposes - so the defaults date is not stored when it is set.
                SetDefaultsDate(sqlMain, memCode, dr.DateEnd);
            }
            return eb.DaysEmployed();
        }

        public static List<DayRecord> SetMap_Default_ReturnFullRecords(ISql sqlMain, ISql sqlPar, int memCode, char cSource, DateTime? forceStartDate = null, DateTime? forceEndDate = null, Log.LogDelegate logDelegate = null)
        {
            var dr = new EmploymentMap_DateRange(sqlMain, memCode, forceStartDate, forceEndDate, null, logDelegate);
            var eb = new BuildEmploymentMap_Default(sqlMain, sqlPar, memCode, dr.DateStart, dr.DateEnd, cSource, logDelegate);
            // Unlike SetMap_Default, the date is always stored here, even when forceEndDate is
            // given.
            SetDefaultsDate(sqlMain, memCode, dr.DateEnd);
            return eb.GetTgEmployMap();
        }

        public static void SetMap_UnattendedAgency(ISql sqlMain, ISql sqlPar, int memCode, char cSource, Log.LogDelegate logDelegate = null) {
            //Har lige omdøbt det til UnattendedAgency day for ikke at blande en lønmæssig arbejdstid med registreret arbejdstid 
            //sammen med andre kørselsdata i driver chart.
            EmploymentParser jcp = new EmploymentParser(sqlMain, memCode, logDelegate);
            jcp.ParseData(sqlMain);
            // Only the constructor is used. The instance is not kept or called.
            BuildEmploymentMap_UnnatendedAgency eb = new BuildEmploymentMap_UnnatendedAgency(sqlMain, sqlPar, memCode, cSource, logDelegate);
        }

        public static EmployMapDayCollection GetEmployMap(ISql sqlPar, int memCode, DateTime dtFrom, DateTime dtTo) {
            EmployMapDayCollection resHt = new EmployMapDayCollection();
            string sql = $"SELECT t FROM tg_employ_map_p WHERE mem_code = {memCode} AND t BETWEEN {SqlBase.escDate(dtFrom)} AND {SqlBase.escDate(dtTo)} AND is_set = TRUE";
            using (var dr = sqlPar.Exec(sql)) {
                while(dr.Read())
                    resHt.Add(dr.GetDateTime(0), true);
            }
            // Stepping starts from dtFrom's time of day. The last date is reached only if that
            // time is not later than dtTo's, and days not returned as set are added as false.
            DateTime dt = dtFrom;
            while(dt <= dtTo) {
                if(!resHt.contains(dt.Date)) {
                    resHt.Add(dt.Date, false);
                }
                dt += tsOneDay;
            }
            return resHt;
        }
        private static void SetDefaultsDate(ISql sqlMain, int memCode, DateTime dtEnd) {
            // The stored date is the day before dtEnd. For example, a dtEnd on the 10th stores the
            // 9th.
            DateTime dateCalcedEnd = dtEnd.AddDays(-1);
            // The WHERE clause only moves the date forward or fills a NULL. A shorter run never
            // moves it back.
            string updateSQL = Environment.NewLine +
                $"update member set tg_last_employ_set_defaults_date = {SqlBase.escDate(dateCalcedEnd)} where mem_code = {memCode} " + Environment.NewLine +
                $"AND (tg_last_employ_set_defaults_date IS NULL OR tg_last_employ_set_defaults_date < {SqlBase.escDate(dateCalcedEnd)})";
            sqlMain.ExecNon(updateSQL);
        }

        /// <summary>
        /// This method test if any member of the company has membership of RTD in Demo. It uses the Dictionary _htCompOnDemo for this session. The dictionary
        /// isn´t updated during the session. So remember this <b>if you are testing</b>. The dictionary is locked when it is used since the method can be used by
        /// many threads at the same time. The values used in the membership-query made in the IsDemo_Int method are cached in this class so we don´t have to do that
        /// method that often. Remember, if you are testing on data in the database that isn´t fetched by the methods in this class or you change the expire-date of something, you
        /// should remember to kill the appserver and start it again. In that way you clear the cache.
        /// </summary>
        /// <param name="sqlMain"></param>
        /// <param name="compCode"></param>
        /// <returns>bool on if the company has anu members in demo.</returns>
        public static bool IsDemo(ISql sqlMain, string compCode) {
            bool Ret;
            lock(_htCompOnDemo) {
                if(_htCompOnDemo.ContainsKey(compCode))
                    return _htCompOnDemo[compCode];
            }
            // The query runs outside the lock so one slow lookup does not block other threads. Two
            // threads can both miss and query the same company, and the later result overwrites
            // the earlier one.
            Ret = IsDemo_Int(sqlMain, compCode);
            lock(_htCompOnDemo) {
                if(_htCompOnDemo.ContainsKey(compCode))
                    _htCompOnDemo[compCode] = Ret;
                else
                    _htCompOnDemo.Add(compCode, Ret);
            }
            return Ret;
        }


        /// <summary>
        /// This method test if a member is in demo. In this class´ methods it is mainly used to set TBD-data for the time up to tomorrow.
        /// This has to be done because data are set from these members´ own clock´s time which can be different from the time the appserver uses
        /// when setting or pulling data to/from the database.
        /// The method is meant to run fast and is therefor using a cache. The cache is based on dictionaries in the class. The
        /// dictionaries are locked when used since the methods can be used by many threads at the same time. Remember, if you are testing on data 
        /// in the database that isn´t fetched by the methods in this class or you change the expire-date of something, you
        /// should remember to kill the appserver and start it again. In that way you clear the cache.
        /// </summary>
        /// <param name="sqlMain"></param>
        /// <param name="memCode"></param>
        /// <returns></returns>
        public static bool IsDemo(ISql sqlMain, int memCode) {
            bool Ret;
            lock(_htMemOnDemo) {
                if(_htMemOnDemo.ContainsKey(memCode))
                    return _htMemOnDemo[memCode];
            }
            // The query runs outside the lock so other members' lookups are not blocked.
            // Concurrent misses on the same member may query twice, and the last writer wins.
            Ret = IsDemo_Int(sqlMain, memCode);
            lock(_htMemOnDemo) {
                if(_htMemOnDemo.ContainsKey(memCode))
                    _htMemOnDemo[memCode] = Ret;
                else
                    _htMemOnDemo.Add(memCode, Ret);
            }
            return Ret;
        }

        private static bool IsDemo_Int(ISql sqlMain, int memCode) {
            Member mem = MemberCache.Get(sqlMain, memCode, true, false);
            string cntryCode = CompanyCache.Get(sqlMain, mem.CompCode).ServiceCountry;
            string SQL = "SELECT " + Environment.NewLine +
                "    membership_status, demo_expiry" + Environment.NewLine +
                "FROM " + Environment.NewLine +
                "    membership " + Environment.NewLine +
                "        JOIN service ON service.service_code = membership.service_code and service.country_code = " + SqlBase.esc(cntryCode) + Environment.NewLine +
                "WHERE " + Environment.NewLine +
                "    service_type = 'RTD' AND comp_code = " + SqlBase.esc(mem.CompCode);
            using(var dr = sqlMain.Exec(SQL)) {
                // Only the first matching membership row is used. A company with no such row
                // raises an error instead of returning false.
                if(!dr.Read()) {
                    throw new Exception("Company " + mem.CompCode + " does not seem to have membership of any Tachomaster products.");
                }
                string memberStatus = dr.GetString(0);
                DateTime expiryDate;
                switch(memberStatus) {
                    case "demo":
                    case "live":
                        try {
                            // For demo and live, a demo_expiry that cannot be read as a date, such
                            // as NULL, raises an error.
                            expiryDate = dr.GetDateTime(1);
                        }
                        catch(Exception e) {
                            throw new Exception("Company " + mem.CompCode + " has an illigal demo_expiry value in membership:\r\n" + e.Message);
                        }
                        break;
                    // This status counts as demo whatever its expiry.
                    case "demo_reset_on_next_login":
                        return true;
                    // Any other status is not demo, and its expiry is not checked.
                    default:
                        return false;
                }
                // The expiry day itself still counts. A "live" status also returns true while
                // demo_expiry is today or later. This compares with local time, while the company
                // check uses UTC.
                return expiryDate >= DateTime.Now.Date;
            }
        }

        private static bool IsDemo_Int(ISql sqlMain, string compCode) {
            string cntryCode = CompanyCache.Get(sqlMain, compCode).ServiceCountry;
            string SQL = "SELECT " + Environment.NewLine +
                "    membership_status, demo_expiry" + Environment.NewLine +
                "FROM " + Environment.NewLine +
                "    membership " + Environment.NewLine +
                "        JOIN service ON service.service_code = membership.service_code and service.country_code = " + SqlBase.esc(cntryCode) + Environment.NewLine +
                "WHERE " + Environment.NewLine +
                "    service_type = 'RTD' AND comp_code = " + SqlBase.esc(compCode);
            using(var dr = sqlMain.Exec(SQL)) {
                if(!dr.Read()) {
                    throw new Exception("Company " + compCode + " does not seem to have membership of any Tachomaster products.");
                }
                string memberStatus = dr.GetString(0);
                DateTime expiryDate;
                switch(memberStatus) {
                    case "demo":
                    case "live":
                        try {
                            expiryDate = dr.GetDateTime(1);
                        }
                        catch(Exception e) {
                            throw new Exception("Company " + compCode + " has an illigal demo_expiry value in membership:\r\n" + e.Message);
                        }
                        break;
                    case "demo_reset_on_next_login":
                        return true;
                    default:
                        return false;
                }
                // The expiry day itself still counts. This compares with the UTC date, so near
                // midnight it can differ from the member check, which uses local time.
                return expiryDate >= DateTime.UtcNow.Date;
            }
        }
    }
}
