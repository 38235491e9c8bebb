/*
 * Holds one TgPaymentObject per member code, loaded on the first Get through
 * TgPaymentObject.SelectMem and kept with no expiry.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.Objects;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Cache
{ 
    public static class TgPaymentObjectCache
    {
        private static readonly Dictionary<int, TgPaymentObject> _l =
            new Dictionary<int, TgPaymentObject>();

        public static TgPaymentObject Get(ISql sqlMain, int memCode)
        {
            lock(_l)
            {
                if (_l.ContainsKey(memCode))
                    return _l[memCode];

                // The database read happens while the lock is held; a null result is not cached,
                // so the next Get queries again.
                TgPaymentObject o = Get_Db(sqlMain, memCode);

                if (o != null)
                    _l.Add(memCode, o);

                return o;
            }
        }

        private static TgPaymentObject Get_Db(ISql sqlMain, int memCode)
        {
            return TgPaymentObject.SelectMem(sqlMain, memCode);
        }

        public static void Add(TgPaymentObject o)
        {
            lock (_l)
            {
                // Objects without a member code cannot be keyed and are ignored.
                if (!o.MemCode.HasValue)
                    return;

                // An existing entry is kept, so Add never replaces a cached object.
                if (_l.ContainsKey(o.MemCode.Value))
                    return;

                _l.Add(o.MemCode.Value, o);
            }
        }
    }
}
