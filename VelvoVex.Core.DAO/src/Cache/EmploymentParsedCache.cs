/*
 * Keeps an in-memory copy of each member's employment records, loaded from the database in
 * start-date order and reused until it is older than CacheSettings.MaxMemberCacheAge. Every query
 * goes through GetCacheItem. GetCacheItem locks the shared dictionary and returns the stored
 * entry, or reloads it once that entry has aged out. Get_Detail compares a calendar day with the
 * ordered records and reports whether the day falls before them, inside one, in a gap, or after
 * them. Get_IsEmployed wraps Get_Detail, and Clear drops entries so that the next query reads
 * again.
 */
using MySqlConnector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache
{
	public static class EmploymentParsedCache
	{
		public enum EEmploymentPeriod
		{
			// member is employed
			employed,

			// employment starts after day
			before,

			// day is in gap between employment
			between,

			// employment finished before day
			after,

			// member not employed
			none
		}

		/// <summary>
		/// Keyed by member code; every read and write locks on this dictionary itself.
		/// </summary>
		private static readonly Dictionary<int, CacheItem> _ht = new Dictionary<int, CacheItem>();

		private class CacheItem
		{
			public int                                MemCode { get; private set; }
			public DateTime                           TRead   { get; private set; }
			public List<EmploymentParsed>             Data    { get; private set; }
			public TimeSpan                           Age { get { return DateTime.UtcNow - TRead; } }

			public CacheItem(int memCode, List<EmploymentParsed> data)
			{
				MemCode = memCode;
				TRead   = DateTime.UtcNow;
				Data    = data;
			}

			public override string ToString()
			{
				return $"[CacheItem MemCode='{MemCode}' TRead='{TRead.MyDt()}' Age='{Age.MyTime_DayHourMinSecMilli()}' DataItems='{Data.Count}']";
			}
		}

		public static void Clear(int memCode)
		{
			lock(_ht)
			{
				if (_ht.ContainsKey(memCode))
					_ht.Remove(memCode);
			}
		}

		public static bool Get_IsEmployed(ISql sqlMain, int memCode, DateTime day)
		{
			EEmploymentPeriod period=Get_Detail(sqlMain, memCode, day);
			return period==EEmploymentPeriod.employed;
		}

		public static TimeSpan Get_EmploymentGap(ISql sqlMain, int memCode, DateTime day)
		{
			// Takes the record with the latest StartDate whatever the list order. The result is
			// positive when that start lies after day: a start of 10 March and a day of 1 March
			// give 9 days.
			EmploymentParsed                          lastespColl=GetCacheItem(sqlMain, memCode).Data.OrderByDescending(x => x.StartDate).FirstOrDefault();
			if (lastespColl==null)
				throw new Exception("Member not employed");

			return lastespColl.StartDate-day;
		}

		public static bool Get_IsNewEmployment(ISql sqlMain, int memCode)
		{
			// True only for exactly one record; a member with none or several gets false.
			return GetCacheItem(sqlMain, memCode).Data.Count==1;
		}

		public static EEmploymentPeriod Get_Detail(ISql sqlMain, int memCode, DateTime day)
		{
			// some security on day...
			day=day.Date;

			CacheItem cacheItem=GetCacheItem(sqlMain, memCode);
			if (cacheItem.Data==null || cacheItem.Data.Count==0)
				return EEmploymentPeriod.none;

			// first employment
			// per definition this is not null
			EmploymentParsed                                first=cacheItem.Data.First();

			// Data is ordered by start_date, so First is the earliest record, and a day before its
			// start means employment has not begun.
			if (first.StartDate>day)
				return EEmploymentPeriod.before;

			// day is just at start of first employment
			if (first.StartDate==day)
				return EEmploymentPeriod.employed;

			// last employment
			EmploymentParsed                                last=cacheItem.Data.Last();
			// An open last record (null FinishDate) never yields after.
			if (last.FinishDate!=null && last.FinishDate<day)
				return EEmploymentPeriod.after;

			EmploymentParsed                                prev=null;
			foreach (EmploymentParsed esp in cacheItem.Data)
			{
				// Both ends are inclusive: a record from 1 Jan to 31 Jan counts 31 Jan as
				// employed.
				if (esp.StartDate<=day && (esp.FinishDate==null || esp.FinishDate.Value>=day))
					return EEmploymentPeriod.employed;

				// we're after the current employment
				if (prev!=null && prev.FinishDate!=null && prev.FinishDate.Value<day && esp.StartDate>day)
					return EEmploymentPeriod.between;

				prev=esp;
			}

			return EEmploymentPeriod.employed;
		}

		public static void Clear()
		{
			lock(_ht)
			{
				_ht.Clear();
			}
		}

		private static CacheItem GetCacheItem(ISql sqlMain, int memCode)
		{
			lock(_ht)
			{
				// first clear if already present
				if (_ht.ContainsKey(memCode))
				{
					CacheItem                             ci=_ht[memCode];
					// Expired entries are removed and reloaded below. The database read runs
					// inside the lock, so lookups for every member wait on it.
					if (ci.Age>CacheSettings.MaxMemberCacheAge)
						_ht.Remove(memCode);
					else
						return ci;
				}

				var                                       l=GetDataFromDb(sqlMain, memCode);
				CacheItem                                 cacheItem=new CacheItem(memCode, l);
				_ht.Add(memCode, cacheItem);
				return cacheItem;
			}
		}

		private static List<EmploymentParsed> GetDataFromDb(ISql sqlMain, int memCode)
		{
			// memCode is an int, so it is concatenated as a bare number. The ORDER BY is what lets
			// Get_Detail treat First and Last as earliest and latest.
			String                                    cond="mem_code = "+memCode+" ORDER BY start_date";
			return EmploymentParsed.SelectList(sqlMain, cond);
		}
	}
}
