/*
 * Reads elementary files from a smart card through a PC/SC reader and joins them into one byte
 * image. ReadFiles walks a list of file definitions and, for each one, selects the directory when
 * needed and calls ReadFile inside a reset-recovery loop that can reconnect the reader. ReadFile
 * selects the file, can ask the card to hash it, reads it in chunks with GetData and puts a
 * five-byte header from CreateFileHeader in front; signed files also get a signature block. TLV
 * files go through ReadTlvFile, which reads a header first to learn the length. The fields
 * currentDirectory, currentFile, bytesRead and LastSCardError carry state between these calls;
 * most card traffic goes through Send and the virtual Transmit.
 */
using PCSC;
using VelvoVex.Core.SmartCard.Pcscsharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VelvoVex.Core.SmartCard.Pcscsharp.Functions;
using System.Runtime.CompilerServices;
using TMClientWPF.Helpers;
using TMClientWPF.Service;
using VelvoVex.Core.SmartCard.Pcscsharp.Model;
using Timeout = System.Threading.Timeout;

namespace TMClientWPF.Models.Card
{
    public class SmartCard
    {
        /// <summary>
        /// ReadFile treats a definition whose SignatureLength equals this value as unsigned: it
        /// sends no hash command and appends no signature block.
        /// </summary>
        public static int NoSig;
        /// <summary>
        /// Reads address a file by page and start offset, where page = offset / 256 and start =
        /// offset % 256; offset 600 gives page 2, start 88. CreateFileHeader splits lengths by the
        /// same size.
        /// </summary>
        private const int pageSize = 256;
        /// <summary>
        /// Also used as the first command byte in PerformFileHash and as the 0x80 threshold between
        /// short and long form lengths in ParseTlvTotalLength.
        /// </summary>
        public const int FileSignatureLength = 128;
        /// <summary>
        /// A nonzero handle is what CardConnected tests; cardDisconnect sets it back to zero.
        /// </summary>
        private uint card = 0;
        private uint activeProtocol = 0;
        /// <summary>
        /// Holds raw error codes from the WinSCard calls, plus the set values 0xFFFFFFFF from
        /// establishContext and 1 from CardConnect.
        /// </summary>
        private uint lastError = 0;
        public static int Gen1SigLength = 128;
        public static int Gen2SigLength = 64;
        /// <summary>
        /// Running count of bytes returned by GetData, including the two status bytes of each
        /// response. CardConnect resets it, and so does ReadFiles when resetByteCounter is true.
        /// </summary>
        private int bytesRead = 0;

        /// <summary>
        /// The selected directory and file, each packed big-endian by ToLong; zero means nothing is
        /// selected. Disconnect, CloseCard and ReconnectAfterReset clear both, and ReadFiles
        /// compares currentDirectory to skip a redundant directory select.
        /// </summary>
        private ulong currentDirectory = 0;
        private ulong currentFile = 0;
        /// <summary>
        /// Six bytes cover a 2-byte tag, one length prefix byte and up to three length bytes, which
        /// is the longest form ParseTlvTotalLength accepts.
        /// </summary>
        private const int tlvHeaderLength = 6;
        /// <summary>
        /// ReadTlvFile uses this count of two to trim the status word off the header response.
        /// </summary>
        private const int tlvTagLength = 0x02;
        /// <summary>
        /// File type byte written at header index 2 for Gen1 data; the other three types are the
        /// instance fields further down.
        /// </summary>
        private const byte FileTypeG1Data = 0x00;
        /// <summary>
        /// Static, so every instance shares it, and each constructor call sets it back to
        /// TachoDirectory.
        /// </summary>
        public static byte[] CurrentTachoDirectory = null;
        protected TMClientWPF.Service.ILoggingService logger;

        /// <summary>
        /// Attempt limit passed to CardResetRecovery.Run for each file in ReadFiles.
        /// </summary>
        protected const int MaxResetRecoveryAttempts = 3;

        /// <summary>
        /// Set by every Send and reset to Success by ReconnectAfterReset. ReadTlvFile and ReadFiles
        /// read it to tell a transport or reset failure apart from a card that merely refused a
        /// command.
        /// </summary>
        protected PCSC.SCardError LastSCardError { get; private set; }

        /// <summary>
        /// Raised after each successful GetData, once bytesRead has been updated.
        /// </summary>
        public event EventHandler BytesReadChanged;
        /// <summary>
        /// Expression-bodied, so each access returns a new array that callers can change without
        /// affecting later reads.
        /// </summary>
        public static byte[] TachoDirectoryG2 => new byte[] { 0xFF, 0x53, 0x4D, 0x52, 0x44, 0x54 }; // SMRDT
        public static byte[] TachoDirectory => new byte[] { 0xFF, 0x54, 0x41, 0x43, 0x48, 0x4F }; // TACHO

        /// <summary>
        /// Largest chunk requested per read, since the expected-length byte of a short APDU is one
        /// byte. A 600-byte file is read as 255, 255 and 90.
        /// </summary>
        private int maxBytes = 0xFF;
        /// <summary>
        /// Select and hash commands ask for no response data, so a successful response is exactly
        /// these two bytes, and the code compares the whole response to them.
        /// </summary>
        private byte[] success = new byte[] { 0x90, 0x00 };
        private nint context = nint.Zero;
        private string reader = "";
        protected uint defaultProtocol = (uint)(SCardProtocol.T0 | SCardProtocol.T1); // Used to initiate the ICC

