using System;
using SQLite;

namespace TMClientWPF.Models
{
    /// <summary>
    /// Kiosk-local record of a visitor sign-out (table <c>KioskVisitorSignOut</c>).
    /// </summary>
    [SQLite.Table("KioskVisitorSignOut")]
    public class KioskVisitorSignOut
    {
        /// <summary>
        /// Sign-outs are separate rows, matched to sign-ins by PeopleId rather than by the sign-in
        /// Id.
        /// </summary>
        [SQLite.PrimaryKey]
        [SQLite.AutoIncrement]
        public int Id { get; set; }

        /// <summary>The sign-in's visitor id (see <see cref="KioskVisitorSignIn.PeopleId"/>).</summary>
        public int PeopleId { get; set; }

        /// <summary>Local date — "when they left".</summary>
        public DateTime SignOutDate { get; set; }

        /// <summary>The server change time at sign-out; null when none arrived.</summary>
        public DateTime? ServerChangeAtSignOut { get; set; }
    }
}
