/*
 * Maps two tables with the same column layout, fl_story_gazetteer and fl_story_gazetteer_2, to row
 * objects whose SqlName attributes drive the SQL that SqlAtt builds for updates and inserts. In
 * both classes, rows are read through SelectList, which runs a fixed column list and fills the
 * private all-column constructor in that exact order. Select narrows that read to the composite
 * key of veh_rtid plus t and returns the first match. Insert writes one row and then copies the
 * connection's LastInsertID back into the object. BulkInsert packs many rows into multi-row INSERT
 * statements, each flushed before it reaches the packet limit. The second class differs in its
 * ulong Id column and in an extra method that returns the bulk statement text instead of running
 * it.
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
  [SqlName("fl_story_gazetteer")]
  public class FlStoryGazetteer: IDbCrud
  {
    /// <summary>
    /// RecId has no public setter, so an object made by the public constructor holds 0 here until
    /// Insert reads back LastInsertID or SelectList fills it from the rec_id column.
    /// </summary>
    [SqlName("rec_id", false, true, false, false, true)] public int RecId { get; private set; }
    /// <summary>
    /// VehRtid and T together form the key used by Select and ToString_PrimaryKey, so a change to
    /// the key columns has to be mirrored in both.
    /// </summary>
    [SqlName("veh_rtid", PrimaryKey: true)] public int VehRtid { get; private set; }
    [SqlName("t", PrimaryKey: true)] public DateTime T { get; private set; }
    [SqlName("match_type")] public string MatchType { get; private set; }
    [SqlName("short_description")] public string ShortDescription { get; private set; }
    [SqlName("admin_area")] public string AdminArea { get; private set; }
    [SqlName("country_code")] public string CountryCode { get; private set; }
    [SqlName("postal_district")] public string PostalDistrict { get; private set; }

    //---------------------------------------------------
    /// <summary>For debug purposes: Item description with primary keys and typical data contents.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    public override string ToString()
    {
      // Null text columns render as nothing between the quotes, since string interpolation turns
      // null into an empty string.
      return $"[FlStoryGazetteer RecId='{RecId}' VehRtid='{VehRtid}' T='{T.MyDt()}' " + 
                    $"MatchType='{MatchType}' ShortDescription='{ShortDescription}' " + 
                    $"AdminArea='{AdminArea}' CountryCode='{CountryCode}' PostalDistrict='{PostalDistrict}' ]";
    }
    [DebuggerStepThrough]
    public string ToString_PrimaryKey()
    {
      // Only the two key columns, for messages that must name a row without its text data.
      return $"[PK  VehRtid='{VehRtid}' T='{T.MyDt()}' ]";
    }

    //---------------------------------------------------
    /// <summary>Constructor for the columns with no DB default value.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    public FlStoryGazetteer(int vehRtid, DateTime t, string matchType, string shortDescription, string adminArea, string countryCode, string postalDistrict)
    {
      // RecId is left at 0 here; it gets a real value only from Insert or from a row loaded by
      // SelectList.
      VehRtid = vehRtid;
      T = t;
      MatchType = matchType;
      ShortDescription = shortDescription;
      AdminArea = adminArea;
      CountryCode = countryCode;
      PostalDistrict = postalDistrict;
    }
    //---------------------------------------------------
    /// <summary>Constructor for all columns.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    private FlStoryGazetteer(int recId, int vehRtid, DateTime t, string matchType, string shortDescription, string adminArea, string countryCode, string postalDistrict)
    {
      // Private and called only by SelectList, so outside code cannot choose RecId; it can only
      // come from the table.
      RecId = recId;
      VehRtid = vehRtid;
      T = t;
      MatchType = matchType;
      ShortDescription = shortDescription;
      AdminArea = adminArea;
      CountryCode = countryCode;
      PostalDistrict = postalDistrict;
    }

    //---------------------------------------------------
    /// <summary>Updates the current FlStoryGazetteer object in the database.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    public string Update(ISql sql)
    {
      // SqlAtt builds the statement from this object's SqlName attributes and current property
      // values; the text is returned so callers can log what ran.
      string q = SqlAtt.GetUpdateQuery(this);

      sql.ExecNon(q);

      return q;
    }
    //---------------------------------------------------
    /// <summary>Inserts the current FlStoryGazetteer object to the database.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    public string Insert(ISql sql)
    {
      // Delegates with EInsertOption.ERROR_IF_EXISTS, the same default that BulkInsert uses.
      return Insert(sql, EInsertOption.ERROR_IF_EXISTS);
    }
    [DebuggerStepThrough]
    public string Insert(ISql sql, EInsertOption insertOption)
    {
      // Both gazetteer classes pass false as the second argument here, while
      // FlStreamControl.Insert passes true.
      string q = SqlAtt.GetInsertQuery(this, false, insertOption);

      sql.ExecNon(q);

      // Read straight after ExecNon on the same connection so the id belongs to this insert; RecId
      // is an int, so the value is cast down, while FlStoryGazetteer2 keeps the full ulong.
      RecId = (int)sql.LastInsertID;

      return q;
    }
    //---------------------------------------------------
    /// <summary>Selects the first FlStoryGazetteer item given the primary key values.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    public static FlStoryGazetteer Select(ISql sql, int vehRtid, DateTime t)
    {
      // Both key values go through sql.Esc before being spliced into the clause, because
      // SelectList appends the filter text verbatim after WHERE.
      string where = $"veh_rtid = {sql.Esc(vehRtid)} AND t = {sql.Esc(t)}";

      List<FlStoryGazetteer> items = SelectList(sql, where);

      // No rows gives null rather than an exception, so callers must check the result; no ORDER BY
      // is sent, so if several rows matched, which one is first depends on the database.
      if (items.Count == 0)
        return null;
      return items[0];
    }
    //---------------------------------------------------
    /// <summary>Selects all the FlStoryGazetteer items given an optional <c>WHERE</c> clause.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    public static List<FlStoryGazetteer> SelectList(ISql sql, string where = null)
    {
      List<FlStoryGazetteer> list = new List<FlStoryGazetteer>();

      // Column order here must match the private constructor's parameter order, because each row
      // is read by position through col.
      const string selectMySql = "SELECT rec_id, veh_rtid, t, match_type, short_description, admin_area, country_code, postal_district FROM fl_story_gazetteer";

      string q = selectMySql;

      // A null or empty filter returns the whole table; any other text is appended as-is, so
      // values inside it must already be escaped, as Select does.
      if (!string.IsNullOrEmpty(where))
        q += " WHERE " + where;

      int col = 0;

      using (IRtMySqlDataReader reader = sql.Exec(q))
        while (reader.Read())
        {
          // Reset for every row; C# evaluates the constructor arguments left to right, so col
          // walks 0 through 7 in SELECT order.
          col = 0;

          FlStoryGazetteer flStoryGazetteer = new FlStoryGazetteer(
                        reader.GetInt32(col++),
                        reader.GetInt32(col++),
                        reader.GetDateTime(col++),
                        reader.GetStringN(col++), 
                        reader.GetStringN(col++), 
                        reader.GetStringN(col++), 
                        reader.GetStringN(col++), 
                        reader.GetStringN(col++));


          list.Add(flStoryGazetteer);
        }

      return list;
    }
    //---------------------------------------------------
    /// <summary>Inserts a list of FlStoryGazetteer data items to the database.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    public static void BulkInsert(ISql sql, IEnumerable<FlStoryGazetteer> items, bool includePrimaryKey = false, EInsertOption insertOption = EInsertOption.ERROR_IF_EXISTS)
    {
      // Null or empty input returns before any statement is built or sent.
      if (items == null || items.Count() == 0)
        return;

      // Holds one INSERT statement at a time: a header before the first row, then comma-separated
      // rows.
      StringBuilder q = new StringBuilder();

      foreach (FlStoryGazetteer item in items)
      {
        // Have to split due to the MySQl packet size limits.
        if (q.Length == 0)
          q.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
        else
          q.Append(", ");
        
        // Example: three small items A, B and C produce header + A + ", " + B + ", " + C, sent as
        // a single multi-row INSERT.
        q.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

        // The check comes after the append, so a statement can pass the mark by up to one row; the
        // 64 KiB margin below SqlAtt.maxPacketSize absorbs that while each row stays under 64 KiB.
        // Example: if maxPacketSize were 1,048,576, the flush would happen once the text exceeded
        // 983,040 characters.
        if (q.Length > SqlAtt.maxPacketSize - 64*1024)
        {
          // Each chunk runs as its own statement, so rows from earlier chunks have already been
          // sent if a later chunk fails.
          sql.ExecNon(q);
          // Clearing the builder makes the next item start a fresh statement with its own header,
          // so every chunk sent is complete on its own.
          q.Length = 0;
        }
      }

      // Sends the last partly filled statement; it is empty only when the final row itself
      // triggered a flush.
      if (q.Length > 0) // Debris!
        sql.ExecNon(q);

    }
  }
  //#####################################################################################################################################################
  [SqlName("fl_story_gazetteer_2")]
  public class FlStoryGazetteer2: IDbCrud
  {
    /// <summary>
    /// A ulong, so Insert stores LastInsertID without narrowing it, and SelectList reads it with
    /// GetUInt64.
    /// </summary>
    [SqlName("id", false, true, false, false, true)] public ulong Id { get; private set; }
    [SqlName("veh_rtid", PrimaryKey: true)] public int VehRtid { get; private set; }
    /// <summary>
    /// Together with VehRtid this is the key that Select filters on.
    /// </summary>
    [SqlName("t", PrimaryKey: true)] public DateTime T { get; private set; }
    [SqlName("match_type")] public string MatchType { get; private set; }
    [SqlName("short_description")] public string ShortDescription { get; private set; }
    [SqlName("admin_area")] public string AdminArea { get; private set; }
    [SqlName("country_code")] public string CountryCode { get; private set; }
    [SqlName("postal_district")] public string PostalDistrict { get; private set; }

    //---------------------------------------------------
    /// <summary>For debug purposes: Item description with primary keys and typical data contents.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    public override string ToString()
    {
      return $"[FlStoryGazetteer2 Id='{Id}' VehRtid='{VehRtid}' T='{T.MyDt()}' " + 
                    $"MatchType='{MatchType}' ShortDescription='{ShortDescription}' " + 
                    $"AdminArea='{AdminArea}' CountryCode='{CountryCode}' PostalDistrict='{PostalDistrict}' ]";
    }
    [DebuggerStepThrough]
    public string ToString_PrimaryKey()
    {
      return $"[PK  VehRtid='{VehRtid}' T='{T.MyDt()}' ]";
    }

    //---------------------------------------------------
    /// <summary>Constructor for the columns with no DB default value.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    public FlStoryGazetteer2(int vehRtid, DateTime t, string matchType, string shortDescription, string adminArea, string countryCode, string postalDistrict)
    {
      VehRtid = vehRtid;
      T = t;
      MatchType = matchType;
      ShortDescription = shortDescription;
      AdminArea = adminArea;
      CountryCode = countryCode;
      PostalDistrict = postalDistrict;
    }
    //---------------------------------------------------
    /// <summary>Constructor for all columns.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    private FlStoryGazetteer2(ulong id, int vehRtid, DateTime t, string matchType, string shortDescription, string adminArea, string countryCode, string postalDistrict)
    {
      // Private and used only by SelectList, the only place where Id gets a value other than from
      // Insert.
      Id = id;
      VehRtid = vehRtid;
      T = t;
      MatchType = matchType;
      ShortDescription = shortDescription;
      AdminArea = adminArea;
      CountryCode = countryCode;
      PostalDistrict = postalDistrict;
    }

    //---------------------------------------------------
    /// <summary>Updates the current FlStoryGazetteer2 object in the database.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    public string Update(ISql sql)
    {
      // Same SqlAtt path as FlStoryGazetteer.Update, driven by this class's own attributes and
      // table name.
      string q = SqlAtt.GetUpdateQuery(this);

      sql.ExecNon(q);

      return q;
    }
    //---------------------------------------------------
    /// <summary>Inserts the current FlStoryGazetteer2 object to the database.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    public string Insert(ISql sql)
    {
      return Insert(sql, EInsertOption.ERROR_IF_EXISTS);
    }
    [DebuggerStepThrough]
    public string Insert(ISql sql, EInsertOption insertOption)
    {
      string q = SqlAtt.GetInsertQuery(this, false, insertOption);

      sql.ExecNon(q);

      // Taken right after ExecNon on the same connection, before anything else runs on sql.
      Id = (ulong)sql.LastInsertID;

      return q;
    }
    //---------------------------------------------------
    /// <summary>Selects the first FlStoryGazetteer2 item given the primary key values.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    public static FlStoryGazetteer2 Select(ISql sql, int vehRtid, DateTime t)
    {
      // Values are escaped with sql.Esc because SelectList appends the clause verbatim.
      string where = $"veh_rtid = {sql.Esc(vehRtid)} AND t = {sql.Esc(t)}";

      List<FlStoryGazetteer2> items = SelectList(sql, where);

      if (items.Count == 0)
        return null;
      return items[0];
    }
    //---------------------------------------------------
    /// <summary>Selects all the FlStoryGazetteer2 items given an optional <c>WHERE</c> clause.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    public static List<FlStoryGazetteer2> SelectList(ISql sql, string where = null)
    {
      List<FlStoryGazetteer2> list = new List<FlStoryGazetteer2>();

      // Same layout as FlStoryGazetteer except the first column is id, which must stay first to
      // line up with GetUInt64 below.
      const string selectMySql = "SELECT id, veh_rtid, t, match_type, short_description, admin_area, country_code, postal_district FROM fl_story_gazetteer_2";

      string q = selectMySql;

      if (!string.IsNullOrEmpty(where))
        q += " WHERE " + where;

      int col = 0;

      using (IRtMySqlDataReader reader = sql.Exec(q))
        while (reader.Read())
        {
          // Restarts at column 0 for each row; arguments are evaluated left to right, so col
          // follows the SELECT order.
          col = 0;

          FlStoryGazetteer2 flStoryGazetteer2 = new FlStoryGazetteer2(
                              reader.GetUInt64(col++),
                              reader.GetInt32(col++),
                              reader.GetDateTime(col++),
                              reader.GetStringN(col++), 
                              reader.GetStringN(col++), 
                              reader.GetStringN(col++), 
                              reader.GetStringN(col++), 
                              reader.GetStringN(col++));


          list.Add(flStoryGazetteer2);
        }

      return list;
    }
    //---------------------------------------------------
    /// <summary>Inserts a list of FlStoryGazetteer2 data items to the database.</summary>
    //---------------------------------------------------
    [DebuggerStepThrough]
    public static void BulkInsert(ISql sql, IEnumerable<FlStoryGazetteer2> items, bool includePrimaryKey = false, EInsertOption insertOption = EInsertOption.ERROR_IF_EXISTS)
    {
      if (items == null || items.Count() == 0)
        return;

      StringBuilder q = new StringBuilder();

      foreach (FlStoryGazetteer2 item in items)
      {
        // Have to split due to the MySQl packet size limits.
        if (q.Length == 0)
          q.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
        else
          q.Append(", ");
        
        q.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

        // Same flush rule as FlStoryGazetteer.BulkInsert: flush once the text passes 64 KiB below
        // SqlAtt.maxPacketSize.
        if (q.Length > SqlAtt.maxPacketSize - 64*1024)
        {
          sql.ExecNon(q);
          q.Length = 0;
        }
      }

      if (q.Length > 0) // Debris!
        sql.ExecNon(q);

    }
    /// <summary>
    /// Builds the same multi-row text that BulkInsert would send, but as one statement with no size
    /// split and no database access; returns null for null or empty input, so callers must check
    /// before executing it.
    /// </summary>
    [DebuggerStepThrough]
    public static string BulkInsertQuery(IEnumerable<FlStoryGazetteer2> items, bool includePrimaryKey = false, EInsertOption insertOption = EInsertOption.ERROR_IF_EXISTS)
    {
      if (items == null || items.Count() == 0)
        return null;

      StringBuilder q = new StringBuilder();

      foreach (FlStoryGazetteer2 item in items)
      {
        if (q.Length == 0)
          q.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
        else
          q.Append(", ");
        
        q.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
      }

      return q.ToString();
    }
  }
}
