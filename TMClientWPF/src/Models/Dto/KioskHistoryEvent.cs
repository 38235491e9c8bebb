namespace TMClientWPF.Models.Dto;

/// <summary>One sign-in or sign-out on the kiosk's history: who, when (UTC) and what.</summary>
public class KioskHistoryEvent
{
    public string? Name { get; set; }
    public DateTime Time { get; set; }
    public string? Action { get; set; }
}
