/*
 * Declares TgVuConstDrive's columns. Each property carries a SqlName attribute naming its column
 * in tg_vu_const_drive, which is the table named on the class. Setters are private, so values are
 * set only by the constructors, by the properties of this class, and by Insert, which writes Id.
 * The driver and codriver card types are held as nullable ECardType values, while string
 * properties under the card-type column names convert to and from text. ToString and
 * ToString_PrimaryKey give text forms for logging.
 */
using System;
using System.Diagnostics;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_vu_const_drive", false, true, false, false, false)]
    public partial class TgVuConstDrive : IDbCrud
    {
        #region Attributes
        
        /// <summary>
        /// Used as the key: Select filters on id, Insert leaves it out and then fills it from
        /// LastInsertID, and ToString_PrimaryKey prints only it.
        /// </summary>
        [SqlName("id", true, true, false, false, true)]
        public uint Id { get; private set; }
        
        [SqlName("veh_rtid", false, true, false, false, false)]
        public int VehRtid { get; private set; }
        
        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; private set; }
        
        [SqlName("veh_code", false, true, false, false, false)]
        public string VehCode { get; private set; }
        
        [SqlName("tg_card_img_rec_id", false, true, false, false, false)]
        public long TgCardImgRecId { get; private set; }
        
        [SqlName("t_const_drive", false, true, false, false, false)]
        public DateTime TConstDrive { get; private set; }
        
        /// <summary>
        /// Carries the driver_card_type column as text but stores nothing itself. Reads and writes
        /// go through DriverCardType, so the string and the enum cannot disagree.
        /// </summary>
        [SqlName("driver_card_type", false, true, false, false, false)]
        public string _driverCardType
        { 
            get
            {
                // A null type gives null; otherwise the enum's description string is returned.
                return DriverCardType == null ? null : DriverCardType.GetEnumDescription();
            }
            set
            {
                // A null string clears the type; any other string is parsed with
                // EnumExtension.Parse and cast to ECardType.
                DriverCardType = value == null ? null : ((ECardType)EnumExtension.Parse(typeof(ECardType), value));
            }
        }
        
        /// <summary>
        /// Has no SqlName; the column is reached through _driverCardType.
        /// </summary>
        public  ECardType? DriverCardType { get; private set; }
        
        [SqlName("driver_card_nation_numeric", false, true, false, false, false)]
        public byte? DriverCardNationNumeric { get; private set; }
        
        [SqlName("driver_card_generation", false, true, false, false, false)]
        public byte? DriverCardGeneration { get; private set; }
        
        [SqlName("driver_card_no_short", false, true, false, false, false)]
        public string DriverCardNoShort { get; private set; }
        
        [SqlName("driver_card_replacement", false, true, false, false, false)]
        public string DriverCardReplacement { get; private set; }
        
        [SqlName("driver_card_renewal", false, true, false, false, false)]
        public string DriverCardRenewal { get; private set; }
        
        /// <summary>
        /// Works in the same way as _driverCardType, with null on either side mapping to null, but
        /// backed by CodriverCardType.
        /// </summary>
        [SqlName("codriver_card_type", false, true, false, false, false)]
        public string _codriverCardType
        { 
            get
            {
                return CodriverCardType == null ? null : CodriverCardType.GetEnumDescription();
            }
            set
            {
                CodriverCardType = value == null ? null : ((ECardType)EnumExtension.Parse(typeof(ECardType), value));
            }
        }
        
        public  ECardType? CodriverCardType { get; private set; }
        
        [SqlName("codriver_card_nation_numeric", false, true, false, false, false)]
        public byte? CodriverCardNationNumeric { get; private set; }
        
        [SqlName("codriver_card_generation", false, true, false, false, false)]
        public byte? CodriverCardGeneration { get; private set; }
        
        [SqlName("codriver_card_no_short", false, true, false, false, false)]
        public string CodriverCardNoShort { get; private set; }
        
        [SqlName("codriver_card_replacement", false, true, false, false, false)]
        public string CodriverCardReplacement { get; private set; }
        
        [SqlName("codriver_card_renewal", false, true, false, false, false)]
        public string CodriverCardRenewal { get; private set; }
        
        [SqlName("gnss_t", false, true, false, false, false)]
        public DateTime GnssT { get; private set; }
        
        [SqlName("gnss_accuracy", false, true, false, false, false)]
        public byte GnssAccuracy { get; private set; }
        
        [SqlName("gnss_lat", false, true, false, false, false)]
        public Decimal GnssLat { get; private set; }
        
        [SqlName("gnss_lon", false, true, false, false, false)]
        public Decimal GnssLon { get; private set; }
        
        /// <summary>
        /// Set only by the DAO constructor from the stored row; the public constructor leaves it at
        /// default(DateTime).
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }
        
        #endregion Attributes

        #region ToString

        [DebuggerStepThrough()]
        public override string ToString()
        { 
            // The card types are printed as enum values, not the description strings stored in the
            // columns, and the two dates go through MyDt. Created is not part of the text.
            return String.Format("[TgVuConstDrive Id='{0}' VehRtid='{1}' CompCode='{2}' VehCode='{3}' TgCardImgRecId='{4}' TConstDrive='{5}' DriverCardType='{6}' DriverCardNationNumeric='{7}' DriverCardGeneration='{8}' DriverCardNoShort='{9}' DriverCardReplacement='{10}' DriverCardRenewal='{11}' CodriverCardType='{12}' CodriverCardNationNumeric='{13}' CodriverCardGeneration='{14}' CodriverCardNoShort='{15}' CodriverCardReplacement='{16}' CodriverCardRenewal='{17}' GnssT='{18}' GnssAccuracy='{19}' GnssLat='{20}' GnssLon='{21}' ]", 
                                 this.Id,
                                 this.VehRtid,
                                 this.CompCode,
                                 this.VehCode,
                                 this.TgCardImgRecId,
                                 this.TConstDrive.MyDt(),
                                 this.DriverCardType,
                                 this.DriverCardNationNumeric,
                                 this.DriverCardGeneration,
                                 this.DriverCardNoShort,
                                 this.DriverCardReplacement,
                                 this.DriverCardRenewal,
                                 this.CodriverCardType,
                                 this.CodriverCardNationNumeric,
                                 this.CodriverCardGeneration,
                                 this.CodriverCardNoShort,
                                 this.CodriverCardReplacement,
                                 this.CodriverCardRenewal,
                                 this.GnssT.MyDt(),
                                 this.GnssAccuracy,
                                 this.GnssLat,
                                 this.GnssLon
                                 );
         }
        
        [DebuggerStepThrough()]
        public string ToString_PrimaryKey()
        { 
            // Prints only the key, which is 0 for an object that has not been inserted yet.
            return String.Format("[PK Id='{0}' ]", this.Id);
        }
        
        #endregion ToString
    }
}
