namespace TMClientWPF.Models
{
    /// <summary>
    /// The device-bound pepper for a kiosk, held encrypted in the kiosk cache DB.
    /// A singleton row, mirroring <see cref="KioskSession"/>.
    /// </summary>
    public class KioskSecret
    {
        public const int SingletonId = 1;

        /// <summary>
        /// Defaults to SingletonId, so every row written targets the same key and the table holds
        /// one row.
        /// </summary>
        [SQLite.PrimaryKey]
        public int Id { get; set; } = SingletonId;

        public byte[] EncryptedPepper { get; set; } = null!;
    }
}
