namespace TachoFile.Model.Vu;

/// <summary>
/// VU record containing the card and ITS consent flag.
/// </summary>
public sealed record VuItsConsentRecord(FullCardNumber Card, bool ItsConsent);
