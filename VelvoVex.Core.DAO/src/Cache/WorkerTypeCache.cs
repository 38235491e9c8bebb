/*
 * Caches, per member code, a flags value built by OR-ing every distinct type_code row for that
 * member, so repeated lookups skip the database until an entry is older than
 * CacheSettings.MaxMemberCacheAge. Get checks the shared dictionary under its lock, drops a stale
 * entry and rebuilds it through Get_Db, and Clear(memCode) removes one entry so the next Get
 * rereads it.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache
{
    /// <summary>
    /// Caches the worker types of a member (WorkerType is a Flags value combined from member_type_lnk).
    /// </summary>
    public static class WorkerTypeCache
    {
        private static readonly Dictionary<int, MemberWorkerType> _ht = new Dictionary<int, MemberWorkerType>();

        #region private class MemberWorkerType

        private class MemberWorkerType
        {
            public int MemCode { get; private set; }
            /// <summary>
            /// Set once at construction; Get compares it with UtcNow to decide whether the entry
            /// has expired.
            /// </summary>
            public DateTime LookupTime { get; private set; }
            public EWorkerType WorkerType { get; private set; }

            public MemberWorkerType(int memCode, EWorkerType tgCardIssue)
            {
                MemCode = memCode;
                LookupTime = DateTime.UtcNow;
                WorkerType = tgCardIssue;
            }

            public override string ToString()
            {
                return string.Format("[Data mem='{0}' lookup='{1}' workerType='{2}']", MemCode, LookupTime.MyDt(), WorkerType);
            }
        }
        #endregion // private class MemberWorkerType

        public static void Clear(int memCode)
        {
            lock (_ht)
            {
                if (_ht.ContainsKey(memCode))
                    _ht.Remove(memCode);
            }
        }

        public static EWorkerType Get(ISql sqlMain, int memCode)
        {
            // The lock is held across the database read, so a second caller for the same member
            // waits and then finds the entry, rather than also reading and hitting Add with a key
            // already present.
            lock (_ht)
            {
                if (_ht.ContainsKey(memCode))
                {   // check age
                    MemberWorkerType mwt = _ht[memCode];
                    if (DateTime.UtcNow - mwt.LookupTime < CacheSettings.MaxMemberCacheAge)
                        return mwt.WorkerType;      // HIT
                    else
                        _ht.Remove(memCode);        // refrech
                }
                EWorkerType ecit = Get_Db(sqlMain, memCode);      // get db data
                _ht.Add(memCode, new MemberWorkerType(memCode, ecit));    // save it to cache
                return ecit;
            }
        }

        private static EWorkerType Get_Db(ISql sqlMain, int memCode)
        {
            // If the member has no rows, the result stays NONE, and that value is cached like any
            // other.
            EWorkerType x = EWorkerType.NONE;
            string sqlSel = "SELECT DISTINCT type_code FROM member_type_lnk WHERE mem_code = " + memCode.ToString();
            using (var rdr = sqlMain.Exec(sqlSel))
            {
                while (rdr.Read())
                { 
                    // Each type_code text is parsed as an enum name or number, and text that
                    // matches neither makes Enum.Parse throw before anything is cached. For rows
                    // whose flags are 1 and 4, x ends as 5.
                    EWorkerType r = (EWorkerType)Enum.Parse(typeof(EWorkerType), rdr.GetString(0));
                    x |= r;
                }
            }
            return x;
        }
    }
}
