/*
 * Looks up a driver's employment type by card or registration number, builds the driver's
 * employment map from a card image, and saves that map to the local database and the server.
 * CreateDriversEmploymentMap must run first: it stores the member code in _memCode, and both save
 * methods read it from there. If no member is found, it sends a MemberNotFoundMessage built from
 * the driver's name and returns null. SaveToServer reduces the map to a string with one character
 * per day and posts it together with the employment info. UpdateEmploymentMap marks days chosen by
 * the user as employed and reports whether anything needs uploading.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Windows;
using TachoFile;
using TMClientWPF.Data;
using TMClientWPF.Helpers;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Models.Card;
using TMClientWPF.Settings;

namespace TMClientWPF.Service
{
    public class EmploymentMapService : IEmploymentMapService, IService
    {
        private readonly ILoggingService _logger;
        private readonly ITachomasterApiService _tachomasterApiService;
        private readonly IRestService _restService;
        private readonly IDatabaseService _databaseService;
        private readonly ICardImageDecoder _cardImageDecoder;
        private readonly TimeProvider _timeProvider;
        /// <summary>
        /// Stays 0 until CreateDriversEmploymentMap finds a member, and SaveToLocalDb writes
        /// nothing while it is 0. SaveToServer uses this value for the map, not its own memCode
        /// argument.
        /// </summary>
        private int _memCode;
        public EmploymentTypes? LastReadEmploymentType { get; private set; }

        public EmploymentMapService(ILoggingService logger, ITachomasterApiService tachomasterApiService,
            IRestService restService, IDatabaseService databaseService, ICardImageDecoder cardImageDecoder,
            TimeProvider timeProvider)
        {
            _logger = logger;
            _tachomasterApiService = tachomasterApiService;
            _restService = restService;
            _databaseService = databaseService;
            _cardImageDecoder = cardImageDecoder;
            // A null provider falls back to the system clock, which is then passed on to the map
            // building.
            _timeProvider = timeProvider ?? TimeProvider.System;
        }

        public CardEmployMap CreateDriversEmploymentMap(TgCardImg drvCardImg, string driverName, DateTime driverDob)
        {
            if (drvCardImg == null)
                return null;

            var cardOrRegNo = drvCardImg.CardOrRegNo;

            var mem = _tachomasterApiService.GetEmployeeType(cardOrRegNo);
            if (mem == null)
            {
                /* Member not found, so send Messenger alert */

                var driverFirstname = "";
                var driverSurname = "";
                // The last space-separated word becomes the surname and the rest become the first
                // names, after commas are removed. For example, "Smith, John Paul" becomes "Smith
                // John Paul", giving first names "Smith John" and surname "Paul". A name with no
                // space leaves both parts empty.
                if (!string.IsNullOrWhiteSpace(driverName) && driverName.Contains(' '))
                {
                    driverName = driverName.Replace(",", string.Empty);
                    var names = driverName.Split(' ');
                    var namesList = new List<string>();
                    foreach (var name in names)
                    {
                        // This compares by value, so any word equal to the last word is also taken
                        // as the surname and left out of the first names.
                        if (name == names.Last())
                        {
                            driverSurname = name;
                        }
                        else
                        {
                            namesList.Add(name);
                        }
                    }

                    driverFirstname = string.Join(" ", namesList);
                }
                WeakReferenceMessenger.Default.Send(new MemberNotFoundMessage(driverFirstname, driverSurname, driverDob));
                return null;
            }            
            
            // Enum.Parse throws when the text names no EmploymentTypes member. This line is
            // outside the try block, so that exception reaches the caller.
            LastReadEmploymentType = (EmploymentTypes)Enum.Parse(typeof(EmploymentTypes), mem.EmploymentType);
            _memCode = mem.MemCode;

            _logger.Log(LogLevel.Information, "Employee type = " + mem.EmploymentType);

            try
            {
                _logger.Log(LogLevel.Information, "Loading Employment map...");
                // If building the map throws, the error is logged, a plain string alert is sent
                // through the messenger, and null is returned, just as when no member is found.
                var cardEmployMap = CardEmployMap.CreateFromCardImage(drvCardImg, _tachomasterApiService, _restService, _logger, _cardImageDecoder, _timeProvider);
                cardEmployMap.EmploymentType = mem;
                return cardEmployMap;
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod().Name}. Message: {e.Message}");
                WeakReferenceMessenger.Default.Send("Employment map could not be loaded!");
                return null;
            }
        }

        private bool SetEmploymentMap(TEmploymentMap tMap)
        {
            var success = true; 
            var endpointUri = "Member/InsertEmploymentMap";

            // The member code is sent as a string here, while SetEmploymentInfo sends it as a
            // number.
            dynamic obj = new
            {
                memCode = tMap.MemCode.ToString(),
                dtFrom = tMap.DtFrom,
                dtTo = tMap.DtTo,
                map = tMap.Map
            };
            var jsonString = JsonConvert.SerializeObject(obj);
            var payload = new StringContent(jsonString, Encoding.UTF8, "application/json");
            // Blocks on the asynchronous request until the response arrives.
            var response = _restService.GetRequest(endpointUri, "POST", payload, true).Result;

            if (response.StatusCode == HttpStatusCode.OK)
            {
                success = true;
            }
            else
            {
                // A non-OK status is only logged as a warning; no exception is thrown.
                _logger.Log(LogLevel.Warning, ProblemDetailsReader.DescribeFailureAsync(response, endpointUri).GetAwaiter().GetResult());
            }

            return success;
        }

        private bool SetEmploymentInfo(int memCode, int? agency, int? contract, int? site)
        {
            bool success = true;

            var endpointUri = "Member/SetEmploymentMapInfo";
            dynamic obj = new
            {
                memCode,
                agency,
                contract,
                site
            };
            
            var jsonString = JsonConvert.SerializeObject(obj);
            var payload = new StringContent(jsonString, Encoding.UTF8, "application/json");
            var response = _restService.GetRequest(endpointUri, "POST", payload, true).Result;

            if (response.StatusCode == HttpStatusCode.OK)
            {
                success = true;
            }
            else
            {
                _logger.Log(LogLevel.Warning, ProblemDetailsReader.DescribeFailureAsync(response, endpointUri).GetAwaiter().GetResult());
            }
            
            return success;
        }

        /// <summary>
        /// Callers cannot await this method. Nothing is written until a member has been found
        /// (_memCode &gt; 0), and then one row is written per day, in place of the member's row for
        /// that day.
        /// </summary>
        public async void SaveToLocalDb(CardEmployMap cardEmployMap)
        {
            if (_memCode > 0)
            {
                foreach (var employedDay in cardEmployMap.Values)
                {
                    // Each day's row is keyed to the stored _memCode, not to anything carried on
                    // the map itself.
                    var cardEmployMap1 = new TgCardEmployMap
                    {
                        MemCode = _memCode,
                        MapDay = employedDay.Day,
                        Employed = employedDay.Employed,
                        TachoData = employedDay.TachoData,
                        VehMatch = employedDay.VehicleMatch,
                        ServerStates = employedDay.ServerState
                    };

                    var dumbList = await _databaseService.Database.GetAllAsync<TgCardEmployMap>();
                    await _databaseService.Database.AddOrReplaceItemAsync(cardEmployMap1);
                }
            }
        }

        public void SaveToServer(CardEmployMap cardEmployMap, int memCode, int? agency, int? contract, int? site)
        {
            // The map is only posted when the card has days. The employment info below is posted
            // in either case.
            if (cardEmployMap.GotDays == true)
            {
                var tEmploymentMap = new TEmploymentMap();
                tEmploymentMap.MemCode = _memCode;
                tEmploymentMap.DtFrom = cardEmployMap.FirstDay;
                tEmploymentMap.DtTo = cardEmployMap.LastDay;
                tEmploymentMap.Map = string.Empty;

                foreach (var employedDay in cardEmployMap.Values)
                {
                    // A vehicle match takes precedence over the employed flag. For example, the
                    // days (vehicle match), (employed), (not employed) encode as "v10". Characters
                    // follow the order of Values, covering FirstDay to LastDay.
                    if (employedDay.VehicleMatch == true)
                        tEmploymentMap.Map += "v";
                    else
                        tEmploymentMap.Map += employedDay.Employed == true ? "1" : "0";
                }

                SetEmploymentMap(tEmploymentMap);
            }

            SetEmploymentInfo(memCode, agency, contract, site);
        }
        public bool UpdateEmploymentMap(CardEmployMap cardEmployMap, SortedList<DateTime, EmploymentState> result)
        {
            var needsUpload = false;
            foreach (var employMapDay in cardEmployMap)
            {
                // Only days that are present in result with the NewlySelected state are changed.
                // Other states never clear Employed, and days missing from result are left as they
                // are. The method returns true if at least one day was set.
                if (result.ContainsKey(employMapDay.Key) && result[employMapDay.Key] == EmploymentState.NewlySelected)
                {
                    employMapDay.Value.Employed = true;
                    needsUpload = true;
                }
            }
            
            return needsUpload;
        }
    }
}
