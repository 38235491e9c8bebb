/*
 * Caches the member state of tg_img_meta rows with no expiry. The same record objects are indexed
 * both by tg_card_img id and by tg_img_meta id. Lookups check the maps under oLock and count a Hit
 * or Miss. On a miss they query tg_img_meta after releasing the lock and add what they find. Two
 * threads missing on the same id can both query, and the first insert by card-image id is kept.
 */
#nullable enable

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;
using System.Collections.Generic;
using System.Linq;
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace VelvoVex.Core.DAO.Cache
{
    public static class TgCardImg_MemberStateCache
    {
        /// <summary>
        /// Keyed by tg_card_img id, which is the tg_img_meta.tg_card_img_id column.
        /// </summary>
        private static readonly Dictionary<long, TgCardImg_CacheRec> _ht_tgCardImg = new Dictionary<long, TgCardImg_CacheRec>();
        /// <summary>
        /// Keyed by tg_img_meta.id. It shares record objects with _ht_tgCardImg.
        /// </summary>
        private static readonly Dictionary<long, TgCardImg_CacheRec> _ht_tgImgMeta = new Dictionary<long, TgCardImg_CacheRec>();
        private static readonly object oLock = new object();
        /// <summary>
        /// Hit and Miss count lookups across both maps and are set back to zero by ResetStats.
        /// </summary>
        public static int Hit { get; private set; } = 0;
        public static int Miss { get; private set; } = 0;


        /// <summary>
        /// For a card-image id already present, nothing changes in either map. For a new one, the
        /// record replaces any entry under the same meta id.
        /// </summary>
        public static void Set(long tgCardImg_Recid, long tgImgMeta_Id, NationNumericCode? memberState)
        {
            lock (oLock)
            {
                if (_ht_tgCardImg.ContainsKey(tgCardImg_Recid))
                {
                    // Ignore, the caller should not insert duplicates.
                    return;
                }

                TgCardImg_CacheRec rec = new TgCardImg_CacheRec(tgCardImg_Recid, tgImgMeta_Id, memberState);
                _ht_tgCardImg.Add(tgCardImg_Recid, rec);

                if (_ht_tgImgMeta.ContainsKey(tgImgMeta_Id))
                {
                    _ht_tgImgMeta[tgImgMeta_Id] = rec;
                }
                else
                {
                    _ht_tgImgMeta.Add(tgImgMeta_Id, rec);
                }
            }
        }


        public static NationNumericCode? Get_TgCardImg(ISql sqlMain, long recId)
        {
            lock (oLock)
            {
                if (_ht_tgCardImg.ContainsKey(recId))
                {
                    Hit++;
                    return _ht_tgCardImg[recId].MemberState;
                }
                Miss++;
            }
            // The database call runs after the lock is released.
            TgCardImg_CacheRec? rec = GetDb_TgCardImg();
            // Ids with no tg_img_meta row are not cached, so each lookup of them queries again.
            if (rec == null)
            {
                // It is possible to have no value.
                return null;
            }

            Set(rec.TgCardImg_RecId, rec.TgImgMeta_Id, rec.MemberState);
            return rec.MemberState;

            // Local function using the captured sqlMain and recId. It reads only the first
            // matching row.
            TgCardImg_CacheRec? GetDb_TgCardImg()
            {
                string sqlPt2 = "SELECT member_state, id FROM tg_img_meta WHERE tg_card_img_id = " + recId;
                using (IRtMySqlDataReader dr = sqlMain.Exec(sqlPt2))
                {
                    if (dr.Read())
                    {
                        // member_state may be NULL. The int? constructor casts it to the enum,
                        // keeping null as null.
                        int? ms = dr.GetInt32N(0);
                        long id = dr.GetInt64(1);
                        return new TgCardImg_CacheRec(recId, id, ms);
                    }
                    return null;
                }
            }

        }


        public static void ResetStats()
        {
            Miss = Hit = 0;
        }

        /// <returns>
        /// The result(s) include all parameter values either with no results or with 
        /// results.
        /// </returns>
        public static Dictionary<long, NationNumericCode?> Get_TgCardImg(ISql sqlMain, IEnumerable<long> cardImgRecIdItems)
        {
            // Gets one entry for every distinct requested id. The value is null when neither the
            // cache nor the database gives a state.
            Dictionary<long, NationNumericCode?> retval = new Dictionary<long, NationNumericCode?>();

            lock (oLock)
            {
                foreach (long prop in cardImgRecIdItems)
                {
                    // Repeated ids are handled once and counted once as a Hit or Miss.
                    if (!retval.ContainsKey(prop))
                    {
                        if (_ht_tgCardImg.ContainsKey(prop))
                        {
                            retval.Add(prop, _ht_tgCardImg[prop].MemberState);
                            Hit++;
                        }
                        else
                        {
                            retval.Add(prop, null);
                            Miss++;
                        }
                    }

                }
            }


            // Selects every id whose value is still null, which includes ids cached with a null
            // member state. For input 5, 7, 5 with only 5 cached with a state, the query covers
            // just 7.
            string[] qryItems = retval.Where(x => !x.Value.HasValue).Select(x => x.Key.ToString()).ToArray();
            if (qryItems.Count() != 0)
            {
                // The ids are longs converted with ToString, so they go into the IN list without
                // escaping.
                string sqlPt2 = "SELECT id, tg_card_img_id, member_state FROM tg_img_meta WHERE tg_card_img_id IN (" + string.Join(",", qryItems) + ")";
                using (IRtMySqlDataReader dr = sqlMain.Exec(sqlPt2))
                {
                    while (dr.Read())
                    {
                        int? ms = dr.GetInt32N(2);
                        TgCardImg_CacheRec rec = new TgCardImg_CacheRec(dr.GetInt64(1), dr.GetInt64(0), ms);
                        // The lock is taken again for each row. Unlike Set, existing entries in
                        // both maps are kept rather than replaced.
                        lock (oLock)
                        {
                            if (!_ht_tgCardImg.ContainsKey(rec.TgCardImg_RecId))
                            {
                                _ht_tgCardImg.Add(rec.TgCardImg_RecId, rec);
                            }
                            if (!_ht_tgImgMeta.ContainsKey(rec.TgImgMeta_Id))
                            {
                                _ht_tgImgMeta.Add(rec.TgImgMeta_Id, rec);
                            }
                        }
                        // A row overwrites the null placeholder. Ids with no row keep null in the
                        // result.
                        retval[rec.TgCardImg_RecId] = rec.MemberState;
                    }
                }
            }

            return retval;
        }



        /// <summary>
        /// Mirrors Get_TgCardImg but looks up by tg_img_meta id. It shares the same Hit and Miss
        /// counters.
        /// </summary>
        public static NationNumericCode? Get_TgImgMeta(ISql sqlMain, long id)
        {
            lock (oLock)
            {
                if (_ht_tgImgMeta.ContainsKey(id))
                {
                    Hit++;
                    return _ht_tgImgMeta[id].MemberState;
                }
                Miss++;
            }
            TgCardImg_CacheRec? rec = GetDb_TgImgMeta();
            if (rec == null)
            {
                // It is possible to have no value.
                return null;
            }

            // Set is keyed first by the card-image id read from the row, so an existing entry
            // under that id leaves both maps unchanged.
            Set(rec.TgCardImg_RecId, rec.TgImgMeta_Id, rec.MemberState);
            return rec.MemberState;

            TgCardImg_CacheRec? GetDb_TgImgMeta()
            {
                string sqlPt2 = "SELECT member_state, tg_card_img_id FROM tg_img_meta WHERE id = " + id;
                using (IRtMySqlDataReader dr = sqlMain.Exec(sqlPt2))
                {
                    if (dr.Read())
                    {
                        int? ms = dr.GetInt32N(0);
                        long imgId = dr.GetInt64(1);
                        return new TgCardImg_CacheRec(imgId, id, ms);
                    }
                    return null;
                }
            }

        }


        /// <summary>
        /// Immutable record shared by both maps. MemberState may be null.
        /// </summary>
        private class TgCardImg_CacheRec
        {
            public long TgCardImg_RecId { get; }
            public long TgImgMeta_Id { get; }
            public NationNumericCode? MemberState { get; }

            public TgCardImg_CacheRec(long tgCardImg_RecId, long tgImgMeta_Id, NationNumericCode? memberState)
            {
                TgCardImg_RecId = tgCardImg_RecId;
                TgImgMeta_Id = tgImgMeta_Id;
                MemberState = memberState;
            }

            /// <summary>
            /// Used for database rows, where member_state arrives as a nullable int that is cast to
            /// the enum.
            /// </summary>
            public TgCardImg_CacheRec(long tgCardImg_RecId, long tgImgMeta_Id, int? memberState)
            {
                TgCardImg_RecId = tgCardImg_RecId;
                TgImgMeta_Id = tgImgMeta_Id;
                MemberState = (NationNumericCode?)memberState;
            }

            public override string ToString()
            {
                return $"[CacheRec tgCardImg='{this.TgCardImg_RecId}' tgImgMeta='{this.TgImgMeta_Id}' memberState='{(this.MemberState == null ? "null" : ((int)this.MemberState.Value).ToString())}'='{(this.MemberState == null ? "null" : this.MemberState.ToString())}]";
            }
        }
    }
}
