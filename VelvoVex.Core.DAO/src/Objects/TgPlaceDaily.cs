using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects;

/// <summary>
/// Mista denni prace vozidla
/// </summary>
[SqlName(@"tg_place_daily")]
public class TgPlaceDaily
{
    /// <summary>
    /// Id odberu dat
    /// </summary>
    [SqlName("rec_id", PrimaryKey: true, AutoIncrement: true)]
    public long RecId { get; private set; }

    /// <summary>
    /// Id vozidla
    /// </summary>
    [SqlName("rrid")]
    public int Rrid { get; private set; }

    /// <summary>
    /// Datum a cas kdy udalost nastala
    /// </summary>
    [SqlName("at_time_date")]
    public DateTime AtTimeDate { get; private set; }

    /// <summary>
    /// Denni cinnost
    /// </summary>
    [SqlName("daily_work_period")]
    public string _dailyWorkPeriod
    {
        get => DailyWorkPeriod.GetEnumDescription();
        // Setting the string parses it into DailyWorkPeriod, so loading daily_work_period also
        // sets the enum.
        set => DailyWorkPeriod = (EDailyWorkPeriod)EnumExtension.Parse(typeof(EDailyWorkPeriod), value);
    }

    /// <summary>
    /// This property has no SqlName, so daily_work_period is mapped only through _dailyWorkPeriod.
    /// </summary>
    public EDailyWorkPeriod DailyWorkPeriod {get; private set; }

    /// <summary>
    /// zeme
    /// </summary>
    [SqlName("period_country")]
    public byte PeriodCountry { get; private set; }

    /// <summary>
    /// region
    /// </summary>
    [SqlName("period_region")]
    public byte PeriodRegion { get; private set; }

    /// <summary>
    /// tachometr v dany okamzik
    /// </summary>
    [SqlName("odometer")]
    public int Odometer { get; private set; }

    /// <summary>
    /// Cas posledni zmenu
    /// </summary>
    [SqlName("last_update", false, true, false, true, false)]
    public DateTime LastUpdate { get; private set; }

    /// <summary>
    /// Místo
    /// </summary>
    [SqlName("place")]
    public string Place { get; private set; }

    /// <summary>
    /// Vazba, pokud je misto odvozeno z grafu. 
    /// </summary>
    [SqlName("chart_id")]
    public long? ChartId { get; private set; }

    /// <summary>
    /// Vazba, pokud je misto odvozeno z puvodnich udaju posilanych z karty. 
    /// </summary>
    [SqlName("orig_rec_id")]
    public long? OrigRecId { get; private set; }

    /// <summary>
    /// registracni oblast
    /// </summary>
    [SqlName("reg_region")]
    public byte RegRegion { get; private set; }

    /// <summary>
    /// registracni cislo
    /// </summary>
    [SqlName("reg_no")]
    public string RegNo { get; private set; }

    [DebuggerStepThrough]
    public override string ToString() => $"[{nameof(TgPlaceDaily)} {nameof(RecId)}='{RecId}' {nameof(Rrid)}='{Rrid}' {nameof(AtTimeDate)}='{AtTimeDate.MyDt()}' {nameof(DailyWorkPeriod)}='{DailyWorkPeriod}' {nameof(PeriodCountry)}='{PeriodCountry}' {nameof(PeriodRegion)}='{PeriodRegion}' {nameof(Odometer)}='{Odometer}' {nameof(Place)}='{Place}' {nameof(ChartId)}='{ChartId}' {nameof(OrigRecId)}='{OrigRecId}' {nameof(RegRegion)}='{RegRegion}' {nameof(RegNo)}='{RegNo}' ]";

