/*
 * Maps one row of the tg_tgm_member_undeleted table to an object, and each property is tied to its
 * column by a SqlName attribute. Every setter is private, so values can be set only from inside
 * the class, chiefly through the constructor below. The two ToString methods turn the values, or
 * the key alone, into bracketed text.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_tgm_member_undeleted")]
    public partial class TgTgmMemberUndeleted : IDbCrud
    {
        /// <summary>
        /// The database assigns Id. It stays 0 until Insert reads it back.
        /// </summary>
        [SqlName("id", PrimaryKey: true, AutoIncrement: true)]
        public int Id { get; private set; }

        [SqlName("comp_code")]
        public string CompCode { get; private set; }

        [SqlName("mem_code")]
        public int MemCode { get; private set; }

        [SqlName("site_code")]
        public int SiteCode { get; private set; }

        /// <summary>
        /// tgm_id is unsigned 64-bit and is read with GetUInt64.
        /// </summary>
        [SqlName("tgm_id")]
        public UInt64 TgmId { get; private set; }

        [SqlName("upload_t")]
        public DateTime UploadT { get; private set; }

        [SqlName("acknowledged")]
        public bool Acknowledged { get; private set; }

        /// <summary>
        /// Nullable, so a row can hold no acknowledging user; the constructor takes this and
        /// AcknowledgedT alongside Acknowledged as separate arguments.
        /// </summary>
        [SqlName("acknowledged_user")]
        public int? AcknowledgedUser { get; private set; }

        [SqlName("acknowledged_t")]
        public DateTime? AcknowledgedT { get; private set; }

        [SqlName("created", CreatedTimeStamp: true)]
        public DateTime Created { get; private set; }

        [SqlName("updated", ReadOnly: true)]
        public DateTime Updated { get; private set; }


        public override string ToString()
        {
            // Created and Updated are not printed. Both time values are formatted through MyDt,
            // and AcknowledgedT is passed while still nullable.
            return string.Format("[TgTgmMemberUndeleted Id='{0}' CompCode='{1}' MemCode='{2}' SiteCode='{3}' TgmId='{4}' UploadT='{5}' Acknowledged='{6}' AcknowledgedUser='{7}' AcknowledgedT='{8}' ]",
                this.Id,
                this.CompCode,
                this.MemCode,
                this.SiteCode,
                this.TgmId,
                this.UploadT.MyDt(),
                this.Acknowledged,
                this.AcknowledgedUser,
                this.AcknowledgedT.MyDt()
            );
        }

        /// <summary>
        /// Only the key is printed, for log lines that identify a row.
        /// </summary>
        public string ToString_PrimaryKey()
        {
            return string.Format("[PK Id='{0}' ]", this.Id);
        }

        /// <summary>
        /// This creates a new, unsaved row. Id stays 0 and Created and Updated keep default values.
        /// </summary>
        public TgTgmMemberUndeleted(
            string compCode,
            int memCode,
            int siteCode,
            UInt64 tgmId,
            DateTime uploadT,
            bool acknowledged,
            int? acknowledgedUser,
            DateTime? acknowledgedT)
        {
            // Each data column is copied exactly as given, with no checks on the values.
            this.CompCode = compCode;
            this.MemCode = memCode;
            this.SiteCode = siteCode;
            this.TgmId = tgmId;
            this.UploadT = uploadT;
            this.Acknowledged = acknowledged;
            this.AcknowledgedUser = acknowledgedUser;
            this.AcknowledgedT = acknowledgedT;
        }
    }
}
