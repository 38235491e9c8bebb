/*
 * Immutable member record: one constructor copies its 27 positional arguments into get-only
 * properties. Values are stored exactly as passed, with no trimming, checks or conversion, so
 * callers own any validation. Callers must also keep the argument order, since many adjacent
 * parameters share a type (strings, bools, DateTimes) and a swapped pair would still compile.
 */
using System;

namespace TMClientWPF.Models
{
    public class MemberModel
    {
        /// <summary>
        /// Some parameter names differ from their properties: mobileNumber, email and
        /// employeeNumber go to the Driver-prefixed properties, site to SiteNumber and department
        /// to DepartmentNumber.
        /// </summary>
        public MemberModel(
            string driverForename,
            string driverSurname,
            DateTime driverDob,
            string mobileNumber,
            string email,
            string employeeNumber,
            int site,
            int department,
            string employeeType,
            string preferredLanguage,
            bool isMobile,
            bool isNightWorker,
            bool isHazardousHandler,
            bool isPSVDriver,
            DateTime startDate,
            DateTime? finishDate,
            string driverCardNumber,
            DateTime cardValidFrom,
            DateTime cardExpiry,
            string driverCardAuthority,
            string cardIssueDate,
            uint cardIssueState,
            int referencePeriod,
            DateTime? fixedRpStart,
            string nightHoursAgreement,
            int pin,
            string compCode
            )
        {
            DriverForename = driverForename;
            DriverSurname = driverSurname;
            DriverDob = driverDob;
            DriverMobileNumber = mobileNumber;
            DriverEmail = email;
            DriverEmployeeNumber = employeeNumber;
            SiteNumber = site;
            DepartmentNumber = department;
            EmployeeType = employeeType;
            PreferredLanguage = preferredLanguage;
            IsMobile = isMobile;
            IsNightWorker = isNightWorker;
            IsHazardousHandler = isHazardousHandler;
            IsPSVDriver = isPSVDriver;
            StartDate = startDate;
            FinishDate = finishDate;
            DriverCardNumber = driverCardNumber;
            CardValidFrom = cardValidFrom;
            CardExpiry = cardExpiry;
            DriverCardAuthority = driverCardAuthority;
            CardIssueDate = cardIssueDate;
            CardIssueState = cardIssueState;
            ReferencePeriod = referencePeriod;
            FixedRpStart = fixedRpStart;
            NightHoursAgreement = nightHoursAgreement;
            Pin = pin;
            CompCode = compCode;
        }

        /// <summary>
        /// Every property is get-only, so changing any value means building a new MemberModel.
        /// </summary>
        public string DriverForename { get; }

        public string DriverSurname { get; }

        public DateTime DriverDob { get; }

        public string DriverMobileNumber { get; }

        public string DriverEmail { get; }

        public string DriverEmployeeNumber { get; }

        public int SiteNumber { get; }

        public int DepartmentNumber { get; }

        public string EmployeeType { get; }

        public string PreferredLanguage { get; }

        public bool IsMobile { get; }

        public bool IsNightWorker { get; }

        public bool IsHazardousHandler { get; }

        public bool IsPSVDriver { get; }

        public DateTime StartDate { get; }

        /// <summary>
        /// Null when the constructor was given no finish date.
        /// </summary>
        public DateTime? FinishDate { get; }

        public string DriverCardNumber { get; }

        public DateTime CardValidFrom { get; }

        public DateTime CardExpiry { get; }

        public string DriverCardAuthority { get; }

        /// <summary>
        /// Kept as a string, unlike the DateTime card dates beside it, and passed through unparsed.
        /// </summary>
        public string CardIssueDate { get; }

        /// <summary>
        /// Unsigned, unlike the other numeric fields, so the constructor argument must already be a
        /// uint.
        /// </summary>
        public uint CardIssueState { get; }

        public int ReferencePeriod { get; }

        /// <summary>
        /// Nullable like FinishDate; a null argument is stored as null.
        /// </summary>
        public DateTime? FixedRpStart { get; }

        public string NightHoursAgreement { get; }

        public int Pin { get; }
        
        public string CompCode { get; }
    }
}
