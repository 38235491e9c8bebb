using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

// RECORD START
namespace VelvoVex.Core.DAO.Objects
{
    
    /// <summary>
    /// Maps this class to the terminal_sim table. The key imsi is supplied by the caller, not
    /// generated. Imsi, DataNo and PhoneNo are the only publicly settable columns.
    /// </summary>
    [SqlName("terminal_sim")]
    public class TerminalSim
    {
        #region enums

        /// <summary>
        /// The Description strings are the values stored in the author column. The explicit numbers
        /// make unknown the default for a new object.
        /// </summary>
        public enum EAuthor
        {
            [Description("unknown")]
            unknown = 0,
            [Description("falcon_prog")]
            falconProg = 1,
            [Description("tg_stats")]
            tgStats = 2,
            [Description("cmdb")]
            cmdb = 3,
            [Description("")]
            empty = 4,
        }
        
        /// <summary>
        /// rt is 0, so a record built with the empty constructor has SimOwner rt until it is set.
        /// </summary>
        public enum ESimOwner
        {
            [Description("rt")]
            rt = 0,
            [Description("customer")]
            customer = 1,
        }
        
        /// <summary>
        /// inactive is 0, so Status is inactive on a record built with the empty constructor.
        /// </summary>
        public enum EStatus
        {
            [Description("inactive")]
            inactive = 0,
            [Description("active")]
            active = 1,
            [Description("barred")]
            barred = 2,
            [Description("cancelled")]
            cancelled = 3,
        }

        #endregion
        
        #region column-defs

        /// <summary>
        /// Mapped from: MySQL type 'CHAR' 
        /// </summary>
        [SqlName("imsi", PrimaryKey: true)]
        public string Imsi { get; set; }

        /// <summary>
        /// Mapped from: MySQL type 'CHAR' 
        /// </summary>
        [SqlName("data_no")]
        public string DataNo { get; set; }

        /// <summary>
        /// Mapped from: MySQL type 'VARCHAR' 
        /// </summary>
        [SqlName("phone_no")]
        public string PhoneNo { get; set; }

        /// <summary>
        /// Mapped from: MySQL type 'DECIMAL' 
        /// </summary>
        [SqlName("resale_charge")]
        public decimal? ResaleCharge { get; private set; }

        /// <summary>
        /// Mapped from: MySQL type 'VARCHAR' 
        /// </summary>
        [SqlName("comp_code")]
        public string CompCode { get; private set; }

        /// <summary>
        /// Mapped from: MySQL type 'VARCHAR' 
        /// </summary>
        [SqlName("terminal_device_service")]
        public string TerminalDeviceService { get; private set; }

        /// <summary>
        /// Mapped from: MySQL type 'INT' 
        /// </summary>
        [SqlName("site_no")]
        public int? SiteNo { get; private set; }

        /// <summary>
        /// Mapped from: MySQL type 'VARCHAR' 
        /// </summary>
        [SqlName("tg_account_code")]
        public string TgAccountCode { get; private set; }
        
        /// <summary>
        /// Sql mapped from: 'ENUM' 
        /// </summary>
        [SqlName("status")]
        public string _status
        {
            // The getter writes the Description text and the setter parses the column text back.
            // Status has a private setter, so this property or the full constructor is the only
            // way to change it.
            get { return EnumExtension.GetEnumDescription(Status); }
            set { Status = (EStatus)EnumExtension.Parse(typeof(EStatus), value); }
        }

        /// <summary>
        /// Non-nullable; the status column is read with the non-nullable string getter.
        /// </summary>
        public EStatus Status { get; private set; }

        /// <summary>
        /// Mapped from: MySQL type 'DATE' 
        /// </summary>
        [SqlName("activation_date")]
        public DateTime? ActivationDate { get; private set; }

        /// <summary>
        /// Mapped from: MySQL type 'DATE' 
        /// </summary>
        [SqlName("cancellation_date")]
        public DateTime? CancellationDate { get; private set; }

        /// <summary>
        /// Mapped from: MySQL type 'DATETIME' 
        /// </summary>
        [SqlName("last_payment")]
        public DateTime? LastPayment { get; private set; }

        /// <summary>
        /// Mapped from: MySQL type 'INT' 
        /// </summary>
        [SqlName("sim_plan")]
        public int? SimPlan { get; private set; }

        /// <summary>
        /// Mapped from: MySQL type 'TINYINT'. Default: '1'
        /// </summary>
        [SqlName("roaming")]
        public bool Roaming { get; private set; }