        // ElementaryFile.FileID;
        private byte[] FileCardId = new byte[] { 0x05, 0x20 };
        private byte[] FileInfoId = new byte[] { 0x2F, 0x01 };
        private byte[] ExtendedLengthId = new byte[] { 0x00, 0x06 };
        private byte[] ExtendedLengthInfoHeader = new byte[] { 0x7f, 0x66, 0x08 };
        private byte[] ExtendedLengthSupport = new byte[] { 0x02, 0x01, 0x01 };


        /// <summary>
        /// Type bytes for Gen1 signatures and Gen2 data and signatures; CreateFileHeader picks one
        /// from the current directory and the sig flag.
        /// </summary>
        private byte FileTypeG1Sig = 0x01;
        private byte FileTypeG2Data = 0x02;
        private byte FileTypeG2Sig = 0x03;
        /// <summary>
        /// Cleared at the start of ReadFile and filled by failing reads. ReadFiles throws with this
        /// text, or a generic one when it is empty.
        /// </summary>
        public string ErrorMessage = string.Empty;

        public SmartCard(TMClientWPF.Service.ILoggingService logger)
        {
            // Sets the shared static for every instance, not just this one.
            CurrentTachoDirectory = SmartCard.TachoDirectory;
            this.logger = logger;
        }

        /// <summary>
        /// Indicate wether there is context
        /// </summary>
        public bool GotContext
        {
            get
            {
                // True once the context handle is nonzero.
                return context != nint.Zero;
            }
        }

        /// <summary>
        /// Indicates wether there is a card connected or not
        /// </summary>
        public bool CardConnected
        {
            get { return card != 0; }
        }

        /// <summary>
        /// Last error that occurred, this is cleared when a new operation is sent to the reader 
        /// </summary>
        public uint LastError
        {
            get { return lastError; }
        }

        /// <summary>
        /// Indicated b=the reader is found
        /// </summary>
        public bool GotReader
        {
            // Tests the reader field against the empty string.
            get { return reader != string.Empty; }
        }

        public int BytesRead
        {
            get { return bytesRead; }
        }

        /// <summary>
        /// Get the smart card context used to comunnicate with the reader
        /// </summary>
		public static SCardContext GetContext()
		{
            // Establishes a system-scope context and returns null instead of throwing when that
            // fails; the caller owns and must dispose a returned context.
            var r = new SCardContext();
            try
            {
                r.Establish(PCSC.SCardScope.System);
                return r;
            }
            catch (System.Exception)
            {
                GC.SuppressFinalize(r);
                return null;
            }
        }

        /// <summary>
        /// Establish the context for communication with the reader
        /// </summary>
        /// <returns></returns>
        private bool establishContext()
        {
            if (GotContext)
            {
                // Calling this with a context already present counts as an error: lastError is set
                // to all ones and false is returned.
                lastError = 0xFFFFFFFF;
                return false;
            }

            // The context is acquired only to prove one can be established, then disposed right
            // away. A true result means that test passed.
            SCardContext context = GetContext();

            if (context == null) return false;

            try
            {
                // release context
                context.Dispose();
            }
            catch
            {
            }
            finally
            {
                GC.SuppressFinalize(context);
            }
            // no error
            return true;
        }


        /// <summary>
        /// Disconnect the card
        /// </summary>
        /// <returns>returns false if an error occurred</returns>
        private bool cardDisconnect()
        {
            // On failure the handle and selection are left as they were and the error is stored;
            // the state is cleared only after a successful disconnect.
            uint r = WinSCard.SCardDisconnect(card, 1);

            if (r != 0)
            {
                // store last error
                lastError = r;
                return false;
            }

            card = 0;
            currentDirectory = 0;
            currentFile = 0;
            return true;
        }


