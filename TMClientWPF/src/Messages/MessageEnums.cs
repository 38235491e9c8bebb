/*
 * Enumerations carried in app messages: which kiosk screen to show, card reader and DigiVu
 * progress, reader service severity, and how an employment map edit ended.
 */
namespace TMClientWPF.Messages;

public enum KioskScreen
{
    Login, Home, Search, Detail, BreakLocation, Pin, Confirm, Visitor, VisitorList, VisitorPlusOne,
    Site, Register, ExitPin, Config, CloseConfirm, Monitor, ChangePin, Branding, History, DriverCard
}

public enum CardReaderStatus { NoReader, StartReading, Reading, FinishFullRead, FinishDipRead, FinishFileRead, Failed }

public enum DigiVuReadStatus { DigiVuNotInserted, DigiVuInserted, DigiVuFirmwareUpgrading }

public enum VuReaderServiceStatus { Info, Success, Warning, Error }

public enum EmploymentMapFinishedState { Saved, Cancelled }
