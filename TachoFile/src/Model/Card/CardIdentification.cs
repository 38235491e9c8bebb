/*
 * Immutable card identity record; all its dates are nullable, and only DateOfBirth, a DateOnly,
 * carries no time of day.
 */
namespace TachoFile.Model.Card;

public sealed record CardIdentification(NationNumeric IssuingMemberState, string CardNumber, string IssuingAuthority, DateTime? IssueDate, DateTime? ValidityBegin, DateTime? ExpiryDate, string HolderSurname, string HolderFirstNames, DateOnly? DateOfBirth, string? PreferredLanguage);
