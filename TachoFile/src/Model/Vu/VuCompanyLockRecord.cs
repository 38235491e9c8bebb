/*
 * Holds one company lock period with its company details and card.
 */
namespace TachoFile.Model.Vu;

public sealed record VuCompanyLockRecord(
    DateTime? LockIn,
    DateTime? LockOut,
    string? CompanyName,
    string? CompanyAddress,
    FullCardNumber CompanyCard);
