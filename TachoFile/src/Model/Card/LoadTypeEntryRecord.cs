namespace TachoFile.Model.Card;

// LoadTypeEntryRecord.
public sealed record LoadTypeEntryRecord(
    DateTime? Timestamp,
    LoadType Type);
