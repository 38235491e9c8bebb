/*
 * SQLite row holding a file's raw bytes together with company, card or registration number,
 * format, source, file type, driver name, creation time and an UploadedToTGM flag; Id is assigned
 * by the database on insert.
 */
using System;

namespace TMClientWPF.Models
{
    public class TgCardImg
    {
        [SQLite.PrimaryKey]
        [SQLite.AutoIncrement]
        public int Id { get; set; }
        public string? CompCode { get; set; }
        public string? CardOrRegNo { get; set; }
        public string? FileFormat { get; set; }
        public string? ClientVersion { get; set; }
        public string? DataSource { get; set; }
        public byte[]? FileData { get; set; }
        public string? FileReference { get; set; }
        public string? FileType { get; set; }
        public bool UploadedToTGM { get; set; }
        public string? DriverName { get; set; }
        public DateTime CreatedDt { get; set; }
    }
}
