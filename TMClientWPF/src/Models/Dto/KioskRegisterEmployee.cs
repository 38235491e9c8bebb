namespace TMClientWPF.Models.Dto;

/// <summary>One employee on the site register, as the server sends it.</summary>
public class KioskRegisterEmployee
{
    public int MemCode { get; set; }
    public string? Forename { get; set; }
    public string? Surname { get; set; }
    public string? FullName { get; set; }
    public int SiteNo { get; set; }
    /// <summary>Null when the server sends no status for the row.</summary>
    public SignInStatus? SignInStatus { get; set; }
    /// <summary>When the status last changed, in UTC.</summary>
    public DateTime? LastStatusChange { get; set; }

    public string DisplayName => FullName ?? string.Join(" ", new[] { Forename, Surname }.Where(p => !string.IsNullOrWhiteSpace(p)));

    /// <summary>The words of the name, each of which a name search may match by prefix.</summary>
    public string[] NameParts() => DisplayName.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries);

    public KioskRegisterEmployee Clone() => (KioskRegisterEmployee)MemberwiseClone();
}

public static class KioskRegisterEmployeeExtensions
{
    /// <summary>Surname first (the last name part when none is sent), then the whole name.</summary>
    public static IEnumerable<KioskRegisterEmployee> OrderBySurname(this IEnumerable<KioskRegisterEmployee> employees)
        => employees
            .OrderBy(e => e.Surname ?? e.NameParts().LastOrDefault() ?? string.Empty, StringComparer.CurrentCultureIgnoreCase)
            .ThenBy(e => e.DisplayName, StringComparer.CurrentCultureIgnoreCase);
}
