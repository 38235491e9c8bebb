/*
 * Immutable record of an old and a new time; the workshop card is required, and every other field
 * may be null.
 */
namespace TachoFile.Model.Vu;

public sealed record VuTimeAdjustmentRecord(
    DateTime? OldTime,
    DateTime? NewTime,
    string? WorkshopName,
    string? WorkshopAddress,
    FullCardNumber WorkshopCard);
