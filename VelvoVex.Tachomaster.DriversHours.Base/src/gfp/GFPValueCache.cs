using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Foundation.BaseException;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Tachomaster.DriversHours.Base.src.gfp
{
	/// <summary>
	/// This caches the values for all GFP at first run.  It then caches these locally in order to query them
	/// for their values.
	/// </summary>
	public class GFPValueCache
	{
		#region Global value cache

		/// <summary>
		/// Filled on the first call and never refreshed or expired for the life of the process.
		/// </summary>
		static readonly List<TgGfpValue> _gfpValues = new List<TgGfpValue>();
		
		#endregion

        #region Static access

		/// <summary>
		/// Gets the GFP value record for the specified band, and initialising the cache if this is the first run.
		/// </summary>
		public static TgGfpValue Get( ISql sqlMain, byte gfpBand, DateTime dtInfringe )
		{
            lock (_gfpValues) // Lock so the list is only filled once.
            {
                // If the table yields no rows, the list stays empty and every call selects again.
                if (_gfpValues.Count() == 0)
                    _gfpValues.AddRange(TgGfpValue.SelectList(sqlMain, "TRUE ORDER BY gfp_band, t_from", addResultToCache: false));

                // Rows are loaded ordered by band then t_from, so LastOrDefault gives the newest
                // value that began strictly before the infringement. A value starting exactly at
                // dtInfringe is not used.
                TgGfpValue retVal = (from x in _gfpValues where x.GfpBand == gfpBand && x.TFrom < dtInfringe select x).LastOrDefault();
                
                if (retVal == null)
                {
                    // A missing value is logged and a zero-valued record is returned. That record
                    // is not added to the cache.
                    RTException.AddException(string.Format("No value of GFP in tg_gfp_value found for band='{0}' & before infringe time of '{1}'", gfpBand, dtInfringe.MyDt()));
                    return new TgGfpValue(gfpBand, dtInfringe, 0.0M);
                }

                return retVal;
            }
		}

        #endregion
    }
}
