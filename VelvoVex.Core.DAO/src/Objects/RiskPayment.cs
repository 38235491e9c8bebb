/*
 * Decides, for one company's risk-service membership, whether a driver's activity on a given day
 * should produce a weekly payment row, and inserts it when it should. The constructor loads the
 * membership and company from caches, works out the date window from the current UTC time and
 * fixes the out-of-scope mode. Each Charge call then runs a chain of early exits: date range,
 * membership, employment map, repeats within this instance and an already stored payment. Only
 * after those does it choose a pay state and insert. The instance keeps a set of member-week keys
 * across Charge calls, so repeats are only caught among calls on the same instance.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using VelvoVex.Data.DataClients.Interface;
using System.Collections.Generic;
using VelvoVex.Core.DAO.Cache;

namespace VelvoVex.Core.DAO.Objects
{
    public class RiskPayment
    {
        /// <summary>
        /// Thrown by the constructor for a missing company code or an unknown company; the message
        /// is built with string.Format from the format and args.
        /// </summary>
        [Serializable]
        public class PaymentException : Exception
        {
            public PaymentException(string format, params object[] args)
             : base( string.Format(format, args) )
            { }

            protected PaymentException(SerializationInfo info, StreamingContext context)
            { }
        }


        /// <summary>
        /// Service code passed to MembershipCache.Get and named in the error for a demo membership
        /// with no expiry.
        /// </summary>
        public static readonly string  ServiceCode          = "RISK";

        /// <summary>
        /// Years subtracted from today for MinPaymentCutoff; with 2, a day more than two years
        /// back, before the result of GetPrevMonday, is rejected.
        /// </summary>
        public static readonly int      MaxYearsPayment      = 2;

        /// <summary>
        /// Days subtracted from now for OutOfScope; with 28, in ValidOutOfScope mode a week whose
        /// Monday is more than 28 days old is marked out of scope.
        /// </summary>
        public static readonly int    OutOfScopeDays         = 28;

        /// <summary>
        /// Mode read by GetPayState: ValidOutOfScope marks weeks older than OutOfScope as
        /// outOfScopeFoc, NoOutOfScope yields unpaid and also makes Charge delete earlier
        /// out-of-scope rows for the week, and FOC yields outOfScopeFoc; Demo overrides all three.
        /// </summary>
        public enum EPaymentOutOfScope
        {
            ValidOutOfScope,
            NoOutOfScope,
            FOC
        }

        /// <summary>
        /// Membership for CompCode and ServiceCode, or null; Charge ignores every call while it is
        /// null, and a null value also makes Demo true.
        /// </summary>
        readonly Membership    Membership; 

        /// <summary>
        /// Connection for the membership, company, payment and account lookups and for the inserts
        /// and deletes.
        /// </summary>
        readonly ISql                   _sqlMain;

        /// <summary>
        /// Used only by IsEmployMap when the employment map cache has no in-memory answer.
        /// </summary>
        readonly ISql                   _sqlPar;

        readonly Log.LogDelegate        _logDelegate;

        readonly Company                _company;

        /// <summary>
        /// Keys of the form memCode_monday already seen by this instance; locked on itself in
        /// PreviouslyChargedDriver_ThisParse.
        /// </summary>
        readonly HashSet<string>        _htDriverCharged    = new HashSet<string>();


        [DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("[RiskPayment compCode='{0}' validOOS='{1}' validMembership='{2}' demo='{3}']", CompCode, ValidOutOfScope, Membership != null, Demo);
        }

        public readonly string              CompCode;

        public readonly bool                Demo;

        public readonly string              ServiceCountry;

        public readonly EPaymentOutOfScope  ValidOutOfScope;

        public readonly DateTime            MinPaymentCutoff;

        /// <summary>
        /// Midnight UTC at the start of tomorrow; only a dt later than this is ignored, so every
        /// time within today is accepted.
        /// </summary>
        public readonly DateTime            MaxPayment;

        /// <summary>
        /// Now minus OutOfScopeDays, keeping the time of day; GetPayState compares week Mondays
        /// against it.
        /// </summary>
        public readonly DateTime            OutOfScope;

        /// <summary>
        /// Weeks whose Monday is earlier than this keep their out-of-scope rows; only the public
        /// constructor sets it.
        /// </summary>
        public readonly DateTime            MinDateToOverwriteOOS;

        /// <summary>
        /// Profile written as the list on new payments and added to the profile list of existing
        /// ones.
        /// </summary>
        public int                          ProfileId;

        /// <summary>
        /// Shared set-up; the public constructor chains here first and then sets
        /// MinDateToOverwriteOOS.
        /// </summary>
        RiskPayment( ISql sqlMain, ISql sqlPar, string compCode, EPaymentOutOfScope validOutOfScope, int profileId, Log.LogDelegate logDelegate)
        {
            if( string.IsNullOrEmpty(compCode) )
                throw new PaymentException("No company code passed.");

            _sqlMain        = sqlMain;
            _sqlPar         = sqlPar;

            CompCode         = compCode;
            ValidOutOfScope = validOutOfScope;

            _logDelegate    = logDelegate;

            MinPaymentCutoff    = DateTime.UtcNow.Date.AddYears(-MaxYearsPayment).GetPrevMonday();
            MaxPayment          = DateTime.UtcNow.Date.AddDays(+1);
            OutOfScope          = DateTime.UtcNow.AddDays(-OutOfScopeDays);

            ProfileId           = profileId;

            // Membership must be loaded before IsOnDemo, which reads it; a demo membership with no
            // expiry makes the constructor throw at this point.
            Membership          = MembershipCache.Get(sqlMain, CompCode, ServiceCode);
            Demo                = IsOnDemo();

            // An unknown company throws after the membership lookup, so no instance exists without
            // a company.
            _company            = CompanyCache.Get(sqlMain, CompCode);

            if( _company == null )
                throw new PaymentException("No such company: '{0}'", CompCode);

            ServiceCountry      = _company.ServiceCountry;
        }

        public RiskPayment( ISql sqlMain, ISql sqlPar, string compCode, EPaymentOutOfScope eValidOOS, DateTime minDateToOverwriteOOS, int profileId, Log.LogDelegate logDelegate = null)
        : this(sqlMain, sqlPar, compCode, eValidOOS, profileId, logDelegate)
        {
            // Set before ShowDebug so the logged value is the one passed in and not the default.
            MinDateToOverwriteOOS = minDateToOverwriteOOS;

            ShowDebug();
        }


        /// <summary>
        /// Writes the instance's settings to the log once; does nothing without a log delegate.
        /// </summary>
        void ShowDebug()
        {
            if( _logDelegate == null )
                return;

            log("---------------RISK Payment----------------");
            log("  CompCode                  '{0}'",         CompCode);
            log("  ProfileId                 '{0}'",         ProfileId);
            log("  ServiceCountry            '{0}'",         ServiceCountry);
            log("  Membership Valid          '{0}'",         Membership != null);
            log("  Demo Expliry              '{0}'",         Membership == null ?  "Null" : Membership.DemoExpiry.MyDate());
            log("  Valid OOS                 '{0}'",         ValidOutOfScope);
            log("  Valid OOS Date            '{0}'",         OutOfScope.MyDate());
            log("  Demo                      '{0}'",         Demo);
            log("  Min Payment               '{0}'",         MinPaymentCutoff.MyDate());
            log("  Min date to override OOS  '{0}'",         MinDateToOverwriteOOS.MyDate());
            log("----------------------------------------");
        }


        /// <summary>
        /// Runs the checks in Charge_int and turns failures into log entries. A MySqlException is
        /// logged and recorded with RTException, and is rethrown only when its message is exactly
        /// the open-connection text. Any other exception is logged and recorded but not rethrown,
        /// so the caller gets no exception in those cases.
        /// </summary>
        public void Charge( int memCode, DateTime dt, EPaymentProvenance provenance)
        {
            void Charge_int() {
                log("------------- Charge @ '{0}' -------------", dt.MyDate());

                // Future date
                if( dt > MaxPayment )
                {
                    log("  ** Payment in future --> IGNORE");
                    return;
                }

                // A dt equal to MinPaymentCutoff passes; only earlier days are rejected.
                if( dt < MinPaymentCutoff )
                {
                    log("  ** Before min payment cutoff at {0} years --> reject.",  MaxYearsPayment);
                    return;
                }
                
                // Eligible membership
                if( Membership == null )
                {
                    log("  ** Not a valid membership --> IGNORE");
                    return;
                }

                // Already a hit on a validated employment map.
                if( provenance == EPaymentProvenance.Tachomaster )
                {
                    if( ! IsEmployMap(memCode, dt) )
                    {
                        log("  ** No hit on employment map --> IGNORE");
                        return;
                    }
                }

                // This week
                DateTime monday     = dt.GetPrevMonday();

                log("  Monday: '{0}'", monday.MyDate());

                // Same week same driver  (avoid the scenario where multiple card files in the same week overlap.)
                if( PreviouslyChargedDriver_ThisParse(memCode, monday) )
                {
                    log("  ** Repeat driver in same week --> IGNORE");
                    return;
                }

                // If a payment for this member and week is found, nothing is inserted, but its
                // provenance and profile list may be widened.
                RkPayment? rkPayment = PaymentTakenCache.HasBeenCharged(_sqlMain, memCode, monday);

                if( rkPayment != null )
                {
                    // Are we changing the provenance
                    if( provenance != EPaymentProvenance.Any  &&  (rkPayment.Provenance & provenance) == 0 )
                    {
                        log("  ** Previous change found on database.  Provinence altered from '{0}' to '{1}'.  No new payment made, --> IGNORE", rkPayment, provenance | rkPayment.Provenance);
                        provenance |= rkPayment.Provenance;

                        PaymentTakenCache.SetProvidence(_sqlMain, memCode, monday, provenance);
                    }
                    else
                    {
                        log("  ** Previous change found on database.  No new payment made, --> IGNORE");
                    }

                    // Update the profile list
                    List<int> profileIds = ExtractProfileIds(rkPayment.ProfileList);

                    if( ! profileIds.Contains(ProfileId) )
                    {
                        profileIds.Add(ProfileId);
                        profileIds.Sort();

                        PaymentTakenCache.SetProfileArray(_sqlMain, memCode, monday, profileIds);
                    }

                    return;
                }

                // Delete any OOS charge
                if( ValidOutOfScope == EPaymentOutOfScope.NoOutOfScope )
                {
                    DeleteOOSPayment(memCode, monday);
                }

                EPayState payState = GetPayState(monday);

                int siteType;

                string accountCode  = TgAccountCodeCache.Get(_sqlMain, memCode, out siteType);

                // An empty account code is stored as null, the same as a missing one.
                if( accountCode != null  &&  accountCode.Length == 0 )
                    accountCode = null;

                log("  [pay_state='{0}' site='{1}' account_code='{2}']", payState, siteType, accountCode == null ? "null" : accountCode );

                // Insert
                RkPayment payment = new(memCode, monday, _company.CompCode, siteType, accountCode, payState, null, null, provenance, ProfileId.ToString() );
                payment.Insert(_sqlMain);

                log("Payment taken: {0}", payment);
            }

            try
            {
                // Expect data layer MySqlCon.MySqlException
                Charge_int();
            }
            catch(MySqlConnector.MySqlException ex)
            {
                log("{0}", ex);
                VelvoVex.Foundation.BaseException.RTException.AddException(ex);

                if( ex.Message == "Connection must be valid and open." )
                    throw;
            }
            catch(Exception ex)
            {
                log("{0}", ex);
                VelvoVex.Foundation.BaseException.RTException.AddException(ex);
            }
        }


        /// <summary>
        /// Parses a comma-separated list such as '3,7' into [3, 7]; null or empty gives an empty
        /// list, and a non-numeric entry makes Convert.ToInt32 throw, which the general catch in
        /// Charge logs.
        /// </summary>
        List<int> ExtractProfileIds(string profileList)
        {
            if( string.IsNullOrEmpty(profileList) )
                return new List<int>();

            List<int> intList = new List<int>();

            string[] aProfileStr = profileList.Split(',');

            foreach( string profileIdStr in aProfileStr )
                intList.Add( Convert.ToInt32(profileIdStr) );

            return intList;
        }


        /// <summary>
        /// Removes the week's rows whose pay_state is out-of-scope-foc or data-deleted, but leaves
        /// alone any week whose Monday is before MinDateToOverwriteOOS.
        /// </summary>
        void DeleteOOSPayment(int memCode, DateTime monday)
        {
            if( monday < MinDateToOverwriteOOS )
                return;

            string query = "DELETE FROM rk_payment WHERE mem_code = " + memCode + " AND week_monday = " + _sqlMain.EscDate(monday) + " AND pay_state IN ('out-of-scope-foc','data-deleted')";

            _sqlMain.ExecNon(query);
        }

        /// <summary>
        /// Demo wins over every mode. In ValidOutOfScope mode, with OutOfScope at now minus 28
        /// days, a Monday 35 days back gives outOfScopeFoc and a Monday 7 days back gives unpaid.
        /// </summary>
        EPayState GetPayState( DateTime monday )
        {
            if( Demo )
            {
                log("  ** Demo --> out_of_scope **");
                return EPayState.demoFoc;
            }

            switch( ValidOutOfScope )
            {
            case EPaymentOutOfScope.ValidOutOfScope:
                {
                    if( monday < OutOfScope )
                    {
                        log("  ** Date before OutOfScope --> out_of_scope **" );
                        return EPayState.outOfScopeFoc;
                    }
    
                    return EPayState.unpaid;
                }

            case EPaymentOutOfScope.NoOutOfScope:

                return EPayState.unpaid;

            case EPaymentOutOfScope.FOC:

                log("  ** Request for FOC --> out_of_scope **");
                return EPayState.outOfScopeFoc;

            default:

                throw new Exception("Unhandled EPaymentOutOfScope: " + ValidOutOfScope.ToString() );
            }
        }


        /// <summary>
        /// The first time this instance sees a member and Monday, it records the key and returns
        /// false; every later call returns true. For example, member 42 gives a key of '42_'
        /// followed by the Monday's MyDate text.
        /// </summary>
        bool PreviouslyChargedDriver_ThisParse(int memCode, DateTime dtMonday)
        {
            lock(_htDriverCharged)
            {
                string key = memCode.ToString() + "_" + dtMonday.MyDate();

                if( _htDriverCharged.Contains(key) )
                    return true;

                _htDriverCharged.Add(key);
                return false;
            }
        }


        /// <summary>
        /// Tries the in-memory employment map cache first; only when it has no answer (null) is the
        /// database queried through _sqlPar.
        /// </summary>
        bool IsEmployMap( int memCode, DateTime dt )
        {
            bool? empMapRes = EmploymentMapCache.Get(memCode, dt);

            if( empMapRes.HasValue )
                return empMapRes.Value;

            return EmploymentMapCache.Get(_sqlPar, memCode, dt);
        }


        /// <summary>
        /// A null membership counts as demo. A demo membership stays demo while its expiry is today
        /// or later in UTC and stops being demo once it has expired; demoResetOnNextLogin is demo,
        /// while live and any other status are not.
        /// </summary>
        bool IsOnDemo()
        {
            if( Membership == null )
                return true;

            switch( Membership.MembershipStatus )
            {
            case Membership.EMembershipStatus.live:

                return false;

            case Membership.EMembershipStatus.demo:
                
                if( Membership.DemoExpiry == null )
                    throw new Exception( string.Format("Company '{0}' and service '{1}' has no demo expiry date.", CompCode, ServiceCode ) );
               
                return Membership.DemoExpiry.Value >= DateTime.UtcNow.Date;

            case Membership.EMembershipStatus.demoResetOnNextLogin:

                return true;

            default:

                return false;
                
            }
        }


        /// <summary>
        /// Prefixes every message with 'PAYMENT | ' and passes it with its args to the delegate, or
        /// drops it when no delegate was given.
        /// </summary>
        [DebuggerStepThrough]
        void log( string format, params object[] args)
        {
            if( _logDelegate == null )
                return;
                
            format = "PAYMENT | " + format;

            _logDelegate(format, args);
        }
    }
}
