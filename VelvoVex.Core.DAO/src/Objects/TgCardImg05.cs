/*
 * Maps rows of the tg_card_img_05 table to objects and back, using SqlName attributes on
 * properties for inserts and updates and hand-written SELECT text for reads. Select, SelectList
 * and SelectList_WithJoin each issue a query with the same nineteen columns in the same order and
 * hand each row to PopRec, which reads by position and calls the private string-based constructor
 * so the three enum columns are parsed from their text. Single-record reads can go through a
 * static cache keyed "PK_{rec_id}", which SelectList can also fill; entries expire after the
 * MaxCacheAge supplied when the cache registers itself with AutoCache. BulkInsert batches many
 * rows into multi-row INSERT statements, split by builder length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
/// <summary>tg_card_img_05 db table</summary>
[SqlName("tg_card_img_05", false, true, false, false, false)]
public class TgCardImg05 : VelvoVex.Data.DataClients.MySqlConnector.IDbCrud {
    #region Db related
    /// <summary>
    /// RecId is the primary key; its setter is private, so outside code sets it only through a
    /// constructor, and it is the value used in cache keys, for example "PK_42" for rec_id 42.
    /// </summary>
    [SqlName("rec_id", true, true, false, false, false)]
    public long RecId { get; private set; }
    [SqlName("rrid", false, true, false, false, false)]
    public int Rrid { get; set; }
    /// <summary>
    /// T is filled when a row is read back through PopRec; the public constructor has no parameter
    /// for it, so a newly built object holds default(DateTime) in T until it is assigned.
    /// </summary>
    [SqlName("t", false, true, false, true, false)]
    public DateTime T { get; set; }
    [SqlName("uploaded", false, true, false, false, false)]
    public DateTime? Uploaded { get; set; }
    [SqlName("file_format", false, true, false, false, false)]
    public String FileFormat { get; set; }
    [SqlName("file_data", false, true, false, false, false)]
    public Byte[] FileData { get; set; }
    [SqlName("data_size", false, true, false, false, false)]
    public UInt32 DataSize { get; set; }
    [SqlName("parse_state", false, true, false, false, false)]
    public String _parseState { get { return (ParseState as Enum).GetEnumDescription(); } set { ParseState = (EParseState)EnumExtension.Parse(typeof(EParseState), value); } }
    /// <summary>
    /// ParseState carries no SqlName attribute; only its string twin above is mapped to the
    /// parse_state column.
    /// </summary>
    public EParseState ParseState { get; set; }
    [SqlName("parse_log", false, true, false, false, false)]
    public String ParseLog { get; set; }
    [SqlName("error_reported", false, true, false, false, false)]
    public SByte? ErrorReported { get; set; }
    [SqlName("client_version", false, true, false, false, false)]
    public String ClientVersion { get; set; }
    /// <summary>
    /// Same string-to-enum bridge as _parseState; for this column the Description spellings differ
    /// from the member names only for cardReader, whose text is "card_reader".
    /// </summary>
    [SqlName("data_source", false, true, false, false, false)]
    public String _dataSource { get { return (DataSource as Enum).GetEnumDescription(); } set { DataSource = (EDataSource)EnumExtension.Parse(typeof(EDataSource), value); } }
    public EDataSource DataSource { get; set; }
    [SqlName("server", false, true, false, false, false)]
    public String Server { get; set; }
    [SqlName("at_chart_img_rec_id", false, true, false, false, false)]
    public UInt64? AtChartImgRecId { get; set; }
    [SqlName("site", false, true, false, false, false)]
    public Int32? Site { get; set; }
    [SqlName("card_type", false, true, false, false, false)]
    public String _cardType { get { return (CardType as Enum).GetEnumDescription(); } set { CardType = (ECardType)EnumExtension.Parse(typeof(ECardType), value); } }
    public ECardType CardType { get; set; }
    [SqlName("upload_comp_code", false, true, false, false, false)]
    public String UploadCompCode { get; set; }
    [SqlName("upload_mem_code", false, true, false, false, false)]
    public Int32? UploadMemCode { get; set; }
    [SqlName("client_id", false, true, false, false, false)]
    public Int32? ClientId { get; set; }
    #endregion // Db related
    #region ToString
    [System.Diagnostics.DebuggerStepThrough]
    public string ToString_PrimaryKey() {
        // Short form holding only the key, for example "[PK RecId='42' ]".
        return String.Format("[PK RecId='{0}' ]",
                                RecId);
    } // End of ToString_PrimaryKey
    [System.Diagnostics.DebuggerStepThrough]
    public override string ToString() {
        // Lists every mapped value except T; FileData is a byte array, so String.Format prints its
        // type name rather than its contents, and Uploaded is formatted through MyDt.
        return String.Format("[TgCardImg05 RecId='{0}' Rrid='{1}' Uploaded='{2}' FileFormat='{3}' FileData='{4}' DataSize='{5}' ParseState='{6}' ParseLog='{7}' ErrorReported='{8}' ClientVersion='{9}' DataSource='{10}' Server='{11}' AtChartImgRecId='{12}' Site='{13}' CardType='{14}' UploadCompCode='{15}' UploadMemCode='{16}' ClientId='{17}' ]",
                                RecId,
                                Rrid,
                                Uploaded.MyDt(),
                                FileFormat,
                                FileData,
                                DataSize,
                                ParseState,
                                ParseLog,
                                ErrorReported,
                                ClientVersion,
                                DataSource,
                                Server,
                                AtChartImgRecId,
                                Site,
                                CardType,
                                UploadCompCode,
                                UploadMemCode,
                                ClientId);
    } // End of ToString
    #endregion // ToString
    #region C'tor
    [System.Diagnostics.DebuggerStepThrough]
    public TgCardImg05(long recId, int rrid, DateTime? uploaded, String fileFormat, Byte[] fileData, UInt32 dataSize, EParseState parseState, String parseLog, SByte? errorReported, String clientVersion, EDataSource dataSource, String server, UInt64? atChartImgRecId, Int32? site, ECardType cardType, String uploadCompCode, Int32? uploadMemCode, Int32? clientId) {
        // This public constructor takes the enums as typed values and assigns them straight to
        // ParseState, DataSource and CardType, without going through the string properties.
        this.RecId = recId;
        this.Rrid = rrid;
        this.Uploaded = uploaded;
        this.FileFormat = fileFormat;
        this.FileData = fileData;
        this.DataSize = dataSize;
        this.ParseState = parseState;
        this.ParseLog = parseLog;
        this.ErrorReported = errorReported;
        this.ClientVersion = clientVersion;
        this.DataSource = dataSource;
        this.Server = server;
        this.AtChartImgRecId = atChartImgRecId;
        this.Site = site;
        this.CardType = cardType;
        this.UploadCompCode = uploadCompCode;
        this.UploadMemCode = uploadMemCode;
        this.ClientId = clientId;
    } // End of constructor
    /// <summary>
    /// Private constructor used by PopRec: its parameters follow the SELECT column order and take
    /// the three enum columns as strings, which the _parseState, _dataSource and _cardType setters
    /// parse into the typed properties; unlike the public constructor it also receives T.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    private TgCardImg05(long recId, int rrid, DateTime t, DateTime? uploaded, String fileFormat, Byte[] fileData, UInt32 dataSize, String parseState, String parseLog, SByte? errorReported, String clientVersion, String dataSource, String server, UInt64? atChartImgRecId, Int32? site, String cardType, String uploadCompCode, Int32? uploadMemCode, Int32? clientId) {
        this.RecId = recId;
        this.Rrid = rrid;
        this.T = t;
        this.Uploaded = uploaded;
        this.FileFormat = fileFormat;
        this.FileData = fileData;
        this.DataSize = dataSize;
        this._parseState = parseState;
        this.ParseLog = parseLog;
        this.ErrorReported = errorReported;
        this.ClientVersion = clientVersion;
        this._dataSource = dataSource;
        this.Server = server;
        this.AtChartImgRecId = atChartImgRecId;
        this.Site = site;
        this._cardType = cardType;
        this.UploadCompCode = uploadCompCode;
        this.UploadMemCode = uploadMemCode;
        this.ClientId = clientId;
    } // End of constructor
    #endregion // C'tor
    #region Db related
    [System.Diagnostics.DebuggerStepThrough]
    public string Update(VelvoVex.Data.DataClients.Interface.ISql sql) {
        // The UPDATE statement is built from this object's attributed properties by SqlAtt,
        // executed with ExecNon, and its SQL text is returned to the caller.
        string query = VelvoVex.Data.DataClients.MySqlConnector.SqlAtt.GetUpdateQuery(this);
        sql.ExecNon(query);
        return query;
    } // End of Update
    [System.Diagnostics.DebuggerStepThrough]
    public string Insert(VelvoVex.Data.DataClients.Interface.ISql sql) {
        // Forwards to the overload below with EInsertOption.none.
        return Insert(sql, VelvoVex.Data.DataClients.MySqlConnector.SqlAtt.EInsertOption.none);
    } // End of Insert
    [System.Diagnostics.DebuggerStepThrough]
    public string Insert(VelvoVex.Data.DataClients.Interface.ISql sql, VelvoVex.Data.DataClients.MySqlConnector.SqlAtt.EInsertOption insertOption) {
        // GetInsertQuery is called with true as its second argument; the statement is executed and
        // its text returned, as in Update.
        string query = VelvoVex.Data.DataClients.MySqlConnector.SqlAtt.GetInsertQuery(this, true, insertOption);
        sql.ExecNon(query);
        return query;
    } // End of Insert
    #endregion // Db related
    #region select
    /// <summary>
    /// One cache instance for the whole type, created during static initialisation; its constructor
    /// registers it with AutoCache, which supplies the expiry age.
    /// </summary>
    private static readonly Cache                   _cache      = new Cache();
    /// <summary>Get record from db</summary> 
    /// <returns>Returns null if no record found. Otherwise returns data beloning to the provided PK</returns>
    [System.Diagnostics.DebuggerStepThrough]
    public static TgCardImg05 Select(VelvoVex.Data.DataClients.Interface.ISql sql, long recId, bool useCache = false) {
        // Cached path: look up "PK_{recId}", and on a miss call this method again with useCache
        // false to read the database, then store the result. A missing row stores a CacheRec whose
        // Item is null, and Get returns that null just as for a miss, so each later call for an
        // absent key queries the database again and stores again.
        if(useCache) {
            string key      ;
            TgCardImg05 val;
            // Generate Key
            key      = $"PK_{recId}";
            // Get From Cache
            val      = _cache.Get(key);
            if (val != null) {
                return val;
            }
            // Get From Db
            val = Select(sql, recId, useCache: false);
            // Store In cache
            _cache.Set(key, val);
            return val;
        } else {
            // Uncached path: the key goes through sql.Esc before being placed in the WHERE clause,
            // and the column list must stay in the order PopRec reads.
            String query = $"SELECT `tg_card_img_05`.`rec_id`, `tg_card_img_05`.`rrid`, `tg_card_img_05`.`t`, `tg_card_img_05`.`uploaded`, `tg_card_img_05`.`file_format`, `tg_card_img_05`.`file_data`, `tg_card_img_05`.`data_size`, `tg_card_img_05`.`parse_state`, `tg_card_img_05`.`parse_log`, `tg_card_img_05`.`error_reported`, `tg_card_img_05`.`client_version`, `tg_card_img_05`.`data_source`, `tg_card_img_05`.`server`, `tg_card_img_05`.`at_chart_img_rec_id`, `tg_card_img_05`.`site`, `tg_card_img_05`.`card_type`, `tg_card_img_05`.`upload_comp_code`, `tg_card_img_05`.`upload_mem_code`, `tg_card_img_05`.`client_id` FROM `tg_card_img_05` WHERE `tg_card_img_05`.`rec_id` = {sql.Esc(recId)}";
            using (VelvoVex.Data.DataClients.Interface.IRtMySqlDataReader r = sql.Exec(query)) {
                // No matching row gives null; otherwise only the first row is read and turned into
                // an object.
                if(!r.Read()) {
                    return null;
                }

                return PopRec(r);
            }
        }
    } // End of Select

    #region SQL fix entries
    /// <summary>
    /// SelectFieldList repeats Select's column list without a WHERE; SelectList appends to it, so
    /// its column order is tied to PopRec as well. SqlTableName below returns the name already
    /// backtick-quoted.
    /// </summary>
    private const   string              SelectFieldList = "SELECT `tg_card_img_05`.`rec_id`, `tg_card_img_05`.`rrid`, `tg_card_img_05`.`t`, `tg_card_img_05`.`uploaded`, `tg_card_img_05`.`file_format`, `tg_card_img_05`.`file_data`, `tg_card_img_05`.`data_size`, `tg_card_img_05`.`parse_state`, `tg_card_img_05`.`parse_log`, `tg_card_img_05`.`error_reported`, `tg_card_img_05`.`client_version`, `tg_card_img_05`.`data_source`, `tg_card_img_05`.`server`, `tg_card_img_05`.`at_chart_img_rec_id`, `tg_card_img_05`.`site`, `tg_card_img_05`.`card_type`, `tg_card_img_05`.`upload_comp_code`, `tg_card_img_05`.`upload_mem_code`, `tg_card_img_05`.`client_id` FROM `tg_card_img_05`";
    /// <summary>tg_card_img_05 db table</summary>
    public static string SqlTableName { get { return "`tg_card_img_05`"; } }
    /// <summary>Generic Sql fields for table tg_card_img_05.<para/> Usefull for joins, etc</summary>
    public static class SqlFieldNames {
        public static string RecId                                       { get { return "`tg_card_img_05`.`rec_id`"; } }
        public static string Rrid                                        { get { return "`tg_card_img_05`.`rrid`"; } }
        public static string T                                           { get { return "`tg_card_img_05`.`t`"; } }
        public static string Uploaded                                    { get { return "`tg_card_img_05`.`uploaded`"; } }
        public static string FileFormat                                  { get { return "`tg_card_img_05`.`file_format`"; } }
        public static string FileData                                    { get { return "`tg_card_img_05`.`file_data`"; } }
        public static string DataSize                                    { get { return "`tg_card_img_05`.`data_size`"; } }
        public static string ParseState                                  { get { return "`tg_card_img_05`.`parse_state`"; } }
        public static string ParseLog                                    { get { return "`tg_card_img_05`.`parse_log`"; } }
        public static string ErrorReported                               { get { return "`tg_card_img_05`.`error_reported`"; } }
        public static string ClientVersion                               { get { return "`tg_card_img_05`.`client_version`"; } }
        public static string DataSource                                  { get { return "`tg_card_img_05`.`data_source`"; } }
        public static string Server                                      { get { return "`tg_card_img_05`.`server`"; } }
        public static string AtChartImgRecId                             { get { return "`tg_card_img_05`.`at_chart_img_rec_id`"; } }
        public static string Site                                        { get { return "`tg_card_img_05`.`site`"; } }
        public static string CardType                                    { get { return "`tg_card_img_05`.`card_type`"; } }
        public static string UploadCompCode                              { get { return "`tg_card_img_05`.`upload_comp_code`"; } }
        public static string UploadMemCode                               { get { return "`tg_card_img_05`.`upload_mem_code`"; } }
        public static string ClientId                                    { get { return "`tg_card_img_05`.`client_id`"; } }
    }
    #endregion // SQL fix entries

    /// <summary>
    /// The Description attributes hold the text stored in parse_state; here they match the member
    /// names not, ok and error.
    /// </summary>
    public enum EParseState {
        [System.ComponentModel.Description("not")]
        not,
        [System.ComponentModel.Description("ok")]
        ok,
        [System.ComponentModel.Description("error")]
        error,
    }
    /// <summary>
    /// Description texts for data_source; the member names are used only in code, and the bridge
    /// property above converts between the two.
    /// </summary>
    public enum EDataSource {
        [System.ComponentModel.Description("card_reader")]
        cardReader,
        [System.ComponentModel.Description("scanner")]
        scanner,
        [System.ComponentModel.Description("file")]
        file,
        [System.ComponentModel.Description("unknown")]
        unknown,
        [System.ComponentModel.Description("microlise")]
        microlise,
        [System.ComponentModel.Description("bureau")]
        bureau,
    }
    public enum ECardType {
        [System.ComponentModel.Description("chart")]
        chart,
        [System.ComponentModel.Description("card")]
        card,
        [System.ComponentModel.Description("vu")]
        vu,
        [System.ComponentModel.Description("csv")]
        csv,
    }

    /// <summary>Get all records from db with a specified Where clause</summary> 
    /// <returns>Returns empty list if no records found. Otherwise returns the records from the sql database</returns>
    [System.Diagnostics.DebuggerStepThrough]
    public static List<TgCardImg05> SelectList(VelvoVex.Data.DataClients.Interface.ISql sql, String where = null, bool addResultToCache = false) {
        // The where text is appended after " WHERE " as given, with no escaping in this method;
        // null or empty leaves the query unfiltered, returning every row. With where "rrid = 7"
        // the query ends "FROM `tg_card_img_05` WHERE rrid = 7".
        String query = SelectFieldList;

        // Add where
        if (!string.IsNullOrEmpty(where)) {
            query += $" WHERE {where}";
        }

        return SelectList_Int(sql, query, addResultToCache);
    } // End of SelectList
    /// <summary>Get all records from db with a specified join clause</summary> 
    /// <returns>Returns empty list if no records found.</returns>
    [System.Diagnostics.DebuggerStepThrough]
    public static List<TgCardImg05> SelectList_WithJoin(VelvoVex.Data.DataClients.Interface.ISql sql, String join, String where = null, bool addResultToCache = false) {
        // The join argument goes right after the JOIN keyword, so it holds the other table and its
        // ON condition, for example "other_table ON other_table.x = `tg_card_img_05`.`rec_id`";
        // only this table's columns are selected, so PopRec still sees the same nineteen columns
        // in order.
        String query = "SELECT `tg_card_img_05`.`rec_id`, `tg_card_img_05`.`rrid`, `tg_card_img_05`.`t`, `tg_card_img_05`.`uploaded`, `tg_card_img_05`.`file_format`, `tg_card_img_05`.`file_data`, `tg_card_img_05`.`data_size`, `tg_card_img_05`.`parse_state`, `tg_card_img_05`.`parse_log`, `tg_card_img_05`.`error_reported`, `tg_card_img_05`.`client_version`, `tg_card_img_05`.`data_source`, `tg_card_img_05`.`server`, `tg_card_img_05`.`at_chart_img_rec_id`, `tg_card_img_05`.`site`, `tg_card_img_05`.`card_type`, `tg_card_img_05`.`upload_comp_code`, `tg_card_img_05`.`upload_mem_code`, `tg_card_img_05`.`client_id` FROM `tg_card_img_05` JOIN {join}";

        // Add where
        if (!string.IsNullOrEmpty(where)) {
            query += $" WHERE {where}";
        }

        return SelectList_Int(sql, query, addResultToCache);
    } // End of SelectList_WithJoin

    [System.Diagnostics.DebuggerStepThrough]
    private static List<TgCardImg05> SelectList_Int(VelvoVex.Data.DataClients.Interface.ISql sql, String query, bool addResultToCache) {
        // Runs the finished query, builds one object per row via PopRec, and once the reader is
        // disposed optionally stores each item under "PK_{RecId}", replacing any entry with that
        // key, so a later Select with useCache true can serve it.
        List<TgCardImg05> res = new List<TgCardImg05>();
        using (VelvoVex.Data.DataClients.Interface.IRtMySqlDataReader r = sql.Exec(query)) {
            while(r.Read()) {
                res.Add(PopRec(r));
            }
        }

        // Add result to the cache 
        if (addResultToCache) {
            foreach (TgCardImg05 item in res) {
                string key      = $"PK_{item.RecId}";
                _cache.Set(key, item);
            }
        }
        return res;
    } // End of SelectList

    private static TgCardImg05 PopRec(VelvoVex.Data.DataClients.Interface.IRtMySqlDataReader r) {
        // colIndex++ in each argument reads columns 0 to 18 in turn; C# evaluates arguments in the
        // order they are written, even when named, so the order of these lines must match the
        // SELECT list. N-suffixed getters read nullable columns and GetBlob reads file_data.
        int     colIndex    = 0;
        return new TgCardImg05(
                          recId                     : r.GetInt64(colIndex++)
                        , rrid                      : r.GetInt32(colIndex++)
                        , t                         : r.GetDateTime(colIndex++)
                        , uploaded                  : r.GetDateTimeN(colIndex++)
                        , fileFormat                : r.GetString(colIndex++)
                        , fileData                  : r.GetBlob(colIndex++)
                        , dataSize                  : r.GetUInt32(colIndex++)
                        , parseState                : r.GetString(colIndex++)
                        , parseLog                  : r.GetString(colIndex++)
                        , errorReported             : r.GetSByteN(colIndex++)
                        , clientVersion             : r.GetString(colIndex++)
                        , dataSource                : r.GetString(colIndex++)
                        , server                    : r.GetString(colIndex++)
                        , atChartImgRecId           : r.GetUInt64N(colIndex++)
                        , site                      : r.GetInt32N(colIndex++)
                        , cardType                  : r.GetString(colIndex++)
                        , uploadCompCode            : r.GetStringN(colIndex++)
                        , uploadMemCode             : r.GetInt32N(colIndex++)
                        , clientId                  : r.GetInt32N(colIndex++)
                    );
    } // End of PoPRec
    #endregion // select
    #region Bulk
    [System.Diagnostics.DebuggerStepThrough]
    public static void BulkInsert(VelvoVex.Data.DataClients.Interface.ISql sql, IEnumerable<TgCardImg05> items, bool includePrimaryKey = true, VelvoVex.Data.DataClients.MySqlConnector.SqlAtt.EInsertOption insertOption = VelvoVex.Data.DataClients.MySqlConnector.SqlAtt.EInsertOption.none) {
        // Returns at once for null or empty input; Count() walks the sequence once for this check
        // and the loop below walks it again.
        if (items == null || items.Count() == 0) {
            return;
        }

        System.Text.StringBuilder query = new System.Text.StringBuilder();
        foreach (TgCardImg05 item in items) {
            // Is first row
            if (query.Length                <= 0) {
                // The first row of a batch, when the builder is empty, gets the INSERT header;
                // later rows are preceded by ", ".
                query.Append(VelvoVex.Data.DataClients.MySqlConnector.SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
            } else {
                query.Append(", ");
            }

            // Get the column data
            query.Append(VelvoVex.Data.DataClients.MySqlConnector.SqlAtt.GetInsertRow(item, includePrimaryKey));

            // See if we need to execute and clear builder
            if (query.Length                > 1047552) {
                // When the builder has passed 1047552 characters the batch is executed and the
                // builder cleared, so the next item starts a new statement with its own header.
                // The check runs after appending, so a batch can exceed that length by the size of
                // its last row.
                sql.ExecNon(query);
                query.Length                = 0;
            }
        }

        // Execut remaining items
        if (query.Length                    > 0) {
            // Executes the rows left after the loop; the builder is empty here only when the last
            // row triggered a send.
            sql.ExecNon(query);
        }
    } // End of BulkInsert
    #endregion // Bulk
    #region Caching
    /// <summary>
    /// Caches records rec_id => TgCardImg05.<para/>
    /// When the record age is greater than <see cref="Cache.MaxCacheAge"/> then the record is automatically flushed from the cache is is null when querying the cache
    /// </summary>
    private class Cache : VelvoVex.Data.DataClients.MySqlConnector.IAutoCache {
        /// <summary>
        /// Set once from AutoCache registration in the constructor; Get treats any entry whose Age
        /// has reached this value as expired.
        /// </summary>
        public  System.TimeSpan                                     MaxCacheAge     { get; set; }
        /// <summary><inheritdoc cref="VelvoVex.Data.DataClients.MySqlConnector.IAutoCache"/></summary>
        public  IEnumerable<VelvoVex.Data.DataClients.MySqlConnector.ICacheRec>     Items           { get {
                // Copies the values under the lock into a new list; keys expired by Get remain
                // with null values, so the copy can contain null entries.
                lock (_items) {
                    // If we just return _items.Values then the resulting list will be updated whenever _items is updated
                    // We don't want that. We want a static list from when this method was called
                    List<VelvoVex.Data.DataClients.MySqlConnector.ICacheRec> items  = new List<VelvoVex.Data.DataClients.MySqlConnector.ICacheRec>(_items.Count);
                    foreach (CacheRec item in _items.Values) {
                        items.Add(item);
                    }
                    return items;
                }
            } }
        /// <inheritdoc cref="VelvoVex.Data.DataClients.MySqlConnector.IAutoCache.CacheTableName"/>
        public  string                                              CacheTableName  { get { return "tg_card_img_05"; } }

        /// <summary><inheritdoc cref="Cache"/></summary>
        private readonly Dictionary<string, CacheRec>   _items          = new Dictionary<string, CacheRec>();

        /// <summary><inheritdoc cref="Cache"/></summary>
        public Cache() {
            // Register ourself at autoCache
            MaxCacheAge                 = VelvoVex.Data.DataClients.MySqlConnector.AutoCache.RegisterCache(this);
        }
        /// <inheritdoc cref="VelvoVex.Data.DataClients.MySqlConnector.IAutoCache.Flush"/>
        public void Flush() {
            lock (_items) {
                // Removes every entry under the lock, so the next Get for any key misses.
                _items.Clear();
            }
        }

        /// <inheritdoc cref="VelvoVex.Data.DataClients.MySqlConnector.IAutoCache.Count"/>
        public int Count() {
            // Counts dictionary entries, including keys whose value Get has set to null on expiry.
            return _items.Count();
        }

        public TgCardImg05 Get(string cacheKey) {
            // Returns the stored item only when the key exists, its value is non-null and its Age
            // is below MaxCacheAge. With MaxCacheAge of five minutes, an entry set six minutes ago
            // fails the age test, its slot is set to null while the key stays, and null is
            // returned; the next Get for that key stops at the null check.
            lock (_items) {
                // Check if item is in cache
                if (!_items.ContainsKey(cacheKey)) {
                    return null;
                }

                // Protect agains internal null
                CacheRec rec = _items[cacheKey];
                if (rec == null) {
                    return null;
                }

                // Check if in cache has expired
                if (rec.Age < MaxCacheAge) {
                    return rec.Item;
                }

                // Expire from Cache
                _items[cacheKey]        = null;
                // Record is not in cache or has epired
                return null;
            }
        } // End of Get

        public void Set(string cacheKey, TgCardImg05 rec) {
            // The CacheRec, and so its Created time, is made before taking the lock; Set either
            // adds or overwrites, so a new value for an existing key restarts its age.
            CacheRec cacheRec = new CacheRec(cacheKey, rec);
            lock (_items) {
                // Check if item is in cache
                if (!_items.ContainsKey(cacheKey)) {
                    _items.Add(cacheKey, cacheRec);
                } else {
                    _items[cacheKey]    = cacheRec;
                }

            }
        } // End of Set
        /// <inheritdoc cref="VelvoVex.Data.DataClients.MySqlConnector.IAutoCache.ToString"/>
        public override string ToString() {
            // The item count here includes keys whose value was set to null on expiry.
            return System.String.Format("[Cache tableName='{0}' items='{1}']",
                                CacheTableName,
                                _items.Count);
        } // End of ToString
    } // End of Class Cache
    /// <summary>
    /// Pairs a cache key with a record and its creation time; Age is recomputed from that time on
    /// every read, so it only grows until Set replaces the record.
    /// </summary>
    private class CacheRec : VelvoVex.Data.DataClients.MySqlConnector.ICacheRec {
        /// <inheritdoc cref="VelvoVex.Data.DataClients.MySqlConnector.ICacheRec.CacheKey"/>
        public string               CacheKey    { get; private set; }
        public TgCardImg05      Item        { get; private set; }
        public object               ItemAsObject{ get { return Item; } }
        /// <summary><inheritdoc cref="VelvoVex.Data.DataClients.MySqlConnector.ICacheRec"/></summary>
        public DateTime             Created     { get; private set; }
        /// <inheritdoc cref="VelvoVex.Data.DataClients.MySqlConnector.ICacheRec.Age"/>
        public TimeSpan             Age         { get { return DateTime.UtcNow - Created; } }

        /// <summary><inheritdoc cref="VelvoVex.Data.DataClients.MySqlConnector.ICacheRec"/></summary>
        public CacheRec(string cacheKey, TgCardImg05 rec) {
            CacheKey        = cacheKey;
            Item            = rec;
            // Both Created and Age use DateTime.UtcNow, so the age difference is taken on a single
            // clock base.
            Created         = DateTime.UtcNow;
        }
        /// <inheritdoc cref="VelvoVex.Data.DataClients.MySqlConnector.ICacheRec.ToString"/>
        public override string ToString() {
            return System.String.Format("[CacheItem created='{0}' key='{1}']",
                                Created.MyDt(),
                                CacheKey);
        } // End of ToString
    } // End of Class CacheRec
    #endregion // Caching
}
}
