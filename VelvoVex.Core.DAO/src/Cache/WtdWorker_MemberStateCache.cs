using VelvoVex.Data.DataClients.Interface;
using System.Collections.Generic;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;

namespace VelvoVex.Core.DAO.Cache
{
    public static class WtdWorker_MemberStateCache
    {
        private static readonly object oLock = new object();
        /// <summary>
        /// Entries never expire and are never removed. Values change only through Set or a new
        /// lookup of a missing key.
        /// </summary>
        private static readonly Dictionary<int, byte>  _ht = new Dictionary<int, byte>();


        /// <summary>
        /// Return Enum value of numeric code, or null if mem_code does not exist in database.
        /// </summary>
        public static NationNumericCode? Get_AsNationCode(ISql sqlMain, int memCode) 
        {
            byte? ns = Get_AsByte(sqlMain, memCode);
            if (ns == null)
                return null;
            // The byte is cast without checking that it names a NationNumericCode member.
            return (NationNumericCode) ns.Value;
        }

        /// <summary>
        /// Read from cache, or database if needed.
        /// Return numeric nation code, or null if mem_code does not exist in database.
        /// </summary>
        public static byte? Get_AsByte(ISql sqlMain, int memCode)
        {
            byte? GetDb()
            {
                // ------------------------------------------------------
                string sqlSel = "SELECT member_state FROM wtd_worker WHERE mem_code = " + memCode.ToString();
                int? mbs = sqlMain.ExecScIntN(sqlSel);
                if (mbs != null)
                    return (byte)mbs.Value;
                return null;
            }

            // ------------------------------------------------------

            lock (oLock)
            {
                if (_ht.ContainsKey(memCode))
                    return _ht[memCode];        // retrieve from cache
            }

            // The query runs outside the lock, so two threads may both read. The second store
            // simply overwrites the first.
            byte? b = GetDb();
            // A missing member is not cached, so it is looked up again on the next call.
            if (b == null) 
                return null;    // member code does not exist - it may later be added to the databse - then we would get a new value

            lock (oLock)
            {
                if (_ht.ContainsKey(memCode))
                {
                    _ht[memCode] = b.Value;     // update cache
                }
                else
                {
                    _ht.Add(memCode, b.Value);     // update cache
                }
            }
            return b.Value;
        }

        public static void Set(ISql sqlMain, int memCode, NationNumericCode memberState)
        {
            Set(sqlMain, memCode, (byte) memberState);
        }
        
        public static void Set(ISql sqlMain, int memCode, byte memberState)
        {
            // The cache is written before the UPDATE. If ExecNon throws, the cache here keeps the
            // new value. If mem_code has no wtd_worker row, Get still returns the value set here.
            lock (oLock)
            {
                if (_ht.ContainsKey(memCode))
                {
                    _ht[memCode] = memberState;     // update cache
                }
                else
                {
                    _ht.Add(memCode, memberState);     // update cache
                }
            }
            // ------------------------------------------------------
            // 05-jun-2022 Setting Member State Updates 
            // -> wtd_worker - this is the master location
            MemberCache.SetMemberState(memCode, memberState);
            string sqlSel = "UPDATE wtd_worker SET member_state = " + memberState.ToString() + " WHERE mem_code = " + memCode.ToString();
            sqlMain.ExecNon(sqlSel);
        }
    }
}
