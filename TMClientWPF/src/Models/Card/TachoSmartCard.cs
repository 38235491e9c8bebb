/*
 * Adds tachograph-specific reads on top of the shared SmartCard logic: a fixed list of header file
 * definitions, a Gen2 check and reading of the card identification block. Each read works on an
 * SCardReader passed in by the caller. It selects a directory before a file, because smart card
 * file selection works within the currently selected directory. It then parses the raw bytes into
 * a CardIdentification. The injected services are held in protected fields so derived classes can
 * use them.
 */
using Microsoft.Extensions.Logging;
using PCSC;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMClientWPF.Service;

namespace TMClientWPF.Models.Card
{
    public class TachoSmartCard : SmartCard
    {
        /// <summary>
        /// Static field shared by every instance; it is read here and passed into each header
        /// CardFileDefinition, and while never assigned it holds 0.
        /// </summary>
        public static int NoSig;

        protected readonly ILoggingService _logger;
        protected readonly INavigationService _navigationService;
        protected readonly IPreferencesService _preferencesService;
        protected readonly IDatabaseService _databaseService;

        protected byte[] FileApplicationId = new byte[] { 0x05, 0x01 };
        /// <summary>
        /// Two-byte identifier passed to SelectFile when the card identification block is read.
        /// </summary>
        protected byte[] FileCardId = new byte[] { 0x05, 0x20 };
        protected byte[] ActivityData = new byte[] { 0x05, 0x04 };

        public TachoSmartCard(ILoggingService logger, INavigationService navigationService, IPreferencesService preferencesService, IDatabaseService databaseService) : base(logger)
        {
            _logger = logger;
            _navigationService = navigationService;
            _preferencesService = preferencesService;
            _databaseService = databaseService;
        }

        public CardFileDefinition[] GetCardHeaderFileList()
        {
            // A new list and array are built on each call, so a caller may alter the result
            // without affecting later calls.
            var header = new List<CardFileDefinition>
            {
                // EF ICC
                new CardFileDefinition("EF ICC", 0x00, 0x02, false, NoSig, 25),
                // EF IC
                new CardFileDefinition("EF IC", 0x00, 0x05, false, NoSig, 8)
            };
            return header.ToArray();
        }

        // check to see if card is Gen2
        public bool IsGen2Card(SCardReader sc, SCardContext context)
        {
            // Any exception while selecting the Gen2 directory is logged and reported as false, so
            // a failed read looks the same as a card without that directory.
            try
            {
                return this.SelectDirectory(SmartCard.TachoDirectoryG2, sc);
            }
            catch (Exception e)
            {
                _logger.Log(LogLevel.Error, "Exception thrown in " + GetType().Name + "." + MethodBase.GetCurrentMethod().Name + ". Message: " + e.Message);
                return false;
            }
        }

        public CardIdentification GetCardIdentification(SCardReader sc)
        {
            byte[] CardDataBytes = new byte[0];

            var dateTimePre = DateTime.Now;
            CheckConnected();

            // The directory is selected first because the following file selection works within
            // it; reversing the order would address the wrong file.
            SelectDirectory(SmartCard.TachoDirectory, sc);
            SelectFile(FileCardId, sc);

            GetData(sc, 0, 0, 65, out CardDataBytes);

            // A null buffer means the read failed; returning null instead of parsing means callers
            // must handle a null result.
            if (CardDataBytes == null)
            {
                _logger.Log(LogLevel.Warning, "failed to read card data file.");
                return null;
            }

            // Always parses the bytes as driver-card identification, whatever card is actually
            // inserted.
            var card = CardIdentification.Read(new VelvoVex.Tachomaster.TachoUtilities.TachoDigital.PackedAlignedReaderStream(new System.IO.MemoryStream(CardDataBytes)), EquipmentTypeCode.Driver);

            // The elapsed read time goes to the console, not to the injected logger.
            var dateTimePost = DateTime.Now.Subtract(dateTimePre);
            Console.WriteLine("Time: " + dateTimePost.TotalMilliseconds.ToString());
            return card;
        }
    }
}
