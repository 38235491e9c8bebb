  /*
   * Maps rows of the tg_vu_place_daily table to objects, with single-row Insert and Update, reads
   * by id or by a free where clause, and a batched multi-row insert. The two enum-typed columns
   * are stored as text: each has a string property carrying the SqlName attribute that converts to
   * and from the enum, so SqlAtt and the private constructor see strings while callers see enums.
   * New objects get Id only after Insert. BulkInsert builds rows with SqlAtt.GetInsertHeader and
   * GetInsertRow and sends them in statements of about one megabyte.
   */
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Text;
  using System.ComponentModel;
  using VelvoVex.Data.DataClients.Interface;
  using VelvoVex.Data.DataClients.MySqlConnector;

  namespace VelvoVex.Core.DAO.Objects
  {
    [SqlName("tg_vu_place_daily", false, true, false, false, false)]
    public class TgVuPlaceDaily : IDbCrud
    {
      /// <summary>
      /// Stays 0 on objects made with the public constructor until Insert assigns it; BulkInsert
      /// never sets it.
      /// </summary>
      [SqlName("id", true, true, false, false, false)]
      public ulong Id { get; private set; }

      [SqlName("veh_rtid", false, true, false, false, false)]
      public int VehRtid { get; private set; }

      [SqlName("comp_code", false, true, false, false, false)]
      public string CompCode { get; private set; }

      [SqlName("veh_code", false, true, false, false, false)]
      public string VehCode { get; private set; }

      [SqlName("tg_card_img_rec_id", false, true, false, false, false)]
      public long TgCardImgRecId { get; private set; }

      [SqlName("t", false, true, false, false, false)]
      public DateTime T { get; private set; }

      /// <summary>
      /// Database-facing text for DailyWorkPeriod: the getter writes the member's Description and
      /// the setter parses incoming text back into the enum, so SQL building and row reading go
      /// through this property.
      /// </summary>
      [SqlName("daily_work_period", false, true, false, false, false)]
      public string _dailyWorkPeriod
      {
        get { return DailyWorkPeriod.GetEnumDescription(); }
        set { DailyWorkPeriod = (EDailyWorkPeriod)typeof(EDailyWorkPeriod).Parse(value); }
      }
      /// <summary>
      /// Every Description in EDailyWorkPeriod equals its member name, so the stored text is, for
      /// example, "EndChart" for value 7.
      /// </summary>
      public EDailyWorkPeriod DailyWorkPeriod { get; private set; }

      [SqlName("country", false, true, false, false, false)]
      public byte Country { get; private set; }

      [SqlName("region", false, true, false, false, false)]
      public byte Region { get; private set; }

      [SqlName("odo", false, true, false, false, false)]
      public uint Odo { get; private set; }

      [SqlName("gnss_accuracy", false, true, false, false, false)]
      public byte GnssAccuracy { get; private set; }

      [SqlName("gnss_lat", false, true, false, false, false)]
      public decimal? GnssLat { get; private set; }

      [SqlName("gnss_lon", false, true, false, false, false)]
      public decimal? GnssLon { get; private set; }

      [SqlName("mem_code", false, true, false, false, false)]
      public int? MemCode { get; private set; }

      /// <summary>
      /// Same text mapping as _dailyWorkPeriod, but null passes through both ways: a null CardType
      /// is written as null, and null text read from the row leaves CardType null.
      /// </summary>
      [SqlName("card_type", false, true, false, false, false)]
      public string _cardType
      {
        get { return (this.CardType != null) ? this.CardType.GetEnumDescription() : null; }
        set { this.CardType = ((value != null) ? (ECardType?)typeof(ECardType).Parse(value) : null); }
      }
      public ECardType? CardType { get; private set; }

      [SqlName("card_nation_numeric", false, true, false, false, false)]
      public byte CardNationNumeric { get; private set; }

      [SqlName("card_generation", false, true, false, false, false)]
      public byte CardGeneration { get; private set; }

      [SqlName("card_no_short", false, true, false, false, false)]
      public string CardNoShort { get; private set; }

      [SqlName("card_replacement", false, true, false, false, false)]
      public string CardReplacement { get; private set; }

      [SqlName("card_renewal", false, true, false, false, false)]
      public string CardRenewal { get; private set; }

      /// <summary>
      /// The public constructor never sets this, so only objects read by SelectList carry the
      /// stored value.
      /// </summary>
      [SqlName("created", false, true, false, true, false)]
      public DateTime Created { get; private set; }

      public override string ToString()
      {
        // Enum properties are printed directly, not through their text properties, and Created is
        // left out.
        return string.Format("[TgVuPlaceDaily Id='{0}' VehRtid='{1}' CompCode='{2}' VehCode='{3}' TgCardImgRecId='{4}' T='{5}' DailyWorkPeriod='{6}' Country='{7}' Region='{8}' Odo='{9}' GnssAccuracy='{10}' GnssLat='{11}' GnssLon='{12}' MemCode='{13}' CardType='{14}' CardNationNumeric='{15}' CardGeneration='{16}' CardNoShort='{17}' CardReplacement='{18}' CardRenewal='{19}' ]", Id, VehRtid, CompCode, VehCode, TgCardImgRecId, T.MyDt(), DailyWorkPeriod, Country, Region, Odo, GnssAccuracy, GnssLat, GnssLon, MemCode, CardType, CardNationNumeric, CardGeneration, CardNoShort, CardReplacement, CardRenewal);
      }

      public string ToString_PrimaryKey()
      {
        return string.Format("[PK Id='{0}' ]", Id);
      }

      public TgVuPlaceDaily(int vehRtid, string compCode, string vehCode, long tgCardImgRecId, DateTime t, EDailyWorkPeriod dailyWorkPeriod, byte country, byte region, uint odo, byte gnssAccuracy, decimal? gnssLat, decimal? gnssLon, int? memCode, ECardType? cardType, byte cardNationNumeric, byte cardGeneration, string cardNoShort, string cardReplacement, string cardRenewal)
      {
        VehRtid = vehRtid;
        CompCode = compCode;
        VehCode = vehCode;
        TgCardImgRecId = tgCardImgRecId;
        T = t;
        DailyWorkPeriod = dailyWorkPeriod;
        Country = country;
        Region = region;
        Odo = odo;
        GnssAccuracy = gnssAccuracy;
        GnssLat = gnssLat;
        GnssLon = gnssLon;
        MemCode = memCode;
        CardType = cardType;
        CardNationNumeric = cardNationNumeric;
        CardGeneration = cardGeneration;
        CardNoShort = cardNoShort;
        CardReplacement = cardReplacement;
        CardRenewal = cardRenewal;
      }

      /// <summary>
      /// Assigns through _dailyWorkPeriod and _cardType, so the text read from the row is turned
      /// into enum values here.
      /// </summary>
      private TgVuPlaceDaily(ulong id, int vehRtid, string compCode, string vehCode, long tgCardImgRecId, DateTime t, string dailyWorkPeriod, byte country, byte region, uint odo, byte gnssAccuracy, decimal? gnssLat, decimal? gnssLon, int? memCode, string cardType, byte cardNationNumeric, byte cardGeneration, string cardNoShort, string cardReplacement, string cardRenewal, DateTime created)
      {
        Id = id;
        VehRtid = vehRtid;
        CompCode = compCode;
        VehCode = vehCode;
        TgCardImgRecId = tgCardImgRecId;
        T = t;
        _dailyWorkPeriod = dailyWorkPeriod;
        Country = country;
        Region = region;
        Odo = odo;
        GnssAccuracy = gnssAccuracy;
        GnssLat = gnssLat;
        GnssLon = gnssLon;
        MemCode = memCode;
        _cardType = cardType;
        CardNationNumeric = cardNationNumeric;
        CardGeneration = cardGeneration;
        CardNoShort = cardNoShort;
        CardReplacement = cardReplacement;
        CardRenewal = cardRenewal;
        Created = created;
      }

      public string Update(ISql sql)
      {
        string upd = SqlAtt.GetUpdateQuery(this);
        sql.ExecNon(upd);
        return upd;
      }

      public string Insert(ISql sql)
      {
        // Uses SqlAtt.EInsertOption.NONE, the same option the one-argument Insert in
        // TgVuOnlyStoryComment passes.
        return Insert(sql, SqlAtt.EInsertOption.NONE);
      }

      public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
      {
        string ins = SqlAtt.GetInsertQuery(this, false, insertOption);
        sql.ExecNon(ins);
        // Read right after ExecNon on the same ISql and cast to ulong to match the Id type.
        Id = (ulong)sql.LastInsertID;
        return ins;
      }

      public static TgVuPlaceDaily Select(ISql sql, ulong id)
      {
        // The key goes through sql.Esc; the first matching row is returned, or null when none
        // matches.
        string where = "id = " + sql.Esc(id);
        List<TgVuPlaceDaily> lst = SelectList(sql, where);
        if (lst.Count == 0)
          return null;
        else
          return lst[0];
      }

      public static List<TgVuPlaceDaily> SelectList(ISql sql, string where = null)
      {
        List<TgVuPlaceDaily> lst = new List<TgVuPlaceDaily>();

        string select = "SELECT id, veh_rtid, comp_code, veh_code, tg_card_img_rec_id, t, daily_work_period, country, region, odo, gnss_accuracy, gnss_lat, gnss_lon, mem_code, card_type, card_nation_numeric, card_generation, card_no_short, card_replacement, card_renewal, created FROM tg_vu_place_daily";
        // The where text is appended as given, so callers must escape values in it; null or empty
        // reads the whole table.
        if (!string.IsNullOrEmpty(where))
          select += " WHERE " + where;

        int i;
        using (IRtMySqlDataReader reader = sql.Exec(select))
        {
          while (reader.Read())
          {
            // The index restarts per row and must follow the SELECT column order and the private
            // constructor's parameters; gnss_lat, gnss_lon, mem_code, card_type, card_no_short,
            // card_replacement and card_renewal use null-tolerant getters, and the rest do not.
            i = 0;
            TgVuPlaceDaily elem = new TgVuPlaceDaily(
              reader.GetUInt64(i++),
              reader.GetInt32(i++),
              reader.GetString(i++),
              reader.GetString(i++),
              reader.GetInt64(i++),
              reader.GetDateTime(i++),
              reader.GetString(i++),
              reader.GetByte(i++),
              reader.GetByte(i++),
              reader.GetUInt32(i++),
              reader.GetByte(i++),
              reader.GetDecimalN(i++),
              reader.GetDecimalN(i++),
              reader.GetInt32N(i++),
              reader.GetStringN(i++),
              reader.GetByte(i++),
              reader.GetByte(i++),
              reader.GetStringN(i++),
              reader.GetStringN(i++),
              reader.GetStringN(i++),
              reader.GetDateTime(i++)
            );
            lst.Add(elem);
          }
        }
        return lst;
      }

      /// <summary>
      /// Writes items as multi-row INSERT statements; includePrimaryKey goes to both the header and
      /// each row so their column lists match, and no item's Id is filled in afterwards.
      /// </summary>
      public static void BulkInsert(ISql sqlPar, IEnumerable<TgVuPlaceDaily> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.NONE)
      {
        // An empty sequence returns before any statement is built or executed.
        if (items.Count() == 0)
          return;

        StringBuilder sb = new StringBuilder();
        foreach (TgVuPlaceDaily item in items)
        {
          // An empty buffer means a new statement, so the header comes from the first item of each
          // batch and later rows are joined with a comma.
          if (sb.Length == 0)
            sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
          else
            sb.Append(", ");
          sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
          // The limit is 1023 * 1024 = 1,047,552 characters and is checked after a row is added,
          // so a batch can pass it by one row; with rows of about 500 characters, a statement
          // carries roughly 2,100 rows before it is sent and the buffer cleared.
          if (sb.Length > 1023 * 1024)
          {
            sqlPar.ExecNon(sb);
            sb.Length = 0;
          }
        }
        // Sends the last batch, which stays below the limit and would otherwise be dropped.
        if (sb.Length > 0)
        {
          sqlPar.ExecNon(sb);
        }
      }

      #region Enums
      /// <summary>
      /// Values run from 0 to 17 in Begin/End pairs: each even value is a Begin member and the next
      /// odd value the matching End member.
      /// </summary>
      public enum EDailyWorkPeriod
      {
        [Description("BeginCardInsertion")]
        BeginCardInsertion = 0,
        [Description("EndCardWithdrawal")]
        EndCardWithdrawal = 1,
        [Description("BeginManuallyEntered")]
        BeginManuallyEntered = 2,
        [Description("EndManuallyEntered")]
        EndManuallyEntered = 3,
        [Description("BeginAssumedByVU")]
        BeginAssumedByVU = 4,
        [Description("EndAssumedByVU")]
        EndAssumedByVU = 5,
        [Description("BeginChart")]
        BeginChart = 6,
        [Description("EndChart")]
        EndChart = 7,
        [Description("BeginTM")]
        BeginTM = 8,
        [Description("EndTM")]
        EndTM = 9,
        [Description("BeginVehChange")]
        BeginVehChange = 10,
        [Description("EndVehChange")]
        EndVehChange = 11,
        [Description("BeginByWTD")]
        BeginByWTD = 12,
        [Description("EndByWTD")]
        EndByWTD = 13,
        [Description("BeginVT")]
        BeginVT = 14,
        [Description("EndVT")]
        EndVT = 15,
        [Description("BeginGnssData")]
        BeginGnssData = 16,
        [Description("EndGnssData")]
        EndGnssData = 17,
      }
      #endregion
    }
  }
