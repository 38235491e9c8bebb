using System.Text;
using TachoFile;
using TachoFile.Raw;

namespace TMClientWPF.Helpers;

/// <summary>
/// Card values in the form the legacy card reading produced them.
/// </summary>
public static class TachoFileCardValues
{
	private const ushort IdentificationFid = 0x0520;
	private const int CardNumberOffset = 1;
	private const int CardNumberLength = 16;

	/// <summary>
	/// The card number from the highest-generation identification payload on the card.
	/// Falls back to the parsed identification's card number when the card carries no
	/// identification payload long enough to hold one.
	/// </summary>
	/// <remarks>
	/// Signature records are skipped. The bytes are decoded as Latin-1, cut at the
	/// first NUL and trimmed.
	/// </remarks>
	public static string? LegacyCardNumber(DriverCardImage card)
	{
		// The length filter runs before ordering. A higher-generation payload too short for the
		// 16-byte slice is skipped rather than chosen, so Slice below cannot throw.
		RawCardEf? identification = card.Raw.CardEfs
			.Where(ef => ef.Fid == IdentificationFid && !ef.IsSignature && ef.Payload.Length >= CardNumberOffset + CardNumberLength)
			.OrderByDescending(ef => ef.Generation)
			.FirstOrDefault();

		if (identification is null)
			return card.Identification?.CardNumber;

		// Fixed-length field: stop at the first NUL.
		byte[] slice = identification.Payload.Span.Slice(CardNumberOffset, CardNumberLength).ToArray();
		// Latin-1 maps each byte to exactly one char, so the NUL index found in the text matches
		// the byte position.
		string text = Encoding.Latin1.GetString(slice);
		int nul = text.IndexOf('\0');
		// For example, "DB123" followed by NULs gives "DB123". An all-NUL or all-space field gives
		// an empty string, not null.
		return (nul >= 0 ? text[..nul] : text).Trim();
	}

	/// <summary>
	/// The same instant with its kind set to Unspecified.
	/// </summary>
	public static DateTime AsLegacyKind(DateTime value) => DateTime.SpecifyKind(value, DateTimeKind.Unspecified);

	/// <inheritdoc cref="AsLegacyKind(DateTime)" />
	/// <remarks>Null stays null.</remarks>
	public static DateTime? AsLegacyKind(DateTime? value) => value.HasValue ? AsLegacyKind(value.Value) : null;
}
