/*
 * Maps rows of tg_check_vu_match to objects. Each column is tied to a property by a SqlName
 * attribute, and Update and Insert pass the whole instance to SqlAtt to build the statement text.
 * SelectList reads each row by column position into the private constructor, and Select narrows it
 * to one primary key. The match_card column holds the enum's Description text, and the _matchCard
 * property converts between that text and MatchCard. BulkInsert packs many instances into
 * multi-row INSERT statements and sends each one once it passes a size limit.
 */
namespace VelvoVex.Core.DAO.Objects
{
  using System;
  using System.Collections.Generic;
  using VelvoVex.Data.DataClients.Interface;
  using VelvoVex.Data.DataClients.MySqlConnector;
  using System.ComponentModel;
  using System.Linq;
  using System.Text;

  /// <summary>
  /// DAO class for <code>tg_check_vu_match</code>.
  /// </summary>
  [SqlName("tg_check_vu_match")]
  public class TgCheckVuMatch : IDbCrud
  {
    #region Members

    /// <summary>
    /// Sole primary key: Select filters on it, and both insert paths pass includePrimaryKey true,
    /// so the caller supplies the value; the private setter fixes it after construction.
    /// </summary>
    [SqlName("tg_vu_id", PrimaryKey: true)]
    public ulong TgVuId { get; private set; }

    [SqlName("comp_code")]
    public string CompCode { get; private set; }

    [SqlName("veh_code")]
    public string VehCode { get; private set; }

    [SqlName("mem_code")]
    public int MemCode { get; private set; }

    [SqlName("insertion_t")]
    public DateTime? InsertionT { get; set; }

    [SqlName("withdraw_t")]
    public DateTime? WithdrawT { get; set; }

    [SqlName("card_no_short")]
    public string CardNoShort { get; set; }

    [SqlName("insertion_odo")]
    public uint? InsertionOdo { get; set; }

    [SqlName("withdraw_odo")]
    public uint? WithdrawOdo { get; set; }

    /// <summary>
    /// Bridges the string column and the enum: the getter turns MatchCard into its Description
    /// text, and the setter parses column text back with EnumExtension.Parse, so noMatch is stored
    /// as "no_match".
    /// </summary>
    [SqlName("match_card")]
    public string _matchCard { get { return MatchCard.GetEnumDescription(); } set { MatchCard = (EMatchCard)EnumExtension.Parse(typeof(EMatchCard), value); } }

    /// <summary>
    /// Has no SqlName, so it reaches the database only through _matchCard.
    /// </summary>
    public EMatchCard MatchCard { get; set; }

    [SqlName("tally_hit")]
    public int TallyHit { get; set; }

    [SqlName("tally_miss")]
    public int TallyMiss { get; set; }

    [SqlName("vu_downloads")]
    public int VuDownloads { get; set; }

    [SqlName("card_downloads")]
    public int CardDownloads { get; set; }

    /// <summary>
    /// Marked ReadOnly and set only by the private SELECT constructor; an instance made with the
    /// public constructor keeps default(DateTime).
    /// </summary>
    [SqlName("created", ReadOnly: true)]
    public DateTime Created { get; private set; }

    /// <summary>
    /// String builder
    /// </summary>
    /// <returns></returns>
    public override String ToString()
    {
      // Leaves out Created; the two nullable times go through MyDt before formatting.
      return String.Format("[TgCheckVuMatch TgVuId='{0}' CompCode='{1}' VehCode='{2}' MemCode='{3}' InsertionT='{4}' WithdrawT='{5}' CardNoShort='{6}' InsertionOdo='{7}' WithdrawOdo='{8}' MatchCard='{9}' TallyHit='{10}' TallyMiss='{11}' VuDownloads='{12}' CardDownloads='{13}' ]",
        TgVuId, CompCode, VehCode, MemCode, InsertionT.MyDt(), WithdrawT.MyDt(), CardNoShort, InsertionOdo, WithdrawOdo, MatchCard, TallyHit, TallyMiss, VuDownloads, CardDownloads);
    }

    /// <summary>
    /// String builder
    /// </summary>
    /// <returns></returns>
    public string ToString_PrimaryKey()
    {
      return String.Format("[PK TgVuId='{0}' ]", TgVuId);
    }

    #endregion Members

    #region CTor

    //=====================================================================================
    /// <summary>
    /// CTor from user input
    /// </summary>
    public TgCheckVuMatch(ulong tgVuId, string compCode, string vehCode, int memCode, DateTime? insertionT, DateTime? withdrawT, string cardNoShort, uint? insertionOdo, uint? withdrawOdo, EMatchCard matchCard, int tallyHit, int tallyMiss, int vuDownloads, int cardDownloads)
    {
      TgVuId = tgVuId;
      CompCode = compCode;
      VehCode = vehCode;
      MemCode = memCode;
      InsertionT = insertionT;
      WithdrawT = withdrawT;
      CardNoShort = cardNoShort;
      InsertionOdo = insertionOdo;
      WithdrawOdo = withdrawOdo;
      MatchCard = matchCard;
      TallyHit = tallyHit;
      TallyMiss = tallyMiss;
      VuDownloads = vuDownloads;
      CardDownloads = cardDownloads;
    }