        /// <summary>
        /// Sent a command to  the card
        /// </summary>
        /// <param name="cls">The class</param>
        /// <param name="ins">The inst</param>
        /// <param name="p1">parameter 1</param>
        /// <param name="p2">parameter 2</param>
        /// <param name="data">Data to be send, can be null</param>
        /// <param name="retLength">bytes to be expected back</param>
        /// <param name="retData">data returned by the reader, note SW1 SW2 is not included here</param>
        /// <returns></returns>
        protected bool cardTransmit(byte cls, byte ins, byte p1, byte p2, byte[] data, int retLength, out byte[] retData)
        {
            // Builds and sends a short APDU over the raw card handle. When retLength is -1 the
            // command is just the 4 header bytes and only a 2-byte status word is expected.
            // Otherwise the response buffer is retLength + 2 bytes. With data, byte 4 holds the
            // data length, followed by the data, e.g. 3 data bytes give [cls ins p1 p2 03 d0 d1
            // d2]. Without data, byte 4 is the expected length.
            retData = new byte[0];
            IntPtr pioSendPci = new IntPtr(0);
            
            uint sendLength;
            uint recLength = (uint)(retLength + 2);

            SCardIORequest pioRecvPci = new SCardIORequest();
            pioRecvPci.Protocol = activeProtocol;
            pioRecvPci.PciLength = 8; // only works with a pci length of 8
            int extraData = 5;
            if (retLength == -1)
            {
                extraData = 4;
                recLength = 2;
            }

            if (data != null) extraData += data.Length;
            byte[] sendBuff = new byte[extraData];
            byte[] recBuff = new byte[(int)recLength];

            // convert to byte array
            sendBuff[0] = cls;
            sendBuff[1] = ins;
            sendBuff[2] = p1;
            sendBuff[3] = p2;

            if (data != null)
            {
                sendBuff[4] = (byte)data.Length;
                sendLength = (uint)(data.Length + 5);

                int i = 5;
                foreach (byte b in data)
                {
                    sendBuff[i] = b;
                    i++;
                }
            }
            else
            {
                if (sendBuff.Length > 4)
                    sendBuff[4] = (byte)retLength;
            }

            LogHex("APDU cmd : ", sendBuff);

            // Transport failures return false and keep the WinSCard code in lastError.
            uint r = WinSCard.SCardTransmit(card, ref pioRecvPci, sendBuff, (uint)sendBuff.Length, pioSendPci, recBuff, out recLength);

            if (r != 0)
            {
                lastError = r;
                return false;
            }

            // A response shorter than two bytes has no status word and returns false without
            // touching lastError.
            if (recLength < 2) return false;

            sendLength = recLength - 2;
            byte sw1 = 0;
            byte sw2 = 0;

            // The status word is the last two received bytes, e.g. a response ending 6A 82 gives
            // returnCode 0x6A82.
            if (recBuff.Length >= 2)
            {
                sw1 = recBuff[recLength - 2];
                sw2 = recBuff[recLength - 1];
            }

            var returnCode = ((sw1 << 8) + sw2);

            // Copies the first recLength - 2 bytes into retData, leaving the status word out.
            if (recBuff.Length > 2)
            {
                retData = new byte[recLength - 2];
                sendLength = 0;
                foreach (byte b in recBuff)
                {
                    if (sendLength >= retData.Length)
                    {
                        break;
                    }
                    retData[sendLength] = b;
                    sendLength++;
                }
            }
            else
            {
                retData = new byte[0];
            }

            // Any status other than 90 00 throws, with the status and the four header bytes in
            // hex, e.g. "6A82" and "00 A4 02 0C". A false return therefore means only a transport
            // failure.
            if (returnCode != 0x9000)
            {
                var errorCode = sw1.ToString("X").PadLeft(2, '0') + sw2.ToString("X").PadLeft(2, '0');
                string apdu4 = cls.ToString("X").PadLeft(2, '0');
                apdu4 += " " + ins.ToString("X").PadLeft(2, '0');
                apdu4 += " " + p1.ToString("X").PadLeft(2, '0');
                apdu4 += " " + p2.ToString("X").PadLeft(2, '0');

                string errorMessage = "cardTransmit returned error : " + errorCode + "  apdu4 : " + apdu4;
                throw new System.Exception(errorMessage);
            }

            return returnCode == 0x9000;
        }

        /// <summary>
        /// Sends UPDATE BINARY (INS D6) with the page in P1, the start offset in P2 and the data
        /// length in Lc, so indata must fit in 255 bytes. Returns true when Send gives a non-empty
        /// response; the status word itself is not checked here.
        /// </summary>
        protected bool writeData(SCardReader r, int page, int start, byte[] indata)
        {
            byte[] comm = new byte[] { 0x00, 0xD6, (byte)page, (byte)start, (byte)indata.Length };
            var v = comm.ToList();
            v.AddRange(indata);

            var result = this.Send(r, v.ToArray());

            if ((result != null) && (result.Value != null) && (result.Value.Length != 0))
                return true;

            return false;
        }

        /// <summary>
        /// Get's the smart card reader pC/SC name 
        /// </summary>
        /// <returns></returns>
        public string GetReader(SCardContext hContext = null)
        {
            // With no context passed in, this method creates its own and disposes it in the
            // finally block; a context the caller passes stays open for the caller. Returns the
            // first reader name, or null when there is none or the lookup fails.
            var isOwner = hContext == null;
            if (isOwner)
            {
                hContext = VelvoVex.Core.SmartCard.Pcscsharp.Logic.GetContext();
                hContext.Establish(SCardScope.System);
            }

            try
            {
                // Start by getting the context
                SmartCardResult<List<string>> result = VelvoVex.Core.SmartCard.Pcscsharp.Logic.GetReaders(hContext);
                if (result.Success && result.Value.Count > 0)
                {
                    return result.Value[0];
                }
                else
                {
                    return null;
                }
            }

            finally
            {
                if (isOwner)
                {
                    try
                    {
                        hContext?.Dispose();
                    }
                    catch
                    {
                        // Don't care
                    }
                    finally
                    {
                        if (hContext != null)
                        {
                            GC.SuppressFinalize(hContext);
                        }
                    }
                }
            }
        }

