/*
 * Looks up the points and illegal flag that a profile assigns to one enum value of an item, using
 * rows from RkItemEnumProfileCache, and returns them as a RiskScore. The ETlStatus overload
 * converts the enum to its description text and delegates to the string overload.
 */
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO.BI.Objects;
using VelvoVex.Core.DAO.Cache;
namespace VelvoVex.Core.DAO.Objects
{
	public static class RkEnumScore
	{
		public static RiskScore GetScore(ISql sqlMain, int profileId, int itemId, ETlStatus enumValue)
		{
			return GetScore(sqlMain, profileId, itemId, enumValue.GetEnumDescription());
		}

		public static RiskScore GetScore(ISql sqlMain, int profileId, int itemId, string enumValue)
		{
			var profiles = RkItemEnumProfileCache.Get(sqlMain, profileId, itemId);

			// A null result and an empty result are reported the same way.
			if (profiles == null || profiles.Length == 0)
			{
				throw new Exception(string.Format("Error, profile '{0}' and item '{1}' have no values in rk_item_emum_profile.", profileId, itemId));
			}

			RkItemEnumProfile profile;
			try
			{
				// Matching uses exact string equality, so case and spacing must agree, and when
				// several rows match the first one wins. When nothing matches, First throws
				// InvalidOperationException, which the catch turns into a message naming the
				// missing value.
				profile = profiles.Where(x => x.EnumVal == enumValue).First();
			}
			catch (InvalidOperationException)
			{
				throw new Exception(string.Format("Error, profile '{0}' and item '{1}' in rk_item_emum_profile has no enumerator '{2}'.", profileId, itemId, enumValue));
			}

			if (profile == null)
			{
				throw new Exception(string.Format("Error, profile '{0}' and item '{1}' in rk_item_emum_profile has no enumerator '{2}'.", profileId, itemId, enumValue));
			}
			return new RiskScore(profile.Points, profile.Illegal, true);
		}
	}
}
