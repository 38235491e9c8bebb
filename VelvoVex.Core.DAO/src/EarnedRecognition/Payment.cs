/*
 * Records weekly ER charges for the drivers of one company, writing one child payment row per
 * member and ISO week. The constructor loads the company and its membership, which fixes the demo
 * flag and the date window used to accept or reject charges. ChargeDriver runs a chain of checks:
 * date window, employment map, repeat in the same week, rule-governed vehicle driven, and existing
 * tm payment. If all pass, it inserts the row, inside a transaction when UseTransactions is set.
 * The pay state written depends on demo status and the out-of-scope mode. Each instance remembers
 * the member weeks it has already seen, so repeats are suppressed only within one object.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Core.DAO.Cache;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Foundation.BaseException;

// ReSharper disable PossiblyMistakenUseOfParamsMethod

namespace VelvoVex.Core.DAO.EarnedRecognition
{
    public class Payment
    {
        public static readonly string ServiceCode = "ER";

        /// <summary>
        /// These static switches are shared by every instance. One skips the employment map check;
        /// the other wraps each insert in a transaction.
        /// </summary>
        public static bool IgnoreEmploymentMap;
        public static bool UseTransactions = true;

        /// <summary>
        /// Keys combine the member code and the Monday date; see PreviouslyChargedDriver.
        /// </summary>
        private readonly HashSet<string>
            _htDriverCharged
                = new(); // When parsing a card we don't want to charge for each day worked, just for each week.

        public readonly string CompCode;

        public readonly bool Demo;
        /// <summary>
        /// Weeks before this date keep their existing out-of-scope rows; see DeleteOOSPayment.
        /// </summary>
        public readonly DateTime MinDateToOverwriteOOS;
        public readonly DateTime MinPaymentCutoff;

        public static readonly int MaxYearsPayment = 2;
        public readonly DateTime MaxPayment;
        public readonly DateTime OutOfScope;
        public static readonly int OutOfScopeDays = 28;

        public readonly EPaymentOutOfScope ValidOutOfScope;
        private Log.LogDelegate? _log;

        private Company? _company;

        public Membership? Membership { get; private set; }

        public readonly string ServiceCountry;

        public int WeeksCharged { get; private set; }

        public enum EPaymentOutOfScope
        {
            ValidOutOfScope,
            NoOutOfScope,
            FOC
        }

        private Payment(string compCode, EPaymentOutOfScope validOutOfScope, Log.LogDelegate? logIn)
        {
            if (string.IsNullOrEmpty(compCode))
            {
                throw new Exception("No company code passed.");
            }

            CompCode = compCode;
            ValidOutOfScope = validOutOfScope;
            _log = logIn;

            //--------'Populate date stuff'----------
            MinPaymentCutoff =
                DateTime
                    .UtcNow
                    .Date
                    .AddYears(-MaxYearsPayment)
                    .GetPrevMonday();

            // These fields form the charge window. Dates after tomorrow (UTC) are ignored as
            // future, and dates before the Monday on or before today minus two years are rejected.
            // OutOfScope keeps the current time of day, 28 days back.
            MaxPayment = DateTime.UtcNow.Date.AddDays(1);
            OutOfScope = DateTime.UtcNow.AddDays(-OutOfScopeDays);
            WeeksCharged = 0;
        }

        public Payment(
            string compCode,
            EPaymentOutOfScope eValidOOS,
            DateTime minDateToOverwriteOOS,
            Log.LogDelegate? logIn = null)
            : this(compCode, eValidOOS, logIn)
        {
            MinDateToOverwriteOOS = minDateToOverwriteOOS;

            //---------------------
            using (ISql? sqlMain = SqlConnections.OpenMain())
            {
                // An unknown company code throws, so every constructed instance has _company set,
                // which later code dereferences with !.
                _company = CompanyCache.Get(sqlMain, CompCode);

                if (_company == null)
                {
                    throw new Exception($@"No such company: '{CompCode}'");
                }

                ServiceCountry = _company.ServiceCountry;

                // TestDemo also assigns Membership, so the log lines below can report it.
                Demo = TestDemo(sqlMain, CompCode);
            }

            log("---------------ER Payment----------------");
            log("  CompCode                  '{0}'", CompCode);
            log("  ServiceCountry            '{0}'", ServiceCountry);
            log("  Membership Valid          '{0}'", Membership != null);
            log("    Demo Expliry            '{0}'", Membership == null ? "Null" : Membership.DemoExpiry.MyDate());
            log("  Valid OOS                 '{0}'", ValidOutOfScope);
            log("  Valid OOS Date            '{0}'", OutOfScope.MyDate());
            log("  Demo                      '{0}'", Demo);
            log("  Min Payment               '{0}'", MinPaymentCutoff.MyDate());
            log("  Min date to override OOS  '{0}'", MinDateToOverwriteOOS.MyDate());
            log("----------------------------------------");
        }

        public override string ToString()
        {
            return
                $@"[Payment compCode='{CompCode}' validOOS='{ValidOutOfScope}' validMembership='{Membership != null}' demo='{Demo}']";
        }

        public void ChargeDriver(int memCode, DateTime dt, DateTime pStart)
        {
            try
            {
                // Any exception from the checks or the insert is passed to
                // RTException.AddException and not rethrown to the caller.
                ChargeDriver_int(memCode, dt, pStart);
            }
            catch (Exception ex)
            {
                RTException.AddException(ex);
            }
        }

        private void ChargeDriver_int(int memCode, DateTime dt, DateTime pStart)
        {
            log("----------'DRIVER'--------'{0}'----------", dt.MyDate());

            //-------'Ignore future'--------
            if (dt > MaxPayment)
            {
                log("  ** Payment in future --> IGNORE");
                return;
            }

            //-------'Ignore too old'--------
            if (dt < MinPaymentCutoff)
            {
                log("  ** Before min payment cutoff at {0} years --> reject.", MaxYearsPayment);
                return;
            }

            using ISql? sqlMain = SqlConnections.OpenMain();

            if (!IgnoreEmploymentMap)
            {
                //---------'Check employment map'--------
                if (!IsEmployMap(sqlMain, memCode, dt))
                {
                    log("  ** No hit on employment map --> IGNORE");
                    return;
                }
            }

            //-------'Get monday of week'--------
            DateTime monday = dt.GetPrevMonday();

            //------'Ignore repeats'--------
            if (PreviouslyChargedDriver(memCode, monday))
            {
                log("  ** Repeat driver in same week --> IGNORE");
                return;
            }

            //------'Driver has to drive it'--------
            if (!MemberDrivenERVehicle.IsVehicleWithRule(sqlMain, memCode, _company!.CompCode, pStart))
            {
                log("  ** Driver has not driven any vehicle in ER regulations");
                return;
            }


            //-------'Make sure the driver is set up in tm'------
            var o = GetPaymentObject(sqlMain, memCode, _company!.CompCode);

            // tg_payment is matched on the Monday of dt's week.
            if (!IsTmPayment(sqlMain, monday, o.OId))
            {
                log("  ** Member does not have a tm_payment for this period");
                return;
            }


            log("  Monday: '{0}'", monday.MyDate());

            if (UseTransactions)
            {
                sqlMain.TransactionStart();
            }

            // On any exception the transaction is rolled back and the exception is rethrown to
            // ChargeDriver.
            try
            {
                ChargeDriver_int(sqlMain, memCode, monday, false, o);

                if (UseTransactions)
                {
                    sqlMain.TransactionCommit();
                }
            }
            catch
            {
                if (UseTransactions)
                {
                    sqlMain.TransactionRollback();
                }

                throw;
            }
        }

        private void ChargeDriver_int(ISql? sqlMain,
            int memCode,
            DateTime monday,
            bool forceOutOfScope,
            TgPaymentObject o)
        {
            //------'Check DB change'--------
            if (PaymentTakenCache.HasBeenCharged(sqlMain, o.OId, monday))
            {
                log("  ** Previous change found on database --> IGNORE");
                return;
            }


            //-------'Unmark out of scope'------
            if (ValidOutOfScope == EPaymentOutOfScope.NoOutOfScope)
            {
                DeleteOOSPayment(sqlMain, memCode, monday);
            }


            //------'Out of scope?'--------
            EPayState pos = GetPayState(monday, forceOutOfScope);

            //------'Account code'--------
            TgAccountCodeCache.Get(sqlMain, memCode, out int ac);


            //-------'Add!!'--------
            TgChildPayment cp =
                new(
                    ServiceCode,
                    o.OId,
                    monday,
                    _company!.CompCode,
                    pos,
                    null,
                    ac);

            cp.Insert(sqlMain);
            log("Payment taken: {0}", cp);
            // Counts the rows inserted by this instance.
            WeeksCharged++;
        }

        private TgPaymentObject GetPaymentObject(ISql? sqlMain, int memCode, string compCode)
        {
            // A cache hit returns the existing object. Otherwise a member-type object is inserted
            // and added to the cache, so later calls reuse it.
            TgPaymentObject? o = TgPaymentObjectCache.Get(sqlMain, memCode);

            if (o != null)
            {
                return o;
            }

            o = new TgPaymentObject(TgPaymentObject.EOType.member, memCode, null, compCode);
            o.Insert(sqlMain);
            TgPaymentObjectCache.Add(o);

            return o;
        }


        private void DeleteOOSPayment(ISql? sqlMain, int memCode, DateTime monday)
        {
            // Weeks before MinDateToOverwriteOOS are never deleted.
            if (monday < MinDateToOverwriteOOS)
            {
                return;
            }

            string sql =
                "DELETE FROM tg_child_payment WHERE service_code = " + SqlBase.esc(ServiceCode)
                + " AND mem_code = " + memCode
                + " AND week_monday = " + SqlBase.escDate(monday)
                + " AND pay_state IN ('out-of-scope-foc','data-deleted')";

            sqlMain!.ExecNon(sql);
        }

        private EPayState GetPayState(DateTime monday, bool forceOutOfScope)
        {
            // Precedence: a missing membership or demo status gives demoFoc before any
            // out-of-scope rule. A null Membership already makes Demo true.
            if (Membership == null || Demo)
            {
                log("  ** Demo --> out_of_scope **");
                return EPayState.demoFoc;
            }

            if (forceOutOfScope)
            {
                log("  ** Force OutOfScope --> out_of_scope **");
                return EPayState.outOfScopeFoc;
            }

            switch (ValidOutOfScope)
            {
                case EPaymentOutOfScope.ValidOutOfScope:

                    // Example: with OutOfScope 28 days before now, a Monday five weeks ago is out
                    // of scope, while last week's Monday is unpaid.
                    if (monday < OutOfScope)
                    {
                        log("  ** Date before OutOfScope --> out_of_scope **");
                        return EPayState.outOfScopeFoc;
                    }

                    return EPayState.unpaid;

                case EPaymentOutOfScope.NoOutOfScope:
                    return EPayState.unpaid;

                case EPaymentOutOfScope.FOC:
                    log("  ** Request for FOC --> out_of_scope **");
                    return EPayState.outOfScopeFoc;

                default:
                    throw new Exception($"Unhandled EPaymentOutOfScope: {ValidOutOfScope}");
            }
        }


        private bool PreviouslyChargedDriver(int memCode, DateTime dtMonday)
        {
            // Checking also records the key, so the first call for a member and week returns false
            // and every later call returns true.
            string key = $"{memCode}_{dtMonday.MyDate()}";

            if (_htDriverCharged.Contains(key))
            {
                return true;
            }

            _htDriverCharged.Add(key);

            return false;
        }

        private bool IsEmployMap(ISql? sqlMain, int memCode, DateTime dt)
        {
            //-------'Check session cache'--------
            bool? b = EmploymentMapCache.Get(memCode, dt);

            // A cached answer, true or false, skips the database. On a miss, a partition
            // connection is opened just for this lookup.
            if (b.HasValue)
            {
                return b.Value;
            }


            //------------'Check DB'---------
            using ISql? sqlPar = SqlConnections.OpenPar(sqlMain!, CompCode);
            return EmploymentMapCache.Get(sqlPar, memCode, dt);
        }

        private bool TestDemo(ISql? sqlMain, string compCode)
        {
            Membership = MembershipCache.Get(sqlMain, CompCode, ServiceCode, false);

            // A company with no ER membership is treated as demo.
            if (Membership == null)
            {
                return true;
            }

            switch (Membership.MembershipStatus)
            {
                // Demo and live both count as demo until DemoExpiry passes, and an expiry equal to
                // today's UTC date still counts as demo. A missing expiry throws.
                case Membership.EMembershipStatus.demo:
                case Membership.EMembershipStatus.live:

                    if (!Membership.DemoExpiry.HasValue)
                    {
                        throw new Exception(
                            $"Company '{CompCode}' and service '{ServiceCode}' has no demo expiry date.");
                    }

                    return Membership.DemoExpiry.Value >= DateTime.UtcNow.Date;

                // Reset-pending and cancelled memberships are always demo; any other status is
                // charged normally.
                case Membership.EMembershipStatus.demoResetOnNextLogin:
                case Membership.EMembershipStatus.cancelled:

                    return true;

                default:
                    return false;
            }
        }

        private bool IsTmPayment(ISql? sqlMain, DateTime pStart, long oID)
        {
            //--------'Check tach master payments'--------
            string sql
                = $@"SELECT COUNT(*) FROM tg_payment WHERE o_id = {oID} AND week_monday = {SqlBase.escDate(pStart)}";

            return sqlMain!.ExecScInt(sql) > 0;
        }

        //----------------'Logging'------------------
        private void log(string format, params object[] args)
        {
            // Does nothing without a log delegate; otherwise it prefixes "PAYMENT | " to the
            // format string.
            if (_log == null)
            {
                return;
            }

            format = $"PAYMENT | {format}";
            _log(format, args);
        }
    }
}
