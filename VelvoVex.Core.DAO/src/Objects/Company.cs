/*
 * Maps the company table to an immutable object whose properties have private setters. State is
 * set only by its constructors, and CompId is also set after Insert. SelectList runs a fixed
 * 51-column query and builds each Company by passing the reader values to the full constructor by
 * position. Select narrows SelectList to one comp_code. Five enum-typed columns are exposed as
 * string properties that convert to and from nested enums, whose Description attributes carry the
 * column text. Insert and Update build their SQL from the SqlName attributes through SqlAtt and
 * return the statement text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.ComponentModel;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Every property has a private setter. Callers get a Company only from a constructor or from
    /// Select and SelectList.
    /// </summary>
    [ SqlName( "company", false, true, false, false ) ]
    public class Company
    {
  
        /// <summary>
        /// Both comp_code and comp_id have the first SqlName flag set. Select filters by comp_code
        /// only.
        /// </summary>
        [ SqlName( "comp_code", true, true, false, false) ]
        public string CompCode { get; private set; } // char(8)

        /// <summary>
        /// After Insert, this holds sql.LastInsertID cast to int.
        /// </summary>
        [ SqlName( "comp_id", true, true, false, false) ]
        public int CompId { get; private set; } // int(10) unsigned

        [ SqlName( "name", false, true, false, false) ]
        public string Name { get; private set; } // varchar(64)

        /// <summary>
        /// This smallint unsigned column is read with GetUInt32 at index 3, so the property and the
        /// constructor parameter are both uint.
        /// </summary>
        [ SqlName( "hq_site_no", false, true, false, false) ]
        public uint HqSiteNo { get; private set; } // smallint(5) unsigned

        [ SqlName( "country_code", false, true, false, false) ]
        public string CountryCode { get; private set; } // char(2)

        [ SqlName( "service_country", false, true, false, false) ]
        public string ServiceCountry { get; private set; } // char(2)

        [ SqlName( "vat_no", false, true, false, false) ]
        public string VatNo { get; private set; } // varchar(16)

        [ SqlName( "contact_1", false, true, false, false) ]
        public int? Contact1 { get; private set; } // int(10) unsigned

        [ SqlName( "contact_1_desc", false, true, false, false) ]
        public string Contact1Desc { get; private set; } // varchar(64)

        [ SqlName( "contact_2", false, true, false, false) ]
        public int? Contact2 { get; private set; } // int(10) unsigned

        [ SqlName( "contact_2_desc", false, true, false, false) ]
        public string Contact2Desc { get; private set; } // varchar(64)

        [ SqlName( "contact_admin", false, true, false, false) ]
        public int? ContactAdmin { get; private set; } // int(10) unsigned

        [ SqlName( "contact_admin_desc", false, true, false, false) ]
        public string ContactAdminDesc { get; private set; } // varchar(64)

        [ SqlName( "billing_email", false, true, false, false) ]
        public string BillingEmail { get; private set; } // varchar(512)

        [ SqlName( "allow_consolidated_invoice", false, true, false, false) ]
        public bool AllowConsolidatedInvoice { get; private set; } // tinyint(1)

        [ SqlName( "order_no_mandatory", false, true, false, false) ]
        public int OrderNoMandatory { get; private set; } // smallint(5) unsigned

        [ SqlName( "quality_rating", false, true, false, false) ]
        public int QualityRating { get; private set; } // tinyint(3) unsigned

        [ SqlName( "url", false, true, false, false) ]
        public string Url { get; private set; } // varchar(64)

        [ SqlName( "default_currency", false, true, false, false) ]
        public string DefaultCurrency { get; private set; } // char(4)

        [ SqlName( "on_stop", false, true, false, false) ]
        public bool OnStop { get; private set; } // tinyint(1)

        [ SqlName( "last_access", false, true, false, false) ]
        public DateTime? LastAccess { get; private set; } // date

        [ SqlName( "validated", false, true, false, false) ]
        public bool Validated { get; private set; } // tinyint(1)

        [ SqlName( "creation_date", false, true, false, false) ]
        public DateTime CreationDate { get; private set; } // date

        /// <summary>
        /// last_update has the fifth SqlName flag set, as created and updated do in
        /// CmDriverCurrentStatus. The full constructor sets it, but ToString leaves it out.
        /// </summary>
        [ SqlName( "last_update", false, true, false, true) ]
        public DateTime LastUpdate { get; private set; } // timestamp

        [ SqlName( "rrmob_lastcode", false, true, false, false) ]
        public int RrmobLastcode { get; private set; } // int(11)

        [ SqlName( "timezone", false, true, false, false) ]
        public string Timezone { get; private set; } // varchar(64)

        [ SqlName( "tm_update_opt_out", false, true, false, false) ]
        public bool TmUpdateOptOut { get; private set; } // tinyint(1)

        [ SqlName( "tm_infringe_min_speed_time", false, true, false, false) ]
        public int TmInfringeMinSpeedTime { get; private set; } // int(5) unsigned

        [ SqlName( "tm_data_week_count_last_month", false, true, false, false) ]
        public int TmDataWeekCountLastMonth { get; private set; } // int(11)

        [ SqlName( "tg_auto_correct_night_out", false, true, false, false) ]
        public int TgAutoCorrectNightOut { get; private set; } // int(10) unsigned

        [ SqlName( "tg_auto_correct_act_length", false, true, false, false) ]
        public uint TgAutoCorrectActLength { get; private set; } // int(10) unsigned

        [ SqlName( "tg_lead_time_in_min_drive_time", false, true, false, false) ]
        public uint TgLeadTimeInMinDriveTime { get; private set; } // int(11) unsigned

        [ SqlName( "tg_lead_time_out_min_drive_time", false, true, false, false) ]
        public uint TgLeadTimeOutMinDriveTime { get; private set; } // int(11) unsigned

        [ SqlName( "db_host", false, true, false, false) ]
        public string DbHost { get; private set; } // varchar(64)

        [ SqlName( "db_name", false, true, false, false) ]
        public string DbName { get; private set; } // varchar(64)

        [ SqlName( "write_dbms_04", false, true, false, false) ]
        public int WriteDbms04 { get; private set; } // tinyint(3) unsigned

        /// <summary>
        /// read_db is bound through this string property. Its getter derives the text from ReadDb
        /// through GetEnumDescription, and its setter parses text through EnumExtension.Parse into
        /// EReadDb. The column values '4' and '7' match the Description attributes on db_4 and
        /// db_7.
        /// </summary>
        [ SqlName( "read_db", false, true, false, false) ]
        public string _readDb // enum('4','7')
        {
			get => this.ReadDb.GetEnumDescription();
			set => this.ReadDb = (EReadDb) EnumExtension.Parse(typeof(EReadDb),value);
		}
		/// <summary>
		/// ReadDb is the stored value that _readDb reads and writes.
		/// </summary>
		public EReadDb ReadDb { get; private set; }

        /// <summary>
        /// This property uses the same string bridge for sdi_interface, with values 'web' or
        /// 'roadrunner' matching ESdiInterface.
        /// </summary>
        [ SqlName( "sdi_interface", false, true, false, false) ]
        public string _sdiInterface // enum('web','roadrunner')
        {
			get => this.SdiInterface.GetEnumDescription();
			set => this.SdiInterface = (ESdiInterface)EnumExtension.Parse(typeof(ESdiInterface),value);
		}
		public ESdiInterface SdiInterface { get; private set; }

        [ SqlName( "omnibridge_code", false, true, false, false) ]
        public string OmnibridgeCode { get; private set; } // varchar(64)

        /// <summary>
        /// This property uses the same string bridge for dh_poa_taken_as, with values 'rest' or
        /// 'work' matching EDhPoaTakenAs.
        /// </summary>
        [ SqlName( "dh_poa_taken_as", false, true, false, false) ]
        public string _dhPoaTakenAs // enum('rest','work')
        {
			get => this.DhPoaTakenAs.GetEnumDescription();
			set => this.DhPoaTakenAs = (EDhPoaTakenAs)EnumExtension.Parse(typeof(EDhPoaTakenAs),value);
		}
		public EDhPoaTakenAs DhPoaTakenAs { get; private set; }

        [ SqlName( "wtd_worker_allow_add_data", false, true, false, false) ]
        public bool WtdWorkerAllowAddData { get; private set; } // tinyint(1)

        [ SqlName( "fl_journey_stationary_distance_meters", false, true, false, false) ]
        public int FlJourneyStationaryDistanceMeters { get; private set; } // int(10) unsigned

        [ SqlName( "fl_journey_stationary_t_minutes", false, true, false, false) ]
        public int FlJourneyStationaryTMinutes { get; private set; } // smallint(5) unsigned

        [ SqlName( "fl_curfew_min_time", false, true, false, false) ]
        public int FlCurfewMinTime { get; private set; } // int(10) unsigned

        [ SqlName( "fl_curfew_min_distance", false, true, false, false) ]
        public int FlCurfewMinDistance { get; private set; } // int(10) unsigned

        [ SqlName( "fl_fuel_event_min_fuel_change", false, true, false, false) ]
        public decimal FlFuelEventMinFuelChange { get; private set; } // decimal(12,1)

        /// <summary>
        /// This property uses the same string bridge for rr_sync. The underscored column text, such
        /// as 'rr_cobol', maps to differently named members, such as rrCobol, through their
        /// Description attributes.
        /// </summary>
        [ SqlName( "rr_sync", false, true, false, false) ]
        public string _rrSync // enum('none','rr_cobol','rr_psql')
        {
			get => this.RrSync.GetEnumDescription();
			set => this.RrSync = (ERrSync)EnumExtension.Parse(typeof(ERrSync),value);
		}
		public ERrSync RrSync { get; private set; }

        [ SqlName( "default_shop_id", false, true, false, false) ]
        public int? DefaultShopId { get; private set; } // int(10) unsigned

        [ SqlName( "obsolete", false, true, false, false) ]
        public bool Obsolete { get; private set; } // tinyint(1)

        [ SqlName( "predrive_version", false, true, false, false) ]
        public int PredriveVersion { get; private set; } // tinyint(3) unsigned

        [ SqlName( "trailers_foc", false, true, false, false) ]
        public bool TrailersFoc { get; private set; } // tinyint(1)

        /// <summary>
        /// The string has 50 placeholders, numbered 0 to 49, one for every mapped column except
        /// last_update. LastAccess and CreationDate are formatted through MyDt, and enum columns
        /// print their C# member names rather than the column text.
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format( "[Company CompCode='{0}' CompId='{1}' Name='{2}' HqSiteNo='{3}' CountryCode='{4}' ServiceCountry='{5}' VatNo='{6}' Contact1='{7}' Contact1Desc='{8}' Contact2='{9}' Contact2Desc='{10}' ContactAdmin='{11}' ContactAdminDesc='{12}' BillingEmail='{13}' AllowConsolidatedInvoice='{14}' OrderNoMandatory='{15}' QualityRating='{16}' Url='{17}' DefaultCurrency='{18}' OnStop='{19}' LastAccess='{20}' Validated='{21}' CreationDate='{22}' RrmobLastcode='{23}' Timezone='{24}' TmUpdateOptOut='{25}' TmInfringeMinSpeedTime='{26}' TmDataWeekCountLastMonth='{27}' TgAutoCorrectNightOut='{28}' TgAutoCorrectActLength='{29}' TgLeadTimeInMinDriveTime='{30}' TgLeadTimeOutMinDriveTime='{31}' DbHost='{32}' DbName='{33}' WriteDbms04='{34}' ReadDb='{35}' SdiInterface='{36}' OmnibridgeCode='{37}' DhPoaTakenAs='{38}' WtdWorkerAllowAddData='{39}' FlJourneyStationaryDistanceMeters='{40}' FlJourneyStationaryTMinutes='{41}' FlCurfewMinTime='{42}' FlCurfewMinDistance='{43}' FlFuelEventMinFuelChange='{44}' RrSync='{45}' DefaultShopId='{46}' Obsolete='{47}' PredriveVersion='{48}' TrailersFoc='{49}' ]"
                                , CompCode
                                , CompId
                                , Name
                                , HqSiteNo
                                , CountryCode
                                , ServiceCountry
                                , VatNo
                                , Contact1
                                , Contact1Desc
                                , Contact2
                                , Contact2Desc
                                , ContactAdmin
                                , ContactAdminDesc
                                , BillingEmail
                                , AllowConsolidatedInvoice
                                , OrderNoMandatory
                                , QualityRating
                                , Url
                                , DefaultCurrency
                                , OnStop
                                , LastAccess.MyDt()
                                , Validated
                                , CreationDate.MyDt()
                                , RrmobLastcode
                                , Timezone
                                , TmUpdateOptOut
                                , TmInfringeMinSpeedTime
                                , TmDataWeekCountLastMonth
                                , TgAutoCorrectNightOut
                                , TgAutoCorrectActLength
                                , TgLeadTimeInMinDriveTime
                                , TgLeadTimeOutMinDriveTime
                                , DbHost
                                , DbName
                                , WriteDbms04
                                , ReadDb
                                , SdiInterface
                                , OmnibridgeCode
                                , DhPoaTakenAs
                                , WtdWorkerAllowAddData
                                , FlJourneyStationaryDistanceMeters
                                , FlJourneyStationaryTMinutes
                                , FlCurfewMinTime
                                , FlCurfewMinDistance
                                , FlFuelEventMinFuelChange
                                , RrSync
                                , DefaultShopId
                                , Obsolete
                                , PredriveVersion
                                , TrailersFoc );
        }

        #region Constructors
      
        /// <summary>
        /// Every property stays at its default. Each enum property holds its first member, such as
        /// rest, db_4, none or web, because none of the nested enums assigns explicit values.
        /// </summary>
        public Company() { }

        /// <summary>
        /// Only CompId is set here. Every other property keeps its default, as with the
        /// parameterless constructor.
        /// </summary>
        public Company( int compId ) { this.CompId = compId; }

        /// <summary>
        /// The parameters follow the SELECT column order in SelectList, which passes reader values
        /// to them by position. The five enum columns arrive as strings rather than enum values.
        /// </summary>
        public Company( string compCode, int compId, string name, uint hqSiteNo, string countryCode, string serviceCountry, string vatNo, int? contact1, string contact1Desc, int? contact2, string contact2Desc, int? contactAdmin, string contactAdminDesc, string billingEmail, bool allowConsolidatedInvoice, int orderNoMandatory, int qualityRating, string url, string defaultCurrency, bool onStop, DateTime? lastAccess, bool validated, DateTime creationDate, DateTime lastUpdate, int rrmobLastcode, string timezone, bool tmUpdateOptOut, int tmInfringeMinSpeedTime, int tmDataWeekCountLastMonth, int tgAutoCorrectNightOut, uint tgAutoCorrectActLength, uint tgLeadTimeInMinDriveTime, uint tgLeadTimeOutMinDriveTime, string dbHost, string dbName, int writeDbms04, string readDb, string sdiInterface, string omnibridgeCode, string dhPoaTakenAs, bool wtdWorkerAllowAddData, int flJourneyStationaryDistanceMeters, int flJourneyStationaryTMinutes, int flCurfewMinTime, int flCurfewMinDistance, decimal flFuelEventMinFuelChange, string rrSync, int? defaultShopId, bool obsolete, int predriveVersion, bool trailersFoc )
        {
            this.CompCode = compCode;
            this.CompId = compId;
            this.Name = name;
            this.HqSiteNo = hqSiteNo;
            this.CountryCode = countryCode;
            this.ServiceCountry = serviceCountry;
            this.VatNo = vatNo;
            this.Contact1 = contact1;
            this.Contact1Desc = contact1Desc;
            this.Contact2 = contact2;
            this.Contact2Desc = contact2Desc;
            this.ContactAdmin = contactAdmin;
            this.ContactAdminDesc = contactAdminDesc;
            this.BillingEmail = billingEmail;
            this.AllowConsolidatedInvoice = allowConsolidatedInvoice;
            this.OrderNoMandatory = orderNoMandatory;
            this.QualityRating = qualityRating;
            this.Url = url;
            this.DefaultCurrency = defaultCurrency;
            this.OnStop = onStop;
            this.LastAccess = lastAccess;
            this.Validated = validated;
            this.CreationDate = creationDate;
            this.LastUpdate = lastUpdate;
            this.RrmobLastcode = rrmobLastcode;
            this.Timezone = timezone;
            this.TmUpdateOptOut = tmUpdateOptOut;
            this.TmInfringeMinSpeedTime = tmInfringeMinSpeedTime;
            this.TmDataWeekCountLastMonth = tmDataWeekCountLastMonth;
            this.TgAutoCorrectNightOut = tgAutoCorrectNightOut;
            this.TgAutoCorrectActLength = tgAutoCorrectActLength;
            this.TgLeadTimeInMinDriveTime = tgLeadTimeInMinDriveTime;
            this.TgLeadTimeOutMinDriveTime = tgLeadTimeOutMinDriveTime;
            this.DbHost = dbHost;
            this.DbName = dbName;
            this.WriteDbms04 = writeDbms04;
            // These assignments go through the string properties _readDb, _sdiInterface,
            // _dhPoaTakenAs and _rrSync, so each column text is parsed into its enum here, at
            // construction.
            this._readDb = readDb;
            this._sdiInterface = sdiInterface;
            this.OmnibridgeCode = omnibridgeCode;
            this._dhPoaTakenAs = dhPoaTakenAs;
            this.WtdWorkerAllowAddData = wtdWorkerAllowAddData;
            this.FlJourneyStationaryDistanceMeters = flJourneyStationaryDistanceMeters;
            this.FlJourneyStationaryTMinutes = flJourneyStationaryTMinutes;
            this.FlCurfewMinTime = flCurfewMinTime;
            this.FlCurfewMinDistance = flCurfewMinDistance;
            this.FlFuelEventMinFuelChange = flFuelEventMinFuelChange;
            this._rrSync = rrSync;
            this.DefaultShopId = defaultShopId;
            this.Obsolete = obsolete;
            this.PredriveVersion = predriveVersion;
            this.TrailersFoc = trailersFoc;
        }

        #endregion Constructors

        #region IDbCrud implementations

        public string Update( ISql sql )
        {
            // The UPDATE text comes from SqlAtt reading this object's SqlName attributes. It is
            // executed and then returned.
            string query = SqlAtt.GetUpdateQuery( this );
            sql.ExecNon( query );
            return query;
        }
        public string Insert( ISql sql )
        {
            // This call passes false as the second argument to GetInsertQuery, where
            // CmDriverCurrentStatus passes true. It uses the Normal insert option.
            string query = SqlAtt.GetInsertQuery( this, false, SqlAtt.EInsertOption.Normal );
            sql.ExecNon( query );
            // The assignment must follow ExecNon, because LastInsertID is read from the connection
            // after the INSERT has run. The value is narrowed to int.
            this.CompId = (int)sql.LastInsertID;
            return query;
        }

        #endregion IDbCrud implementations

        #region Static Methods

        public static Company Select( ISql sql , string compCode )
        {
            // The code goes through sql.Esc before it is joined into the WHERE text. The method
            // returns null when no row matches; otherwise it returns the first row.
            string where = "comp_code = " + sql.Esc( compCode );
        
            var objs = SelectList( sql, where );
            if( objs.Count == 0 ) return null;
            else			return objs[0];
        }

        /// <summary>
        /// The where text is appended after WHERE as written. A null or empty where returns the
        /// whole table.
        /// </summary>
        public static List<Company> SelectList( ISql sql, string @where = null ) 
        {
            List<Company> list = new List<Company>();

            string query = "SELECT comp_code, comp_id, name, hq_site_no, country_code, service_country, vat_no, contact_1, contact_1_desc, contact_2, contact_2_desc, contact_admin, contact_admin_desc, billing_email, allow_consolidated_invoice, order_no_mandatory, quality_rating, url, default_currency, on_stop, last_access, validated, creation_date, last_update, rrmob_lastcode, timezone, tm_update_opt_out, tm_infringe_min_speed_time, tm_data_week_count_last_month, tg_auto_correct_night_out, tg_auto_correct_act_length, tg_lead_time_in_min_drive_time, tg_lead_time_out_min_drive_time, db_host, db_name, write_dbms_04, read_db, sdi_interface, omnibridge_code, dh_poa_taken_as, wtd_worker_allow_add_data, fl_journey_stationary_distance_meters, fl_journey_stationary_t_minutes, fl_curfew_min_time, fl_curfew_min_distance, fl_fuel_event_min_fuel_change, rr_sync, default_shop_id, obsolete, predrive_version, trailers_foc FROM company";
            if( !string.IsNullOrEmpty( where ) ) query += " WHERE " + where;

            using( IRtMySqlDataReader reader = sql.Exec( query ) )
            {
                while( reader.Read() )
                {
                    // Fixed indices 0 to 50 follow the SELECT list, so read_db is read at 36,
                    // fl_fuel_event_min_fuel_change at 45 through GetDecimal, and trailers_foc at
                    // 50. The N-suffixed readers are used for the columns held in nullable
                    // properties or passed as nullable, such as contact_1 at 7, last_access at 20
                    // and default_shop_id at 47. Any change to the query has to shift these
                    // indices and the constructor order together.
                    Company obj = new Company( reader.GetString( 0 ),reader.GetInt32( 1 ),reader.GetString( 2 ),reader.GetUInt32( 3 ),reader.GetString( 4 ),reader.GetString( 5 ),reader.GetStringN( 6 ),reader.GetInt32N( 7 ),reader.GetStringN( 8 ),reader.GetInt32N( 9 ),reader.GetStringN( 10 ),reader.GetInt32N( 11 ),reader.GetStringN( 12 ),reader.GetStringN( 13 ),reader.GetBoolean( 14 ),reader.GetInt32( 15 ),reader.GetInt32( 16 ),reader.GetStringN( 17 ),reader.GetString( 18 ),reader.GetBoolean( 19 ),reader.GetDateTimeN( 20 ),reader.GetBoolean( 21 ),reader.GetDateTime( 22 ),reader.GetDateTime( 23 ),reader.GetInt32( 24 ),reader.GetString( 25 ),reader.GetBoolean( 26 ),reader.GetInt32( 27 ),reader.GetInt32( 28 ),reader.GetInt32( 29 ),reader.GetUInt32( 30 ),reader.GetUInt32( 31 ),reader.GetUInt32( 32 ),reader.GetString( 33 ),reader.GetString( 34 ),reader.GetInt32( 35 ),reader.GetString( 36 ),reader.GetString( 37 ),reader.GetStringN( 38 ),reader.GetString( 39 ),reader.GetBoolean( 40 ),reader.GetInt32( 41 ),reader.GetInt32( 42 ),reader.GetInt32( 43 ),reader.GetInt32( 44 ),reader.GetDecimal( 45 ),reader.GetString( 46 ),reader.GetInt32N( 47 ),reader.GetBoolean( 48 ),reader.GetInt32( 49 ),reader.GetBoolean( 50 ) );
                    list.Add( obj );
                }
            }
            return list;
        }

        #endregion

		
		/// <summary>
		/// For each nested enum, the Description text is the literal stored in its column, and the
		/// string properties convert through that text.
		/// </summary>
		public enum EDhPoaTakenAs
		{
			[ Description( "rest" ) ]
			rest,
			[ Description( "work" ) ]
			work,
		}
		
		/// <summary>
		/// The column values '4' and '7' cannot be C# identifiers, because an identifier cannot
		/// begin with a digit. The members are therefore named db_4 and db_7, and the column text
		/// lives in the Description attributes.
		/// </summary>
		public enum EReadDb
		{
			[ Description( "4" ) ]
			db_4,
			[ Description( "7" ) ]
			db_7,
		}
		
		/// <summary>
		/// The members rrCobol and rrPsql differ from their column text, so the Description
		/// attributes are needed to map rr_cobol and rr_psql.
		/// </summary>
		public enum ERrSync
		{
			[ Description( "none" ) ]
			none,
			[ Description( "rr_cobol" ) ]
			rrCobol,
			[ Description( "rr_psql" ) ]
			rrPsql,
		}
		
		/// <summary>
		/// The member names match the column text 'web' and 'roadrunner' exactly.
		/// </summary>
		public enum ESdiInterface
		{
			[ Description( "web" ) ]
			web,
			[ Description( "roadrunner" ) ]
			roadrunner,
		}
    }
}
