/*
 * Maps the fl_stream_control table, keyed by veh_rtid alone, to a row object whose eight nullable
 * s_ columns callers may change in place and then write back with Update. SelectList reads a fixed
 * column list by position into the private constructor, which is the only place Created and
 * Updated get values; Select narrows it to one veh_rtid. Insert passes true to GetInsertQuery,
 * BulkInsert defaults includePrimaryKey to true, and neither reads back a generated id, so the
 * caller supplies the key. BulkInsert joins rows into multi-row INSERT statements and flushes each
 * before it nears the packet limit.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using static VelvoVex.Data.DataClients.MySqlConnector.SqlAtt;
namespace VelvoVex.Core.DAO.Objects
{
  //#####################################################################################################################################################
  [SqlName("fl_stream_control")]
  public class FlStreamControl: IDbCrud
  {
    /// <summary>
    /// The only key column; Select and ToString_PrimaryKey use it alone.
    /// </summary>
    [SqlName("veh_rtid", PrimaryKey: true)] public int VehRtid { get; private set; }
    [SqlName("comp_code")] public string CompCode { get; private set; }
    [SqlName("veh_code")] public string VehCode { get; private set; }
    /// <summary>
    /// The s_ columns have public setters, unlike the rest, so a loaded object can be changed and
    /// then saved with Update.
    /// </summary>
    [SqlName("s_gps")] public int? SGps { get; set; }
    [SqlName("s_can")] public int? SCan { get; set; }
    [SqlName("s_trips")] public int? STrips { get; set; }
    [SqlName("s_tacho_drivers")] public int? STachoDrivers { get; set; }
    [SqlName("s_tacho_modes")] public int? STachoModes { get; set; }
    [SqlName("s_tacho_dds")] public int? STachoDds { get; set; }
    [SqlName("s_tacho_rd")] public int? STachoRd { get; set; }
    [SqlName("s_wtd")] public int? SWtd { get; set; }
    /// <summary>
    /// Only the private constructor sets Created and Updated; an object from the public constructor
    /// holds default(DateTime) in both until it is reloaded through SelectList.
    /// </summary>
    [SqlName("created", false, true, false, true, false)] public DateTime Created { get; private set; }
    [SqlName("updated", false, true, false, true, false)] public DateTime Updated { get; private set; }

    //---------------------------------------------------
    /// <summary>For debug purposes: Item description with primary keys and typical data contents.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    public override string ToString()
    {
      // Created and Updated are left out of this text.
      return $"[FlStreamControl VehRtid='{VehRtid}' CompCode='{CompCode}' VehCode='{VehCode}' " + 
                    $"SGps='{SGps}' SCan='{SCan}' STrips='{STrips}' " + 
                    $"STachoDrivers='{STachoDrivers}' STachoModes='{STachoModes}' STachoDds='{STachoDds}' " + 
                    $"STachoRd='{STachoRd}' SWtd='{SWtd}' ]";
    }
    [DebuggerStepThrough]
    public string ToString_PrimaryKey()
    {
      return $"[PK  VehRtid='{VehRtid}']";
    }

    //---------------------------------------------------
    /// <summary>Constructor for the columns with no DB default value.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    public FlStreamControl(int vehRtid, string compCode, string vehCode, int? sGps, int? sCan, int? sTrips, int? sTachoDrivers, int? sTachoModes, int? sTachoDds, int? sTachoRd, int? sWtd)
    {
      VehRtid = vehRtid;
      CompCode = compCode;
      VehCode = vehCode;
      SGps = sGps;
      SCan = sCan;
      STrips = sTrips;
      STachoDrivers = sTachoDrivers;
      STachoModes = sTachoModes;
      STachoDds = sTachoDds;
      STachoRd = sTachoRd;
      SWtd = sWtd;
    }
    //---------------------------------------------------
    /// <summary>Constructor for all columns.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    private FlStreamControl(int vehRtid, string compCode, string vehCode, int? sGps, int? sCan, int? sTrips, int? sTachoDrivers, int? sTachoModes, int? sTachoDds, int? sTachoRd, int? sWtd, DateTime created, DateTime updated)
    {
      VehRtid = vehRtid;
      CompCode = compCode;
      VehCode = vehCode;
      SGps = sGps;
      SCan = sCan;
      STrips = sTrips;
      STachoDrivers = sTachoDrivers;
      STachoModes = sTachoModes;
      STachoDds = sTachoDds;
      STachoRd = sTachoRd;
      SWtd = sWtd;
      Created = created;
      Updated = updated;
    }

    //---------------------------------------------------
    /// <summary>Updates the current FlStreamControl object in the database.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    public string Update(ISql sql)
    {
      // Whatever s_ values were changed on this object since it was loaded or built are part of
      // what SqlAtt writes.
      string q = SqlAtt.GetUpdateQuery(this);

      sql.ExecNon(q);

      return q;
    }
    //---------------------------------------------------
    /// <summary>Inserts the current FlStreamControl object to the database.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    public string Insert(ISql sql)
    {
      // Passes true where both gazetteer classes pass false, and no id is read back afterwards.
      string q = SqlAtt.GetInsertQuery(this, true, EInsertOption.ERROR_IF_EXISTS);

      sql.ExecNon(q);

      return q;
    }
    //---------------------------------------------------
    /// <summary>Selects the first FlStreamControl item given the primary key value.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    public static FlStreamControl Select(ISql sql, int vehRtid)
    {
      // vehRtid is an int, so it is formatted straight into the clause rather than through sql.Esc
      // as the gazetteer Select methods do.
      string where = $"veh_rtid = {vehRtid}";

      List<FlStreamControl> items = SelectList(sql, where);

      // null when no row has this key.
      if (items.Count == 0)
        return null;
      return items[0];
    }
    //---------------------------------------------------
    /// <summary>Selects all the FlStreamControl items given an optional <c>WHERE</c> clause.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    public static List<FlStreamControl> SelectList(ISql sql, string where = null)
    {
      List<FlStreamControl> list = new List<FlStreamControl>();

      // Column order must match the private constructor's parameters, with created and updated
      // last, since values are read by position.
      const string selectMySql = "SELECT veh_rtid, comp_code, veh_code, s_gps, s_can, s_trips, s_tacho_drivers, s_tacho_modes, s_tacho_dds, s_tacho_rd, s_wtd, created, updated FROM fl_stream_control";

      string q = selectMySql;

      if (!string.IsNullOrEmpty(where))
        q += " WHERE " + where;

      int col = 0;

      using (IRtMySqlDataReader reader = sql.Exec(q))
        while (reader.Read())
        {
          // Restarts at column 0 for each row; col runs 0 through 12 as the arguments are
          // evaluated left to right.
          col = 0;

          FlStreamControl flStreamControl = new FlStreamControl(
                        reader.GetInt32(col++),
                        reader.GetString(col++), 
                        reader.GetString(col++), 
                        reader.GetInt32N(col++), 
                        reader.GetInt32N(col++), 
                        reader.GetInt32N(col++), 
                        reader.GetInt32N(col++), 
                        reader.GetInt32N(col++), 
                        reader.GetInt32N(col++), 
                        reader.GetInt32N(col++), 
                        reader.GetInt32N(col++), 
                        reader.GetDateTime(col++),
                        reader.GetDateTime(col++));


          list.Add(flStreamControl);
        }

      return list;
    }
    //---------------------------------------------------
    /// <summary>Inserts a list of FlStreamControl objects to the database.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    public static void BulkInsert(ISql sqlPar, IEnumerable<FlStreamControl> items, bool includePrimaryKey = true)
    {
      // Empty input returns before any statement is built or sent.
      if (items.Count() == 0)
        return;

      StringBuilder q = new StringBuilder();

      foreach (FlStreamControl item in items)
      {
        // Have to split due to the MySQl packet size limits.
        if (q.Length == 0)
          q.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, EInsertOption.ERROR_IF_EXISTS));
        else
          q.Append(", ");
        
        // Each row uses the same includePrimaryKey value as its header, so the row values line up
        // with the header's column list.
        q.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

        // The check comes after the append, so the 64 KiB margin below SqlAtt.maxPacketSize has to
        // absorb the row that crossed the mark.
        if (q.Length > SqlAtt.maxPacketSize - 64*1024)
        {
          sqlPar.ExecNon(q);
          // Reset so the next item opens a new statement with its own header; chunks already sent
          // have run, even if a later one fails.
          q.Length = 0;
        }
      }

      // Sends the rows added since the last flush, if any.
      if (q.Length > 0) // Debris!
        sqlPar.ExecNon(q);
    }

  }
}
