/*
 * Immutable chip data record; record equality compares the two ReadOnlyMemory fields by underlying
 * buffer, offset and length, not by byte content.
 */
namespace TachoFile.Model.Card;

public sealed record CardIcc(byte ClockStop, ExtendedSerialNumber ExtendedSerialNumber, string ApprovalNumber, byte PersonaliserId, ReadOnlyMemory<byte> EmbedderIcAssemblerId, ReadOnlyMemory<byte> IcIdentifier);