    //=====================================================================================
    private TgCheckVuMatch(ulong tgVuId, string compCode, string vehCode, int memCode, DateTime? insertionT, DateTime? withdrawT, string cardNoShort, uint? insertionOdo, uint? withdrawOdo, string matchCard, int tallyHit, int tallyMiss, int vuDownloads, int cardDownloads, DateTime created)
    {
      TgVuId = tgVuId;
      CompCode = compCode;
      VehCode = vehCode;
      MemCode = memCode;
      InsertionT = insertionT;
      WithdrawT = withdrawT;
      CardNoShort = cardNoShort;
      InsertionOdo = insertionOdo;
      WithdrawOdo = withdrawOdo;
      // Goes through _matchCard rather than MatchCard, so the raw column text is parsed into the
      // enum here.
      _matchCard = matchCard;
      TallyHit = tallyHit;
      TallyMiss = tallyMiss;
      VuDownloads = vuDownloads;
      CardDownloads = cardDownloads;
      Created = created;
    }

    #endregion CTor

    /// <summary>
    /// The Description strings are the values stored in match_card; changing one means rows already
    /// stored with the old text no longer match it.
    /// </summary>
    public enum EMatchCard
    {
      [Description("pending")]
      pending,
      [Description("no_card")]
      noCard,
      [Description("match")]
      match,
      [Description("partial")]
      partial,
      [Description("no_match")]
      noMatch
    }

    #region CRUD

    //=====================================================================================
    /// <summary>
    /// UPDATE this instance in database
    /// </summary>
    public string Update(ISql sql)
    {
      // Returns the SQL text it executed.
      string query = SqlAtt.GetUpdateQuery(this);
      sql.ExecNon(query);
      return query;
    }

    //=====================================================================================
    /// <summary>
    /// INSERT this instance
    /// </summary>
    public string Insert(ISql sql)
    {
      // Same as the two-argument overload with the Append option.
      return Insert(sql, SqlAtt.EInsertOption.Append);
    }
    //=====================================================================================
    /// <summary>
    /// INSERT this instance
    /// </summary>
    public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
    {
      string query = SqlAtt.GetInsertQuery(this, includePrimaryKey: true, insertOption);
      sql.ExecNon(query);
      return query;
    }


    //=====================================================================================
    /// <summary>
    /// SELECT and instantiate, by whole PK
    /// </summary>
    public static TgCheckVuMatch Select(ISql sql, ulong tgVuId)
    {
      // The key is passed through sql.Esc before it is put into the WHERE text; with no match the
      // method returns null, and otherwise the first row read.
      string where = "tg_vu_id = " + sql.Esc(tgVuId);
      var objectList = SelectList(sql, where);
      if (objectList.Count == 0) return null;
      return objectList[0];
    }

    //=====================================================================================
    /// <summary>
    /// SELECT and instantiate
    /// </summary>
    public static List<TgCheckVuMatch> SelectList(ISql sql, string where = null)
    {
      var objectList = new List<TgCheckVuMatch>();
      // Column order here must match the parameter order of the private constructor, because the
      // loop reads by position.
      string query = "SELECT tg_vu_id, comp_code, veh_code, mem_code, insertion_t, withdraw_t, card_no_short, insertion_odo, withdraw_odo, match_card, tally_hit, tally_miss, vu_downloads, card_downloads, created FROM tg_check_vu_match";
      if (!String.IsNullOrEmpty(where)) query += " WHERE " + where;

      int col;
      using (var r = sql.Exec(query))
      while (r.Read())
      {
        // Resets the position for each row; the col++ calls below consume the columns left to
        // right, 0 through 14.
        col = 0;
        var item = new TgCheckVuMatch(
          r.GetUInt64(col++),
          r.GetString(col++),
          r.GetString(col++),
          r.GetInt32(col++),
          r.GetDateTimeN(col++),
          r.GetDateTimeN(col++),
          r.GetString(col++),
          r.GetUInt32N(col++),
          r.GetUInt32N(col++),
          r.GetString(col++),
          r.GetInt32(col++),
          r.GetInt32(col++),
          r.GetInt32(col++),
          r.GetInt32(col++),
          r.GetDateTime(col++));
        objectList.Add(item);
      }
      return objectList;
    }

    //=====================================================================================
    /// <summary>
    /// INSERT many rows in a single INSERT statement; the statement is executed and restarted
    /// whenever it grows beyond about 1 MB.
    /// </summary>
    public static void BulkInsert(ISql sql, IEnumerable<TgCheckVuMatch> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Append)
    {
      // Null or empty input returns without running any SQL.
      if (items == null || items.Count() == 0) return;
      
      StringBuilder b = new StringBuilder();
      foreach (var item in items)
      {
        // An empty builder means a new statement, so it starts with the INSERT header; otherwise a
        // comma separates this row from the previous one.
        if (b.Length == 0)
          b.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
        else
          b.Append(", ");

        b.Append(SqlAtt.GetInsertRow(item,includePrimaryKey));

        // The limit is 1047552 characters, 1024 less than 1048576, and it is checked after the row
        // is appended, so a statement can run a little past it. Once it is exceeded, the statement
        // runs and the builder is cleared, so the next item starts again with a header.
        if (b.Length > 1047552)
        {
          sql.ExecNon(b);
          b.Length = 0;
        }
      }

      // Sends the final partial statement, if one is left.
      if (b.Length > 0)
        sql.ExecNon(b);
    }


    #endregion CRUD
  }
}