        public SCardReader GetSCardReader(string name, SCardContext hContext = null, bool connect = true)
        {
            // Uses the same ownership rule for the context as GetReader. The connect flag is
            // passed through to the lookup, and a failed lookup is logged and gives null.
            var isOwner = hContext == null;
            if (isOwner)
            {
                hContext = Logic.GetContext();
                hContext.Establish(SCardScope.System);
            }

            try
            {
                // Start by getting the context
                SmartCardResult<SCardReader> result = VelvoVex.Core.SmartCard.Pcscsharp.Logic.GetReader(name, hContext, connect);
                if (!result.Success)
                {
                    this.LogError(result.SafeErrorString(), result.ErrorMessage);

                    return null;
                }

                return result.Value;
            }

            finally
            {
                if (isOwner)
                {
                    try
                    {
                        hContext?.Dispose();
                    }
                    catch
                    {
                        // Don't care
                    }
                    finally
                    {
                        if (hContext != null)
                        {
                            GC.SuppressFinalize(hContext);
                        }
                    }
                }
            }
        }

        private void LogError(string errorString, string extraDetails, [CallerMemberName] string caller = "")
        {
            // Card-removed errors are left out of the log, so pulling a card out does not log a
            // warning.
            if (!errorString.Contains("The smart card has been removed"))
            {
                logger.Log(Microsoft.Extensions.Logging.LogLevel.Warning, $"Error state detected in Card Reader logic at {caller}(). Errors: {errorString}, Extra Details: {extraDetails}");
            }
        }

        /// <summary>
        /// Close all connections
        /// </summary>
		public void Close()
        {
            // The card is disconnected before the context is handled.
            CloseCard();
            CloseContext();
        }

        /// <summary>
        /// Close card connection
        /// </summary>
        public void CloseCard()
        {
            // The selection is cleared even when no card is connected or the disconnect fails.
            if (CardConnected) cardDisconnect();

            currentDirectory = 0;
            currentFile = 0;

        }

        /// <summary>
        /// close the reader it selfe
        /// </summary>
        public void CloseContext()
        {
            // Only disconnects a connected card while a context exists; it does nothing when
            // either is missing.
            if (GotContext)
            {
                if (CardConnected)
                {
                    CloseCard();
                }
            }
        }

        /// <summary>
        /// Utility funktion to just see if there is still a connection to the card
        /// </summary>
        /// <returns></returns>
        protected bool CheckConnected()
        {
            return GotContext && CardConnected;
        }

        /// <summary>
        /// Sends data to the card and records the resulting SCardError.
        /// </summary>
        private SmartCardResult<Byte[]> Send(SCardReader r, byte[] data)
        {
            // Records the SCardError of every transmit so that, after a failed select or read,
            // callers can check whether the card or the transport failed.
            var result = Transmit(r, data);
            LastSCardError = result.Error;
            return result;
        }

        /// <summary>
        /// Raw transmit; wraps VelvoVex.Core.SmartCard.Pcscsharp.Logic.SendData.
        /// </summary>
        protected virtual SmartCardResult<Byte[]> Transmit(SCardReader r, byte[] data)
        {
            // Virtual, so the raw exchange can be overridden without changing Send's error
            // bookkeeping.
            return VelvoVex.Core.SmartCard.Pcscsharp.Logic.SendData(r, data);
        }

