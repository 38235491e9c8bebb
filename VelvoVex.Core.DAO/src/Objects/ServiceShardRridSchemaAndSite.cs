/*
 * Maps three database tables (service, shard_rrid_schema and site) to C# objects, one instance per
 * row, with each SqlName attribute tying a property to its column. SqlAtt turns an instance into
 * INSERT or UPDATE text, and the object runs that text through an ISql. Loading works the other
 * way: a hand-written SELECT names its columns in a fixed order, and the reader reads them back by
 * position into a constructor. Service also supports multi-row batched inserts. ShardRridSchema
 * takes its id from the database after an insert. Site only reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects;

/// <summary>
/// One row of the service table. A row is identified by service_code and country_code together, and
/// both columns must match in Select.
/// </summary>
[SqlName("service")]
public class Service : IDbCrud
{
    [SqlName("service_code", PrimaryKey: true)]
    public string ServiceCode { get; private set; }

    [SqlName("country_code", PrimaryKey: true)]
    public string CountryCode { get; private set; }

    [SqlName("service_type")]
    public string ServiceType { get; private set; }

    [SqlName("parent_service_type")]
    public string? ParentServiceType { get; private set; }

    [SqlName("franchise_code")]
    public string FranchiseCode { get; private set; }

    [SqlName("owner_comp_code")]
    public string? OwnerCompCode { get; private set; }

    [SqlName("dd_service_ref")]
    public string DdServiceRef { get; private set; }

    [SqlName("last_mandate_no")]
    public decimal? LastMandateNo { get; private set; }

    [SqlName("name")]
    public string Name { get; private set; }

    [SqlName("currency")]
    public string? Currency { get; private set; }

    [SqlName("tax_type")]
    public string? TaxType { get; private set; }

    [SqlName("cost")]
    public decimal Cost { get; private set; }

    [SqlName("minimum_credit_purchase")]
    public decimal MinimumCreditPurchase { get; private set; }

    [SqlName("credit_warning")]
    public decimal CreditWarning { get; private set; }

    [SqlName("credit_limit")]
    public decimal CreditLimit { get; private set; }

    [SqlName("creation_date")]
    public DateTime? CreationDate { get; private set; }

    /// <summary>
    /// The public constructor takes no lastUpdate, so objects built by callers keep
    /// default(DateTime) here. Only the private constructor that SelectList uses fills it from the
    /// row.
    /// </summary>
    [SqlName("last_update", false, true, false, true, false)]
    public DateTime LastUpdate { get; private set; }

    [SqlName("demo_length")]
    public int DemoLength { get; private set; }

    [SqlName("default_sub_code")]
    public string? DefaultSubCode { get; private set; }

    [SqlName("default_shop_id")]
    public int? DefaultShopId { get; private set; }

    [SqlName("service_name_full")]
    public string ServiceNameFull { get; private set; }

    [SqlName("service_name_short")]
    public string ServiceNameShort { get; private set; }

    [SqlName("site_title_full")]
    public string SiteTitleFull { get; private set; }

    [SqlName("site_title_short")]
    public string SiteTitleShort { get; private set; }

    [SqlName("site_owner")]
    public string SiteOwner { get; private set; }

    [SqlName("site_url")]
    public string? SiteUrl { get; private set; }

    [SqlName("mail_domain")]
    public string MailDomain { get; private set; }

    [SqlName("support_email")]
    public string SupportEmail { get; private set; }

    [SqlName("admin_email")]
    public string AdminEmail { get; private set; }

    [SqlName("support_tel")]
    public string? SupportTel { get; private set; }

    [SqlName("admin_tel")]
    public string? AdminTel { get; private set; }

    [SqlName("copyright_owner")]
    public string CopyrightOwner { get; private set; }

    /// <summary>
    /// Column-facing text view of DefaultPaymentMethod, with no storage of its own. The getter
    /// returns the enum member's Description text, so directDebit reads as "direct_debit". The
    /// setter hands the text to EnumExtension.Parse and stores the enum result. Null passes through
    /// unchanged in both directions.
    /// </summary>
    [SqlName("default_payment_method")]
    public string? _defaultPaymentMethod
    {
        get
        {
            return DefaultPaymentMethod == null ? null : EnumExtension.GetEnumDescription((Enum)DefaultPaymentMethod);
        }
        set
        {
            // A NULL column clears the enum instead of being handed to Parse.
            if (value == null)
            {
                DefaultPaymentMethod = null;
                return;
            }
            DefaultPaymentMethod = (EDefaultPaymentMethod)(object)EnumExtension.Parse(typeof(EDefaultPaymentMethod), value);
        }
    }
    /// <summary>
    /// The Description strings, not the member names, are what the getter above writes out. For
    /// standingOrder, directDebit and creditCard the two differ, so changing a Description changes
    /// the stored text, while renaming a member does not.
    /// </summary>
    public enum EDefaultPaymentMethod
    {
        [System.ComponentModel.Description("cash")]
        cash,

        [System.ComponentModel.Description("cheque")]
        cheque,

        [System.ComponentModel.Description("bacs")]
        bacs,

        [System.ComponentModel.Description("standing_order")]
        standingOrder,

        [System.ComponentModel.Description("direct_debit")]
        directDebit,

        [System.ComponentModel.Description("credit_card")]
        creditCard,

        [System.ComponentModel.Description("foc")]
        foc
    }

    /// <summary>
    /// Carries no SqlName tag; its database value goes through _defaultPaymentMethod.
    /// </summary>
    public EDefaultPaymentMethod? DefaultPaymentMethod { get; private set; }

    /// <summary>
    /// Lists every column except LastUpdate. CreationDate is formatted through MyDt.
    /// </summary>
    public override String ToString()
    {
        return $"[Service ServiceCode='{ServiceCode}' CountryCode='{CountryCode}' ServiceType='{ServiceType}' ParentServiceType='{ParentServiceType}' FranchiseCode='{FranchiseCode}' OwnerCompCode='{OwnerCompCode}' DdServiceRef='{DdServiceRef}' LastMandateNo='{LastMandateNo}' Name='{Name}' Currency='{Currency}' TaxType='{TaxType}' Cost='{Cost}' MinimumCreditPurchase='{MinimumCreditPurchase}' CreditWarning='{CreditWarning}' CreditLimit='{CreditLimit}' CreationDate='{CreationDate.MyDt()}' DemoLength='{DemoLength}' DefaultSubCode='{DefaultSubCode}' DefaultShopId='{DefaultShopId}' ServiceNameFull='{ServiceNameFull}' ServiceNameShort='{ServiceNameShort}' SiteTitleFull='{SiteTitleFull}' SiteTitleShort='{SiteTitleShort}' SiteOwner='{SiteOwner}' SiteUrl='{SiteUrl}' MailDomain='{MailDomain}' SupportEmail='{SupportEmail}' AdminEmail='{AdminEmail}' SupportTel='{SupportTel}' AdminTel='{AdminTel}' CopyrightOwner='{CopyrightOwner}' DefaultPaymentMethod='{DefaultPaymentMethod}' ]";
    }

    /// <summary>
    /// Renders only the two key columns.
    /// </summary>
    public string ToString_PrimaryKey()
    {
        return $"[PK ServiceCode='{ServiceCode}' CountryCode='{CountryCode}' ]";
    }

    /// <summary>
    /// Constructor for building a row in code. It takes the payment method as an enum directly and
    /// leaves LastUpdate at DateTime.MinValue.
    /// </summary>
    public Service(
        string serviceCode,
        string countryCode,
        string serviceType,
        string? parentServiceType,
        string franchiseCode,
        string? ownerCompCode,
        string ddServiceRef,
        decimal? lastMandateNo,
        string name,
        string? currency,
        string? taxType,
        decimal cost,
        decimal minimumCreditPurchase,
        decimal creditWarning,
        decimal creditLimit,
        DateTime? creationDate,
        int demoLength,
        string? defaultSubCode,
        int? defaultShopId,
        string serviceNameFull,
        string serviceNameShort,
        string siteTitleFull,
        string siteTitleShort,
        string siteOwner,
        string? siteUrl,
        string mailDomain,
        string supportEmail,
        string adminEmail,
        string? supportTel,
        string? adminTel,
        string copyrightOwner,
        EDefaultPaymentMethod? defaultPaymentMethod
        )
    {
        ServiceCode = serviceCode;
        CountryCode = countryCode;
        ServiceType = serviceType;
        ParentServiceType = parentServiceType;
        FranchiseCode = franchiseCode;
        OwnerCompCode = ownerCompCode;
        DdServiceRef = ddServiceRef;
        LastMandateNo = lastMandateNo;
        Name = name;
        Currency = currency;
        TaxType = taxType;
        Cost = cost;
        MinimumCreditPurchase = minimumCreditPurchase;
        CreditWarning = creditWarning;
        CreditLimit = creditLimit;
        CreationDate = creationDate;
        DemoLength = demoLength;
        DefaultSubCode = defaultSubCode;
        DefaultShopId = defaultShopId;
        ServiceNameFull = serviceNameFull;
        ServiceNameShort = serviceNameShort;
        SiteTitleFull = siteTitleFull;
        SiteTitleShort = siteTitleShort;
        SiteOwner = siteOwner;
        SiteUrl = siteUrl;
        MailDomain = mailDomain;
        SupportEmail = supportEmail;
        AdminEmail = adminEmail;
        SupportTel = supportTel;
        AdminTel = adminTel;
        CopyrightOwner = copyrightOwner;
        DefaultPaymentMethod = defaultPaymentMethod;
    }

    /// <summary>
    /// Row constructor for SelectList. Its parameters follow the SELECT column order exactly, and
    /// it takes the payment method as raw text.
    /// </summary>
    private Service(
        string serviceCode,
        string countryCode,
        string serviceType,
        string? parentServiceType,
        string franchiseCode,
        string? ownerCompCode,
        string ddServiceRef,
        decimal? lastMandateNo,
        string name,
        string? currency,
        string? taxType,
        decimal cost,
        decimal minimumCreditPurchase,
        decimal creditWarning,
        decimal creditLimit,
        DateTime? creationDate,
        DateTime lastUpdate,
        int demoLength,
        string? defaultSubCode,
        int? defaultShopId,
        string serviceNameFull,
        string serviceNameShort,
        string siteTitleFull,
        string siteTitleShort,
        string siteOwner,
        string? siteUrl,
        string mailDomain,
        string supportEmail,
        string adminEmail,
        string? supportTel,
        string? adminTel,
        string copyrightOwner,
        string? defaultPaymentMethod
        )
    {
        ServiceCode = serviceCode;
        CountryCode = countryCode;
        ServiceType = serviceType;
        ParentServiceType = parentServiceType;
        FranchiseCode = franchiseCode;
        OwnerCompCode = ownerCompCode;
        DdServiceRef = ddServiceRef;
        LastMandateNo = lastMandateNo;
        Name = name;
        Currency = currency;
        TaxType = taxType;
        Cost = cost;
        MinimumCreditPurchase = minimumCreditPurchase;
        CreditWarning = creditWarning;
        CreditLimit = creditLimit;
        CreationDate = creationDate;
        LastUpdate = lastUpdate;
        DemoLength = demoLength;
        DefaultSubCode = defaultSubCode;
        DefaultShopId = defaultShopId;
        ServiceNameFull = serviceNameFull;
        ServiceNameShort = serviceNameShort;
        SiteTitleFull = siteTitleFull;
        SiteTitleShort = siteTitleShort;
        SiteOwner = siteOwner;
        SiteUrl = siteUrl;
        MailDomain = mailDomain;
        SupportEmail = supportEmail;
        AdminEmail = adminEmail;
        SupportTel = supportTel;
        AdminTel = adminTel;
        CopyrightOwner = copyrightOwner;
        // Assigns through the text property, so the column string is parsed into
        // DefaultPaymentMethod here.
        _defaultPaymentMethod = defaultPaymentMethod;
    }

    /// <summary>
    /// Builds the UPDATE from the current property values, runs it, and returns the text that was
    /// executed.
    /// </summary>
    public string Update(ISql sql)
    {
        var query = SqlAtt.GetUpdateQuery(this);
        sql.ExecNon(query);
        return query;
    }

    /// <summary>
    /// Shorthand for an insert with EInsertOption.normal.
    /// </summary>
    public string Insert(ISql sql)
    {
        return Insert(sql, SqlAtt.EInsertOption.normal);
    }

    /// <summary>
    /// The second argument is true here, because Service keys are supplied by the caller.
    /// ShardRridSchema.Insert passes false instead and reads its id back afterwards.
    /// </summary>
    public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
    {
        var query = SqlAtt.GetInsertQuery(this, true, insertOption);
        sql.ExecNon(query);
        return query;
    }

    /// <summary>
    /// Both key values go through sql.Esc before they are embedded in the filter. The method
    /// returns the first matching row, or null when nothing matches.
    /// </summary>
    public static Service? Select(ISql sql, string serviceCode, string countryCode)
    {
        var _where = $"service_code = {sql.Esc(serviceCode)} AND country_code = {sql.Esc(countryCode)}";
        var _list = SelectList(sql, _where);
        if (_list.Count == 0)
        {
            return null;
        }
        return _list[0];
    }

    /// <summary>
    /// A non-empty where is appended verbatim after WHERE, so the caller must escape any values in
    /// it, as Select does. A null or empty where returns the whole table.
    /// </summary>
    public static List<Service> SelectList(ISql sql, string? where = null)
    {
        var list = new List<Service>();
        var query = "SELECT service_code, country_code, service_type, parent_service_type, franchise_code, owner_comp_code, dd_service_ref, last_mandate_no, name, currency, tax_type, cost, minimum_credit_purchase, credit_warning, credit_limit, creation_date, last_update, demo_length, default_sub_code, default_shop_id, service_name_full, service_name_short, site_title_full, site_title_short, site_owner, site_url, mail_domain, support_email, admin_email, support_tel, admin_tel, copyright_owner, default_payment_method FROM service";
        if (!string.IsNullOrEmpty(where)) query += $" WHERE {where}";
        // Running column index, reset to 0 for each row. Each reader call takes the current value
        // and then advances it, and C# evaluates arguments left to right. So the argument list
        // must follow the SELECT list: last_update is column 16 and lands in the lastUpdate
        // parameter. A new column has to go into both lists at the same position.
        var dummy = 0;
        using (var dr = sql.Exec(query))
        {
            while (dr.Read())
            {
                dummy = 0;
                var newItem = new Service(
                    dr.GetString(dummy++),
                    dr.GetString(dummy++),
                    dr.GetString(dummy++),
                    dr.GetStringN(dummy++),
                    dr.GetString(dummy++),
                    dr.GetStringN(dummy++),
                    dr.GetString(dummy++),
                    dr.GetDecimalN(dummy++),
                    dr.GetString(dummy++),
                    dr.GetStringN(dummy++),
                    dr.GetStringN(dummy++),
                    dr.GetDecimal(dummy++),
                    dr.GetDecimal(dummy++),
                    dr.GetDecimal(dummy++),
                    dr.GetDecimal(dummy++),
                    dr.GetDateTimeN(dummy++),
                    dr.GetDateTime(dummy++),
                    dr.GetInt32(dummy++),
                    dr.GetStringN(dummy++),
                    dr.GetInt32N(dummy++),
                    dr.GetStringN(dummy++),
                    dr.GetStringN(dummy++),
                    dr.GetStringN(dummy++),
                    dr.GetStringN(dummy++),
                    dr.GetStringN(dummy++),
                    dr.GetStringN(dummy++),
                    dr.GetString(dummy++),
                    dr.GetString(dummy++),
                    dr.GetString(dummy++),
                    dr.GetStringN(dummy++),
                    dr.GetStringN(dummy++),
                    dr.GetString(dummy++),
                    dr.GetStringN(dummy++)
                );
                list.Add(newItem);
            }
        }
        return list;
    }

    /// <summary>
    /// Sends rows as multi-row INSERT statements. The first row of a batch writes the header, and
    /// each later row is appended after a comma. A batch is sent once the text grows past the size
    /// limit, and whatever is left is sent at the end.
    /// </summary>
    public static void BulkInsert(ISql sql, IEnumerable<Service> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.normal)
    {
        // A null or empty sequence returns without running any query.
        if (items == null || items.Count() == 0)
        {
            return;
        }
        var query = new StringBuilder();
        foreach (var row in items)
        {
            // An empty builder marks the start of a batch, which happens at the first row and
            // again after each flush, so every batch gets its own header.
            if (query.Length == 0)
            {
                query.Append(SqlAtt.GetInsertHeader(row, includePrimaryKey, insertOption));
            }
            else query.Append(", ");
            query.Append(SqlAtt.GetInsertRow(row, includePrimaryKey));
            // The size check runs after the row is appended, so a batch can exceed the limit by
            // one row but is never split inside a row.
            if (query.Length > 1047552)
            {
                sql.ExecNon(query);
                // Resetting Length reuses the builder and makes the next row start a fresh
                // statement with a new header.
                query.Length = 0;
            }
        }
        // Sends the rows that never reached the limit. It is skipped when the last row triggered a
        // flush.
        if (query.Length > 0)
        {
            sql.ExecNon(query);
        }
    }
}



/// <summary>
/// One row of shard_rrid_schema, keyed by id. Apart from Id and Created, every column has a public
/// setter, so a caller can change a loaded object and then call Update.
/// </summary>
[SqlName("shard_rrid_schema")]
public class ShardRridSchema
{
    [SqlName("id", PrimaryKey: true)]
    public int Id { get; private set; }

    [SqlName("exec_order")]
    public decimal ExecOrder { get; set; }

    [SqlName("in_use")]
    public bool InUse { get; set; }

    [SqlName("table_name")]
    public string TableName { get; set; }

    [SqlName("archive_column")]
    public string? ArchiveColumn { get; set; }

    [SqlName("schema_text")]
    public string SchemaText { get; set; }

    /// <summary>
    /// Set only by the full constructor, which SelectList calls. The other two constructors leave
    /// it at default(DateTime).
    /// </summary>
    [SqlName("created", false, true, false, true, false)]
    public DateTime Created { get; private set; }

    public override String ToString()
    {
        return $"[ShardRridSchema Id='{Id}' ExecOrder='{ExecOrder}' InUse='{InUse}' TableName='{TableName}' ArchiveColumn='{ArchiveColumn}' SchemaText='{SchemaText}' ]";
    }

    /// <summary>
    /// Blank object for a new row. Id stays 0 until Insert assigns it.
    /// </summary>
    public ShardRridSchema()
    {
    }

    /// <summary>
    /// Object that carries only its key, with every other field null or default.
    /// </summary>
    public ShardRridSchema(int id)
    {
        Id = id;
    }

    public ShardRridSchema(
        int id,
        decimal execOrder,
        bool inUse,
        string tableName,
        string archiveColumn,
        string schemaText,
        DateTime created
        )
    {
        Id = id;
        ExecOrder = execOrder;
        InUse = inUse;
        TableName = tableName;
        ArchiveColumn = archiveColumn;
        SchemaText = schemaText;
        Created = created;
    }

    /// <summary>
    /// Sends the UPDATE built from the current values and returns its text.
    /// </summary>
    public string Update(ISql sql)
    {
        var query = SqlAtt.GetUpdateQuery(this);
        sql.ExecNon(query);
        return query;
    }

    /// <summary>
    /// Inserts without the key and then reads LastInsertID from the same ISql into Id. The read
    /// must follow ExecNon directly, so that it reports this insert.
    /// </summary>
    public string Insert(ISql sql)
    {
        var query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.normal);
        sql.ExecNon(query);
        Id = (int)sql.LastInsertID;
        return query;
    }

    /// <summary>
    /// id is an int, so it is embedded in the filter without escaping.
    /// </summary>
    public static ShardRridSchema? Select(ISql sql, int id)
    {
        var _where = $"id = {id}";
        var _list = SelectList(sql, _where);
        if (_list.Count == 0)
        {
            return null;
        }
        return _list[0];
    }

    /// <summary>
    /// Columns are read at fixed indexes 0 to 6, matching the SELECT order. archive_column goes
    /// through GetStringN, so a NULL becomes null. The where text is appended as given, with the
    /// same escaping duty as Service.SelectList.
    /// </summary>
    public static List<ShardRridSchema> SelectList(ISql sql, string? where = null)
    {
        var list = new List<ShardRridSchema>();
        var query = "SELECT id, exec_order, in_use, table_name, archive_column, schema_text, created FROM shard_rrid_schema";
        if (!string.IsNullOrEmpty(where)) query += $" WHERE {where}";
        using (var dr = sql.Exec(query))
        {
            while (dr.Read())
            {
                var newItem = new ShardRridSchema(
                    dr.GetInt32(0),
                    dr.GetDecimal(1),
                    dr.GetBoolean(2),
                    dr.GetString(3),
                    dr.GetStringN(4),
                    dr.GetString(5),
                    dr.GetDateTime(6)
                );
                list.Add(newItem);
            }
        }
        return list;
    }
}

/// <summary>
/// Read-only view of the site table, keyed on comp_code and site_no. The constructor is private, so
/// instances come only from Get or SelectList.
/// </summary>
[SqlName("site")]
public class Site : ISiteKey
{
    [SqlName("comp_code", PrimaryKey: true)]
    public string CompCode { get; private set; }

    [SqlName("site_no", PrimaryKey: true)]
    public int SiteNo { get; private set; }

    [SqlName("name")]
    public string Name { get; private set; }

    [SqlName("rd_comp_card")]
    public string? RdCompCard { get; private set; }

    /// <summary>
    /// Stores whatever it is given. Get passes the caller's key values, and SelectList passes the
    /// values read from the row.
    /// </summary>
    private Site(string compCode, int siteNo, string name, string? rdCompCode)
    {
        CompCode = compCode;
        SiteNo = siteNo;
        Name = name;
        RdCompCard = rdCompCode;
    }

    public override String ToString()
    {
        // Prints the literal text null when RdCompCard is null.
        return $"[Site comp='{CompCode}' site='{SiteNo}' name='{Name}' rdCompCard='{(RdCompCard == null ? "null" : RdCompCard)}']";
    }

    /// <summary>
    /// Selects only name and rd_comp_card, because the key is already known. The returned object
    /// reuses the caller's compCode and siteNo. compCode is escaped, siteNo is an int, and the
    /// method returns the first row or null.
    /// </summary>
    public static Site? Get(ISql sqlMain, string compCode, int siteNo)
    {
        var sql = $"SELECT name, rd_comp_card FROM site WHERE comp_code = {sqlMain.Esc(compCode)} AND site_no = {siteNo}";
        using (var dr = sqlMain.Exec(sql))
        {
            if (dr.Read())
            {
                // rd_comp_card is nullable, so it is checked with IsDBNull before being read.
                return new Site(compCode, siteNo, dr.GetString(0), (dr.IsDBNull(1) ? null : dr.GetString(1)));
            }
        }
        return null;
    }

    /// <summary>
    /// Returns every row when where is null or empty. Otherwise where is appended verbatim, so the
    /// caller escapes any values in it.
    /// </summary>
    public static List<Site> SelectList(ISql sqlMain, string? where = null)
    {
        var sql = $"SELECT comp_code, site_no, name, rd_comp_card FROM site";
        if (!String.IsNullOrEmpty(where))
        {
            sql += $" WHERE {where}";
        }
        var siteVals = new List<Site>();
        using (var dr = sqlMain.Exec(sql))
        {
            while (dr.Read())
            {
                // Columns are read by fixed index in SELECT order. GetStringN turns a NULL
                // rd_comp_card into null.
                siteVals.Add(new Site(dr.GetString(0), dr.GetInt32(1), dr.GetString(2), dr.GetStringN(3)));
            }
        }
        return siteVals;
    }
}
