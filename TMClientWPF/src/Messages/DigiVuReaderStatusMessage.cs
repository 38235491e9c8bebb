/*
 * Reports a DigiVu read status, optionally with a message and the device's serial number and type.
 * The one-argument constructor leaves all three strings null, so receivers must allow for that.
 */
using TMClientWPF.ViewModels;

namespace TMClientWPF.Messages;

public class DigiVuReaderStatusMessage
{
    public DigiVuReadStatus Status { get; }
    public string Message { get; }
    public string DeviceSerialNumber { get; }
    public string DeviceType { get; }

    public DigiVuReaderStatusMessage(DigiVuReadStatus status)
    {
        Status = status;
    }

    public DigiVuReaderStatusMessage(DigiVuReadStatus status, string message, string deviceSerialNumber, string deviceType)
    {
        Status = status;
        Message = message;
        DeviceSerialNumber = deviceSerialNumber;
        DeviceType = deviceType;
    }
}
