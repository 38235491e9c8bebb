using Microsoft.Extensions.Logging;
using static VelvoVex.Core.DAO.Objects.WtdCompany;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TachoFile;
using TachoFile.Model.Card;
using TMClientWPF.Helpers;
using TMClientWPF.Service;
using TMClientWPF.Settings;

namespace TMClientWPF.Models.Card
{
    /// <summary>
    /// Employment Map for the card on the card reader.
    /// Loads from both the card and the Tachomaster server.
    /// </summary>
    public class CardEmployMap : EmployMap
    {
        private readonly ITachomasterApiService _tachomasterApiService;
        private readonly IRestService _restService;
        private readonly ILoggingService _logger;

        /// <summary>
        /// lkMemCode goes to the base. MemCode is separate and stays 0 until LoadMapFromServer
        /// resolves it.
        /// </summary>
        public CardEmployMap(int lkMemCode, ITachomasterApiService tachomasterApiService, IRestService restService, ILoggingService logger)
            : base(lkMemCode)
        {
            _tachomasterApiService = tachomasterApiService;
            _restService = restService;
            _logger = logger;
        }

        /// <summary>
        /// 0 means no member has been resolved, and LoadMapFromServer then skips the server fetch.
        /// </summary>
        public int MemCode { get; private set; }

        public MemberEmploymentType EmploymentType { get; set; }

        /// <summary>
        /// Read the card into an Employment map, using both the card image itself and the WTD Server.
        /// </summary>
        public static CardEmployMap CreateFromCardImage(TgCardImg drvCardImage, ITachomasterApiService tachomasterApiService, IRestService restService, ILoggingService logger, ICardImageDecoder cardImageDecoder, TimeProvider timeProvider)
        {
            CardEmployMap cardEmployMap = new CardEmployMap(drvCardImage.Id, tachomasterApiService, restService, logger);
            // The card must load first because the server request uses FirstDay and LastDay from
            // the card-derived days.
            cardEmployMap.LoadMapFromDriverCard(drvCardImage, cardImageDecoder, CardToday(timeProvider));    
            
            // Load server data when the card gave any days.
            if (cardEmployMap.GotDays)
            {
                // A server failure is logged and swallowed, so the card-derived days are kept.
                try
                {
                    // Merge the company employment map from the server with the card-derived days.
                    cardEmployMap.LoadMapFromServer(drvCardImage.CardOrRegNo, cardEmployMap.FirstDay, cardEmployMap.LastDay, loadServerDefaults: true);
                }
                catch (Exception e)
                {
                    logger.Log(LogLevel.Error, $"Exception thrown in CardEmployMap." + MethodBase.GetCurrentMethod().Name + ". Message: " + e.Message);
                }

                // This runs after both loads, even when the server load threw or returned false.
                cardEmployMap.addMissingDays();
            }
            return cardEmployMap;
        }

        /// <summary>
        /// The current day used by the from-card employment map: the UTC calendar date.
        /// </summary>
        /// <param name="timeProvider">Clock to read.</param>
        private static DateTime CardToday(TimeProvider timeProvider)
        {
            // This is the UTC date, not the local one. At 01:00 local time in a UTC+2 zone, it is
            // still the previous day.
            return timeProvider.GetUtcNow().UtcDateTime.Date;
        }

