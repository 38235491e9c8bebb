using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Threading;

namespace VelvoVex.Core.DAO.BI;

/// <summary>
/// Reads the registry maintenance switch. The result is cached for 10 s and the last answer is
/// remembered.
/// </summary>
public static class MaintenanceFlag
{
    public static readonly string RegistryKeyName = "rt/maintenance_flag";

    private static bool? _lastResult = null;
    private static bool? _cashResult = null;
    private static DateTime _tCasheResult;
    private static object _lock = new object();

    /// <summary>
    /// The whole check, including any one-minute sleep, runs under _lock. Concurrent callers queue
    /// behind it.
    /// </summary>
    public static bool AreWeOnMaintenance(Sql? sqlMain = null, Log.LogDelegate? log = null, bool exitProgramOnReturn = true, bool sleepWhenSet = true)
    {
        lock (_lock)
        {
            try
            {
                if (AreWeOnMaintenance_int(sqlMain))
                {
                    return DownLogic(sleepWhenSet, log);
                }
                else
                {
                    return UpLogic(exitProgramOnReturn, log);
                }
            }
            catch (Exception x)
            {
                // Sql or othe error.
                if (log != null)
                    log("{0}", x);
            }

            // BUT for the exception above, must wait the minute an not go straight in.
            Thread.Sleep(TimeSpan.FromMinutes(1));
            // Reached only when the logic above throws. It waits a minute and returns the last
            // known state, which is false if none was ever recorded.
            return _lastResult.GetValueOrDefault();
        }
    }



    private static bool UpLogic(bool exitProgramOnReturn, Log.LogDelegate? log)
    {
        // Want to exit if maintenace is turned off? if yes,
        // we must have been on maintenance.
        if ((_lastResult.HasValue && _lastResult.Value) && exitProgramOnReturn )
        {
            if (log != null)
            {
                log("Maintenance: Return from maintenance, exit.");
            }

            // Maintenance is turned off, service was checked for it, 
            // and we want to exit... IE service, maintenance has returned.
            Environment.Exit(0);
        }

        // Maintenance is off, and we are not exiting.
        _lastResult = false;
        return false;
    }

    //
    // Set maintenance on.
    private static bool DownLogic(bool sleepWhenSet, Log.LogDelegate? log)
    {
        if (sleepWhenSet)
        {
            if (log != null)
            {
                log("Maintenance: Sleep 1 minute.");
            }

            Thread.Sleep(TimeSpan.FromMinutes(1));
        }
        else
        {
            if (log != null)
            {
                log("Maintenance On.");
            }
        }

        _lastResult = true;
        return true;
    }


    //
    // Check maintenance flag from db/registry.
    //
    private static bool AreWeOnMaintenance_int(Sql? sqlMain)
    {
        // Can't yawn if the db is down, this checks the db status.
        try { 
            if (_cashResult.HasValue) { 
                var elapsed = DateTime.UtcNow - _tCasheResult;
                // A reading under 10 s old is reused without a query.
                if (elapsed.TotalSeconds < 10) { 
                    // Cache was checked within the last 10 seconds, return that value. NOTE, in a prod state,
                    // staying up for up to 10 seconds when we would otherwise go down is unlikely to cause issues.
                    // But do make a point of checking to see if the condition is re-entered (checking after but
                    // not before in the daemon upon second pass start up makes a load of sense, no need to rush)
                    return _cashResult.Value;
                }
            }        

            if (sqlMain != null)
            {
                return AreWeOnMaintenance_int_Db(sqlMain);
            }
            else
            {
                // With no connection passed in, a new one is opened and disposed for this single
                // query.
                using (sqlMain = (Sql)SqlConnections.OpenMain())
                {
                    return AreWeOnMaintenance_int_Db(sqlMain);
                }
            }
        }
        catch (Exception x)
        {
            // A connection failure is cached as "not on maintenance" for 10 s, so a database
            // outage is not mistaken for maintenance. Other errors return false without caching,
            // so the next call queries again.
            if (x.Message.Contains("Unable to connect")) { 
                // In this state the database is not connected.
                _cashResult = false;
                _tCasheResult = DateTime.UtcNow;
                return _cashResult.Value;
            }

            // Other errors aren't 'logic' causing so far.
            return false;
        }
    }

    private static bool AreWeOnMaintenance_int_Db(Sql sqlMain)
    {
        var sql = "SELECT value FROM registry WHERE key_name = " + Sql.esc(RegistryKeyName);
        // A missing key or empty value returns false and is not cached, so every call queries
        // again.
        string val = sqlMain.ExecScString(sql);

        // If m/f is not registery, then uncertain to maintenance. Assume
        // correct running.
        if (string.IsNullOrEmpty(val))
            return false;
        
        // A value starting with '0' counts as maintenance off, and any other first character as
        // on.
        _cashResult = val[0] != '0';
        _tCasheResult = DateTime.UtcNow;

        return _cashResult.Value;
    }
}
