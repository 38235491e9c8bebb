/*
 * Tones that a kiosk register attempt can be shown with, from sent through to error.
 */
namespace TMClientWPF.ViewModels.Kiosk;

public enum RegisterAttemptTone { Sent, Pending, Muted, Warning, Error }
