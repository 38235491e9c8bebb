using System;
using SQLite;

namespace TMClientWPF.Models
{
    /// <summary>
    /// Kiosk-local record of a visitor sign-in (table <c>KioskVisitorSignIn</c>), the visitor
    /// counterpart of <c>RegisterOutboxEvent</c>.
    /// </summary>
    [SQLite.Table("KioskVisitorSignIn")]
    public class KioskVisitorSignIn
    {
        [SQLite.PrimaryKey]
        [SQLite.AutoIncrement]
        public int Id { get; set; }

        /// <summary>The visitor id recorded against this sign-in.</summary>
        public int PeopleId { get; set; }

        public string Name { get; set; } = null!;
        public string Company { get; set; } = null!;
        public string HostName { get; set; } = null!;

        /// <summary>Local date — "when they arrived".</summary>
        public DateTime SignInDate { get; set; }

        /// <summary>
        /// UTC instant of the sign-in, kept beside the local SignInDate, which alone does not carry
        /// the offset.
        /// </summary>
        public DateTime SignedInAtUtc { get; set; }
    }
}
