/*
 * Pairs two byte buffers; record equality compares the ReadOnlyMemory views, not byte contents.
 */
namespace TachoFile.Model.Card;

public sealed record CardChipIdentification(
	ReadOnlyMemory<byte> IcSerialNumber,
	ReadOnlyMemory<byte> IcManufacturingReferences
);
