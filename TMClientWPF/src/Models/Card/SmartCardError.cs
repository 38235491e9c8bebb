/*
 * Turns PC/SC smart card error codes into readable sentences, and also holds a code/message pair
 * as a plain mutable object. GetErrorMessage casts the integer to SmartCardResponseCode and passes
 * it to a switch expression. That switch maps each listed code to a fixed sentence and sends every
 * other value to a catch-all arm. SmartCardException calls GetErrorMessage to append this text to
 * its own message after a space, so any wording change here also shows up in those exception
 * messages. The instance properties and the static lookup are independent; nothing connects one to
 * the other.
 */
using VelvoVex.Core.SmartCard.Pcscsharp.Model;

namespace TMClientWPF.Models.Card
{
    /// <summary>
    /// Contains details of a reader error from an SCARD error code as per https://msdn.microsoft.com/en-gb/library/aa374738(v=vs.85).aspx 
    /// </summary>
    public class SmartCardError
    {
        /// <summary>
        /// Backing field for ErrorCode; it starts at 0 and is never validated.
        /// </summary>
        private int _nError;

        /// <summary>
        /// Backing field for Message; it stays null until something assigns it.
        /// </summary>
        private string _Message;

        /// <summary>
        /// Nothing ties ErrorCode to Message. Setting one never updates the other, so callers must
        /// keep them consistent themselves, for example by filling Message from
        /// GetErrorMessage(ErrorCode).
        /// </summary>
        public int ErrorCode  // Error Code
        {
            get
            {
                return _nError;
            }
            set
            {
                // Any int is stored as it is; no lookup or range check happens here.
                _nError = value;
            }
        }

        /// <summary>
        /// Plain get/set with no null or length check, independent of ErrorCode.
        /// </summary>
        public string Message
        {
            get
            {
                return _Message;
            }
            set
            {
                _Message = value;
            }
        }

        //  Return an error description string given an error return code
        public static string GetErrorMessage(int Error)
        {
            // Casting an int to an enum never throws in C#, even for values matching no declared
            // member, so every integer is accepted here. A value that matches none of the switch
            // arms, such as an arbitrary 12345, falls through to the default arm and returns the
            // "Error is not documented." text. The method therefore never returns null and never
            // throws for unknown codes.
            return GetScardErrMsg((SmartCardResponseCode)Error);
        }

        /// <summary>
        /// Maps a SCARD error code to a short error message for display.
        /// </summary>
        /// <param name="code">SCARD error code.</param>
        /// <returns>Short error message from the PC/SC error code.</returns>
        private static string GetScardErrMsg(SmartCardResponseCode code) =>
            code switch
            {
                SmartCardResponseCode.SCARD_E_CANCELLED => "The action was canceled by an SCardCancel request.",
                SmartCardResponseCode.SCARD_E_CANT_DISPOSE => "The system could not dispose of the media in the requested manner.",
                SmartCardResponseCode.SCARD_E_CARD_UNSUPPORTED => "The smart card does not meet minimal requirements for support.",
                SmartCardResponseCode.SCARD_E_DUPLICATE_READER => "The reader driver didn't produce a unique reader name.",
                SmartCardResponseCode.SCARD_E_INSUFFICIENT_BUFFER => "The data buffer for returned data is too small for the returned data.",
                SmartCardResponseCode.SCARD_E_INVALID_ATR => "An ATR string obtained from the registry is not a valid ATR string.",
                SmartCardResponseCode.SCARD_E_INVALID_HANDLE => "The supplied handle was invalid.",
                SmartCardResponseCode.SCARD_E_INVALID_PARAMETER => "One or more of the supplied parameters could not be properly interpreted.",
                SmartCardResponseCode.SCARD_E_INVALID_TARGET => "Registry startup information is missing or invalid.",
                SmartCardResponseCode.SCARD_E_INVALID_VALUE => "One or more of the supplied parameter values could not be properly interpreted.",
                SmartCardResponseCode.SCARD_E_NOT_READY => "The reader or card is not ready to accept commands.",
                SmartCardResponseCode.SCARD_E_NOT_TRANSACTED => "An attempt was made to end a non-existent transaction.",
                SmartCardResponseCode.SCARD_E_NO_MEMORY => "Not enough memory available to complete this command.",
                SmartCardResponseCode.SCARD_E_NO_SERVICE => "The smart card resource manager is not running.",
                SmartCardResponseCode.SCARD_E_NO_SMARTCARD => "The operation requires a smart card, but no smart card is currently in the device.",
                SmartCardResponseCode.SCARD_E_PCI_TOO_SMALL => "The PCI receive buffer was too small.",
                SmartCardResponseCode.SCARD_E_PROTO_MISMATCH => "The requested protocols are incompatible with the protocol currently in use with the card.",
                SmartCardResponseCode.SCARD_E_READER_UNAVAILABLE => "The specified reader is not currently available for use.",
                SmartCardResponseCode.SCARD_E_READER_UNSUPPORTED => "The reader driver does not meet minimal requirements for support.",
                SmartCardResponseCode.SCARD_E_SERVICE_STOPPED => "The smart card resource manager has shut down.",
                SmartCardResponseCode.SCARD_E_SHARING_VIOLATION => "The smart card cannot be accessed because of other outstanding connections.",
                SmartCardResponseCode.SCARD_E_SYSTEM_CANCELLED => "The action was canceled by the system, presumably to log off or shut down.",
                SmartCardResponseCode.SCARD_E_TIMEOUT => "The user-specified timeout value has expired.",
                SmartCardResponseCode.SCARD_E_UNKNOWN_CARD => "The specified smart card name is not recognized.",
                SmartCardResponseCode.SCARD_E_UNKNOWN_READER => "The specified reader name is not recognized.",
                SmartCardResponseCode.SCARD_F_COMM_ERROR => "An internal communications error has been detected.",
                SmartCardResponseCode.SCARD_F_INTERNAL_ERROR => "An internal consistency check failed.",
                SmartCardResponseCode.SCARD_F_UNKNOWN_ERROR => "An internal error has been detected, but the source is unknown.",
                SmartCardResponseCode.SCARD_F_WAITED_TOO_LONG => "An internal consistency timer has expired.",
                SmartCardResponseCode.SCARD_W_REMOVED_CARD => "The smart card has been removed and no further communication is possible.",
                SmartCardResponseCode.SCARD_W_RESET_CARD => "The smart card has been reset, so any shared state information is invalid.",
                SmartCardResponseCode.SCARD_W_UNPOWERED_CARD => "Power has been removed from the smart card and no further communication is possible.",
                SmartCardResponseCode.SCARD_W_UNRESPONSIVE_CARD => "The smart card is not responding to a reset.",
                SmartCardResponseCode.SCARD_W_UNSUPPORTED_CARD => "The reader cannot communicate with the card due to ATR string configuration conflicts.",
                _ => "Error is not documented.",
            };
    }
}
