/*
 * Keeps one ModeAlgorithm per vehicle for the life of the process, keyed by company code and
 * vehicle code. The first request for a vehicle builds the algorithm through ModeAlgorithmFactory
 * and stores it. Later requests return that same instance and add one to its hit count. GetCache
 * hands out a snapshot of the entries for inspection. Nothing in this class removes an entry once
 * it has been added.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.BusinessIntelligence;
using Newtonsoft.Json;

namespace VelvoVex.Core.DAO.Cache
{
    public static class ModeAlgorithmCache
    {
        private static readonly Dictionary<string, ModeAlgorithmCacheItem> _htCache = new Dictionary<string, ModeAlgorithmCacheItem>();

        public static ModeAlgorithm GetAlgorithm(ISql sqlMain, TgVehicle veh) {
            bool fromCache;
            return GetAlgorithm(sqlMain, veh, out fromCache);
        }

        public static ModeAlgorithm GetAlgorithm(ISql sqlMain, TgVehicle veh, out bool fromCache) {
            if(veh == null) {
                throw new Exception("The passed veh is null.");
            }

            lock(_htCache) {
                string key = veh.CompCode + "-" + veh.VehCode;
                if(_htCache.ContainsKey(key)) {
                    fromCache = true;
                    _htCache[key].Inc();
                    return _htCache[key].Algorithm;

                } else {
                    fromCache = false;
                    // The factory runs while the lock is held, so requests for any other vehicle
                    // wait until it returns; if it throws, nothing is added and the next call
                    // tries again.
                    ModeAlgorithm ma = ModeAlgorithmFactory.GetAlgoritm(sqlMain, veh);

                    ModeAlgorithmCacheItem cItem = new ModeAlgorithmCacheItem(key, ma);

                    _htCache.Add(key, cItem);
                    return ma;
                }
            }
        }

        /// <summary>
        /// Copies the values so callers can enumerate them after the lock is released; the items
        /// themselves are still the shared cache objects.
        /// </summary>
        public static List<ModeAlgorithmCacheItem> GetCache() {
            lock(_htCache) {
                List<ModeAlgorithmCacheItem> l = new List<ModeAlgorithmCacheItem>();
                l.AddRange(_htCache.Values);
                return l;
            }
        }
    }

    public class ModeAlgorithmCacheItem
    {
        public string VehKey { get; private set; }
        public ModeAlgorithm Algorithm { get; private set; }
        public int Hits { get; private set; }
        internal ModeAlgorithmCacheItem(string vehKey, ModeAlgorithm ma) {
            VehKey = vehKey;
            Algorithm = ma;
            // Starts at 1 because the request that creates the item is counted as its first hit.
            Hits = 1;
        }
        public override string ToString() {
            return string.Format("[ModeAlgorithmCache key='{0}' hits='{1}' algo='{2}' ]", VehKey, Hits, Algorithm);
        }

        internal void Inc() {
            ++Hits;
        }
    }
}
