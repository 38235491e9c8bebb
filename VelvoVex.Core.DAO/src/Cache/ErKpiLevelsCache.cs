/*
 * Holds the whole ErKpiLevels table, read with no condition. Under a private lock it reloads the
 * table when nothing is held yet or when the copy is older than
 * CacheSettings.MaxErCompSettingsAge.
 */
using MySqlConnector;
using System;
using System.Collections.Generic;

using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache
{
	public static class ErKpiLevelsCache
	{
		private static readonly object                    _lock=new object();
		private static List<ErKpiLevels>                  _l=null;
		private static DateTime                           _lastRead=DateTime.MinValue;

		public static List<ErKpiLevels> Get(ISql sqlMain)
		{
			lock(_lock)
			{
				if (_l==null)
				{
					_l=GetDb(sqlMain);
					_lastRead=DateTime.UtcNow;
				}
				else if (DateTime.UtcNow-_lastRead>CacheSettings.MaxErCompSettingsAge)
				{
					_l=GetDb(sqlMain);
					_lastRead=DateTime.UtcNow;
				}
				// Callers receive the shared list instance itself, not a copy.
				return _l;
			}
		}

		private static List<ErKpiLevels> GetDb(ISql sqlMain)
		{
			return ErKpiLevels.SelectList(sqlMain, null);
		}
	}
}
