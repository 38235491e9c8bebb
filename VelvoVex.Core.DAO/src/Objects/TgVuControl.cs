/*
 * Declares TgVuControl's columns for the tg_vu_control table, with one SqlName attribute per
 * stored property and private setters. The card type is held as a non-nullable ECardType and
 * reaches its column through a string property. ToString and ToString_PrimaryKey give text forms
 * for logging.
 */
using System;
using System.Diagnostics;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_vu_control", false, true, false, false, false)]
    public partial class TgVuControl : IDbCrud
    {
        #region Attributes
        
        /// <summary>
        /// Used as the key by Select and Insert. Its attribute differs from TgVuConstDrive.Id in
        /// the last flag.
        /// </summary>
        [SqlName("rec_id", true, true, false, false, false)]
        public Int32 RecId { get; private set; }
        
        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; private set; }
        
        [SqlName("veh_code", false, true, false, false, false)]
        public string VehCode { get; private set; }
        
        [SqlName("veh_rtid", false, true, false, false, false)]
        public Int32 VehRtid { get; private set; }
        
        [SqlName("t", false, true, false, false, false)]
        public DateTime T { get; private set; }
        
        [SqlName("flag_card_download", false, true, false, false, false)]
        public bool FlagCardDownload { get; private set; }
        
        [SqlName("flag_vu_download", false, true, false, false, false)]
        public bool FlagVuDownload { get; private set; }
        
        [SqlName("flag_printout", false, true, false, false, false)]
        public bool FlagPrintout { get; private set; }
        
        [SqlName("flag_display_used", false, true, false, false, false)]
        public bool FlagDisplayUsed { get; private set; }
        
        /// <summary>
        /// String form of CardType for the card_type column. Unlike the nullable card types on
        /// TgVuConstDrive, neither accessor has a null branch.
        /// </summary>
        [SqlName("card_type", false, true, false, false, false)]
        public string _cardType
        { 
            get
            {
                // Returns the enum's description string, which is the form stored in the column.
                return CardType.GetEnumDescription();
            }
            set
            {
                // Parses the stored text with EnumExtension.Parse and casts the result to
                // ECardType.
                CardType = ((ECardType)EnumExtension.Parse(typeof(ECardType), value));
            }
        }
        
        /// <summary>
        /// Has no SqlName and is reached for storage only through _cardType.
        /// </summary>
        public  ECardType CardType { get; private set; }
        
        [SqlName("card_no_short", false, true, false, false, false)]
        public string CardNoShort { get; private set; }
        
        [SqlName("card_no_end", false, true, false, false, false)]
        public string CardNoEnd { get; private set; }
        
        [SqlName("download_begin", false, true, false, false, false)]
        public DateTime? DownloadBegin { get; private set; }
        
        [SqlName("download_end", false, true, false, false, false)]
        public DateTime? DownloadEnd { get; private set; }
        
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }
        
        #endregion Attributes

        #region ToString

        [DebuggerStepThrough()]
        public override string ToString()
        { 
            // CardType is printed as the enum value. The nullable download times go through MyDt
            // like T, and Created is not included.
            return String.Format("[TgVuControl RecId='{0}' CompCode='{1}' VehCode='{2}' VehRtid='{3}' T='{4}' FlagCardDownload='{5}' FlagVuDownload='{6}' FlagPrintout='{7}' FlagDisplayUsed='{8}' CardType='{9}' CardNoShort='{10}' CardNoEnd='{11}' DownloadBegin='{12}' DownloadEnd='{13}' ]", 
                                 this.RecId,
                                 this.CompCode,
                                 this.VehCode,
                                 this.VehRtid,
                                 this.T.MyDt(),
                                 this.FlagCardDownload,
                                 this.FlagVuDownload,
                                 this.FlagPrintout,
                                 this.FlagDisplayUsed,
                                 this.CardType,
                                 this.CardNoShort,
                                 this.CardNoEnd,
                                 this.DownloadBegin.MyDt(),
                                 this.DownloadEnd.MyDt()
                                 );
         }
        
        [DebuggerStepThrough()]
        public string ToString_PrimaryKey()
        { 
            return String.Format("[PK RecId='{0}' ]", this.RecId);
        }
        
        #endregion ToString
    }
}
