/*
 * Classifies a member as a valid driver, valid non-driver or invalid and caches the result per
 * member code for CacheSettings.MaxRiskCacheAge. Check returns a fresh cached result under the
 * lock, or else replaces the entry with a new check. Check_Db builds that result from the member,
 * worker type and card caches.
 */
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Cache
{
    public static  class ValidRiskMembersCache 
    {
        public enum EValid
        {
            valid_driver,
            valid_non_driver,
            invalid,
        }

        private class ValidRiskMemberItem
        {
            public int MemCode { get; private set; }
            public DateTime CheckTime { get; private set; }
            public TimeSpan ItemAge => DateTime.UtcNow - CheckTime;
            public EValid Valid { get; private set; }

            public ValidRiskMemberItem(int memCode, EValid valid)
            {
                MemCode = memCode;
                Valid = valid;
                CheckTime = DateTime.UtcNow;
            }

            public override string ToString()
            {
                return $"[ValidRiscMemberItem mem='{MemCode}' valid='{Valid}' age='{ItemAge.MyTime()}']";
            }
        }

        private static readonly Dictionary<int, ValidRiskMemberItem> _ht = new Dictionary<int, ValidRiskMemberItem>();

        public static EValid Check(ISql sqlMain, int memCode)
        {
            lock (_ht)
            {
                ValidRiskMemberItem item;
                if (_ht.ContainsKey(memCode))
                {
                    item = _ht[memCode];
                    // The age must be strictly below the limit, so an entry exactly at the limit
                    // is checked again.
                    if ( item.ItemAge < CacheSettings.MaxRiskCacheAge )
                        return item.Valid;

                    _ht.Remove(memCode);
                }

                EValid valid = Check_Db(sqlMain, memCode);
                item = new ValidRiskMemberItem(memCode, valid);
                // Invalid results are cached as well, so a member who becomes valid is seen only
                // once the entry expires.
                _ht.Add(memCode, item);
                
                return item.Valid;
            }
        }

        /// <summary>
        /// The rules run in order and the first failing one returns invalid; only a member who
        /// passes them all is split by whether a short card number exists.
        /// </summary>
        private static EValid Check_Db(ISql sqlMain, int memCode)
        {
            Member? mem = MemberCache.Get( sqlMain, memCode, false, false );

            if (mem == null)
                return EValid.invalid;

            //person removed on system level
            if (mem.Deleted)
                return EValid.invalid;

            //company routh has finished
            if (mem.FinishDate != null && mem.FinishDate.Value < DateTime.UtcNow.Date)
                return EValid.invalid;

            //target person is not worker - invalid
            if ((WorkerTypeCache.Get(sqlMain, memCode) & EWorkerType.WORKER) == 0)
                return EValid.invalid;

            if (string.IsNullOrEmpty(TgCard2MemCodeCache.GetCardNoShort(sqlMain, memCode)))
                return EValid.valid_non_driver;
            
            return EValid.valid_driver;
        }
    }
}
