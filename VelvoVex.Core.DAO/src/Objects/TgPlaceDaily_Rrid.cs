using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
namespace VelvoVex.Core.DAO.Objects;

/// <summary>
/// Mista denni prace vozidla
/// </summary>
[SqlName(@"tg_place_daily")]
public class TgPlaceDaily_Rrid
{
    /// <summary>
    /// Id odberu dat
    /// </summary>
    [SqlName("id", PrimaryKey: true, AutoIncrement: true)]
    public int Id { get; private set; }

    /// <summary>
    /// Datum a cas kdy udalost nastala
    /// </summary>
    [SqlName("t")]
    public DateTime T { get; private set; }

    /// <summary>
    /// Denni cinnost
    /// </summary>
    [SqlName("daily_work_period")]
    public string _dailyWorkPeriod
    {
        // The daily_work_period column carries the enum's Description text, produced here from
        // DailyWorkPeriod.
        get => DailyWorkPeriod.GetEnumDescription();
        // Parsing the column text sets DailyWorkPeriod, so the public enum property and the stored
        // string stay in step.
        set => DailyWorkPeriod = (EDailyWorkPeriod)EnumExtension.Parse(typeof(EDailyWorkPeriod), value);
    }

    /// <summary>
    /// The public setter lets callers change the period before Update. The string column follows
    /// through _dailyWorkPeriod.
    /// </summary>
    public EDailyWorkPeriod DailyWorkPeriod { get; set; }

    /// <summary>
    /// zeme
    /// </summary>
    [SqlName("period_country")]
    public byte PeriodCountry { get; set; }

    /// <summary>
    /// region
    /// </summary>
    [SqlName("period_region")]
    public byte PeriodRegion { get; set; }

    /// <summary>
    /// tachometr v dany okamzik
    /// </summary>
    [SqlName("odometer")]
    public int Odometer { get; set; }


    /// <summary>
    /// Místo
    /// </summary>
    [SqlName("place")]
    public string Place { get; set; }

    /// <summary>
    /// Vazba, pokud je misto odvozeno z grafu. 
    /// </summary>
    [SqlName("chart_id")]
    public long? ChartId { get; private set; }

    /// <summary>
    /// Vazba, pokud je misto odvozeno z puvodnich udaju posilanych z karty. 
    /// </summary>
    [SqlName("orig_id")]
    public long? OrigId { get; set; }

    /// <summary>
    /// registracni oblast
    /// </summary>
    [SqlName("reg_region")]
    public byte RegRegion { get; set; }

    /// <summary>
    /// GPS Pozice - přesnost
    /// </summary>
    [SqlName("gnss_accuracy")]
    public byte? GnssAccuracy { get; set; }

    /// <summary>
    /// GPS Pozice - zem. šířka
    /// </summary>
    [SqlName("gnss_lat")]
    public decimal? GnssLat { get; set; }

    /// <summary>
    /// GPS Pozice - zem. délka
    /// </summary>
    [SqlName("gnss_lon")]
    public decimal? GnssLon { get; set; }

    /// <summary>
    /// Čas vložení záznamu
    /// </summary>
    [SqlName("created", false, true, false, true, false)]
    public DateTime Created { get; private set; }

    /// <summary>
    /// registracni cislo
    /// </summary>
    [SqlName("reg_no")]
    public string RegNo { get; set; }

    [DebuggerStepThrough]
    public override string ToString() => $"[{nameof(TgPlaceDaily)} {nameof(Id)}='{Id}' {nameof(T)}='{T.MyDt()}' {nameof(DailyWorkPeriod)}='{DailyWorkPeriod}' {nameof(PeriodCountry)}='{PeriodCountry}' {nameof(PeriodRegion)}='{PeriodRegion}' {nameof(Odometer)}='{Odometer}' {nameof(Place)}='{Place}' {nameof(ChartId)}='{ChartId}' {nameof(OrigId)}='{OrigId}' {nameof(RegRegion)}='{RegRegion}' {nameof(RegNo)}='{RegNo}' {nameof(GnssAccuracy)}='{GnssAccuracy}' {nameof(GnssLat)}='{GnssLat}' {nameof(GnssLon)}='{GnssLon}']";

