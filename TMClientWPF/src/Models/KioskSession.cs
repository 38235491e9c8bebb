/*
 * Single SQLite row, Id defaulting to SingletonId, holding the kiosk session's encrypted sid and
 * hash.
 */
namespace TMClientWPF.Models
{
    public class KioskSession
    {
        public const int SingletonId = 1;

        [SQLite.PrimaryKey]
        public int Id { get; set; } = SingletonId;

        public byte[] EncryptedSid { get; set; } = null!;

        public byte[] EncryptedHash { get; set; } = null!;
    }
}