    /// <summary>
    /// Constructor called from Declaration
    /// </summary>
    /// <param name="rrid">Id vozidla</param>
    /// <param name="atTimeDate">Datum a cas kdy udalost nastala</param>
    /// <param name="dailyWorkPeriod">Denni cinnost</param>
    /// <param name="periodCountry">zeme</param>
    /// <param name="periodRegion">region</param>
    /// <param name="odometer">tachometr v dany okamzik</param>
    /// <param name="place">Místo</param>
    /// <param name="chartId">Vazba, pokud je misto odvozeno z grafu. </param>
    /// <param name="origRecId">Vazba, pokud je misto odvozeno z puvodnich udaju posilanych z karty. </param>
    /// <param name="regRegion">registracni oblast</param>
    /// <param name="regNo">registracni cislo</param>
    [DebuggerStepThrough]
    public TgPlaceDaily(int rrid, DateTime atTimeDate, EDailyWorkPeriod dailyWorkPeriod, byte periodCountry, byte periodRegion, int odometer, string place, long? chartId, long? origRecId, byte regRegion, string regNo)
    {
        // RecId stays 0 and LastUpdate stays default until Insert or a Select fills them.
        Rrid = rrid;
        AtTimeDate = atTimeDate;
        DailyWorkPeriod = dailyWorkPeriod;
        PeriodCountry = periodCountry;
        PeriodRegion = periodRegion;
        Odometer = odometer;
        Place = place;
        ChartId = chartId;
        OrigRecId = origRecId;
        RegRegion = regRegion;
        RegNo = regNo;
    }

    #region SQL

    /// <summary>
    /// The parameter order follows the SELECT in SelectList. last_update is the eighth value,
    /// between odometer and place.
    /// </summary>
    [DebuggerStepThrough]
    private TgPlaceDaily(long recId, int rrid, DateTime atTimeDate, string dailyWorkPeriod, byte periodCountry, byte periodRegion, int odometer, DateTime lastUpdate, string place, long? chartId, long? origRecId, byte regRegion, string regNo)
    {
        RecId = recId;
        Rrid = rrid;
        AtTimeDate = atTimeDate;
        _dailyWorkPeriod = dailyWorkPeriod;
        PeriodCountry = periodCountry;
        PeriodRegion = periodRegion;
        Odometer = odometer;
        LastUpdate = lastUpdate;
        Place = place;
        ChartId = chartId;
        OrigRecId = origRecId;
        RegRegion = regRegion;
        RegNo = regNo;
    }
    [DebuggerStepThrough]
    private TgPlaceDaily(long recId, DateTime atTimeDate, string dailyWorkPeriod, byte periodCountry, byte periodRegion, int odometer, string place, long? chartId, long? origRecId, byte regRegion, string regNo, DateTime created)
    {
        RecId = recId;
        AtTimeDate = atTimeDate;
        _dailyWorkPeriod = dailyWorkPeriod;
        PeriodCountry = periodCountry;
        PeriodRegion = periodRegion;
        Odometer = odometer;
        LastUpdate = created;
        Place = place;
        ChartId = chartId;
        OrigRecId = origRecId;
        RegRegion = regRegion;
        RegNo = regNo;
    }
    /// <summary>
    /// Constructor called from Declaration
    /// </summary>
    /// <param name="rrid">Id vozidla</param>
    /// <param name="atTimeDate">Datum a cas kdy udalost nastala</param>
    /// <param name="dailyWorkPeriod">Denni cinnost</param>
    /// <param name="periodCountry">zeme</param>
    /// <param name="odometer">tachometr v dany okamzik</param>
    [DebuggerStepThrough]
    public TgPlaceDaily(int rrid, DateTime atTimeDate, EDailyWorkPeriod dailyWorkPeriod, byte periodCountry, int odometer)
    {
        // Only five fields are set here. PeriodRegion and RegRegion stay 0, while Place, RegNo,
        // ChartId and OrigRecId stay null.
        Rrid = rrid;
        AtTimeDate = atTimeDate;
        DailyWorkPeriod = dailyWorkPeriod;
        PeriodCountry = periodCountry;
        Odometer = odometer;
    }

    /// <summary>
    /// Executes UPDATE SQL query with current data.
    /// Contains all columns defined in class.
    /// Where contains all columns defined as primary keys.
    /// </summary>
    /// <param name="sql">Open SQL connection.</param>
    /// <returns>Executed SQL query.</returns>
    [DebuggerStepThrough]
    public string Update(ISql sql)
    {
        string query = SqlAtt.GetUpdateQuery(this);
        sql.ExecNon(query);
        return query;
    }

    /// <summary>
    /// Executes INSERT SQL query with current data.
    /// Contains all columns defined in class.
    /// If has auto increment column, RecId property will be filled with this value.
    /// </summary>
    /// <param name="sql">Open SQL connection.</param>
    /// <returns>Executed SQL query.</returns>
    [DebuggerStepThrough]
    public string Insert(ISql sql)
    {
        string query = SqlAtt.GetInsertQuery(this);
        sql.ExecNon(query);
        // This must follow the insert on the same ISql, because MySQL reports the last insert id
        // per connection.
        RecId = sql.LastInsertID;
        return query;
    }

