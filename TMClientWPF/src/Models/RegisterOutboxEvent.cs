/*
 * SQLite outbox row for register sign-ins and sign-outs. Each enum-like field (Status, PinGate,
 * SignInStatus) is stored as text, with an ignored typed wrapper that parses on read and writes
 * the enum name on set. Attempt bookkeeping and all times are kept as Unix milliseconds.
 */
using System;
using TMClientWPF.Models.Dto;
using SQLite;

namespace TMClientWPF.Models
{
    /// <summary>Kiosk-local outbox row for Self Service Register sign-ins/outs.</summary>
    [SQLite.Table("RegisterOutbox")]
    public class RegisterOutboxEvent
    {
        /// <summary>
        /// Database-assigned on insert, giving rows an increasing sequence order.
        /// </summary>
        [SQLite.PrimaryKey]
        [SQLite.AutoIncrement]
        public int Seq { get; set; }

        /// <summary>
        /// The unique constraint makes a second insert with the same EventId fail.
        /// </summary>
        [SQLite.Unique]
        public string EventId { get; set; } = null!;

        public string CompCode { get; set; } = null!;

        public int SiteNo { get; set; }

        [SQLite.Indexed]
        public int MemCode { get; set; }

        public string SignInStatus { get; set; } = null!;

        public string? SubjectDisplayName { get; set; }

        public byte[]? EncryptedPin { get; set; }

        public string PinGate { get; set; } = null!;

        public long OccurredAtUtcMs { get; set; }

        public string? TimeZoneId { get; set; }

        [SQLite.Indexed]
        public string Status { get; set; } = null!;

        public string? LastCode { get; set; }

        public string? LastReason { get; set; }

        public long? LastAttemptAtUtcMs { get; set; }

        public int AttemptCount { get; set; }

        public long? AckedAtUtcMs { get; set; }

        public long? FailedAtUtcMs { get; set; }

        [SQLite.Ignore]
        public RegisterOutboxStatus StatusValue
        {
            // Empty or unrecognised Status text reads as Pending rather than throwing.
            get => Enum.TryParse(Status, out RegisterOutboxStatus v) ? v : RegisterOutboxStatus.Pending;
            set => Status = value.ToString();
        }

        [SQLite.Ignore]
        public RegisterPinGate PinGateValue
        {
            // Empty or unrecognised PinGate text reads as Online.
            get => Enum.TryParse(PinGate, out RegisterPinGate v) ? v : RegisterPinGate.Online;
            set => PinGate = value.ToString();
        }

        [SQLite.Ignore]
        public Dto.SignInStatus SignInStatusValue
        {
            // Unlike the two wrappers above there is no fallback: null or unrecognised
            // SignInStatus text throws.
            get => Enum.Parse<Dto.SignInStatus>(SignInStatus);
            set => SignInStatus = value.ToString();
        }

        /// <summary>
        /// Treats OccurredAtUtcMs as milliseconds since the Unix epoch, with a zero offset.
        /// </summary>
        [SQLite.Ignore]
        public DateTimeOffset OccurredAt => DateTimeOffset.FromUnixTimeMilliseconds(OccurredAtUtcMs);
    }
}