        /// <summary>
        /// Re-establishes the PC/SC connection after a card reset and clears the selected directory and file. Returns false if the reconnect fails.
        /// </summary>
        protected bool ReconnectAfterReset(SCardReader r)
        {
            if (r == null) return false;
            try
            {
                // Reconnects in shared mode with T0 or T1, the same settings CardConnect uses.
                var error = r.Connect(r.ReaderName, SCardShareMode.Shared, SCardProtocol.T0 | SCardProtocol.T1);
                if (error != SCardError.Success)
                {
                    logger.Log(Microsoft.Extensions.Logging.LogLevel.Warning, $"Failed to reconnect card reader after reset: {error}");
                    return false;
                }
                // The selection is cleared so that the next ReadFiles attempt sees a directory
                // mismatch and selects the directory again.
                currentDirectory = 0;
                currentFile = 0;
                LastSCardError = SCardError.Success;
                return true;
            }
            catch (System.Exception ex)
            {
                logger.Log(Microsoft.Extensions.Logging.LogLevel.Warning, $"Exception reconnecting card reader after reset: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Select Directory
        /// </summary>
        /// <param name="directory"></param>
        /// <param name="r"></param>
        /// <returns></returns>
        public bool SelectDirectory(byte[] directory, SCardReader r)
        {
            // SELECT by name (P1 04); P2 0C asks for no response data, so success is a bare 90 00.
            // currentDirectory changes only on success.
            byte[] Comm = new byte[] { 0x00, 0xA4, 0x04, 0x0C, (byte)directory.Length };
            var v = Comm.ToList();
            v.AddRange(directory);

            SmartCardResult<byte[]> result = this.Send(r, v.ToArray());
            if (!result.Success)
            {
                LogError(result.SafeErrorString(), result.ErrorMessage);
                return false;
            }

            if (result.Value.SequenceEqual(success))
            {
                currentDirectory = ToLong(directory);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Select file
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="r"></param>
        /// <returns></returns>
        protected bool SelectFile(byte[] fileName, SCardReader r)
        {
            // SELECT by file identifier (P1 02) inside the current directory; currentFile changes
            // only on a bare 90 00.
            byte[] Comm = new byte[] { 0x00, 0xA4, 0x02, 0x0C, (byte)fileName.Length };
            var v = Comm.ToList();
            v.AddRange(fileName);

            SmartCardResult<byte[]> result = this.Send(r, v.ToArray());
            if (!result.Success)
            {
                LogError(result.SafeErrorString(), result.ErrorMessage);
                return false;
            }

            if (result.Value.SequenceEqual(success))
            {
                currentFile = ToLong(fileName);
                return true;
            }

            return false;

        }

        /// <summary>
        /// Gets the data off card without checking file selection
        /// </summary>
        protected bool GetData(SCardReader sc, int page, int start, int length, out byte[] data)
        {           
            // READ BINARY with page as P1, start as P2 and length as Le. The returned data still
            // ends with the status word, which callers check and trim. bytesRead grows by the full
            // response length.
            byte[] Comm = new byte[] { 0x00, 0xB0,  (byte)page, (byte)start, (byte)length };
            SmartCardResult<byte[]> result = this.Send(sc, Comm);
            data = result.Value;
            if (!result.Success)
            {
                LogError(result.SafeErrorString(), result.ErrorMessage);
                return false;
            }

            if (data != null)
            {
                bytesRead += data.Length;
                this.OnBytesReadChanged();
                return true;
            }
            else
                return false;
        }



        /// <summary>
        /// establish a context with the reader, note this must be done before we can connect to the card
        /// </summary>
        /// <returns></returns>
        public bool ContextConnect()
        {
            // An existing context counts as success without a second test.
            if (GotContext) return true;

            return establishContext();
        }

        /// <summary>
        /// Connect to a card, this returns the smart card context that caller must dispose
        /// </summary>
        /// <returns></returns>
        public SCardContext CardConnect()
        {
            // Returns a context that the caller must dispose, or null after disposing it when the
            // connection fails.
            SCardContext context = null;
            string cardreader = "";

            if (!GotContext)
            {
                // we need context
                establishContext();
                context = Logic.GetContext();

            }

            if (!GotReader)
            {
                //Get the context and reader                

                if (context == null)
                {
                    context = Logic.GetContext();

                }

                cardreader = GetReader(context);
            }

            if (CardConnect(cardreader, context)) return context;

            try
            {
                context?.Dispose();
            }
            catch
            {
                // Don't care
            }
            finally
            {
                if (context != null)
                {
                    GC.SuppressFinalize(context);
                }
            }

            return null;
        }

        /// <summary>
        /// Connect to the card in the named reader
        /// </summary>
        /// <returns></returns>
        public bool CardConnect(string cardReaderName, SCardContext context)
        {
            // Looks up the named reader in the given context, then connects in shared mode with T0
            // or T1. Success resets bytesRead for the new card.
            var getReaderResult = Logic.GetReader(cardReaderName, context, true);
            if (!getReaderResult.Success)
            {
                this.LogError(getReaderResult.SafeErrorString(), getReaderResult.ErrorMessage);
                return false;
            }

            var sc = getReaderResult.Value;
            // Return err if there is no reader
            if (cardReaderName == string.Empty)
            {
                // store last error
                lastError = 0x0001;
                return false;
            }

            uint r = 0;
            uint protcol = 0;
            // get card connection
            var error = sc.Connect(cardReaderName, SCardShareMode.Shared, SCardProtocol.T0 | SCardProtocol.T1);

            if (error != SCardError.Success)
            {
                return false;
            }


            card = r;
            activeProtocol = protcol;
            bytesRead = 0;
            return true;
        }

        /// <summary>
        /// Instructs the card to perform a hash of the file
        /// </summary>
        /// <returns></returns>
        protected Boolean PerformFileHash(SCardReader r)
        {
            // Asks the card to hash the currently selected file. The result is true only when the
            // response is exactly 90 00.
            byte[] Comm = new byte[] { FileSignatureLength, 0x2A, 0x90, 0x00, 0 };
            SmartCardResult<byte[]> result = this.Send(r, Comm);
            if (!result.Success)
            {
                LogError(result.SafeErrorString(), result.ErrorMessage);
                return false;
            }

            if (result.Value.SequenceEqual(success))
            {
                return true;
            }

            return false;
        }


        protected Boolean ComputeDigitalSignature(SCardReader r, int signatureLength, out byte[] signature)
        {
            // Command to get digital signature from card     
            byte[] Comm = new byte[] { 0x00, 0x2A, 0x9E, 0x9A, (byte)signatureLength };

            signature = new byte[signatureLength];
            byte[] t = new byte[signatureLength]; ;
            cardTransmit(0x00, 0x2A, 0x9E, 0x9A, null, signatureLength, out t);

            SmartCardResult<byte[]> result = this.Send(r, Comm);
            if (!result.Success)
            {
                this.LogError(result.SafeErrorString(), result.ErrorMessage);
                return false;
            }

            t = result.Value;

            // The signature counts as valid only when the two bytes right after it are 90 00. With
            // length 128 these are indexes 128 and 129, and bytes 0 to 127 are copied out.
            if (t.Length >= signatureLength + 2 && System.BitConverter.ToString(new byte[] { t[signatureLength], t[signatureLength + 1] }) == "90-00")
            {
                Array.Copy(t, signature, signatureLength);
                return true;
            }

            return false;
        }


        protected byte[] CreateFileHeader(byte[] fileID, int length, bool sig)
        {
            // The header is five bytes: file ID, file type, and the length as two big-endian bytes.
            byte[] fileHeader = new byte[] { fileID[0], fileID[1], 0, 0, 0 };
            byte fileType;
            // The type depends on currentDirectory, so this must be called after the directory is
            // selected. Only the Gen2 directory gives Gen2 types; any other directory, or none,
            // gives Gen1.
            if (currentDirectory.Equals(this.ToLong(TachoDirectoryG2)))
                // Gen2
                fileType = sig ? FileTypeG2Sig : FileTypeG2Data;
            else
                // G1
                fileType = sig ? FileTypeG1Sig : FileTypeG1Data;

            fileHeader[2] = fileType;
            // The length is stored big-endian: blocks is the number of full 256-byte pages and
            // left the bytes after them. Example: 600 gives blocks 2 and left 88, 512 gives 2 and 0.
            int blocks = length / pageSize;
            int left = length % pageSize;
            fileHeader[3] = (byte)blocks;
            fileHeader[4] = (byte)left;

            return fileHeader;
        }

        public bool ReadFile(CardFileDefinition cfd, SCardReader sc, out byte[] fileData)
        {
            // TLV files skip the fixed-size logic below because their length comes from the card.
            ErrorMessage = string.Empty;
            fileData = new byte[0];

            if (cfd.IsTLV)
            {
                return this.ReadTlvFile(cfd, sc, out fileData);
            }

            byte[] cardFile;
            byte[] signatureHeader;
            var sDT = System.DateTime.Now;

            System.IO.MemoryStream fileMS = new System.IO.MemoryStream(cfd.MaxLength);
            if (!SelectFile(cfd.FileID, sc))
            {
                this.ErrorMessage = string.Format("Failed to select file={0} id={1} error={2}", cfd.Name, cfd.FileName, this.LastError.ToString());
                return false;
            }

            // For signed files the card hashes the selected file before the reads, and
            // ComputeDigitalSignature retrieves the signature after them.
            if (cfd.SignatureLength != NoSig)
            {
                this.PerformFileHash(sc);
            }

            int length = this.CardFileSize(cfd);
            // Expected length is FixedSize + ItemCount × ItemSize × GroupCount, e.g. 2 + 10 × 5 ×
            // 1 = 52 bytes.
            length = cfd.FixedSize + (cfd.ItemCount * cfd.ItemSize * cfd.GroupCount);

            cardFile = CreateFileHeader(cfd.FileID, length, false);
            fileMS.Write(cardFile, 0, cardFile.Length);

            int readPoint = 0;
            int remainder = length;
            // For a 600-byte file this reads 255 bytes at page 0 start 0, then 255 at page 0 start
            // 255, then 90 at page 1 start 254.
            while (remainder > 0)
            {
                int count = remainder >= maxBytes ? maxBytes : remainder;

                int page = (readPoint / pageSize);
                int start = readPoint - (pageSize * page);

                // One failed chunk, or one without 90 00, fails the whole file, and the message
                // records where it stopped.
                if (!GetData(sc, page, start, count, out cardFile) || !SmartCard.HasSuccessStatus(cardFile))
                {
                    this.ErrorMessage = string.Format("Failed to get data from file={0} id={1} page={2} start={3} length={4} error={5} status={6}",
                        cfd.Name, cfd.FileName, page.ToString(), start.ToString(), count.ToString(), this.LastError.ToString(), StatusWordText(cardFile));
                    return false;
                }

                // Writes the chunk without its two trailing status bytes.
                fileMS.Write(cardFile, 0, cardFile.Length - 2);
                remainder -= count;
                readPoint += count;
            }

            if (cfd.SignatureLength != NoSig)
            {
                // The signature goes in as its own header and block with the signature type. If
                // the signature fails, the file is kept without one.
                if (ComputeDigitalSignature(sc, cfd.SignatureLength, out cardFile))
                {
                    signatureHeader = CreateFileHeader(cfd.FileID, cardFile.Length, true);
                    fileMS.Write(signatureHeader, 0, signatureHeader.Length);
                    fileMS.Write(cardFile, 0, cardFile.Length);
                }
            }

            fileData = fileMS.ToArray();

            var sT = System.DateTime.Now;
            var stm = sT.Subtract(sDT);
            return true;
        }

        /// <summary>
        /// Reads a file stored as a tag-length-value structure. Its size is only known once the header at the start of the file has been read; the header bytes are returned in the image along with the content itself.
        /// </summary>
        private bool ReadTlvFile(CardFileDefinition cfd, SCardReader sc, out byte[] fileData)
        {
            fileData = Array.Empty<byte>();

            // A failed select with a transport error returns false so that ReadFiles can recover.
            // If the card answered but refused, the file is skipped and true is returned with
            // empty data.
            if (!this.SelectFile(cfd.FileID, sc))
            {
                if (this.LastSCardError != SCardError.Success)
                {
                    return false; // card problem - the caller re-selects, re-reads and resumes
                }

                return this.SkipTlvFile(cfd, "the card could not select it"); // the card simply doesn't carry it
            }

            byte[] header;
            // Reads the first six bytes of the file, with the status word, to learn its length.
            if (!this.GetData(sc, 0, 0, tlvHeaderLength, out header))
            {
                return false; // transport/card problem - handled by the caller's recovery
            }

            if (!SmartCard.HasSuccessStatus(header))
            {
                return this.SkipTlvFile(cfd, $"the card refused to read its header (status {StatusWordText(header)})");
            }

            // The header without the status word: a 2-byte tag followed by the length as BER-TLV - a value up to 127 in a single byte, otherwise 0x8N followed by N bytes
            byte[] tlvHeader = header[..^tlvTagLength];
            // An all-zero header marks an unused file; true with empty data leaves it out of the
            // image.
            if (tlvHeader.All(b => b == 0))
            {
                this.logger.Log(Microsoft.Extensions.Logging.LogLevel.Information, $"{cfd.Name} ({cfd.FileName}) is unused; left out of the image.");
                return true; // unused elementary file - genuinely empty
            }

            int tlvLength = SmartCard.ParseTlvTotalLength(tlvHeader);
            // A parse failure gives -1, which falls below any non-negative MinLength, so the file
            // is skipped, not failed.
            if (tlvLength < cfd.MinLength || tlvLength > cfd.MaxLength)
            {
                return this.SkipTlvFile(cfd, $"its header does not give a valid length ({tlvLength})");
            }

            MemoryStream ms = new MemoryStream(tlvLength);
            // Reads from offset 0 again, so the image holds the tag and length bytes as well as
            // the content. A 300-byte file is read as 255 bytes at page 0 start 0, then 45 at page
            // 0 start 255.
            while (ms.Length < tlvLength)
            {
                int offset = (int)ms.Length;
                int count = Math.Min(this.maxBytes, tlvLength - offset);
                byte[] chunk;
                if (!this.GetData(sc, offset / pageSize, offset % pageSize, count, out chunk))
                {
                    return false; // transport/card problem - handled by the caller's recovery
                }

                // Each chunk must carry 90 00 and exactly the requested count; a short read fails
                // the file.
                if (!SmartCard.HasSuccessStatus(chunk) || chunk.Length - 2 != count)
                {
                    this.ErrorMessage = $"Failed to get data from file={cfd.Name} id={cfd.FileName} offset={offset} length={count} status={StatusWordText(chunk)}";
                    return false;
                }

                ms.Write(chunk, 0, count);
            }

            // The header length is the full TLV length, tag and length bytes included.
            byte[] fileHeader = this.CreateFileHeader(cfd.FileID, tlvLength, false);
            byte[] content = ms.ToArray();
            fileData = new byte[fileHeader.Length + content.Length];
            int insert = 0;
            fileHeader.CopyTo(fileData, insert);
            insert += fileHeader.Length;
            content.CopyTo(fileData, insert);
            insert += content.Length;

            this.logger.Log(Microsoft.Extensions.Logging.LogLevel.Information, $"{cfd.Name} ({cfd.FileName}) read: {tlvLength} bytes.");
            return true;
        }

        /// <summary>
        /// Logs the reason a TLV elementary file was left out of the image and lets the caller carry on without it.
        /// </summary>
        private bool SkipTlvFile(CardFileDefinition cfd, string reason)
        {
            this.logger.Log(Microsoft.Extensions.Logging.LogLevel.Warning, $"{cfd.Name} ({cfd.FileName}) left out of the image: {reason}.");
            // Returns true so that ReadFiles keeps going with the next file and adds nothing for
            // this one.
            return true;
        }

        /// <summary>
        /// Gives the total length (tag, length and content bytes) of a file described by a TLV header - -1 where the header does not parse.
        /// </summary>
        internal static int ParseTlvTotalLength(byte[] header)
        {
            // Index 2 is the first length byte, after the 2-byte tag.
            if (header == null || header.Length < 3)
            {
                return -1;
            }

            int first = header[2];
            // Short form: a byte below 0x80 is the length itself. With 0x45 the total is 3 + 69 =
            // 72.
            if (first < SmartCard.FileSignatureLength)
            {
                return 3 + first;
            }

            // Long form: the low bits give how many length bytes follow, and only 1 to 3 are
            // accepted. With 81 C8 the length is 200, so the total is 3 + 1 + 200 = 204.
            int lengthBytes = first & 0x7F;
            if (lengthBytes < 1 || lengthBytes > 3 || header.Length < 3 + lengthBytes)
            {
                return -1;
            }

            int length = 0;
            for (int i = 0; i < lengthBytes; i++)
            {
                length = (length << 8) | header[3 + i];
            }

            return 3 + lengthBytes + length;
        }

        /// <summary>
        /// True when the response ends in the 90 00 success status word - GetData does not strip it, so reads have to check and trim it.
        /// </summary>
        internal static bool HasSuccessStatus(byte[] response)
        {
            // Null or fewer than two bytes counts as failure.
            return response != null && response.Length >= 2 && response[response.Length - 2] == 0x90 && response[response.Length - 1] == 0x00;
        }

        private static string StatusWordText(byte[] response)
        {
            // Gives the last two bytes as four hex digits, e.g. "6A82", or "none" when there are
            // fewer than two.
            return response != null && response.Length >= 2 ? $"{response[response.Length - 2]:X2}{response[response.Length - 1]:X2}" : "none";
        }

        /// <summary>
        /// Extracts the files defined in the paramater
        /// </summary>
        public bool ReadFiles(CardFileDefinition[] Files, byte[] directory, SCardReader sc, out byte[] cardData)
        {
            TimeSpan readTimer;
            // Takes the directory before the reader, and always resets the byte counter.
            return this.ReadFiles(Files, sc, directory, out cardData, out readTimer, true);
        }

        /// <summary>
        /// Extracts the files defined in the paramater
        /// </summary>
        public bool ReadFiles(CardFileDefinition[] Files, SCardReader sc, byte[] directory, out byte[] cardData, out TimeSpan ReadTime, bool resetByteCounter = true)
        {
            cardData = new byte[0];
            ReadTime = new TimeSpan(0);
            DateTime sDT = DateTime.Now;
            System.IO.MemoryStream cardDataMS = new System.IO.MemoryStream();

            // Passing false lets several ReadFiles calls add to one progress count.
            if (resetByteCounter)
            {
                bytesRead = 0;
            }

            foreach (var cfd in Files)
            {
                // A card reset mid-read aborts the file. Re-selecting smart card directory and file and re-reading file is necessary. 
                byte[] fileData = new byte[0];
                // Each file runs through CardResetRecovery.Run with the attempt limit, a read
                // action, the reconnect callback and a log callback. The action reports failure
                // together with whether LastSCardError is a recoverable reset.
                var readResetRecoveryResult = CardResetRecovery.Run(
                    SmartCard.MaxResetRecoveryAttempts,
                    () =>
                    {
                        // Cleared on each attempt so that data from a failed attempt is not
                        // written.
                        fileData = new byte[0];
                        // Directory selection is skipped when the file ID starts with zero or the
                        // directory is already current, e.g. ID 00 02 never selects the directory.
                        if ((cfd.FileID[0] != 0) && this.currentDirectory != this.ToLong(directory))
                        {
                            if (!this.SelectDirectory(directory, sc))
                            {
                                return ResetOutcome.Failed(CardResetRecovery.IsRecoverableReset(this.LastSCardError));
                            }
                        }

                        if (!this.ReadFile(cfd, sc, out fileData))
                        {
                            return ResetOutcome.Failed(CardResetRecovery.IsRecoverableReset(this.LastSCardError));
                        }

                        return ResetOutcome.Success();
                    },
                    () => this.ReconnectAfterReset(sc),
                    attempt => logger.Log(Microsoft.Extensions.Logging.LogLevel.Warning, $"Card was reset while reading '{cfd.Name}'. Reconnecting, re-selecting and re-reading (attempt {attempt} of {SmartCard.MaxResetRecoveryAttempts})."));
                // A failed file ends the whole read with a SmartCardException, so this method
                // returns true or throws; exceptions from deeper calls also propagate.
                if (!readResetRecoveryResult)
                {
                    if (string.IsNullOrEmpty(this.ErrorMessage))
                    {
                        this.ErrorMessage = "Failed to read file '" + cfd.Name + "' from card.";
                    }

                    throw new SmartCardException(this.ErrorMessage);
                }

                // Files are joined in definition order, each carrying its own header.
                cardDataMS.Write(fileData, 0, fileData.Length);
            }

            DateTime eDT = DateTime.Now;
            TimeSpan tS = eDT.Subtract(sDT);
            ReadTime = tS;

            cardData = cardDataMS.ToArray();
            return true;
        }

        private void LogHex(string msg, byte[] data)
        {
            // Each byte becomes two uppercase hex digits and a space, e.g. 00 A4 gives "00 A4 ".
            string m = string.Empty;
            foreach (byte b in data)
            {
                m += b.ToString("X").PadLeft(2, '0');
                m += " ";
            }
        }

        /// <summary>
        /// Packs the bytes big-endian, the last byte lowest: {0x05, 0x20} gives 0x0520. Six-byte
        /// directory names fit within the 64 bits.
        /// </summary>
        private ulong ToLong(byte[] b)
        {
            ulong r = 0;
            int p = 0;

            for (int i = b.Length - 1; i > -1; i--)
            {
                r += (ulong)b[i] << p;
                p = p + 8;
            }

            return r;
        }

        protected void OnBytesReadChanged()
        {
            // Handlers run on the caller's thread during GetData.
            if (this.BytesReadChanged != null)
            {
                // Invokes the subscribed event handler methods.
                this.BytesReadChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// With GroupCount above zero the size is ItemCount × ItemSize × GroupCount, leaving out
        /// FixedSize. Otherwise it is FixedSize + ItemCount × ItemSize, e.g. 4 + 10 × 8 = 84.
        /// </summary>
        private int CardFileSize(CardFileDefinition cfd)
        {
            int fileSize;
            if (cfd.GroupCount > 0)
            {
                fileSize = cfd.ItemCount * cfd.ItemSize * cfd.GroupCount;
            }
            else
            {
                fileSize = cfd.FixedSize + (cfd.ItemCount * cfd.ItemSize);
            }

            // The size is capped at MaxLength.
            if (fileSize > cfd.MaxLength)
            {
                fileSize = cfd.MaxLength;
            }

            // A TLV file with no computed size falls back to MinLength.
            if (fileSize == 0 && cfd.IsTLV)
            {
                fileSize = cfd.MinLength;
            }

            return fileSize;
        }

    }
}
