/*
 * Reads a given number of specific-condition records and appends each one as an entry time paired
 * with a condition type.
 */
using TachoFile.Decoding;
using TachoFile.Raw;

namespace VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared
{
    /// <summary>
    /// EF Specific_Conditions: records of 5 bytes, unused (zero) records left out.
    /// </summary>
    public class SpecificConditions
    {
        public List<SpecificConditionRecord> SpecificConditionRecords { get; } = new();

        public void Read(PackedAlignedReader reader, int noOfRecords)
        {
            // Wraps the bytes as a Gen1 card file at offset 0 so the shared TachoFile record
            // decoder can read them. The diagnostics list passed to the decoder is new and is
            // dropped afterwards.
            var file = new RawCardEf
            {
                Fid = 0x0522,
                BlockType = CardBlockType.Gen1Data,
                Offset = 0,
                Payload = reader.ReadBytes(noOfRecords * 5),
            };
            foreach (var record in CardRecordDecoders.DecodeSpecificConditions(file.Payload.Span, false, file, new List<TachoDiagnostic>()))
            {
                // Read appends, so a second call adds to the records already held.
                SpecificConditionRecords.Add(new SpecificConditionRecord
                {
                    EntryTime = TimeReal.From(record.EntryTime),
                    SpecificConditionType = (SpecificConditionType)record.Type,
                });
            }
        }
    }

    public class SpecificConditionRecord
    {
        public TimeReal EntryTime { get; internal set; }
        public SpecificConditionType SpecificConditionType { get; internal set; }
    }
}
