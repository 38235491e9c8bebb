/*
 * Maps rows of the "site" table to Site_Db objects and holds the reads and writes for them.
 * Reading goes through SelectList, which builds a fixed-column SELECT, appends an optional
 * caller-supplied condition and feeds each row, column by column, into the private constructor.
 * Select narrows that to one company code and site number pair. Update, Insert and BulkInsert pass
 * the object to SqlAtt, which builds SQL from the SqlName attributes on its properties, and then
 * run that SQL through the ISql the caller supplies. The import-effect column is stored in the
 * database as description text and held in memory as an enum, with a string-typed property
 * converting between the two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Text;
using System.ComponentModel;
using System.Diagnostics;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;


namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// The class-level SqlName gives the table name. Every mapped property has a private setter, so
    /// values come from the constructors, except that the public _wtdExternalImportEffect setter
    /// can still change WtdExternalImportEffect.
    /// </summary>
    [SqlName( "site" )]
    public class Site_Db : IDbCrud
    {
        #region Enums
        

        /// <summary>
        /// These values reach the column as their Description text, so showUse is written as
        /// "show_use". The getter of _wtdExternalImportEffect converts with GetEnumDescription, and
        /// its setter converts back with EnumExtension.Parse. Renaming a member is harmless to the
        /// stored text, but changing a Description changes what is written and what can be read
        /// back.
        /// </summary>
        public enum EWtdExternalImportEffect
        {
            [Description( "hide_ignore" )]
            hideIgnore,
            [Description( "show_ignore" )]
            showIgnore,
            [Description( "show_use" )]
            showUse
        }
        #endregion

        
        #region Properties

        
        /// <summary>
        /// CompCode and SiteNo are the only properties whose second SqlName flag is true. Together
        /// they are the pair that Select filters on and that ToString_PrimaryKey prints.
        /// </summary>
        [SqlName( "comp_code", true, true, false, false, false )]
        public string CompCode { get; private set; }

        
        /// <summary>
        /// SiteNo is unsigned. SelectList reads it with GetUInt32, and Select passes it through
        /// sql.Esc like the company code.
        /// </summary>
        [SqlName( "site_no", true, true, false, false, false )]
        public uint SiteNo { get; private set; }

        
        [SqlName( "name", false, true, false, false, false )]
        public string Name { get; private set; }

        
        [SqlName( "address_1", false, true, false, false, false )]
        public string Address1 { get; private set; }

        
        [SqlName( "address_2", false, true, false, false, false )]
        public string Address2 { get; private set; }

        
        [SqlName( "address_3", false, true, false, false, false )]
        public string Address3 { get; private set; }

        
        [SqlName( "town", false, true, false, false, false )]
        public string Town { get; private set; }

        
        [SqlName( "county", false, true, false, false, false )]
        public string County { get; private set; }

        
        [SqlName( "post_code", false, true, false, false, false )]
        public string PostCode { get; private set; }

        
        [SqlName( "country", false, true, false, false, false )]
        public string Country { get; private set; }

        
        [SqlName( "phone_1", false, true, false, false, false )]
        public string Phone1 { get; private set; }

        
        [SqlName( "phone_2", false, true, false, false, false )]
        public string Phone2 { get; private set; }

        
        [SqlName( "fax", false, true, false, false, false )]
        public string Fax { get; private set; }

        
        [SqlName( "email", false, true, false, false, false )]
        public string Email { get; private set; }

        
        [SqlName( "billing_email", false, true, false, false, false )]
        public string BillingEmail { get; private set; }

        
        [SqlName( "contact_1", false, true, false, false, false )]
        public int? Contact1 { get; private set; }

        
        [SqlName( "contact_1_desc", false, true, false, false, false )]
        public string Contact1Desc { get; private set; }

        
        [SqlName( "contact_2", false, true, false, false, false )]
        public int? Contact2 { get; private set; }

        
        [SqlName( "contact_2_desc", false, true, false, false, false )]
        public string Contact2Desc { get; private set; }

        
        [SqlName( "geokey", false, true, false, false, false )]
        public int? Geokey { get; private set; }

        
        [SqlName( "gln", false, true, false, false, false )]
        public long? Gln { get; private set; }

        
        [SqlName( "date_open", false, true, false, false, false )]
        public DateTime? DateOpen { get; private set; }

        
        [SqlName( "date_close", false, true, false, false, false )]
        public DateTime? DateClose { get; private set; }

        
        /// <summary>
        /// CreationDate is not nullable and is read with GetDateTime, unlike DateOpen and
        /// DateClose, which use GetDateTimeN.
        /// </summary>
        [SqlName( "creation_date", false, true, false, false, false )]
        public DateTime CreationDate { get; private set; }

        
        /// <summary>
        /// last_update is the only column whose fourth SqlName flag is true. Only the private
        /// constructor sets it, so an instance built with the public constructor keeps the DateTime
        /// default of 0001-01-01 here.
        /// </summary>
        [SqlName( "last_update", false, true, false, true, false )]
        public DateTime LastUpdate { get; private set; }

        
        [SqlName( "geofence_radius", false, true, false, false, false )]
        public double? GeofenceRadius { get; private set; }

        
        [SqlName( "latitude", false, true, false, false, false )]
        public double? Latitude { get; private set; }

        
        [SqlName( "longitude", false, true, false, false, false )]
        public double? Longitude { get; private set; }

        
        [SqlName( "account_centre", false, true, false, false, false )]
        public string AccountCentre { get; private set; }

        
        [SqlName( "cpc_holder", false, true, false, false, false )]
        public string CpcHolder { get; private set; }

        
        [SqlName( "cpc_holder_email", false, true, false, false, false )]
        public string CpcHolderEmail { get; private set; }

        
        [SqlName( "tg_account_code", false, true, false, false, false )]
        public string TgAccountCode { get; private set; }

        
        [SqlName( "fms_centre", false, true, false, false, false )]
        public string FmsCentre { get; private set; }

        
        [SqlName( "parent_site_no", false, true, false, false, false )]
        public int? ParentSiteNo { get; private set; }

        
        /// <summary>
        /// ChartLocation and Deleted are plain bools read with GetBoolean, while
        /// WtdWorkerAllowAddDataSite is nullable and read with GetBooleanN.
        /// </summary>
        [SqlName( "chart_location", false, true, false, false, false )]
        public bool ChartLocation { get; private set; }

        
        [SqlName( "colour", false, true, false, false, false )]
        public string Colour { get; private set; }

        
        [SqlName( "area_rec_id", false, true, false, false, false )]
        public int? AreaRecId { get; private set; }

        
        [SqlName( "deleted", false, true, false, false, false )]
        public bool Deleted { get; private set; }

        
        [SqlName( "loading_bay_count", false, true, false, false, false )]
        public int? LoadingBayCount { get; private set; }

        
        [SqlName( "loading_bay_slot_minutes", false, true, false, false, false )]
        public int? LoadingBaySlotMinutes { get; private set; }

        
        [SqlName( "timezone_site", false, true, false, false, false )]
        public string TimezoneSite { get; private set; }

        
        /// <summary>
        /// The column is bound to this string property rather than to the enum. Any text written or
        /// read for wtd_external_import_effect passes through the conversion below.
        /// </summary>
        [SqlName( "wtd_external_import_effect", false, true, false, false, false )]
        public string _wtdExternalImportEffect
        {
            get
            {
                // Returns the Description text of the current enum value. For example, hideIgnore
                // yields "hide_ignore".
                return WtdExternalImportEffect.GetEnumDescription();
            }
            set
            {
                // Parses the column text into the enum. For example, "show_ignore" becomes
                // showIgnore. The private constructor relies on this setter to turn database text
                // into the typed value.
                WtdExternalImportEffect = (EWtdExternalImportEffect)EnumExtension.Parse(typeof(EWtdExternalImportEffect), value);
            }
        }

        /// <summary>
        /// Carries no SqlName attribute. The string property above is the one tagged with the
        /// column name, and this typed value is what the public constructor and ToString use.
        /// </summary>
        public EWtdExternalImportEffect WtdExternalImportEffect { get; private set; }

        
        [SqlName( "wtd_worker_allow_add_data_site", false, true, false, false, false )]
        public bool? WtdWorkerAllowAddDataSite { get; private set; }

        
        [SqlName( "rd_comp_card", false, true, false, false, false )]
        public string RdCompCard { get; private set; }

        
        [SqlName( "er_op_id", false, true, false, false, false )]
        public int? ErOpId { get; private set; }

        
        #endregion

        #region Methods

        //                     0         1         2         3         4         5         6         7         8         9        10        11        12        13        14        15        16        17        18        19        20        21        22        23        24        25        26        27        28        29        30        31        32        33        34        35        36        37        38        39        40        41        42        43
        //                     1234567890123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890123456789012345678901234567
        [DebuggerStepThrough]
        public override string ToString()
        {
            // Formats 44 values, indexed 0 to 43. LastUpdate is left out. The ruler comments above
            // line up with the placeholder numbers, so a column added here needs a new placeholder
            // and argument in the same position. The enum prints as its member name, such as
            // showUse, not its description. The three dates go through MyDt.
            return string.Format( "[Site CompCode='{0}' SiteNo='{1}' Name='{2}' Address1='{3}' Address2='{4}' Address3='{5}' Town='{6}' County='{7}' PostCode='{8}' Country='{9}' Phone1='{10}' Phone2='{11}' Fax='{12}' Email='{13}' BillingEmail='{14}' Contact1='{15}' Contact1Desc='{16}' Contact2='{17}' Contact2Desc='{18}' Geokey='{19}' Gln='{20}' DateOpen='{21}' DateClose='{22}' CreationDate='{23}' GeofenceRadius='{24}' Latitude='{25}' Longitude='{26}' AccountCentre='{27}' CpcHolder='{28}' CpcHolderEmail='{29}' TgAccountCode='{30}' FmsCentre='{31}' ParentSiteNo='{32}' ChartLocation='{33}' Colour='{34}' AreaRecId='{35}' Deleted='{36}' LoadingBayCount='{37}' LoadingBaySlotMinutes='{38}' TimezoneSite='{39}' WtdExternalImportEffect='{40}' WtdWorkerAllowAddDataSite='{41}' RdCompCard='{42}' ErOpId='{43}' ]", CompCode, SiteNo, Name, Address1, Address2, Address3, Town, County, PostCode, Country, Phone1, Phone2, Fax, Email, BillingEmail, Contact1, Contact1Desc, Contact2, Contact2Desc, Geokey, Gln, DateOpen.MyDt(), DateClose.MyDt(), CreationDate.MyDt(), GeofenceRadius, Latitude, Longitude, AccountCentre, CpcHolder, CpcHolderEmail, TgAccountCode, FmsCentre, ParentSiteNo, ChartLocation, Colour, AreaRecId, Deleted, LoadingBayCount, LoadingBaySlotMinutes, TimezoneSite, WtdExternalImportEffect, WtdWorkerAllowAddDataSite, RdCompCard, ErOpId );
        }

        //                     0         1         2         3         4         5         6         7         8         9        10        11        12        13        14
        //                     123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890
        [DebuggerStepThrough]
        public string       ToString_PrimaryKey()
        {
            // Prints only the key pair, for example [PK CompCode='X' SiteNo='3' ], for messages
            // that identify a site without dumping every column.
            return string.Format( "[PK CompCode='{0}' SiteNo='{1}' ]", this.CompCode, this.SiteNo );
        }

        //                     0         1         2         3         4         5         6         7         8         9        10        11        12        13        14        15        16        17        18        19
        //                     0123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890123456789
        [DebuggerStepThrough]
        public Site_Db( string compCode, uint siteNo, string name, string address1, string address2, string address3, string town, string county, string postCode, string country, string phone1, string phone2, string fax, string email, string billingEmail, int? contact1, string contact1Desc, int? contact2, string contact2Desc, int? geokey, long? gln, DateTime? dateOpen, DateTime? dateClose, DateTime creationDate, double? geofenceRadius, double? latitude, double? longitude, string accountCentre, string cpcHolder, string cpcHolderEmail, string tgAccountCode, string fmsCentre, int? parentSiteNo, bool chartLocation, string colour, int? areaRecId, bool deleted, int? loadingBayCount, int? loadingBaySlotMinutes, string timezoneSite, EWtdExternalImportEffect wtdExternalImportEffect, bool? wtdWorkerAllowAddDataSite, string rdCompCard, int? erOpId )
        {
            // The public constructor takes the import effect as the enum and has no lastUpdate
            // parameter, so callers building a new site never supply last_update.
            this.CompCode = compCode;
            this.SiteNo = siteNo;
            this.Name = name;
            this.Address1 = address1;
            this.Address2 = address2;
            this.Address3 = address3;
            this.Town = town;
            this.County = county;
            this.PostCode = postCode;
            this.Country = country;
            this.Phone1 = phone1;
            this.Phone2 = phone2;
            this.Fax = fax;
            this.Email = email;
            this.BillingEmail = billingEmail;
            this.Contact1 = contact1;
            this.Contact1Desc = contact1Desc;
            this.Contact2 = contact2;
            this.Contact2Desc = contact2Desc;
            this.Geokey = geokey;
            this.Gln = gln;
            this.DateOpen = dateOpen;
            this.DateClose = dateClose;
            this.CreationDate = creationDate;
            this.GeofenceRadius = geofenceRadius;
            this.Latitude = latitude;
            this.Longitude = longitude;
            this.AccountCentre = accountCentre;
            this.CpcHolder = cpcHolder;
            this.CpcHolderEmail = cpcHolderEmail;
            this.TgAccountCode = tgAccountCode;
            this.FmsCentre = fmsCentre;
            this.ParentSiteNo = parentSiteNo;
            this.ChartLocation = chartLocation;
            this.Colour = colour;
            this.AreaRecId = areaRecId;
            this.Deleted = deleted;
            this.LoadingBayCount = loadingBayCount;
            this.LoadingBaySlotMinutes = loadingBaySlotMinutes;
            this.TimezoneSite = timezoneSite;
            // Assigns the enum directly and skips the string conversion, since callers already
            // hold a typed value.
            this.WtdExternalImportEffect = wtdExternalImportEffect;
            this.WtdWorkerAllowAddDataSite = wtdWorkerAllowAddDataSite;
            this.RdCompCard = rdCompCard;
            this.ErOpId = erOpId;
        }

        //                     0         1         2         3         4         5         6         7         8         9        10        11        12        13        14        15        16        17        18        19        20        21        22        23
        //                     012345678901234567890123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890123456789
        [DebuggerStepThrough]
        private Site_Db( string compCode, uint siteNo, string name, string address1, string address2, string address3, string town, string county, string postCode, string country, string phone1, string phone2, string fax, string email, string billingEmail, int? contact1, string contact1Desc, int? contact2, string contact2Desc, int? geokey, long? gln, DateTime? dateOpen, DateTime? dateClose, DateTime creationDate, DateTime lastUpdate, double? geofenceRadius, double? latitude, double? longitude, string accountCentre, string cpcHolder, string cpcHolderEmail, string tgAccountCode, string fmsCentre, int? parentSiteNo, bool chartLocation, string colour, int? areaRecId, bool deleted, int? loadingBayCount, int? loadingBaySlotMinutes, string timezoneSite, string wtdExternalImportEffect, bool? wtdWorkerAllowAddDataSite, string rdCompCard, int? erOpId )
        {
            // SelectList calls this private constructor with values read positionally. Its
            // parameter order has to match the SELECT column list and the reader calls one for
            // one, or values land in the wrong properties or fail type conversion.
            this.CompCode = compCode;
            this.SiteNo = siteNo;
            this.Name = name;
            this.Address1 = address1;
            this.Address2 = address2;
            this.Address3 = address3;
            this.Town = town;
            this.County = county;
            this.PostCode = postCode;
            this.Country = country;
            this.Phone1 = phone1;
            this.Phone2 = phone2;
            this.Fax = fax;
            this.Email = email;
            this.BillingEmail = billingEmail;
            this.Contact1 = contact1;
            this.Contact1Desc = contact1Desc;
            this.Contact2 = contact2;
            this.Contact2Desc = contact2Desc;
            this.Geokey = geokey;
            this.Gln = gln;
            this.DateOpen = dateOpen;
            this.DateClose = dateClose;
            this.CreationDate = creationDate;
            // The only place LastUpdate is assigned, from the last_update column.
            this.LastUpdate = lastUpdate;
            this.GeofenceRadius = geofenceRadius;
            this.Latitude = latitude;
            this.Longitude = longitude;
            this.AccountCentre = accountCentre;
            this.CpcHolder = cpcHolder;
            this.CpcHolderEmail = cpcHolderEmail;
            this.TgAccountCode = tgAccountCode;
            this.FmsCentre = fmsCentre;
            this.ParentSiteNo = parentSiteNo;
            this.ChartLocation = chartLocation;
            this.Colour = colour;
            this.AreaRecId = areaRecId;
            this.Deleted = deleted;
            this.LoadingBayCount = loadingBayCount;
            this.LoadingBaySlotMinutes = loadingBaySlotMinutes;
            this.TimezoneSite = timezoneSite;
            // Assigns through the string property, so the database text is parsed into
            // WtdExternalImportEffect here.
            this._wtdExternalImportEffect = wtdExternalImportEffect;
            this.WtdWorkerAllowAddDataSite = wtdWorkerAllowAddDataSite;
            this.RdCompCard = rdCompCard;
            this.ErOpId = erOpId;
        }


        /// <summary>
        /// Update asks SqlAtt for an update statement built from this object's attributed
        /// properties, runs it with ExecNon and returns the SQL text it ran. If ExecNon throws, the
        /// exception propagates and no text is returned.
        /// </summary>
        [DebuggerStepThrough]
        public string       Update( ISql sql )
        {
            // read entity attributes
            string query = SqlAtt.GetUpdateQuery( this );

            // update entity
            sql.ExecNon( query );

            // Returns the statement only after it has executed.
            return query;
        }

        /// <summary>
        /// Insert follows the same pattern as Update. SqlAtt builds the statement from the
        /// attributes, ExecNon runs it, and the SQL text comes back to the caller.
        /// </summary>
        [DebuggerStepThrough]
        public string Insert( ISql sql )
        {
            string query = SqlAtt.GetInsertQuery( this );

            // Insert entity into database
            sql.ExecNon( query );

            // Returns the executed insert text.
            return query;
        }


        /// <summary>
        /// Select builds the condition from both key values, each passed through sql.Esc, then
        /// reuses SelectList so that column mapping exists in one place.
        /// </summary>
        [DebuggerStepThrough]
        public static Site_Db Select( ISql sql,
                    string compCode, uint siteNo
                )
        {
            // define query search condition
            string where =
                        "comp_code = " + sql.Esc( compCode ) +
                " AND " + "site_no = " + sql.Esc( siteNo );

            // get entity from database
            List<Site_Db> list = SelectList( sql, where );
            // Returns null when no row matches. If several rows matched, the first one the reader
            // delivered is returned, and with no ORDER BY that order is up to the database.
            if ( list.Count == 0 )
                return null;

            // return entity found
            return list[ 0 ];
        }

        //                     0         1         2         3         4         5         6         7         8         9        10        11        12        13        14
        //                     123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890

        [DebuggerStepThrough]
        public static List<Site_Db> SelectList( ISql sql,
                    string? where = null )
        {
            // define value list to be returned
            List<Site_Db> list = new List<Site_Db>();

            // define query
            string stmt = "SELECT " + "comp_code, site_no, name, address_1, address_2, address_3, town, county, post_code, country, phone_1, phone_2, fax, email, billing_email, contact_1, contact_1_desc, contact_2, contact_2_desc, geokey, gln, date_open, date_close, creation_date, last_update, geofence_radius, latitude, longitude, account_centre, cpc_holder, cpc_holder_email, tg_account_code, fms_centre, parent_site_no, chart_location, colour, area_rec_id, deleted, loading_bay_count, loading_bay_slot_minutes, timezone_site, wtd_external_import_effect, wtd_worker_allow_add_data_site, rd_comp_card, er_op_id " +
                            "FROM site";

            // The condition is appended verbatim after WHERE, so any values inside it must already
            // be escaped by the caller, as Select does with sql.Esc. A null or empty condition
            // returns every row, including those with deleted set, because nothing here filters on
            // that column.
            if ( !string.IsNullOrEmpty( where ) )
            {
                stmt += " WHERE " + where;
            }

            // pos is the column index the next reader call uses.
            int pos = 0;

            // Execute query
            using IRtMySqlDataReader reader = sql.Exec( stmt );

            // Each row becomes one Site_Db. C# evaluates arguments left to right, so the pos++
            // calls read columns 0 to 44 in SELECT order. Adding, removing or reordering a column
            // means changing the SELECT list, the reader calls and the private constructor
            // together.
            while ( reader.Read() )
            {
                // Reset for every row so each one starts reading at column 0. Without it the
                // second row would read past the 45 selected columns.
                pos = 0;

                // define temporary entity
                Site_Db item = new Site_Db(
                        //                     0         1         2         3         4         5         6         7         8         9        10        11        12        13        14        15        16        17        18        19        20        21        22        23        24        25        26        27        28        29        30        31        32        33        34        35        36        37        38        39        40        41        42        43        44
                        //                     0123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890123456789012345678901234
                        reader.GetString( pos++ ), reader.GetUInt32( pos++ ), reader.GetString( pos++ ), reader.GetString( pos++ ), reader.GetString( pos++ ), reader.GetString( pos++ ), reader.GetString( pos++ ), reader.GetString( pos++ ), reader.GetString( pos++ ), reader.GetString( pos++ ), reader.GetString( pos++ ), reader.GetString( pos++ ), reader.GetString( pos++ ), reader.GetString( pos++ ), reader.GetStringN( pos++ ), reader.GetInt32N( pos++ ), reader.GetString( pos++ ), reader.GetInt32N( pos++ ), reader.GetString( pos++ ), reader.GetInt32N( pos++ ), reader.GetInt64N( pos++ ), reader.GetDateTimeN( pos++ ), reader.GetDateTimeN( pos++ ), reader.GetDateTime( pos++ ), reader.GetDateTime( pos++ ), reader.GetDoubleN( pos++ ), reader.GetDoubleN( pos++ ), reader.GetDoubleN( pos++ ), reader.GetString( pos++ ), reader.GetString( pos++ ), reader.GetString( pos++ ), reader.GetStringN( pos++ ), reader.GetString( pos++ ), reader.GetInt32N( pos++ ), reader.GetBoolean( pos++ ), reader.GetStringN( pos++ ), reader.GetInt32N( pos++ ), reader.GetBoolean( pos++ ), reader.GetInt32N( pos++ ), reader.GetInt32N( pos++ ), reader.GetStringN( pos++ ), reader.GetString( pos++ ), reader.GetBooleanN( pos++ ), reader.GetStringN( pos++ ), reader.GetInt32N( pos++ )
                );
                // add entity to the list
                list.Add( item );
            }

            // Returns an empty list, never null, when no rows match.
            return list;
        }

        /// <summary>
        /// BulkInsert packs many rows into as few statements as the size limit allows. Each
        /// statement starts with one header and continues with comma-separated rows, and it is sent
        /// once it grows past SqlAtt.maxPacketSize minus 1024 characters. includePrimaryKey goes to
        /// both the header and the row builder so their column lists agree.
        /// </summary>
        [DebuggerStepThrough]
        public static void BulkInsert( ISql sqlPar, IEnumerable<Site_Db> items,
                                       bool includePrimaryKey = true )
        {
            // With no items the method returns without building or sending anything.
            if ( items.Count() == 0 )
                return;

            // Construct COMMAND
            var cmd = new StringBuilder();
            // One StringBuilder is reused across all batches, and its Length decides whether a new
            // header is needed.
            foreach ( var item in items )
            {
                // Construct SQL COMMAND up to 1048576 characters
                if ( cmd.Length == 0 )
                {
                    // An empty builder means a fresh statement, so the header comes from the first
                    // item of each batch.
                    cmd.Append( SqlAtt.GetInsertHeader( item, includePrimaryKey ) );
                }
                else
                {
                    // Later rows in the same batch are joined to the previous one with a comma.
                    cmd.Append( ", " );
                }

                // The row is appended before the size check, so a batch can end somewhat above the
                // threshold by up to one row's length.
                cmd.Append( SqlAtt.GetInsertRow( item, includePrimaryKey ) );

                // Size check after each row. For example, with maxPacketSize at 1048576, the
                // threshold is 1047552 characters. A row that takes the builder from 1047000 to
                // 1047700 is kept in the batch, and then the batch is sent.
                if ( cmd.Length > SqlAtt.maxPacketSize - 1024 )
                {
                    // Sends the full batch, including the row just added.
                    sqlPar.ExecNon( cmd );
                    // Clearing the builder makes the next item start a new statement with its own
                    // header.
                    cmd.Length = 0;
                }
            }

            // Execute remnant COMMANDs
            if ( cmd.Length > 0 )
            {
                // Sends the last partial batch. If the final item had just triggered a flush, the
                // builder is empty and nothing more is sent.
                sqlPar.ExecNon( cmd );
            }
        }
        



        #endregion
    }
}
