/*
 * Reads and writes the tachograph files on a driver card through a PC/SC reader, using the
 * directory, file, read and write helpers of TachoSmartCard. The application identification is
 * read first for the card's generation. Its parsed counts feed GetDriverCardFileListG1 or G2,
 * which fill FileList, and ReadCard then reads every listed file in one pass. Other methods call
 * CheckConnected, select the tachograph directory, select one file and read or write a fixed byte
 * range. They cover holder identification, activities, specific conditions and the card-download
 * file, where writeLastCardDownload stores the Unix time that GetLastCardDownloadDate reads.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using PCSC;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen1;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using TMClientWPF.Helpers;
using TMClientWPF.Messages;
using TMClientWPF.Service;

namespace TMClientWPF.Models.Card
{
    /// <summary>
    /// Driver-card variant of TachoSmartCard; which file list it builds depends on the generation
    /// whose application identification was parsed.
    /// </summary>
    public class DriverSmartCard : TachoSmartCard
    {
        /// <summary>
        /// Length range of the TLV-encoded generation 2 smart card certificates.
        /// </summary>
        public const int Gen2CertificateMinLength = 204;
        public const int Gen2CertificateMaxLength = 341;

        /// <summary>
        /// Stays null until GetDriverCardFileListG1 or G2 runs with a non-null appId; a null appId
        /// leaves any earlier list in place, and GetDriverCardSize and ReadCard treat null as
        /// nothing to read.
        /// </summary>
        public List<CardFileDefinition> FileList;

        // EF Card_Download
        protected byte[] FileCardDownload = new byte[] { 0x05, 0x0E };

        public DriverSmartCard(ILoggingService logger, INavigationService navigationService, IPreferencesService preferencesService, IDatabaseService databaseService) : base(logger, navigationService, preferencesService, databaseService)
        {
        }

        /// <summary>
        /// Sums the maximum byte length of every file in <see cref="FileList"/>.
        /// </summary>
        public int GetDriverCardSize()
        {
            // Returns 0 when FileList is null or empty.
            int totalSize = 0;
            if (FileList != null)
            {
                foreach (var file in FileList)
                {
                    totalSize += file.MaxLength;
                }
            }

            return totalSize;
        }

        /// <summary>
        /// Builds the 13 Gen1 file definitions, each with the two file-id bytes shown in its
        /// trailing comment. The record-based files take their counts from appId, so
        /// GetApplicationIdentificationG1 must succeed first.
        /// </summary>
        public void GetDriverCardFileListG1(DriverCardApplicationIdentification appId)
        {
            if (appId == null)
            {
                _logger.Log(LogLevel.Warning, "Unable to get file list for card read. appId is null");
                return;
            }

            // Initial Capacity set to 13
            // https://csharpindepth.com/articles/Performance#setting-exact-initial-size
            FileList = new(13)
            {
                new CardFileDefinition("EF Application_Identification", 0x05, 0x01, true, Gen1SigLength, 10),     // 5 01
                new CardFileDefinition("EF Card_Certificate", 0xC1, 0x00, false, NoSig, 194),             // C1 00
                new CardFileDefinition("EF CA_Certificate", 0xC1, 0x08, false, NoSig, 194),               // C1 08
                new CardFileDefinition("EF Identification", 0x05, 0x20, true, Gen1SigLength, 143),                // 5 20
                new CardFileDefinition("EF Driving_Licence_Info", 0x05, 0x21, true, Gen1SigLength, 53),           // 5 21
                new CardFileDefinition("EF Events_Data", 0x05, 0x02, true, Gen1SigLength, 0, 1728, 144, appId.NoEventsPerType), // 5 02
                new CardFileDefinition("EF Faults_Data", 0x05, 0x03, true, Gen1SigLength, 0, 1152, 48, appId.NoFaultsPerType),   // 5 03
                new CardFileDefinition("EF Driver_Activity_Data", 0x05, 0x04, true, Gen1SigLength, 4, 13780, 1, appId.CardActivityLengthRange),  // 5 04
                new CardFileDefinition("EF Vehicles_Used", 0x05, 0x05, true, Gen1SigLength, 2, 6202, 31, appId.NoOfCardVehicleRecords),  // 5 05
                new CardFileDefinition("EF Places", 0x05, 0x06, true, Gen1SigLength, 1, 1121, 10, appId.NoOfPlaceRecords),               // 5 06
                new CardFileDefinition("EF Current_Usage", 0x05, 0x07, true, Gen1SigLength, 19),                 // 5 07
                new CardFileDefinition("EF Control_Activity_Data", 0x05, 0x08, true, Gen1SigLength, 46),         // 5 08
                new CardFileDefinition("EF Specific_Conditions", 0x05, 0x22, true, Gen1SigLength, 280),          // 5 22
            };
        }

        /// <summary>
        /// Gen2 counterpart with 17 entries: it adds the card-download, vehicle-units and GNSS
        /// files, and it uses three TLV certificate entries whose lengths are bounded only by the
        /// Gen2 certificate range. Counts come from the CardAIFields and Gen2Fields parts of appId,
        /// except VehicleUnits_Used, which uses a fixed 200.
        /// </summary>
        public void GetDriverCardFileListG2(VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2.DriverCardApplicationIdentification appId)
        {
            if (appId == null)
            {
                _logger.Log(LogLevel.Warning, "Unable to get file list for card read. appId is null");
                return;
            }

            // Initial Capacity set to 17
            // https://csharpindepth.com/articles/Performance#setting-exact-initial-size
            FileList = new(17)
            {
                new CardFileDefinition("EF Application_Identification", 0x05, 0x01, true, Gen2SigLength, 17),        // 5 01

                CardFileDefinition.Tlv("EF Card_Sign_Certificate", 0xC1, 0x01, Gen2CertificateMinLength, Gen2CertificateMaxLength),    // C1 01
                CardFileDefinition.Tlv("EF CA_Certificate", 0xC1, 0x08, Gen2CertificateMinLength, Gen2CertificateMaxLength),           // C1 08
                CardFileDefinition.Tlv("EF Link_Certificate", 0xC1, 0x09, Gen2CertificateMinLength, Gen2CertificateMaxLength),         // C1 09

                new CardFileDefinition("EF Identification", 0x05, 0x20, true, Gen2SigLength, 143),   // 5 20
                new CardFileDefinition("EF Card_Download", 0x05, 0x0E, true, Gen2SigLength, 4),      // 5 0E
                new CardFileDefinition("EF Driving_Licence_Info", 0x05, 0x21, true, Gen2SigLength, 53),      // 5 21
                new CardFileDefinition("EF Events_Data", 0x05, 0x02, true, Gen2SigLength, 0, 3168, 24, appId.CardAIFields.NoEventsPerType, 11), // 5 02
                new CardFileDefinition("EF Faults_Data", 0x05, 0x03, true, Gen2SigLength, 0, 1152, 24, appId.CardAIFields.NoFaultsPerType, 2),  // 5 03
                new CardFileDefinition("EF Driver_Activity_Data", 0x05, 0x04, true, Gen2SigLength, 4, 13780, 1, appId.CardAIFields.ActivityStructureLength), // 5 04
                new CardFileDefinition("EF Vehicles_Used", 0x05, 0x05, true, Gen2SigLength, 2, 9602, 48, appId.CardAIFields.NoOfCardVehicleRecords), // 5 05
                new CardFileDefinition("EF Places", 0x05, 0x06, true, Gen2SigLength, 2, 2354, 21, appId.CardAIFields.NoOfPlaceRecords),              // 5 06
                new CardFileDefinition("EF Current_Usage", 0x05, 0x07, true, Gen2SigLength, 19),     // 5 07
                new CardFileDefinition("EF Control_Activity_Data", 0x05, 0x08, true, Gen2SigLength, 46),     // 5 08
                new CardFileDefinition("EF Specific_Conditions", 0x05, 0x22, true, Gen2SigLength, 2, 562, 5, appId.Gen2Fields.NoOfSpecificConditionRecords), // 5 22
                new CardFileDefinition("EF VehicleUnits_Used", 0x05, 0x23, true, Gen2SigLength, 2, 2002, 10, 200), // 5 23
                new CardFileDefinition("EF GNSS_Places", 0x05, 0x24, true, Gen2SigLength, 2, 6050, 18, appId.Gen2Fields.NoOfGNSSADRecords), // 5 24
            };
        }

        /// <summary>
        /// Reads every file in FileList through ReadFiles into one byte array; if FileList is null
        /// no read happens, the result is null and ReadTime stays zero.
        /// </summary>
        public byte[] ReadCard(SCardReader sc, byte[] directory, out TimeSpan ReadTime, bool resetByteCounter = true)
        {
            byte[] data = null;
            ReadTime = new TimeSpan();

            // Make sure card is connected
            CheckConnected();

            // Read card
            if (FileList != null)
            {
                // ToArray hands ReadFiles its own array, so reassigning FileList during the read
                // does not change which files are read.
                ReadFiles(FileList.ToArray(), sc, directory, out data, out ReadTime, resetByteCounter);
            }

            return data;
        }

        /// <summary>
        /// Reads the 10-byte Gen1 record from TachoDirectory. CurrentTachoDirectory is set inside
        /// the parse callback, so it changes only after a successful read, and parse exceptions
        /// reach the caller.
        /// </summary>
        public DriverCardApplicationIdentification GetApplicationIdentificationG1(SCardReader sc)
        {
            return ReadApplicationIdentification(sc, TachoDirectory, 10, data =>
            {
                CurrentTachoDirectory = TachoDirectory;
                return DriverCardApplicationIdentification.Read(new PackedAlignedReaderStream(new MemoryStream(data)));
            });
        }

        /// <summary>
        /// Reads the 17-byte Gen2 record from TachoDirectoryG2. Unlike the Gen1 method, it leaves
        /// CurrentTachoDirectory untouched and turns any exception into a logged error and a null
        /// result.
        /// </summary>
        public VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2.DriverCardApplicationIdentification GetApplicationIdentificationG2(SCardReader sc)
        {
            try
            {
                return ReadApplicationIdentification(sc, TachoDirectoryG2, 17, data =>
                    VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen2.DriverCardApplicationIdentification.Read(new PackedAlignedReaderStream(new MemoryStream(data))));
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{MethodBase.GetCurrentMethod().Name}. Message: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Selects the application-identification file and parses it, reconnecting and
        /// retrying when the card was reset during the read.
        /// </summary>
        private T ReadApplicationIdentification<T>(
            SCardReader sc,
            byte[] directory,
            int dataLength,
            Func<byte[], T> parse) where T : class
        {
            // Shared by both generations; the lengths 10 and 17 passed in match the
            // application-identification entries of the two file lists. The result stays null
            // unless an attempt reaches parse.
            T appId = null;

            // The 3 passed here is the attempt limit and is repeated in the retry log message, so
            // change both together; ReconnectAfterReset is supplied as the reconnect step.
            CardResetRecovery.Run(
                3,
                () =>
                {
                    appId = null;

                    if (!SelectDirectory(directory, sc))
                    {
                        // Each failure reports whether LastSCardError counts as a recoverable
                        // reset, which is what CardResetRecovery uses to tell a reset worth
                        // retrying from a plain failure.
                        return ResetOutcome.Failed(CardResetRecovery.IsRecoverableReset(LastSCardError));
                    }

                    if (!SelectFile(FileApplicationId, sc))
                    {
                        return ResetOutcome.Failed(CardResetRecovery.IsRecoverableReset(LastSCardError));
                    }

                    // Read application identification
                    if (!GetData(sc, 0, 0, dataLength, out byte[] data) || data == null)
                    {
                        // A read that succeeds but yields a null buffer is treated as a failure
                        // too, so parse never receives null.
                        return ResetOutcome.Failed(CardResetRecovery.IsRecoverableReset(LastSCardError));
                    }

                    // Reached only after the directory select, the file select and the read have
                    // all succeeded.
                    appId = parse(data);
                    return ResetOutcome.Success();
                },
                () => ReconnectAfterReset(sc),
                attempt => _logger.Log(
                    LogLevel.Warning,
                    $"Card was reset while reading application identification. Reconnecting and retrying (attempt {attempt} of {3}).")
            );

            return appId;
        }

        /// <summary>
        /// Reads the first 4 bytes of EF Card_Download in TachoDirectory; if GetData leaves data
        /// null, the decoder returns a null date.
        /// </summary>
        public DateTime? GetLastCardDownloadDate(SCardReader sc)
        {
            byte[] data = new byte[0];

            // Make sure card is connected
            CheckConnected();

            // Select TACHO directory
            SelectDirectory(TachoDirectory, sc);

            // Select EF Card Download file (05 0E)
            SelectFile(FileCardDownload, sc);

            // Read card: first 4 bytes: last card download date
            GetData(sc, 0, 0, 4, out data);

            return DecodeLastCardDownloadDate(data);
        }

        /// <summary>
        /// Decodes the four-byte EF Card Download value into the last card download date, or
        /// <c>null</c> when no data was read.
        /// </summary>
        internal static DateTime? DecodeLastCardDownloadDate(byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            return TimeReal.Read(
                new PackedAlignedReaderStream(new MemoryStream(data)),
                TimeReal.ETimeLength.FourByte).Time;
        }

        /// <summary>
        /// Reads bytes 65 to 142 of the identification file, the last 78 of the 143 bytes listed
        /// for it, and parses them as the card-holder identification. A null read logs a warning
        /// and returns null.
        /// </summary>
        public DriverCardHolderIdentification GetDriverCardHolderIdentification(SCardReader sc)
        {
            byte[] data = new byte[0];

            DateTime start = DateTime.Now;

            // Make sure card is connected
            CheckConnected();

            // Select TACHO directory
            SelectDirectory(TachoDirectory, sc);

            // Select file: Driver identification
            SelectFile(FileCardId, sc);

            // Read card: 78 bytes starting at byte 65
            GetData(sc, 0, 65, 78, out data);

            if (data == null)
            {
                _logger.Log(LogLevel.Warning, "Unable to retrieve driver information from card.");
                return null;
            }

            DriverCardHolderIdentification driver = DriverCardHolderIdentification.Read(new PackedAlignedReaderStream(new MemoryStream(data)));
            // Elapsed time covers everything from before CheckConnected to after parsing, and is
            // written to the console.
            TimeSpan duration = DateTime.Now.Subtract(start);

            Console.WriteLine("Time: " + duration.TotalMilliseconds.ToString());
            return driver;
        }

        /// <summary>
        /// Splits u into 4 bytes, most significant first; for example 0x12345678 gives 12 34 56 78.
        /// </summary>
        byte[] ToBytes(uint u)
        {
            return new byte[]
            {
                (byte) (u >> 24),
                (byte) (u >> 16),
                (byte) (u >>  8),
                (byte) u
            };
        }

        /// <summary>
        /// Reads the Gen1 activity file, sized by appId.CardActivityLengthRange. A null appId sends
        /// a re-insert alert through the messenger and returns null without touching the card.
        /// </summary>
        public CardDriverActivity GetActivitiesG1(SCardReader sc, DriverCardApplicationIdentification appId)
        {
            if (appId == null)
            {
                WeakReferenceMessenger.Default.Send(new GenericAlertMessage(ViewModels.ViewModelResources.RtStatus.Error, "Error reading card. Please re-insert to try again.", 3000));
                return null;
            }

            CardFileDefinition fileActivities = new CardFileDefinition("EF Driver_Activity_Data", 0x05, 0x04, true, 0, 4, 13780, 1, appId.CardActivityLengthRange);
            byte[] data = new byte[0];
            // Sized to the activity area alone; the copy below drops the 5 prefix bytes so
            // CardDriverActivity sees only the 13780 activity bytes.
            byte[] activityData = new byte[13780];

            ReadFile(fileActivities, sc, out data);

            // Activity data set will also contain first five bytes: Order, Pointer
            if (data.Length != 13785)
            {
                // Any length other than 13785, which is the 5-byte prefix plus 13780 bytes, yields
                // null.
                return null;
            }

            // Copy data
            Array.Copy(data, 5, activityData, 0, 13780);
            return CardDriverActivity.Read(new PackedAlignedReaderStream(new MemoryStream(activityData)), appId.CardActivityLengthRange);
        }

        public List<SpecificConditionRecord> GetSpecificConditionsG1(SCardReader sc, DriverCardApplicationIdentification appId)
        {
            // G1: 56 records of 5 bytes = 280.
            CardFileDefinition fileSpecificConditions = new CardFileDefinition("EF Specific_Conditions", 0x05, 0x22, true, Gen1SigLength, 280);

            byte[] data = new byte[0];
            byte[] specificConditionsData = new byte[280];

            ReadFile(fileSpecificConditions, sc, out data);
            // Skips the first 5 bytes of the read buffer and takes the next 280; a buffer shorter
            // than 285 bytes makes Array.Copy throw.
            Array.Copy(data, 5, specificConditionsData, 0, 280);

            PackedAlignedReaderStream stream = new PackedAlignedReaderStream(new MemoryStream(specificConditionsData));
            SpecificConditions specificConditions = new SpecificConditions();
            specificConditions.Read(stream, 56); // 56 * 5 = 280 byte

            return specificConditions.SpecificConditionRecords;
        }

        /// <summary>
        /// Stores the current Unix time, as the 4 big-endian bytes from ToBytes, at offset 0 of EF
        /// Card_Download in TachoDirectory. These are the same bytes that GetLastCardDownloadDate
        /// reads back.
        /// </summary>
        public void writeLastCardDownload(SCardReader sc)
        {
            byte[] timestamp = new byte[4];

            // GET UNIX TIMESTAMP
            uint timeStamp = (uint)TachographUtilities.GetUnixTimeStamp();
            timestamp = this.ToBytes(timeStamp);

            // Make sure card is connected
            CheckConnected();

            // Select TACHO directory
            SelectDirectory(TachoDirectory, sc);

            // Select 05 0E
            SelectFile(FileCardDownload, sc);

            // Write 4 bytes
            writeData(sc, 0, 0, timestamp);
        }
    }
}
