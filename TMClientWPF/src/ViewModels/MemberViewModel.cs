/*
 * MemberViewModel backs a new-member form whose generated observable properties are checked by
 * data-annotation rules through ObservableValidator. Properties tagged MandatoryField are found by
 * reflection, cached per runtime type, and tested one by one to give a live count and label of
 * required fields still failing. Every other property change re-raises that count and label, so
 * bound views refresh as the user types. Two constructors either start blank with dates set to
 * now, or fill in card details, lookup lists and company reference-period defaults. The Pin and
 * ReEnterPin validators compare both boxes and share a static flag that decides when to revalidate
 * the other box.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using TMClientWPF.Service;
using TMClientWPF.Settings;
using TMClientWPF.Validation;

namespace TMClientWPF.ViewModels
{
    public partial class MemberViewModel : ObservableValidator, IMandatoryFieldsProvider
    {
        public const string PAGE_KEY = "NewMember";

        /// <summary>
        /// MinLengthAttribute treats a null value as valid, so an unset name passes the length
        /// rules, and whether it counts as missing is left to MandatoryField.
        /// </summary>
        [ObservableProperty]
        [NotifyDataErrorInfo]
        [MinLength(2)]
        [MaxLength(100)]
        [MandatoryField(PAGE_KEY, nameof(DriverForename), true)]
        string _driverForename;

        [ObservableProperty]
        [NotifyDataErrorInfo]
        [MinLength(2)]
        [MaxLength(100)]
        [MandatoryField(PAGE_KEY, nameof(DriverSurname), true)]
        string _driverSurname;

        [ObservableProperty]
        [NotifyDataErrorInfo]
        [MandatoryField(PAGE_KEY, nameof(DriverDob), true)]
        DateTime _driverDob;

        /// <summary>
        /// Site and StartDate are the only properties here that set RequiredByBackend on their
        /// MandatoryField.
        /// </summary>
        [ObservableProperty]
        [NotifyDataErrorInfo]
        [MandatoryField(PAGE_KEY, nameof(Site), true, RequiredByBackend = true)]
        SiteViewModel _site;

        [ObservableProperty]
        [NotifyDataErrorInfo]
        [MandatoryField(PAGE_KEY, nameof(Department), false)]
        DepartmentViewModel? _department;

        [ObservableProperty]
        [NotifyDataErrorInfo]
        [MandatoryField(PAGE_KEY, nameof(EmployeeType), true)]
        string _employeeType;

        [ObservableProperty]
        [NotifyDataErrorInfo]
        [MandatoryField(PAGE_KEY, nameof(PreferredLanguage), true)]
        string _preferredLanguage;

        [ObservableProperty]
        bool _isMobile;

        [ObservableProperty]
        bool _isNightWorker;

        [ObservableProperty]
        bool _isHazardousHandler;

        [ObservableProperty]
        bool _isPSVDriver;

        [ObservableProperty]
        [NotifyDataErrorInfo]
        [MandatoryField(PAGE_KEY, nameof(StartDate), true, RequiredByBackend = true)]
        DateTime? _startDate;

        [ObservableProperty]
        [NotifyDataErrorInfo]
        [MandatoryField(PAGE_KEY, nameof(FinishDate), false)]
        DateTime? _finishDate;

        [ObservableProperty]
        string _driverCardNumber;

        [ObservableProperty]
        string _driverCardAuthority;

        [ObservableProperty]
        DateTime _cardValidFrom;

        [ObservableProperty]
        DateTime _cardExpiry;

        [ObservableProperty]
        uint _cardIssueState;

        [ObservableProperty]
        string _cardIssueDate;

        [ObservableProperty]
        List<string> _employeeTypes;

        [ObservableProperty]
        List<string> _preferredLanguages;

        [ObservableProperty]
        List<SiteViewModel> _sites;

        [ObservableProperty]
        List<DepartmentViewModel> _departments;

        [ObservableProperty]
        [NotifyDataErrorInfo]
        [MandatoryField(PAGE_KEY, nameof(EmployeeNumber), false)]
        string _employeeNumber;

        [ObservableProperty]
        [NotifyDataErrorInfo]
        [EmailAddress(ErrorMessage = "Must be a valid Email Address")]
        [MandatoryField(PAGE_KEY, nameof(DriverEmail), false)]
        string _driverEmail;

        [ObservableProperty]
        [NotifyDataErrorInfo]
        [MandatoryField(PAGE_KEY, nameof(DriverMobileNumber), false)]
        string? _driverMobileNumber;

        /// <summary>
        /// Only checks that the text parses as an int, so "17" passes and "17a" or an empty box
        /// fails with "Must be a number".
        /// </summary>
        [ObservableProperty]
        [NotifyDataErrorInfo]
        [CustomValidation(typeof(MemberViewModel), nameof(ValidateReferencePeriod))]
        string _referencePeriod;

        [ObservableProperty]
        DateTime? _fixedRpStart;

        [ObservableProperty]
        [NotifyDataErrorInfo]
        [MandatoryField(PAGE_KEY, nameof(NightHoursAgreement), false)]
        string _nightHoursAgreement;

        [ObservableProperty]
        bool _collectMobileNumber;

        /// <summary>
        /// Both the length rules and ValidatePin apply, so "12a4" passes length but fails as not a
        /// number, while "123" fails length.
        /// </summary>
        [ObservableProperty]
        [NotifyDataErrorInfo]
        [MinLength(4, ErrorMessage = "Pin must be 4 digits")]
        [MaxLength(4, ErrorMessage = "Pin must be 4 digits")]
        [MandatoryField(PAGE_KEY, nameof(Pin), true)]
        [CustomValidation(typeof(MemberViewModel), nameof(ValidatePin))]
        string _pin;

        [ObservableProperty]
        [MinLength(4, ErrorMessage = "Pin must be 4 digits")]
        [MaxLength(4, ErrorMessage = "Pin must be 4 digits")]
        [NotifyDataErrorInfo]
        [MandatoryField(PAGE_KEY, nameof(ReEnterPin), true)]
        [CustomValidation(typeof(MemberViewModel), nameof(ValidateReEnterPin))]
        string _reEnterPin;

        public IConfigurationService? ConfigurationService { get; }

        /// <summary>
        /// The lookup lists stay null here, and every date, including the nullable StartDate and
        /// FinishDate, begins at the current time.
        /// </summary>
        public MemberViewModel(IConfigurationService? configurationService = null)
        {
            ConfigurationService = configurationService;
            IsMobile = true;
            ReferencePeriod = "17";
            CardValidFrom = DateTime.Now;
            CardExpiry = DateTime.Now;
            DriverDob = DateTime.Now;
            StartDate = DateTime.Now;
            FinishDate = DateTime.Now;
            FixedRpStart = DateTime.Now;
        }

        /// <summary>
        /// StartDate and FinishDate are not assigned here and stay null, unlike in the
        /// parameterless constructor.
        /// </summary>
        public MemberViewModel(string forename, string surname, DateTime driverDob,
            DateTime cardValidFrom, DateTime cardExpiry, string cardNumber, string cardAuthority, string cardIssueDate, uint cardIssueState,
            List<string> employeeTypes, List<string> preferredLanguages, List<SiteViewModel> sites,
            List<DepartmentViewModel> departments, bool collectPhoneNumber, IConfigurationService? configurationService = null)
        {
            ConfigurationService = configurationService;
            DriverForename = forename;
            DriverSurname = surname;
            DriverDob = driverDob;
            DriverCardNumber = cardNumber;
            DriverCardAuthority = cardAuthority;
            CardValidFrom = cardValidFrom;
            CardExpiry = cardExpiry;
            CardIssueState = cardIssueState;
            CardIssueDate = cardIssueDate;
            EmployeeTypes = employeeTypes;
            PreferredLanguages = preferredLanguages;
            Sites = sites;
            Departments = departments;
            CollectMobileNumber = collectPhoneNumber;
            IsMobile = true;
            FixedRpStart = CompanySettings.DefaultRpFixedDate;
            var dr = CompanySettings.DefaultRp;
            // A company default of 0 falls back to "17"; otherwise the default is divided by 7, so
            // 119 gives "17".
            ReferencePeriod = dr == 0 ? "17" : (dr / 7).ToString();
        }

        /// <summary>
        /// Runs every annotation rule on every property, including the custom pin and
        /// reference-period checks, and returns true only when no errors remain.
        /// </summary>
        public bool Validate()
        {
            ValidateAllProperties();
            return !HasErrors;
        }

        /// <summary>
        /// Count of the <see cref="MandatoryFieldAttribute"/>-marked properties whose
        /// current value fails that attribute's validation.
        /// </summary>
        public int OutstandingRequiredFields => CountOutstandingRequiredFields();

        public string OutstandingRequiredFieldsLabel => ComposeOutstandingLabel(OutstandingRequiredFields);

        /// <summary>
        /// Worked cases: 0 gives "All required fields are filled in", 1 gives "1 required field
        /// left" and 3 gives "3 required fields left".
        /// </summary>
        internal static string ComposeOutstandingLabel(int outstanding)
        {
            return outstanding switch
            {
                0 => "All required fields are filled in",
                1 => "1 required field left",
                _ => $"{outstanding} required fields left",
            };
        }

        /// <summary>
        /// Recomputed on each read from the cached attribute list; it keeps the Field of each
        /// mandatory attribute whose IgnoresConfiguredOverride returns true for the current
        /// ConfigurationService. No change notification is raised for it.
        /// </summary>
        public IReadOnlyList<string> IgnoredMandatoryOverrides =>
            MandatoryFieldsFor(GetType())
                .Where(pair => pair.Attribute.IgnoresConfiguredOverride(ConfigurationService))
                .Select(pair => pair.Attribute.Field)
                .ToList();

        /// <summary>
        /// Keyed by runtime type, so a subclass gets its own list. The lock is needed because the
        /// dictionary is static and shared by all instances.
        /// </summary>
        static readonly Dictionary<Type, (PropertyInfo Property, MandatoryFieldAttribute Attribute)[]>
            _mandatoryFieldsByType = [];

        /// <summary>
        /// The first call for a type reflects over its public properties and keeps those carrying a
        /// MandatoryField, taking the first one found, inherited ones included. Later calls return
        /// the same cached array, so callers must not change it.
        /// </summary>
        static (PropertyInfo Property, MandatoryFieldAttribute Attribute)[] MandatoryFieldsFor(Type type)
        {
            lock (_mandatoryFieldsByType)
            {
                if (_mandatoryFieldsByType.TryGetValue(type, out var cached))
                {
                    return cached;
                }

                var collected = type.GetProperties()
                    .Select(property => (property, attribute: property.GetCustomAttributes(typeof(MandatoryFieldAttribute), inherit: true)
                        .OfType<MandatoryFieldAttribute>().FirstOrDefault()))
                    .Where(pair => pair.attribute != null)
                    .ToArray();
                _mandatoryFieldsByType[type] = collected;
                return collected;
            }
        }

        /// <summary>
        /// Only the MandatoryField attribute is asked, not MinLength or the custom validators, so a
        /// too-short name may still count as filled. ValidationResult.Success is null, which is why
        /// the result is compared by reference.
        /// </summary>
        int CountOutstandingRequiredFields()
        {
            var outstanding = 0;
            foreach (var (property, attribute) in MandatoryFieldsFor(GetType()))
            {
                var context = new ValidationContext(this) { MemberName = property.Name };
                if (!ReferenceEquals(ValidationResult.Success, attribute.GetValidationResult(property.GetValue(this), context)))
                {
                    outstanding++;
                }
            }
            return outstanding;
        }

        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The base call runs first, so listeners see the original change before the derived
            // count and label are raised.
            base.OnPropertyChanged(e);
            // Computing a required fields count may cause validation which then
            // calls OnPropertyChanged for HasErrors, which in turn would compute a valid
            // required fields count, which may cause validation, which then calls
            // OnPropertyChange for HasErrors, etc. Such an infinite loop must be prevented.
            if (e.PropertyName is nameof(OutstandingRequiredFields) or nameof(OutstandingRequiredFieldsLabel))
            {
                return;
            }

            // Each of these two raises re-enters this method and stops at the guard above, so one
            // property change raises exactly two extra notifications.
            OnPropertyChanged(nameof(OutstandingRequiredFields));
            OnPropertyChanged(nameof(OutstandingRequiredFieldsLabel));
        }

        /// <summary>
        /// Static, so one flag is shared by every MemberViewModel instance. It is false after a pin
        /// mismatch, and the next matching comparison then revalidates the other pin box.
        /// </summary>
        static bool pinsMatch = true;

        public static ValidationResult ValidateReferencePeriod(string referencePeriod, ValidationContext context)
        {
            if (int.TryParse(referencePeriod, out _))
            {
                return ValidationResult.Success;
            }

            return new ValidationResult("Must be a number");
        }

        /// <summary>
        /// The parameter holds the Pin value despite its name. The match check reads both
        /// properties straight from the instance in the validation context.
        /// </summary>
        public static ValidationResult ValidatePin(string referencePeriod, ValidationContext context)
        {
            // A null or non-numeric pin fails here with "Must be a number" before any match check,
            // so the flag is untouched.
            if (int.TryParse(referencePeriod, out _))
            {
                var member = (MemberViewModel)context.ObjectInstance;
                // Trace: Pin "1234" and ReEnterPin "1243" give "Pins must match" and clear the
                // flag. If the user then changes Pin to "1243", this branch sees a match and the
                // cleared flag, and revalidates ReEnterPin so its stale error goes away.
                if (member.Pin != member.ReEnterPin)
                {
                    pinsMatch = false;
                    return new ValidationResult("Pins must match");
                }
                else
                {
                    // Force revalidation of ReEnterPin, so we don't show an incorrectly
                    // errored ReEnterPin box if the user changes the Pin.
                    if (!pinsMatch)
                    {
                        // The flag is set before revalidating, so the nested ValidateReEnterPin
                        // sees true and does not call back into ValidatePin, which would otherwise
                        // bounce between the two.
                        pinsMatch = true;
                        member.ValidateProperty(member.ReEnterPin, nameof(member.ReEnterPin));
                    }
                }

                return ValidationResult.Success;
            }

            return new ValidationResult("Must be a number");
        }

        /// <summary>
        /// Mirror of ValidatePin, with the roles of the two boxes swapped. Again the parameter
        /// holds the ReEnterPin value despite its name.
        /// </summary>
        public static ValidationResult ValidateReEnterPin(string referencePeriod, ValidationContext context)
        {
            if (int.TryParse(referencePeriod, out _))
            {
                var member = (MemberViewModel)context.ObjectInstance;
                if (member.Pin != member.ReEnterPin)
                {
                    pinsMatch = false;
                    return new ValidationResult("Pins must match");
                }
                else
                {
                    // Force revalidation of Pin, so we don't show an incorrectly
                    // errored Pin box if the user changes the ReEnterPin.
                    if (!pinsMatch)
                    {
                        // Set first for the same reason as in ValidatePin, so the nested Pin
                        // validation does not trigger ReEnterPin validation again.
                        pinsMatch = true;
                        member.ValidateProperty(member.Pin, nameof(member.Pin));
                    }
                }

                return ValidationResult.Success;
            }

            // Null, empty or non-digit input such as "abcd" ends here, so it gets "Must be a
            // number" rather than a mismatch message.
            return new ValidationResult("Must be a number");
        }
    }
}
