namespace TMClientWPF.ViewModels
{
  using System;

  /// <summary>
  /// One displayable infringement row.
  /// </summary>
  public class InfringementViewModel
  {
    /// <summary>Gets or sets the timestamp of the infringement.</summary>
    public DateTime TimeOfInfringement { get; set; }

    /// <summary>Gets or sets the GFP character identifying the infringement.</summary>
    public string GFP { get; set; }

    /// <summary>Gets or sets the machine description of the infringement.</summary>
    public string Description { get; set; }

    /// <summary>Gets or sets the warning/infringement name.</summary>
    public string Name { get; set; }

    /// <summary>Gets or sets which bucket this infringement belongs to.</summary>
    public InfringementSource Source { get; set; }

    /// <summary>Gets a value indicating whether this is a working-time warning rather than a driving/speed infringement.</summary>
    public bool IsWorkingTime => this.Source == InfringementSource.WorkingTime;

    /// <summary>
    /// Gets or sets the true time of occurrence yyMMddHHmm (more precise than <see cref="TimeOfInfringement"/>).
    /// </summary>
    public DateTime? OrderTime { get; set; }

    // Sort key: the precise occurrence time, falling back to the vendor's own day timestamp.
    internal DateTime SortTime => this.OrderTime ?? this.TimeOfInfringement;

    /// <summary>
    /// Gets the vendor-style severity word for the table column: <c>WTD</c> for working-time
    /// warnings, <c>SERIOUS</c> for severe infringements, or <c>MINOR</c> otherwise.
    /// </summary>
    public string Severity => !this.IsWorkingTime ? (this.IsSerious ? "SERIOUS" : "MINOR") : "WTD";

    /// <summary>Gets a value indicating whether this is a severe/serious infringement.</summary>
    /// <remarks>Driving/speed infringements are penalty-banded and their GFP is the numeric band ("1", "2", "3"); working-time warnings keep a character GFP.</remarks>
    public bool IsSerious => !this.IsWorkingTime && IsPenaltyBand(this.GFP);

    // Driving/speed infringements are banded by a positive penalty-band number; warnings are the non-numeric default.
    internal static bool IsPenaltyBand(string gfp) =>
      !string.IsNullOrWhiteSpace(gfp) && int.TryParse(gfp.Trim(), out var band) && band > 0;

    /// <summary>
    /// Gets the occurrence summary: the date plus the machine description when both are present.
    /// </summary>
    public string Occurred => string.IsNullOrWhiteSpace(this.Description)
      ? this.TimeOfInfringement.ToString("dd MMM yyyy")
      : $"{this.TimeOfInfringement:dd MMM yyyy} · {this.Description}";
  }
}
