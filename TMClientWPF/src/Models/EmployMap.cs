/*
 * Builds a date-sorted map of days for one member code, where each day holds employed, tacho-data,
 * server-state, in-database and vehicle-match flags. Days arrive from tacho records through
 * addTachoData, and from a server map string through loadMapFromServer and addEmployed.
 * addMissingDays then fills the gaps between the first and last day with the company default
 * employment. EmployMapDay guards two flags: once a day is both employed and vehicle-matched its
 * Employed value no longer changes, and a vehicle match stays set once set. Subclasses create the
 * map, since the constructor is protected.
 */
using VelvoVex.Core.DAO.Objects;

namespace TMClientWPF.Models;
/// <summary>
/// Summary description for EmployMap.
/// </summary>
public class EmployMap : SortedList<DateTime, EmployMapDay>
{
    protected int lkMemCode;

    /// <summary>
    /// True when the company default employment map setting is all; days filled in by
    /// addMissingDays get this value.
    /// </summary>
    protected bool defaultEmployedStatus = Settings.CompanySettings.DefaultEmploymentMap == WtdCompany.EDefaultEmployMap.all;
    /// <summary>
    /// Starts at nullDate; unless server defaults are requested, loadMapFromServer loads only days
    /// on or before it.
    /// </summary>
    protected DateTime lastSetDate = nullDate;

    private static readonly DateTime nullDate = new DateTime(2000, 1, 1);
    private static readonly DateTime dt2106 = new DateTime(2106, 1, 1);

    public bool GotDays
    {
        get { return Count > 0; }
    }

    public DateTime FirstDay
    {
        get
        {
            // SortedList keeps its keys in date order, so index 0 is the earliest day; an empty
            // map gives DateTime.MinValue here and in LastDay.
            return (GotDays ? Keys[0] : DateTime.MinValue);
        }
    }

    public DateTime LastDay
    {
        get
        {
            return (GotDays ? Keys[(Count - 1)] : DateTime.MinValue);
        }
    }

    protected EmployMap(int lkMemCode)
    {
        this.lkMemCode = lkMemCode;
        getLastSetDate();
    }

    private void getLastSetDate()
    {
    }

    internal void addTachoData(DateTime day, bool employed, bool tachoData, bool onServer, bool inDatabase, bool vehMatch)
    {
        // On the server, the state is cast from 1 for employed or 0 otherwise; off the server it
        // is NotOnServer.
        MapServerStates ms = (onServer ? ((MapServerStates)(employed ? 1 : 0)) : MapServerStates.NotOnServer);
        addTachoData(day, employed, tachoData, ms, inDatabase, vehMatch);
    }

    internal void addTachoData(DateTime day, bool employed, bool tachoData, MapServerStates serverState, bool inDatabase, bool vehMatch)
    {
        // Days after 1 January 2106 are ignored; that date itself at midnight is still kept.
        if (day > dt2106)
        {
            return;
        }
        // The key is the date part only, so two times on the same day update one entry.
        if (ContainsKey(day.Date))
        {
            EmployMapDay emd = this[day.Date];
            emd.Employed = employed;
            emd.TachoData = tachoData;
            emd.SetVehicleMatch(vehMatch);
            // A state with a negative integer value leaves the stored state unchanged, and
            // inDatabase can only switch that flag on, never off.
            if ((int)serverState > -1)
                emd.ServerState = serverState;
            if (inDatabase)
                emd.InDatabase = inDatabase;
            return;
        }
        EmployMapDay mapDay = new EmployMapDay(day, employed, tachoData, serverState, inDatabase, vehMatch);
        Add(day.Date, mapDay);
    }

    protected void addMissingDays()
    {
        if (!GotDays)
        {
            return;
        }
        DateTime lastDay = LastDay;
        // Walks strictly between the first and last day; with days on the 1st and the 4th, it adds
        // the 2nd and 3rd with no tacho data and not on the server.
        for (DateTime dt = FirstDay.AddDays(1.0); dt < lastDay; dt = dt.AddDays(1.0))
        {
            if (!ContainsKey(dt))
            {
                addMapDay(new EmployMapDay(dt, defaultEmployedStatus, false, MapServerStates.NotOnServer, false, false));
            }
        }
    }

