/*
 * Maps rows of the membership table to objects and back, and decides whether a membership may be
 * used on a given date. SelectList builds one SELECT, reads each row by column position and hands
 * the values to the private constructor, which assigns the three enum-backed columns through their
 * string properties. The public constructor is used for new records, and Insert and Update turn
 * the current property values into SQL text, run it and return it. MembershipGood reads only
 * OnStop, MembershipStatus and DemoExpiry.
 */
#nullable enable
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("membership")]
    public class Membership
    {
        /// <summary>
        /// Checks run in a fixed order: a null membership fails, then any stop on the account fails
        /// whatever the status, and only then is the status consulted. For demo, the expiry is
        /// compared with tData.Date, which is midnight of that day, so a demo expiring that same
        /// day still passes whatever time tData carries. A demo with no expiry fails. A status
        /// value outside the enum, such as a cast integer, throws rather than returning false.
        /// </summary>
        public static bool MembershipGood(Membership membership, DateTime tData)
        {
            if (membership == null)
                return false;

            if (membership.OnStop) //means that there's a stop on the account for some reason
                return false;

            switch (membership.MembershipStatus)
            {
                case Membership.EMembershipStatus.demoResetOnNextLogin:
                case Membership.EMembershipStatus.cancelled:
                    return false;
                case Membership.EMembershipStatus.demo:
                    return membership.DemoExpiry != null && membership.DemoExpiry >= tData.Date;
                case Membership.EMembershipStatus.live:
                    return true;
                default:
                    throw new Exception("Unhandled enumerator: " + membership.MembershipStatus.ToString());
            }
        }

        /// <summary>
        /// Uses the current UTC time, so a demo's expiry is judged against the UTC calendar day and
        /// not the local one.
        /// </summary>
        public static bool MembershipGood(Membership membership)
        {
            return MembershipGood(membership, DateTime.UtcNow);
        }

        /// <summary>
        /// The key is comp_code plus service_code together; Select relies on this to expect at most
        /// one row.
        /// </summary>
        [SqlName("comp_code", PrimaryKey: true)]
        public string CompCode { get; private set; }

        [SqlName("service_code", PrimaryKey: true)]
        public string ServiceCode { get; set; }

        [SqlName("country_code")]
        public string CountryCode { get; set; }

        /// <summary>
        /// This string property is what the SQL mapping sees for the column. Its getter and setter
        /// translate to and from MembershipStatus, so the Description text on each
        /// EMembershipStatus member is the form stored in the database.
        /// </summary>
        [SqlName("membership_status")]
        public string _membershipStatus
        {
            get => MembershipStatus.GetEnumDescription();
            set => MembershipStatus = (EMembershipStatus)EnumExtension.Parse(typeof(EMembershipStatus), value);
        }
        public EMembershipStatus MembershipStatus { get; set; }

        [SqlName("mem_from")]
        public DateTime? MemFrom { get; set; }

        [SqlName("mem_to")]
        public DateTime? MemTo { get; set; }

        [SqlName("ddi_core_ref")]
        public string DdiCoreRef { get; set; }

        [SqlName("cust_po_no")]
        public string CustPoNo { get; set; }

        [SqlName("number_of_credits")]
        public int NumberOfCredits { get; set; }

        [SqlName("billing_day")]
        public byte BillingDay { get; private set; }

        [SqlName("bill_frequency_days")]
        public int BillFrequencyDays { get; set; }

        [SqlName("billed_until")]
        public DateTime? BilledUntil { get; set; }

        [SqlName("billing_email")]
        public string BillingEmail { get; set; }

        [SqlName("created")]
        public DateTime? Created { get; set; }

        /// <summary>
        /// Marked ReadOnly for the mapping and left out of the public constructor, so on a new
        /// object it stays at DateTime's default until a row is read back.
        /// </summary>
        [SqlName("last_update", ReadOnly: true)]
        public DateTime LastUpdate { get; set; }

        [SqlName("on_stop")]
        public bool OnStop { get; set; }

        [SqlName("plan_id")]
        public int? PlanId { get; set; }

        [SqlName("last_use")]
        public DateTime? LastUse { get; set; }

        [SqlName("demo_expiry")]
        public DateTime? DemoExpiry { get; set; }

        /// <summary>
        /// Unlike the other two enum columns, this one is nullable: a null string gives a null
        /// PaymentMethod and the reverse, so a missing payment method survives a round trip.
        /// </summary>
        [SqlName("payment_method")]
        public string _paymentMethod
        {
            get => PaymentMethod == null ? null : PaymentMethod.GetEnumDescription();
            set => PaymentMethod = value == null ? null : (EPaymentMethod)EnumExtension.Parse(typeof(EPaymentMethod), value);
        }
        public EPaymentMethod? PaymentMethod { get; set; }

        /// <summary>
        /// Translates InvoiceBy to and from its Description text in the same way as the membership
        /// status column.
        /// </summary>
        [SqlName("invoice_by")]
        public string _invoiceBy
        {
            get => InvoiceBy.GetEnumDescription();
            set => InvoiceBy = (EInvoiceBy)EnumExtension.Parse(typeof(EInvoiceBy), value);
        }
        public EInvoiceBy InvoiceBy { get; set; }

        [SqlName("account_closed")]
        public DateTime? AccountClosed { get; set; }

        [SqlName("use_preallocated_po_numbers")]
        public sbyte UsePreallocatedPoNumbers { get; set; }

        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString() => $"[Membership CompCode='{CompCode}' ServiceCode='{ServiceCode}' CountryCode='{CountryCode}' MembershipStatus='{MembershipStatus}' MemFrom='{MemFrom.MyDate()}' MemTo='{MemTo.MyDate()}' DdiCoreRef='{DdiCoreRef}' CustPoNo='{CustPoNo}' NumberOfCredits='{NumberOfCredits}' BillingDay='{BillingDay}' BillFrequencyDays='{BillFrequencyDays}' BilledUntil='{BilledUntil.MyDate()}' BillingEmail='{BillingEmail}' Created='{Created.MyDt()}' OnStop='{OnStop}' PlanId='{PlanId}' LastUse='{LastUse.MyDt()}' DemoExpiry='{DemoExpiry.MyDate()}' PaymentMethod='{PaymentMethod}' InvoiceBy='{InvoiceBy}' AccountClosed='{AccountClosed.MyDate()}' UsePreallocatedPoNumbers='{UsePreallocatedPoNumbers}' ]";
        /// <summary>
        /// Builds a record that is not yet stored. Created is stamped with the current UTC time and
        /// cannot be passed in.
        /// </summary>
        public Membership
        (
            // LastUpdate is not a constructor arg because it's set automatically on SQL INSERT or UPDATE
            string? compCode
            , string? serviceCode
            , string? countryCode
            , EMembershipStatus membershipStatus
            , DateTime? memFrom
            , DateTime? memTo
            , string? ddiCoreRef
            , string? custPoNo
            , int numberOfCredits
            , byte billingDay
            , int billFrequencyDays
            , DateTime? billedUntil
            , string? billingEmail
            , bool onStop
            , int? planId
            , DateTime? lastUse
            , DateTime? demoExpiry
            , EPaymentMethod paymentMethod
            , EInvoiceBy invoiceBy
            , DateTime? accountClosed
            , sbyte usePreallocatedPoNumbers
        )
        {
            this.CompCode = compCode;
            this.ServiceCode = serviceCode;
            this.CountryCode = countryCode;
            this.MembershipStatus = membershipStatus;
            this.MemFrom = memFrom;
            this.MemTo = memTo;
            this.DdiCoreRef = ddiCoreRef;
            this.CustPoNo = custPoNo;
            this.NumberOfCredits = numberOfCredits;
            this.BillingDay = billingDay;
            this.BillFrequencyDays = billFrequencyDays;
            this.BilledUntil = billedUntil;
            this.BillingEmail = billingEmail;
            this.OnStop = onStop;
            this.PlanId = planId;
            this.LastUse = lastUse;
            this.DemoExpiry = demoExpiry;
            this.PaymentMethod = paymentMethod;
            this.InvoiceBy = invoiceBy;
            this.AccountClosed = accountClosed;
            this.UsePreallocatedPoNumbers = usePreallocatedPoNumbers;
            Created = DateTime.UtcNow;
        }
        //this ctor is called by SelectList
        private Membership
        (
            string? compCode
            , string? serviceCode
            , string? countryCode
            , string membershipStatus
            , DateTime? memFrom
            , DateTime? memTo
            , string? ddiCoreRef
            , string? custPoNo
            , int numberOfCredits
            , byte billingDay
            , int billFrequencyDays
            , DateTime? billedUntil
            , string? billingEmail
            , DateTime? created
            , DateTime lastUpdate
            , bool onStop
            , int? planId
            , DateTime? lastUse
            , DateTime? demoExpiry
            , string paymentMethod
            , string invoiceBy
            , DateTime? accountClosed
            , sbyte usePreallocatedPoNumbers
        )
        {
            this.CompCode = compCode;
            this.ServiceCode = serviceCode;
            this.CountryCode = countryCode;
            this._membershipStatus = membershipStatus;
            this.MemFrom = memFrom;
            this.MemTo = memTo;
            this.DdiCoreRef = ddiCoreRef;
            this.CustPoNo = custPoNo;
            this.NumberOfCredits = numberOfCredits;
            this.BillingDay = billingDay;
            this.BillFrequencyDays = billFrequencyDays;
            this.BilledUntil = billedUntil;
            this.BillingEmail = billingEmail;
            this.Created = created;
            this.LastUpdate = lastUpdate;
            this.OnStop = onStop;
            this.PlanId = planId;
            this.LastUse = lastUse;
            this.DemoExpiry = demoExpiry;
            this._paymentMethod = paymentMethod;
            this._invoiceBy = invoiceBy;
            this.AccountClosed = accountClosed;
            this.UsePreallocatedPoNumbers = usePreallocatedPoNumbers;
        }

        /// <summary>
        /// Returns the SQL it ran, so callers can log or inspect the exact statement.
        /// </summary>
        public string Update(ISql sql)
        {
            string sqlText = this.GetUpdateQuery();
            sql.ExecNon(sqlText);
            return sqlText;
        }

        public string Insert(ISql sql)
        {
            // Runs the generated insert and returns its text, as Update does.
            string sqlText = this.GetInsertQuery(true, SqlAtt.EInsertOption.Normal);
            sql.ExecNon(sqlText);
            return sqlText;
        }

        /// <summary>
        /// Both key values are escaped with sql.Esc before going into the WHERE text. When no row
        /// matches, the result is null, so callers must check before use.
        /// </summary>
        public static Membership? Select(ISql sql, string compCode, string serviceCode)
        {
            string where = $"comp_code = {sql.Esc(compCode)} AND service_code = {sql.Esc(serviceCode)}";
            var l = SelectList(sql, where);
            return l.Count == 0 ? null! : l[0];
        }

        /// <summary>
        /// The where text is appended as raw SQL after WHERE, so any values in it must already be
        /// escaped by the caller. A null or empty where returns every row of the table.
        /// </summary>
        public static System.Collections.Generic.List<Membership> SelectList(ISql sql, string? where = null)
        {
            var l = new System.Collections.Generic.List<Membership>();
            // The order of these columns is the order the reader is indexed by in the loop below
            // and the order of the private constructor's parameters; adding or moving a column
            // means changing all three together.
            string sqlSelect = $"SELECT comp_code, service_code, country_code, membership_status, mem_from, mem_to, ddi_core_ref, cust_po_no, number_of_credits, billing_day, bill_frequency_days, billed_until, billing_email, created, last_update, on_stop, plan_id, last_use, demo_expiry, payment_method, invoice_by, account_closed, use_preallocated_po_numbers FROM membership";
            if (!string.IsNullOrEmpty(where))
                sqlSelect += $" WHERE {where}";

            int icol = 0;
            // The reader is disposed when the block ends, even if a row fails to convert part way
            // through.
            using (var r = sql.Exec(sqlSelect))
            {
                while (r.Read())
                {
                    // The column index restarts at zero for each row, and each icol++ moves one
                    // column to the right. The N-suffixed getters are used where the column may be
                    // NULL. For example, payment_method is read with GetStringN, while invoice_by
                    // uses GetString.
                    icol = 0;
                    var membership = new Membership
                    (
                        r.GetString(icol++)
                        , r.GetString(icol++)
                        , r.GetString(icol++)
                        , r.GetString(icol++)
                        , r.GetDateTimeN(icol++)
                        , r.GetDateTimeN(icol++)
                        , r.GetStringN(icol++)
                        , r.GetStringN(icol++)
                        , r.GetInt32(icol++)
                        , r.GetByte(icol++)
                        , r.GetInt32(icol++)
                        , r.GetDateTimeN(icol++)
                        , r.GetStringN(icol++)
                        , r.GetDateTimeN(icol++)
                        , r.GetDateTime(icol++)
                        , r.GetBoolean(icol++)
                        , r.GetInt32N(icol++)
                        , r.GetDateTimeN(icol++)
                        , r.GetDateTimeN(icol++)
                        , r.GetStringN(icol++)
                        , r.GetString(icol++)
                        , r.GetDateTimeN(icol++)
                        , r.GetSByte(icol++)
                    );
                    l.Add(membership);
                }
            }
            return l;
        }

        /// <summary>
        /// Integer values are fixed explicitly, but the database stores the Description text, so
        /// renaming a Description changes what is written and which stored rows can still be read.
        /// </summary>
        public enum EInvoiceBy : int
          {
            [System.ComponentModel.Description("company")]
            company = 0,
            [System.ComponentModel.Description("site")]
            site = 1,
            [System.ComponentModel.Description("account_code")]
            accountCode = 2,
            [System.ComponentModel.Description("company_bd_account")]
            companyBdAccount = 3,
          }
        /// <summary>
        /// The Description strings here are the stored values of membership_status. MembershipGood
        /// handles each of the four members; a member added here without a case there makes it
        /// throw.
        /// </summary>
        public enum EMembershipStatus : int
         {
          [System.ComponentModel.Description("demo_reset_on_next_login")]
          demoResetOnNextLogin = 0,
          [System.ComponentModel.Description("demo")]
          demo = 1,
          [System.ComponentModel.Description("live")]
          live = 2,
          [System.ComponentModel.Description("cancelled")]
          cancelled = 3,
         }
        /// <summary>
        /// PaymentMethod values are stored as these Description strings, for example directDebit as
        /// direct_debit.
        /// </summary>
        public enum EPaymentMethod : int
         {
          [System.ComponentModel.Description("cash")]
          cash = 0,
          [System.ComponentModel.Description("cheque")]
          cheque = 1,
          [System.ComponentModel.Description("bacs")]
          bacs = 2,
          [System.ComponentModel.Description("standing_order")]
          standingOrder = 3,
          [System.ComponentModel.Description("direct_debit")]
          directDebit = 4,
          [System.ComponentModel.Description("edi")]
          edi = 5,
          [System.ComponentModel.Description("credit_card")]
          creditCard = 6,
          [System.ComponentModel.Description("foc")]
          foc = 7,
         }
    }
}
