using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;
using VelvoVex.Core.DAO;

namespace TMClientWPF.Models.DipTest
{
    /// <summary>One activity as recorded by the driver card.</summary>
    public class DriverCardActivity
    {
        /// <summary>
        /// No range check is made here, so TimeMins and Time are taken on trust from the caller.
        /// </summary>
        public DriverCardActivity(ActivityTypeCode activity, string time, uint timeMins,
                                  bool cardInserted, EDrivingCrew drivingCrew, CardSlotNumberCode slot)
        {
            Activity     = activity;
            Time         = time;
            TimeMins     = timeMins;
            CardInserted = cardInserted;
            DrivingCrew  = drivingCrew;
            Slot         = slot;
        }

        /// <summary>Activity performed.</summary>
        public ActivityTypeCode Activity { get; }

        /// <summary>Time of day the activity started, HH:MM.</summary>
        public string Time { get; }

        /// <summary>Minutes of day, 0–1439.</summary>
        public uint TimeMins { get; }

        /// <summary>True if the card was inserted during the activity.</summary>
        public bool CardInserted { get; }

        /// <summary>Single / Two / Team.</summary>
        public EDrivingCrew DrivingCrew { get; }

        /// <summary>Slot (driver/co-driver) in which the activity was performed.</summary>
        public CardSlotNumberCode Slot { get; }

        /// <summary>Get the Tacho Summary mode from this Driver's current activity.</summary>
        public ETachoMode TachoMode => GetTachoMode();

        /// <summary>Get the Tacho Summary drive from this driver's activity.</summary>
        public EDrive GetDrive()
        {
            // Rest, and time with no recorded activity (card withdrawn or unknown), is rest.
            // Availability becomes Other.
            switch (Activity)
            {
                case ActivityTypeCode.DailyDriving:
                    return EDrive.Driving;
                case ActivityTypeCode.Work:
                    return EDrive.Working;
                case ActivityTypeCode.Rest:
                case ActivityTypeCode.NoActivity:
                case ActivityTypeCode.Other:
                    return EDrive.Rest;
                default:
                    return EDrive.Other;
            }
        }

        /// <summary>Get the Tacho Summary mode from this driver's current activity.</summary>
        public ETachoMode GetTachoMode() 
        {
            // TachoMode calls this on every read, so the result always follows Activity.
            switch (Activity)
            {
                case ActivityTypeCode.DailyDriving:
                    return ETachoMode.Driver;
                case ActivityTypeCode.Work:
                    return ETachoMode.Work;
                case ActivityTypeCode.Availability:
                    return ETachoMode.ShowTime;
                case ActivityTypeCode.Rest:
                    return ETachoMode.Break;
                // NoActivity and any unlisted value fall back to Driver, the same mode as driving.
                default:
                    return ETachoMode.Driver;
            }
        }
    }
}
