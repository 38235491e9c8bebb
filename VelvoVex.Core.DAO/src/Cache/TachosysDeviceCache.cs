/*
 * Caches TachosysDevice records in two static dictionaries that share the same item objects,
 * guarded by a single lock object. One map is keyed by device serial number and the other by
 * company code plus vehicle registration. A lookup through either key reuses an item younger than
 * CacheSettings.MaxTachosysCacheCacheAge and counts the hit. A stale item is dropped from both
 * maps before the database is queried again. A device that cannot be found raises
 * NoSuchTachosysDevice rather than returning null. GetCache lists the serial-number map for
 * inspection.
 */
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvoVex.Core.DAO.Cache
{
    public static class TachosysDeviceCache
    {

        private static Dictionary<string, TachosysDeviceCacheItem> _htDeviceByTerminalId    = new Dictionary<string, TachosysDeviceCacheItem>();
        private static Dictionary<string, TachosysDeviceCacheItem> _htDeviceByCompVeh       = new Dictionary<string, TachosysDeviceCacheItem>();

        private static readonly object _oLock = new();



        /// <summary>
        /// The key is tried against both maps, so it may be a serial number or a key built by
        /// GetVehKey. The device's entry under its other key shape is not removed.
        /// </summary>
        public static void Clear(string key)
        {

            lock (_oLock)
            {
                if (_htDeviceByCompVeh.ContainsKey(key))
                {
                    _htDeviceByCompVeh.Remove(key);
                }

                if (_htDeviceByTerminalId.ContainsKey(key))
                {
                    _htDeviceByTerminalId.Remove(key);
                }

            }

        }




        public static TachosysDevice Get(ISql sqlMain, string serialNumber)
        {
            lock (_oLock)
            {
                TachosysDeviceCacheItem? item;

                if (_htDeviceByTerminalId.ContainsKey(serialNumber))
                {
                    item = _htDeviceByTerminalId[serialNumber];
                    // Created is set from local time, so expiry is compared against DateTime.Now
                    // as well.
                    if (DateTime.Now - item.Created < CacheSettings.MaxTachosysCacheCacheAge)
                    {
                        item.Inc();
                        return item.Device;
                    }

                    // Item is too old.
                    _htDeviceByTerminalId.Remove(serialNumber);
                    // The vehicle key is rebuilt from the stale device so its twin entry is
                    // dropped too; Remove on a missing key just returns false.
                    _htDeviceByCompVeh.Remove(GetVehKey(item.Device.CompCode, item.Device.Registration));

                }

                // The device starts with only its serial number and is then filled by SqlAtt from
                // a select query generated from that object.
                item = new TachosysDeviceCacheItem(new TachosysDevice(serialNumber));

                string query = SqlAtt.GetSelectQuery(item.Device);
                using (IRtMySqlDataReader reader = sqlMain.Exec(query))
                {
                    if (!SqlAtt.PopulateSingle(item.Device, reader))
                    {
                        throw new NoSuchTachosysDevice(serialNumber);
                    }

                    // The serial-number entry is stored only when the device has both a company
                    // and a site. Otherwise the next lookup by serial queries the database again.
                    if (item.Device.CompCode != null && item.Device.SiteNo.HasValue)
                    {
                        _htDeviceByTerminalId.Add(serialNumber, item);
                    }

                    string keyVeh = GetVehKey(item.Device.CompCode, item.Device.Registration);
                    // If another item already holds this vehicle key, it is kept, and the two maps
                    // then point at different items for that vehicle.
                    if (!_htDeviceByCompVeh.ContainsKey(keyVeh))
                    {
                        _htDeviceByCompVeh.Add(keyVeh, item);
                    }


                    return item.Device;
                }

            }

        }
        public static TachosysDevice Get(ISql sqlMain, string compCode, string vehCode)
        {

            lock(_oLock)
            {
                string key = GetVehKey(compCode, vehCode);
                TachosysDeviceCacheItem? item;

                if (_htDeviceByCompVeh.ContainsKey(key))
                {

                    item = _htDeviceByCompVeh[key];
                    if (DateTime.Now - item.Created < CacheSettings.MaxTachosysCacheCacheAge)
                    {
                        item.Inc();
                        return item.Device;
                    }

                    // Item is too old.
                    _htDeviceByCompVeh.Remove(key);
                    _htDeviceByTerminalId.Remove(item.Device.SerialNumber);

                }

                TachosysDevice? td = TachosysDevice.Select(sqlMain, compCode, vehCode);
                if (td == null)
                {
                    throw new NoSuchTachosysDevice(compCode, vehCode);
                }

                item = new TachosysDeviceCacheItem(td);

                // Add cannot meet an existing key here, because any entry under this key was
                // either returned or removed above.
                _htDeviceByCompVeh.Add(key, item);
                // An existing serial-number entry is left in place and keeps its own creation
                // time.
                if (!_htDeviceByTerminalId.ContainsKey(item.Device.SerialNumber))
                {
                    _htDeviceByTerminalId.Add(item.Device.SerialNumber, item);
                }

                return item.Device;

            }

        }

        /// <summary>
        /// For example company "AB" and registration "X12" give "AB-X12". Null parts become empty
        /// strings, so two nulls give "-".
        /// </summary>
        public static string GetVehKey(string? compCode, string? vehCode)
        {
            return compCode + "-" + vehCode;
        }


        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while the maps change.
        /// Items reachable only through the vehicle map are not included.
        /// </summary>
        public static List<TachosysDeviceCacheItem> GetCache()
        {

            lock(_oLock)
            {

                List<TachosysDeviceCacheItem> lItems = new List<TachosysDeviceCacheItem>();

                lItems.AddRange(_htDeviceByTerminalId.Values);

                return lItems;
            }

        }


        /// <summary>
        /// Carries whichever key failed: SerialNumber for the serial lookup, or CompCode and
        /// VehCode for the vehicle lookup. The other properties stay null.
        /// </summary>
        public class NoSuchTachosysDevice   : Exception
        {
            public String?  SerialNumber    { get; private set; } 
            public String?  CompCode        { get; private set; }
            public String?  VehCode         { get; private set; }  



            public NoSuchTachosysDevice(String serialNumber):base($"No Such TachosysDevice: '{serialNumber}'")
            {
                SerialNumber = serialNumber;
            }

            public NoSuchTachosysDevice(String compCode, String vehCode) :base($"No Such TachosysDevice: '{compCode}-{vehCode}'")
            {
                CompCode = compCode;
                VehCode = vehCode;
            }

        }

    }

    public class TachosysDeviceCacheItem
    {

        public TachosysDevice   Device     { get; private set; }
        public DateTime         Created    { get; private set; }
        /// <summary>
        /// Starts at 1 for the load itself and rises by one per cache hit.
        /// </summary>
        public Int32            Hits       { get; private set; }

        internal TachosysDeviceCacheItem(TachosysDevice td)
        {
            Device = td;
            Created = DateTime.Now;
            Hits = 1;
        }

        public void Inc()
        {
            this.Hits++;
        }

        public override string ToString()
        {
            return $"[TachosysDeciceCache created='{Created.MyDt()}' hits='{Hits}' key='{Device}' ]";
        }
    }
}
