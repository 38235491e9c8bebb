/*
 * Decides whether a demo membership notice should be shown, using the membership state and demo
 * expiry held in CompanySettings.
 */
using static VelvoVex.Core.DAO.Objects.Membership;
using TMClientWPF.Settings;

namespace TMClientWPF.Service
{
    internal class MembershipService : IMembershipService, IService
    {
        private readonly ILoggingService _logger;
        private readonly string compCode;
        private readonly IPreferencesService _prefrencesService;
        public virtual string MembershipMsg { get; private set; }

        public MembershipService(ILoggingService logger, IPreferencesService prefrencesService)
        {
            _logger = logger;
            _prefrencesService = prefrencesService;
            compCode = _prefrencesService.Get("CompCode", "");
        }

        /// <summary>
        /// Returns true and sets MembershipMsg only for a demo membership that expires after today.
        /// An expiry of today, a past expiry or any other state returns false and leaves
        /// MembershipMsg as it was.
        /// </summary>
        public bool CheckMembership()
        {
            if (CompanySettings.MembershipState == EMembershipStatus.demo && CompanySettings.DemoExpiry > DateTime.Today)
            {
                MembershipMsg = "Your trial membership will end on " + CompanySettings.DemoExpiry.MyDate();
                return true;
            }

            return false;
        }
    }
}