    /// <summary>
    /// Constructor called from Declaration
    /// </summary>
    /// <param name="t">Datum a cas kdy udalost nastala</param>
    /// <param name="dailyWorkPeriod">Denni cinnost</param>
    /// <param name="periodCountry">zeme</param>
    /// <param name="periodRegion">region</param>
    /// <param name="odometer">tachometr v dany okamzik</param>
    /// <param name="place">Místo</param>
    /// <param name="chartId">Vazba, pokud je misto odvozeno z grafu. </param>
    /// <param name="origId">Vazba, pokud je misto odvozeno z puvodnich udaju posilanych z karty. </param>
    /// <param name="regRegion">registracni oblast</param>
    /// <param name="regNo">registracni cislo</param>
    /// <param name="gnssAccuracy">GPS Pozice - přesnost</param>
    /// <param name="gnssLat">GPS Pozice - zem. šířka</param>
    /// <param name="gnssLon">GPS Pozice - zem. délka</param>
    [DebuggerStepThrough]
    public TgPlaceDaily_Rrid(DateTime t, EDailyWorkPeriod dailyWorkPeriod, byte periodCountry, byte periodRegion, int odometer, string place, long? chartId, long? origId, byte regRegion, string regNo, byte? gnssAccuracy, decimal? gnssLat, decimal? gnssLon)
    {
        // Id stays 0 and Created stays default until Insert or a Select fills them.
        T = t;
        DailyWorkPeriod = dailyWorkPeriod;
        PeriodCountry = periodCountry;
        PeriodRegion = periodRegion;
        Odometer = odometer;
        Place = place;
        ChartId = chartId;
        OrigId = origId;
        RegRegion = regRegion;
        RegNo = regNo;
        GnssAccuracy = gnssAccuracy;
        GnssLat = gnssLat;
        GnssLon = gnssLon;
    }

    #region SQL

    [DebuggerStepThrough]
    private TgPlaceDaily_Rrid(int id, DateTime t, string dailyWorkPeriod, byte periodCountry, byte periodRegion, int odometer, string place, long? chartId, long? origId, byte regRegion, string regNo, byte? gnssAccuracy, decimal? gnssLat, decimal? gnssLon, DateTime created)
    {
        // The parameter order follows the SELECT in SelectList. Created is last, at index 14,
        // after the three gnss values.
        Id = id;
        T = t;
        _dailyWorkPeriod = dailyWorkPeriod;
        PeriodCountry = periodCountry;
        PeriodRegion = periodRegion;
        Odometer = odometer;
        Place = place;
        ChartId = chartId;
        OrigId = origId;
        RegRegion = regRegion;
        RegNo = regNo;
        GnssAccuracy = gnssAccuracy;
        GnssLat = gnssLat;
        GnssLon = gnssLon;
        Created = created;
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
    /// If has auto increment column, Id property will be filled with this value.
    /// </summary>
    /// <param name="sql">Open SQL connection.</param>
    /// <returns>Executed SQL query.</returns>
    [DebuggerStepThrough]
    public string Insert(ISql sql)
    {
        string query = SqlAtt.GetInsertQuery(this);
        sql.ExecNon(query);
        Id = (int)sql.LastInsertID;
        return query;
    }

    /// <summary>
    /// Select instance of TgPlaceDaily by key.
    /// </summary>
    /// <param name="sql">Open SQL connection.</param>
    /// <param name="id">Id odberu dat</param>
    /// <returns>Instance of selected object. Null, when not found.</returns>
    [DebuggerStepThrough]
    public static TgPlaceDaily_Rrid? Select(ISql sql, int id)
    {
        // id is passed through sql.Esc before it goes into the WHERE text.
        string where = @"id = " + sql.Esc(id);
        List<TgPlaceDaily_Rrid> list = SelectList(sql, where);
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
    public static List<TgPlaceDaily_Rrid> SelectList(ISql sql, string? where = null)
    {
        List<TgPlaceDaily_Rrid> list = new List<TgPlaceDaily_Rrid>();

        #region query

        // There are fifteen columns, read by position. gnss_accuracy is index 11, gnss_lat and
        // gnss_lon are indexes 12 and 13, and created is index 14. Any change here must be
        // mirrored in the reads and the private constructor.
        string query = @"SELECT id, t, daily_work_period, period_country, period_region, odometer, place, chart_id, orig_id, reg_region, reg_no, gnss_accuracy, gnss_lat, gnss_lon, created FROM tg_place_daily";
        if (!string.IsNullOrEmpty(where))
        {
            // where is appended verbatim, so values inside it must already be escaped.
            query += @" WHERE " + where;
        }

        #endregion query

        int i = 0;
        using (IRtMySqlDataReader dr = sql.Exec(query))
        {
            while (dr.Read())
            {
                // The counter is reset so each row is read from column 0.
                i = 0;
                // ReSharper disable once RedundantExplicitArrayCreation
                TgPlaceDaily_Rrid o = new(
                    dr.GetInt32(i++),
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
                    dr.GetByteN(i++),
                    dr.GetDecimalN(i++),
                    dr.GetDecimalN(i++),
                    dr.GetDateTime(i++));
                list.Add(o);
            }
        }
        return list;
    }

    #endregion SQL
}
