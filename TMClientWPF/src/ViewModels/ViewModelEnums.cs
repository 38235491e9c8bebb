/*
 * Small enumerations shared by the view models: device tile health, activity kinds, calendar
 * picker button colourings, infringement sources and assessment results.
 */
namespace TMClientWPF.ViewModels;

public enum DeviceTileStatus { Absent, Ok, Warn, Error }

public enum ActivityType { Unknown, Rest, Availability, Work, Driving }

public enum CalendarPickerButtonState { BlackOnWhite, BlackOnFill, WhiteOnFill, GreyOnWhite, GreyOnMidGrey, GreyOnGreen, GreyOnRed, Magenta }

public enum InfringementSource { DriversHours, WorkingTime }

public enum AssessmentStatus { NoRecord, Pass, Failed, Expired }