        /// <summary>
        /// Mapped from: MySQL type 'TINYINT'. Default: '1'
        /// </summary>
        [SqlName("enable_data")]
        public bool EnableData { get; private set; }

        /// <summary>
        /// Mapped from: MySQL type 'TINYINT'. Default: '1'
        /// </summary>
        [SqlName("enable_voice")]
        public bool EnableVoice { get; private set; }

        /// <summary>
        /// Mapped from: MySQL type 'TINYINT'. Default: '1'
        /// </summary>
        [SqlName("enable_sms")]
        public bool EnableSms { get; private set; }

        /// <summary>
        /// Mapped from: MySQL type 'VARCHAR' 
        /// </summary>
        [SqlName("pin")]
        public string Pin { get; private set; }

        /// <summary>
        /// Mapped from: MySQL type 'VARCHAR' 
        /// </summary>
        [SqlName("user_name")]
        public string UserName { get; private set; }

        /// <summary>
        /// Mapped from: MySQL type 'DATETIME' 
        /// </summary>
        [SqlName("created")]
        public DateTime Created { get; private set; }

        /// <summary>
        /// Mapped from: MySQL type 'DATETIME' 
        /// </summary>
        [SqlName("last_update", ReadOnly: true)]
        public DateTime LastUpdate { get; private set; }
        
        /// <summary>
        /// Sql mapped from: 'ENUM' 
        /// </summary>
        [SqlName("sim_owner")]
        public string _simOwner
        {
            // Same mapping as _status, applied to the sim_owner column.
            get { return EnumExtension.GetEnumDescription(SimOwner); }
            set { SimOwner = (ESimOwner)EnumExtension.Parse(typeof(ESimOwner), value); }
        }

        public ESimOwner SimOwner { get; private set; }

        /// <summary>
        /// Mapped from: MySQL type 'TINYINT'. Default: '0'
        /// </summary>
        [SqlName("option_eu_sim")]
        public bool OptionEuSim { get; private set; }

        /// <summary>
        /// Mapped from: MySQL type 'INT' 
        /// </summary>
        [SqlName("comp_hist")]
        public int? CompHist { get; private set; }
        
        /// <summary>
        /// Sql mapped from: 'ENUM' 
        /// </summary>
        [SqlName("author")]
        public string _author
        {
            // Same mapping as _status, applied to the author column.
            get { return EnumExtension.GetEnumDescription(Author); }
            set { Author = (EAuthor)EnumExtension.Parse(typeof(EAuthor), value); }
        }

        public EAuthor Author { get; private set; }

        #endregion

        #region non-db code
        
        [DebuggerStepThrough]
        public override string ToString()
        {
            // LastUpdate is not included in the text.
            return $"[TerminalSim Imsi='{Imsi}' DataNo='{DataNo}' PhoneNo='{PhoneNo}' ResaleCharge='{ResaleCharge}' CompCode='{CompCode}' TerminalDeviceService='{TerminalDeviceService}' SiteNo='{SiteNo}' TgAccountCode='{TgAccountCode}' Status='{Status}' ActivationDate='{ActivationDate.MyDt()}' CancellationDate='{CancellationDate.MyDt()}' LastPayment='{LastPayment.MyDt()}' SimPlan='{SimPlan}' Roaming='{Roaming}' EnableData='{EnableData}' EnableVoice='{EnableVoice}' EnableSms='{EnableSms}' Pin='{Pin}' UserName='{UserName}' Created='{Created.MyDt()}' SimOwner='{SimOwner}' OptionEuSim='{OptionEuSim}' CompHist='{CompHist}' Author='{Author}' ]";
        }

        #endregion

        #region constructors

	    /// <summary>
        /// Create from empty ctor 
        /// </summary>
	    public TerminalSim()
	    {
	    }

