/*
 * Holds one card block's payload, identifier, type and offset; signature status and generation
 * come from the block type alone.
 */
using System;

namespace TachoFile.Raw;

public sealed record RawCardEf {
    public required ushort Fid { get; init; }
    public required CardBlockType BlockType { get; init; }
    public required int Offset { get; init; }
    public required ReadOnlyMemory<byte> Payload { get; init; }

    public bool IsSignature => BlockType is CardBlockType.Gen1Signature or CardBlockType.Gen2Signature;

    /// <summary>
    /// Any block type other than the two Gen1 kinds maps to 2.
    /// </summary>
    public int Generation => BlockType is CardBlockType.Gen1Data or CardBlockType.Gen1Signature
        ? 1
        : 2;

    public RawCardEf? SignedData { get; init; }
}
