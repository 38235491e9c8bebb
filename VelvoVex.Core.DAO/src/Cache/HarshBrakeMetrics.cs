/*
 * Supplies harsh-brake thresholds: a deceleration rate and a duration in seconds. The static
 * constructor sets the obsolete global properties to the defaults, then tries to overwrite them
 * from general registry keys. Any failure there is swallowed, so values read before the failure
 * stay and the rest keep their defaults. GetRate works separately: it reads per-company values
 * from CompReg under different keys and falls back to the constants, not to the global properties.
 * Test logs what GetRate returns.
 */
using System;

using MySqlConnector;

using VelvoVex.Core.DAO.BusinessIntelligence;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Cache
{
	public static class HarshBrakeMetrics
	{
		public class DecellerationRate
		{
			public double Rate { get; private set; }
			public TimeSpan Time { get; private set; }

			/// <summary>
			/// time is in seconds: 3 becomes a three-second TimeSpan.
			/// </summary>
			internal DecellerationRate(double rate, double time)
			{
				Rate = rate;
				Time = TimeSpan.FromSeconds(time);
			}


			public override string ToString()
			{
				return $"[DecellerationRate Rate='{Rate:0.0}' Time='{Time.TotalSeconds:0.0}s'";
			}
		}

		public const double HarshBrakeRate_Default = 8;
		public const double HarshBrakeTime_Default = 3;
		public const string HarshBrakeRate_RegKey = "tg/metric/harsh_break_rate";
		public const string HarshBrakeTime_RegKey = "tg/metric/harsh_break_time";
		private const string compRegKey_Rate = "tg/metric/harsh_brake_rate";
		private const string compRegKey_Time = "tg/metric/harsh_brake_time";

    [Obsolete]
    public static double HarshBrakeRate { get; private set; }
    [Obsolete]
		public static double HarshBrakeTime { get; private set; }

    /// <summary>
    /// Runs once, before the type is first used, and opens its own main connection for the lookup.
    /// </summary>
    static HarshBrakeMetrics()
    {
      HarshBrakeRate = HarshBrakeRate_Default;
      HarshBrakeTime = HarshBrakeTime_Default;

      using (var sqlMain = SqlConnections.OpenMain())
      {
        try
        {
          GetFromGeneralRegister(sqlMain);
        }
        catch (Exception)
        {
          // keep the defaults for any value that could not be read
        }
      }
    }

    /// <summary>
    /// The rate is assigned before the time is read, so a failed time lookup leaves the new rate
    /// and the default time.
    /// </summary>
    private static void GetFromGeneralRegister(ISql sqlMain)
    {
      // get harsh brake threshold from database
      string rateRawValue = SqlRegistryCache.getValue(sqlMain, HarshBrakeRate_RegKey);
      if (string.IsNullOrEmpty(rateRawValue))
        throw new Exception($"Please add registry entry '{HarshBrakeRate_RegKey}' = '{HarshBrakeRate_Default}'.");

      try
      {
        HarshBrakeRate = Convert.ToDouble(rateRawValue);
      }
      catch (Exception ex)
      {
        throw new Exception($"Please add registry entry '{HarshBrakeRate_RegKey}' = '{HarshBrakeRate_Default}'. (Invalid value found: '{rateRawValue}')");
      }
      // time is a duration in seconds
      string timeRawValue = SqlRegistryCache.getValue(sqlMain, HarshBrakeTime_RegKey);
      if (string.IsNullOrEmpty(timeRawValue))
        throw new Exception($"Please add registry entry '{HarshBrakeTime_RegKey}' = '{HarshBrakeTime}'.");

      try
      {
        HarshBrakeTime = Convert.ToDouble(timeRawValue);
      }
      catch (Exception ex)
      {
        throw new Exception($"Please add registry entry '{HarshBrakeTime_RegKey}' = '{HarshBrakeTime}'.  (Invalid value found: '{timeRawValue}')");
      }
    }

    public static DecellerationRate GetRate(ISql sqlMain, string compCode)
		{
			double rate;
			// Each value falls back on its own: a company rate of 6 with a failing time lookup
			// gives rate 6 and 3 seconds.
			try
			{
				rate=CompReg.Get_d(sqlMain, compCode, compRegKey_Rate);
			}
			catch
			{
        rate = HarshBrakeRate_Default;
			}

			double time;
			try
			{
				time=CompReg.Get_d(sqlMain, compCode, compRegKey_Time);
			}
			catch
			{
        time = HarshBrakeTime_Default;
			}

			return new DecellerationRate(rate, time);
		}

		public static void Test(ISql sqlMain, string compCode, Log.LogDelegate log)
		{
			DecellerationRate                         dr=GetRate(sqlMain, compCode);

			log("");
			log("Rate for comp='{0}':", compCode);
			log("  {0}", dr);

			log("");
			log("Harsh Break Rate:");
			log("  Default Value:  '{0:0.0}'", HarshBrakeRate_Default);
			log("  Reg Key:        '{0}'", compRegKey_Rate);
			log("  Reg Key Value:  '{0:0.0}'", dr.Rate);

			log("");
			log("Harsh Break Time:");
			log("  Default Value:  '{0:0.0}'", HarshBrakeTime_Default);
			log("  Reg Key:        '{0}'", compRegKey_Time);
			log("  Reg Key Value:  '{0:0.0}'", dr.Time.TotalSeconds);
		}
	}
}
