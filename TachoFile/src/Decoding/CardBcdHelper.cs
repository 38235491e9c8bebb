namespace TachoFile.Decoding;

/// <summary>
/// Decodes a big-endian, BCD-encoded unsigned integer (each byte holds two
/// decimal digits) — used by card data fields that aren't stored as plain
/// binary (e.g. the cyclic activity buffer's daily presence counter).
/// </summary>
internal static class CardBcdHelper
{
    internal static uint DecodeBcdUInt(ReadOnlySpan<byte> bytes)
    {
        // Each byte adds two decimal digits, high nibble first; for example, bytes 0x12 0x34 give
        // 1234.
        var acc = 0u;
        foreach (var b in bytes)
        {
            var digits = ((b >> 4) * 10) + (b & 0x0F);
            acc = (acc * 100u) + (uint)digits;
        }

        return acc;
    }
}