	    /// <summary>
        /// Create from full ctor 
        /// </summary>
	    public TerminalSim(string imsi, string dataNo, string phoneNo, decimal? resaleCharge, string compCode, string terminalDeviceService, int? siteNo, string tgAccountCode, string status, DateTime? activationDate, DateTime? cancellationDate, DateTime? lastPayment, int? simPlan, bool roaming, bool enableData, bool enableVoice, bool enableSms, string pin, string userName, DateTime created, DateTime lastUpdate, string simOwner, bool optionEuSim, int? compHist)
	    {
            // status and simOwner arrive as column text and go through the mapping properties
            // below. Author is not a parameter, so it keeps its default of unknown.
            this.Imsi = imsi;
            this.DataNo = dataNo;
            this.PhoneNo = phoneNo;
            this.ResaleCharge = resaleCharge;
            this.CompCode = compCode;
            this.TerminalDeviceService = terminalDeviceService;
            this.SiteNo = siteNo;
            this.TgAccountCode = tgAccountCode;
            // Parsed through _status, so the argument must be one of the EStatus description
            // texts.
            this._status = status;
            this.ActivationDate = activationDate;
            this.CancellationDate = cancellationDate;
            this.LastPayment = lastPayment;
            this.SimPlan = simPlan;
            this.Roaming = roaming;
            this.EnableData = enableData;
            this.EnableVoice = enableVoice;
            this.EnableSms = enableSms;
            this.Pin = pin;
            this.UserName = userName;
            this.Created = created;
            this.LastUpdate = lastUpdate;
            // Parsed through _simOwner, so the argument must be one of the ESimOwner description
            // texts.
            this._simOwner = simOwner;
            this.OptionEuSim = optionEuSim;
            this.CompHist = compHist;
        }

        #endregion


        #region CRUD methods
        
        /// <summary>
        /// 'Update' the record to the DB.  
        /// </summary>
        public string Update(ISql sql)
        {
            // Returns the SQL text that was executed.
            var query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// 'Insert' the record to the DB. 
        /// </summary>
        public string Insert(ISql sql)
        {
            // Imsi is included because the table does not generate its own key, and no insert id
            // is read back.
            var query = SqlAtt.GetInsertQuery(this, includePrimaryKey:true, default(SqlAtt.EInsertOption));
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// Load a table row from the db based upon its primary key/s.  
        /// </summary>
        /// <returns>The matching <see cref="TerminalSim" />, or null if not found. </returns>
        public static TerminalSim Select(ISql sql, string imsi)
        {
            // The IMSI is escaped through sql.Esc. imsi is the primary key, so at most one row
            // matches.
            var where = $"imsi = {sql.Esc(imsi)}";
            var items = SelectList(sql, where);
            if (items.Count == 0) return null;
            return items[0];
        }

        /// <summary>
        /// 'Select' all records in the table. 
        /// You can append a 'where' statement, e.g. "id = 123 and col2 = 6" 
        /// </summary>
        /// <returns>An empty list if there are no results.</returns>
        public static List<TerminalSim> SelectList(ISql sql, string where = null)
        {
            // The where text is appended as-is after WHERE, so any values in it must already be
            // escaped by the caller.
            var results = new List<TerminalSim>();
            // The reads below go by position in this column order, which is also the full
            // constructor's parameter order.
            string query = "SELECT imsi, data_no, phone_no, resale_charge, comp_code, terminal_device_service, site_no, tg_account_code, status, activation_date, cancellation_date, last_payment, sim_plan, roaming, enable_data, enable_voice, enable_sms, pin, user_name, created, last_update, sim_owner, option_eu_sim, comp_hist, author FROM terminal_sim";
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;

            var c = 0;
            using (var reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    // The column index restarts at 0 for each row.
                    c = 0;

                    // Only resale_charge, comp_code, terminal_device_service, site_no,
                    // tg_account_code, the three optional dates, sim_plan and comp_hist use
                    // null-tolerant getters. The other columns, including phone_no, pin and
                    // user_name, are expected to be non-NULL, and the TINYINT flags are read as
                    // booleans.
                    var item = new TerminalSim(reader.GetString(c++), reader.GetString(c++), reader.GetString(c++), reader.GetDecimalN(c++), reader.GetStringN(c++), reader.GetStringN(c++), reader.GetInt32N(c++), reader.GetStringN(c++), reader.GetString(c++), reader.GetDateTimeN(c++), reader.GetDateTimeN(c++), reader.GetDateTimeN(c++), reader.GetInt32N(c++), reader.GetBoolean(c++), reader.GetBoolean(c++), reader.GetBoolean(c++), reader.GetBoolean(c++), reader.GetString(c++), reader.GetString(c++), reader.GetDateTime(c++), reader.GetDateTime(c++), reader.GetString(c++), reader.GetBoolean(c++), reader.GetInt32N(c++));
                    var author = reader.GetStringN(c++);
                    if (author != null) item._author = author;
                    results.Add(item);
                }
            }
            return results;
        }

        #endregion
    }
}
// RECORD END
