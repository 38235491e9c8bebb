namespace TachoFile.Model.Card;

/// <summary>
/// A manually entered start (or end) of a daily work period: the time the
/// end user typed in plus whether the place was authenticated with a PIN.
/// Decoded from card element file <c>0x050B</c> /
/// <c>Application_Identification.doc</c> §3.17.4–§3.17.5. DDD:
/// <c>place_auth_record_t</c> (§12.1.5.74, 12 bytes).
/// </summary>
/// <param name="EntryTime">The manually entered daily-work-period time, or
/// <c>null</c> for the spec's <c>TIMEREAL_NOT_SET</c> sentinel. Wire:
/// <c>timereal</c> (4 bytes).</param>
/// <param name="AuthStatus">How this manually entered position was authenticated
/// (PIN entry, Card Block Cipher, or not set). Wire:
/// <c>positionAuthenticationStatus</c> (8 bytes).</param>
public sealed record PlaceAuthenticationRecord(
    System.DateTime? EntryTime,
    PositionAuthenticationStatus AuthStatus);

/// <summary>
/// A GNSS position plus the validity of the certificate-based authentication
/// that accompanied it. Decoded from card element file <c>0x050C</c> /
/// <c>Application_Identification.doc</c> §3.17.8–§3.17.9. DDD:
/// <c>gnss_ad_record_t</c> (§12.1.5.80, 43 bytes).
/// </summary>
/// <param name="Timestamp">Timestamp of the GNSS position, or <c>null</c> for the
/// spec's <c>TIMEREAL_NOT_SET</c> sentinel. Wire: <c>timereal</c> (4 bytes).</param>
/// <param name="AuthStatus">Certificate/signature validity for this GNSS position.
/// Wire: <c>authenticationStatus</c> (34 bytes).</param>
public sealed record GnssAuthenticationRecord(
    System.DateTime? Timestamp,
    PositionAuthenticationStatus AuthStatus);

/// <summary>
/// One status change for a driver's specific working conditions. Decoded from
/// card element file <c>0x0522</c> / <c>Driver_Activity_Data.doc</c> §4.26. DDD:
/// <c>spec_condition_record_t</c> (§12.1.5.122, 5 bytes).
/// </summary>
/// <param name="EntryTime">Time of the status change, or <c>null</c> for the spec's
/// <c>TIMEREAL_NOT_SET</c> sentinel.</param>
/// <param name="Type">The new condition the driver switched to.</param>
public sealed record SpecificConditionRecord(
    System.DateTime? EntryTime,
    SpecificConditionType Type);