        /// <summary>
        /// Load the Employment Map from the driver card image.
        /// </summary>
        private void LoadMapFromDriverCard(TgCardImg dci, ICardImageDecoder cardImageDecoder, DateTime today)
        {
            // Any exception is logged and swallowed. Days added before the throw stay in the map.
            try
            {
                if (dci == null || dci.FileData == null || dci.FileData.Length == 0)
                {
                    _logger.Log(LogLevel.Error, "Employment Map: Card data is null or empty");
                    return;
                }
                _logger.Log(LogLevel.Information, $"Employment Map: Processing {dci.FileData.Length} bytes");

                // Decode the image and read its Gen1 driver card data.
                CardGenerationData? gen1 =
                    cardImageDecoder.Decode(dci.FileData, "Employment map").Card?.Gen1;
                // Only Gen1 data is read. An image without it adds no days.
                if (gen1 == null)
                {
                    _logger.Log(LogLevel.Warning, "Employment Map: the image holds no Gen1 driver card data");
                    return;
                }

                // Collect all dates with legacy driver activity.
                List<DateTime> driverDates = (gen1.DriverActivity?.DailyRecords ?? Array.Empty<CardActivityDailyRecord>())
                    .Where(dr => dr.Date.HasValue)
                    .Select(dr => TachoFileCardValues.AsLegacyKind(dr.Date!.Value))
                    .ToList();

                // Find the most recent driving date that is not in the future.
                DateTime latestDrivingDate = DateTime.MinValue;
                // Dates after today are skipped, so latestDrivingDate is the newest date on or
                // before today.
                foreach (DateTime d in driverDates)
                {
                    if (d.Date > today) continue;
                    if (d.Date > latestDrivingDate)
                        latestDrivingDate = d.Date;
                }

                // MinValue is the "none found" sentinel. Returning here means no place, activity
                // or vehicle days are added at all.
                if (latestDrivingDate == DateTime.MinValue)
                    return; // No driving dates on or before today.

                // The window counts back from the last driving day, not from today. If the last
                // drive was 20 days ago, the window starts 48 days ago.
                DateTime minDate = latestDrivingDate.AddDays(-28);

                // Company default: credit the most recent recorded driving day.
                if (CompanySettings.DefaultEmploymentMap == EDefaultEmployMap.lastDay)
                    addTachoData(latestDrivingDate, true, true, false, false, false);

                // Only this setting makes place and activity days take the defaults flag. Vehicle
                // days always pass true.
                bool defaultsApply = CompanySettings.DefaultEmploymentMap == EDefaultEmployMap.all;

                // Add each day on which the driver entered a place within the window.
                foreach (CardPlaceRecord place in gen1.Places)
                {
                    DateTime placeDate = TachoFileCardValues.AsLegacyKind(place.EntryTime);
                    // Both today and future dates are excluded here, along with anything before
                    // the window.
                    if (placeDate.Date >= today || placeDate.Date < minDate) continue;

                    addTachoData(placeDate.Date, defaultsApply, true, false, false, false);
                }

                // Only add days where this driver logged activity.
                foreach (DateTime driverDate in driverDates)
                {
                    // This loop has only a lower bound, so activity days at or after today are
                    // added as well.
                    if (driverDate >= minDate)
                        addTachoData(driverDate.Date, defaultsApply, true, false, false, false);
                }

                // Credit vehicle-use days, validating each against the company vehicle list
                // so unknown vehicles don't create phantom days.
                if (CompanySettings.DefaultEmploymentMap != EDefaultEmployMap.lastDay)
                {
                    // Under lastDay, no vehicle days are added at all.
                    foreach (CardVehicleRecord vehicle in gen1.VehiclesUsed)
                    {
                        if (!vehicle.FirstUse.HasValue) continue;
                        DateTime vDate = TachoFileCardValues.AsLegacyKind(vehicle.FirstUse.Value);
                        if (vDate < minDate) continue;
                        // The registration is filtered before the lookup, and the check is made
                        // against the first-use date. Unknown vehicles add nothing.
                        if (!Cache.VehicleExists(TachographUtilities.VehicleRegNoFilter(vehicle.Registration.Number), _restService, vDate)) continue;

                        addTachoData(vDate, true, true, false, false, true);
                        DateTime? vLast = TachoFileCardValues.AsLegacyKind(vehicle.LastUse);
                        // The last-use day is added only when it differs from the first-use value.
                        // The comparison uses full DateTime values, including time of day.
                        if (vLast.HasValue && vDate != vLast.Value)
                            addTachoData(vLast.Value, true, true, false, false, true);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod()!.Name}. Message: {e.Message}");
            }
        }

        /// <summary>
        /// Load the Employment Map from the WTD Server.
        /// </summary>
        protected bool LoadMapFromServer(string cardNo, DateTime dtFrom, DateTime dtTo, bool loadServerDefaults)
        {
            // Resolve member code, then fetch employment map from server.
            MemberEmploymentType? employeeType = _tachomasterApiService.GetEmployeeType(cardNo);
            // A null result leaves MemCode at whatever it held before.
            if (employeeType != null)
            {
                MemCode = employeeType.MemCode;
            }

            // An unresolved member counts as success, even though nothing is loaded.
            if (MemCode == 0)
                return true;

            try
            {
                // .Result blocks the calling thread until the server replies. A failure arrives
                // wrapped in AggregateException, so the logged message is the wrapper's.
                TEmploymentMap t = _tachomasterApiService.GetEmploymentMapFromServer(MemCode, dtFrom, dtTo).Result;
                loadMapFromServer(t, loadServerDefaults);
                return true;
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod()!.Name}. Message: {e.Message}");
                // CreateFromCardImage ignores this return value.
                return false;
            }
        }
    }
}