    protected void addMapDay(EmployMapDay mapDay)
    {
        // Replaces any existing entry whole rather than updating its flags, unlike addEmployed.
        if (ContainsKey(mapDay.Day))
        {
            this[mapDay.Day] = mapDay;
            return;
        }
        Add(mapDay.Day, mapDay);
    }

    protected bool loadMapFromServer(TEmploymentMap tgEmpMap, bool loadServerDefaults)
    {
        DateTime day = tgEmpMap.DtFrom;
        string map = tgEmpMap.Map;
        bool emp, vehMatch;
        // Each character is one day counted from DtFrom, so the date advances even for characters
        // that are skipped.
        for (int i = 0; i < map.Length; i++)
        {
            // For example, '1' (49) sets employed, '0' (48) clears it, and 'v' (118) gives not
            // employed but vehicle matched.
            char ch = map[i];
            if (loadServerDefaults || day <= lastSetDate)
            {
                // ch will be ASCII (char) representation of integer. Mask this value with 1 to strip out all bits but first,
                // then compare with unity to set emp, (so shift whole thing to right if necessary).
                emp = ((((int)ch) & 0x1) == 1);
                // set vehicle match flag
                vehMatch = ch == 'v';
                // if char represents 8 then set employed and vehicle match flags to false
                if (ch == '8')
                {
                    emp = false;
                }
                // servSt deals w/ emp.  if map emp is true and settings US, should be original value, so servSt should work
                // same as emp;
                MapServerStates servSt = (MapServerStates)(emp ? 1 : 0);
                addEmployed(day, emp, servSt, false, vehMatch);
            }
            day = day.AddDays(1.0);
        }
        // Always returns true.
        return true;
    }

    internal void addEmployed(DateTime day, bool employed, MapServerStates serverState, bool InDatabase, bool vehMatch)
    {
        // An existing day keeps its own vehicle-match flag; vehMatch is used only when a new day
        // is created, and that new day starts with no tacho data.
        if (ContainsKey(day))
        {
            EmployMapDay mapDay = this[day];
            mapDay.Employed = employed;
            if ((int)serverState > -1)
            {
                mapDay.ServerState = serverState;
            }
            if (InDatabase)
            {
                mapDay.InDatabase = InDatabase;
            }
            return;
        }
        EmployMapDay newMapDay = new EmployMapDay(day, employed, false, serverState, InDatabase, vehMatch);
        Add(day, newMapDay);
    }
}
/// <summary>
/// Summary description for EmployMapDay.
/// </summary>
public class EmployMapDay
{
    private readonly DateTime day;
    private bool employed;
    private bool tachoData;
    private bool inDatabase;
    private bool vehMatch;
    private MapServerStates serverState = MapServerStates.NotOnServer;

    public EmployMapDay(DateTime day, bool employed, bool tachoData, MapServerStates serverState, bool inDatabase, bool vehMatch)
    {
        this.day = day;
        this.employed = employed;
        this.tachoData = tachoData;
        this.vehMatch = vehMatch;
        this.serverState = serverState;
        this.inDatabase = inDatabase;
    }

    public DateTime Day
    {
        get
        {
            return day;
        }
    }

    public bool Employed
    {
        get
        {
            return employed;
        }

        set
        {
            // Once a day is employed and vehicle-matched, assignments are ignored, so loaded or
            // default values cannot clear it.
            if (employed && vehMatch) return;
            employed = value;
        }
    }

    public bool TachoData
    {
        get { return tachoData; }
        set { tachoData = value; }
    }

    public MapServerStates ServerState
    {

        get { return serverState; }
        set { serverState = value; }
    }

    public bool InDatabase
    {
        get { return inDatabase; }
        set { inDatabase = value; }
    }

    public bool VehicleMatch
    {
        get
        {
            return vehMatch;
        }
    }

    internal void SetVehicleMatch(bool vehMatch)
    {
        // A vehicle match, once set, is never cleared.
        if(this.vehMatch) return;

        this.vehMatch = vehMatch;
    }
}
