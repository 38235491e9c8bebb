using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Core.DAO;

namespace VelvoVex.Tachomaster.DriversHours.Base.src.gfp
{
	/// <summary>
	/// This class looks for GFP points defined against the specified company.  If not defined for that company, default
	/// to the default GFP points.
	/// </summary>
	public class GFPPoints
	{
		#region Companywide cache of company settings

		/// <summary>
		/// Cache keyed "comp-inf-type-band". Entries expire after tsMaxAge and are dropped on the
		/// next lookup. It is only read or changed inside Get's lock.
		/// </summary>
		static readonly Dictionary<string, GFPPoints> _htCompGfpValues = new Dictionary<string,GFPPoints>(); // No locking here, Get() locks anyway
        /// <summary>
        /// Database changes to points show up, at the latest, once a cached entry is older than two
        /// hours.
        /// </summary>
        public static readonly TimeSpan tsMaxAge = TimeSpan.FromHours(2);
        private DateTime _timeRead;

        #endregion

        #region Properties

        /// <summary>Company the GFP settings are for</summary>
        public string CompCode { get; private set; }
        /// <summary>Infringement code the GFP settings are for</summary>
        public EAlarm TmCode { get; private set; }
        /// <summary>Type of GFP settings</summary>
        public string GfpType { get; private set; }
        /// <summary>Band the GFP settings are for</summary>
        public byte GfpBand { get; private set; }
        /// <summary>Number of points for this GFP Type/Band/Infringement</summary>
        public decimal Points { get; private set; }
        /// <summary>If TRUE, from tg_gfp_comp_points, if FALSE from tg_gfp</summary>
		public bool FromCompSetting { get; private set; }

		#endregion

		#region Constructor

		private GFPPoints(string compCode, EAlarm tmCode, string gfpType, byte gfpBand, decimal points, bool fromCompSetting)
		{
			CompCode = compCode;
			TmCode = tmCode;
			GfpType = gfpType;
			GfpBand = gfpBand;
			Points = points;
			FromCompSetting = fromCompSetting;
            // Stamped with local time, because OutOfDate also compares against DateTime.Now.
            _timeRead = DateTime.Now;
		}

		#endregion

		#region Handy

		public override string ToString()
		{
			// Argument order does not follow the text: {4} is FromCompSetting and {3} is Points,
			// so keep the indices paired with their values.
			return string.Format("[GfpPoints Comp='{0}' Type='{1}' Band='{2}' CompSetting='{4}' Points='{3:0.0}']", (CompCode == null ? "null" : CompCode), GfpType, GfpBand, Points, FromCompSetting);
		}

        public bool OutOfDate { get { return DateTime.Now - _timeRead > tsMaxAge; } }

        #endregion

        #region Static access

        /// <summary>
		/// Returns a GFPPoints object containing points for GFP records.
		/// </summary>
		/// <param name="sqlMain">Main Sql connection (for tg_gfp and tg_gfp_comp_points).</param>
		/// <param name="compCode">Company Code</param>
		/// <param name="infCode">Infringement Code</param>
		/// <param name="gfpType">GFP Type code</param>
		/// <param name="gfpBand">GFP Band code</param>
		/// <returns>GFP settings for this set of parameters.</returns>
		public static GFPPoints Get( ISql sqlMain, string compCode, EAlarm infCode, string gfpType, byte gfpBand )
		{
			// The lock covers the lookup, both database reads and the Add. Without it, two threads
			// could both miss and Add the same key, and Dictionary.Add throws on a duplicate.
			lock ( _htCompGfpValues )
			{
				// For example, company "C1", alarm value 5, type "T" and band 2 give "C1-5-T-2". A
				// null compCode concatenates as an empty string, giving "-5-T-2".
				string key = compCode + "-" + (UInt64)infCode + "-" + gfpType + "-" + gfpBand;
                GFPPoints p = Get_Cache(key);
                if (p != null)
                    return p;

				// Not cached yet, get and cache from database

				// First try to look for a company specific value 
				p = Get_Company(sqlMain, compCode, infCode, gfpType, gfpBand);
                // A company row takes priority over the default and is cached with FromCompSetting
                // true.
                if (p != null)
                {
                    _htCompGfpValues.Add(key, p);
                    return p;
                }

				// Nope, try to look up the default
                p = Get_Default(sqlMain, compCode, infCode, gfpType, gfpBand);
                if (p != null)
                {
                    _htCompGfpValues.Add(key, p);
                    return p;
                }

				// Nothing is cached on failure, so every later call for the same key queries the
				// database again.
				throw new Exception( string.Format( "Cannot find GFP points for '{0}' (COMP-INF-TYPE-BAND) in either tg_gfp or tg_gfp_comp_points.", key ) );
			}
        }

        /// <summary>
        /// Get the specified company (and specified type and band) from the tg_gfp_comp_points table
        /// </summary>
        private static GFPPoints Get_Company(ISql sqlMain, string compCode, EAlarm infCode, string gfpType, byte gfpBand)
        {
            // Only the first row read is used if several match.
            string sql = "SELECT points FROM tg_gfp_comp_points " +
                            "WHERE comp_code = " + sqlMain.Esc(compCode) + " " +
                            "AND tg_code = " + (UInt64)infCode + " " +
                            "AND gfp_type = " + sqlMain.Esc(gfpType) + " " +
                            "AND gfp_band = " + sqlMain.Esc(gfpBand);

            using (var sr = sqlMain.Exec(sql))
            {
                if (sr.Read())
                {
                    return new GFPPoints(compCode, infCode, gfpType, gfpBand, sr.GetDecimal(0), true);
                }
            }

            return null;
        }

        /// <summary>
        /// Get the default values from the tg_gfp table.
        /// </summary>
        private static GFPPoints Get_Default(ISql sqlMain, string compCode, EAlarm infCode, string gfpType, byte gfpBand)
        {
            string sql = "SELECT points FROM tg_gfp " +
                            "WHERE tg_code = " + (UInt64)infCode + " " +
                            "AND gfp_type = " + sqlMain.Esc(gfpType) + " " + 
                            "AND gfp_band = " + sqlMain.Esc(gfpBand);

            using (var sr = sqlMain.Exec(sql))
            {
                if (sr.Read())
                {
                    // The default keeps the requested company code, so callers can't tell it apart
                    // by CompCode, only by FromCompSetting.
                    return new GFPPoints(compCode, infCode, gfpType, gfpBand, sr.GetDecimal(0), false);
                }
            }

            return null;
        }
        
        /// <summary>
        /// Get GFPPoints from the cache
        /// </summary>
        private static GFPPoints Get_Cache(string key)
        {
            // Take from cache if found
            if (!_htCompGfpValues.ContainsKey(key))
                return null;

            GFPPoints p = _htCompGfpValues[key];
            if (p.OutOfDate)
            {
                // Removed here so that Get re-reads the entry and can Add it again without a
                // duplicate key.
                _htCompGfpValues.Remove(key);
                return null;
            }

            return p;
        }

        #endregion
    }
}