    /// <summary>
    /// Select instance of TgPlaceDaily by key.
    /// </summary>
    /// <param name="sql">Open SQL connection.</param>
    /// <param name="recId">Id odberu dat</param>
    /// <returns>Instance of selected object. Null, when not found.</returns>
    [DebuggerStepThrough]
    public static TgPlaceDaily? Select(ISql sql, long recId)
    {
        // recId goes through sql.Esc before it is placed in the query text.
        string where = @"rec_id = " + sql.Esc(recId);
        List<TgPlaceDaily> list = SelectList(sql, where);
        // An empty result gives null. Otherwise the first returned row is kept.
        if (list.Count == 0) return null;
        return list[0];
    }

    /// <summary>
    /// Select list of TgPlaceDaily by filter.
    /// </summary>
    /// <param name="sql">Open SQL connection.</param>
    /// <param name="where">WHERE condition. SQL query without word "WHERE".</param>
    /// <returns>List of selected objects.</returns>
    [DebuggerStepThrough]
    public static List<TgPlaceDaily> SelectList_Shard(ISql sql, string? where = null)
    {
        List<TgPlaceDaily> list = new List<TgPlaceDaily>();

        #region query

        string query = @"SELECT id, t, daily_work_period, period_country, period_region, odometer, place, chart_id, orig_id, reg_region, reg_no, created FROM tg_place_daily";
        if (!string.IsNullOrEmpty(where))
        {
            query += @" WHERE " + where;
        }

        #endregion query

        int i = 0;
        using (IRtMySqlDataReader dr = sql.Exec(query))
        {
            while (dr.Read())
            {
                i = 0;
                // ReSharper disable once RedundantExplicitArrayCreation
                TgPlaceDaily o = new(
                    dr.GetInt64(i++),
                    dr.GetDateTime(i++),
                    dr.GetString(i++),
                    dr.GetByte(i++),
                    dr.GetByte(i++),
                    dr.GetInt32(i++),
                    dr.GetString(i++),
                    dr.GetInt64N(i++),
                    dr.GetInt64N(i++),
                    dr.GetByte(i++),
                    dr.GetString(i++),
                    dr.GetDateTime(i++));
                list.Add(o);
            }
        }
        return list;
    }

    /// <summary>
    /// Select list of TgPlaceDaily by filter.
    /// </summary>
    /// <param name="sql">Open SQL connection.</param>
    /// <param name="where">WHERE condition. SQL query without word "WHERE".</param>
    /// <returns>List of selected objects.</returns>
    [DebuggerStepThrough]
    public static List<TgPlaceDaily> SelectList(ISql sql, string? where = null)
    {
        List<TgPlaceDaily> list = new List<TgPlaceDaily>();

        #region query

        // There are thirteen columns, read by position. Reordering them here requires the same
        // change in the reads below and in the private constructor. For example, last_update is
        // index 7 and place is index 8.
        string query = @"SELECT rec_id, rrid, at_time_date, daily_work_period, period_country, period_region, odometer, last_update, place, chart_id, orig_rec_id, reg_region, reg_no FROM tg_place_daily";
        if (!string.IsNullOrEmpty(where))
        {
            // where is appended unchanged, so callers must escape any values inside it.
            query += @" WHERE " + where;
        }

        #endregion query

        int i = 0;
        using (IRtMySqlDataReader dr = sql.Exec(query))
        {
            while (dr.Read())
            {
                // The counter is reset so every row starts at column 0.
                i = 0;
                // ReSharper disable once RedundantExplicitArrayCreation
                TgPlaceDaily o = new(
                    dr.GetInt64(i++),
                    dr.GetInt32(i++),
                    dr.GetDateTime(i++),
                    dr.GetString(i++),
                    dr.GetByte(i++),
                    dr.GetByte(i++),
                    dr.GetInt32(i++),
                    dr.GetDateTime(i++),
                    dr.GetString(i++),
                    dr.GetInt64N(i++),
                    dr.GetInt64N(i++),
                    dr.GetByte(i++),
                    dr.GetString(i++));
                list.Add(o);
            }
        }
        return list;
    }

    #endregion SQL
}
