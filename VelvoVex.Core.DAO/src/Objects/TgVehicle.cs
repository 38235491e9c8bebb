/*
 * Maps rows of the tg_vehicle table to TgVehicle objects and writes them back. Properties carry
 * SqlName attributes that name their columns. RuleType and TachoMedia are enums stored through the
 * string properties _ruleType and _tachoMedia, which convert to and from the column text. Reads go
 * through RepoSingleton's InjectSelect and InjectSelectList, which call the private Injected
 * methods; those run the SQL and pass each row's columns by ordinal into the full constructor, so
 * each SELECT's column order must match its reader indexes. Update writes the object back through
 * SqlAtt.GetUpdateQuery, and Filter normalises registration text independently.
 */
using System;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Core.DAO.Helpers;
using System.ComponentModel;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_vehicle")]
    public class TgVehicle
    {
        /// <summary>
        /// Leaves every property at its default value; only this class and subclasses can call it.
        /// </summary>
        protected TgVehicle()
        {
        }

        [SqlName("comp_code", true)]
        public string CompCode { get; private set; }
        [SqlName("veh_code", true)]
        public string VehCode { get; private set; }
        [SqlName("veh_rtid", false, true, true)]
        public int VehRtid { get; private set; }
        [SqlName("rd_comp_card")]
        public string RdCompCard { get; set; }
        [SqlName("site_no")]
        public int SiteNo { get; private set; }
        
        /// <summary>
        /// Bridges the veh_rule column text and the RuleType enum; the enum itself has no SqlName,
        /// so column traffic goes through this property.
        /// </summary>
        [SqlName("veh_rule")]
        public string _ruleType
        {
            get
            {
                // Any enum value without a case here throws, so a new ERuleType member needs a
                // matching string before it can be read back.
                switch (RuleType)
                {
                    case ERuleType.none:
                        return "none";
                    case ERuleType.uk_domestic:
                        return "uk_domestic";
                    case ERuleType.ec:
                        return "ec_hgv";
                    case ERuleType.uk_domestic_psv:
                        return "uk_domestic_psv";
                    default:
                        throw new Exception("Rule type '" + RuleType.ToString() + "' does not have a database enuerator.");
                }
            }
            set
            {
                // A null column value matches no case and reaches the default throw, so a row with
                // a null veh_rule fails construction.
                switch (value)
                {
                    case "none":
                        RuleType = ERuleType.none;
                        break;
                    case "uk_domestic":
                        RuleType = ERuleType.uk_domestic;
                        break;
                    case "ec_hgv":
                        RuleType = ERuleType.ec;
                        break;
                    // Both "ec_hgv" and "ec_psv" map to ERuleType.ec, and the getter returns
                    // "ec_hgv" for ec, so a row read as "ec_psv" comes back from this property as
                    // "ec_hgv".
                    case "ec_psv":
                        RuleType = ERuleType.ec;
                        break;
                    case "uk_domestic_psv":
                        RuleType = ERuleType.uk_domestic_psv;
                        break;
                    default:
                        throw new Exception("Enumerator '" + value + "' has not code equivielent");
                }
            }
        }
        public ERuleType RuleType { get; private set; }

        [SqlName("tacho_part_no")]
        public string TachoPartNo { get; private set; }

        [SqlName("tml_process_falcon_modes")]
        public bool TmlProcessFalconModes { get; set; }
        [SqlName("tml_process_falcon_dds")]
        public bool TmlProcessFalconDds { get; set; }
        [SqlName("tml_process_tachosys_modes")]
        public bool TmlProcessTachosysModes { get; set; }
        [SqlName("tml_process_tachosys_dds")]
        public bool TmlProcessTachosysDds { get; set; }
        [SqlName("tml_process_vt_modes")]
        public bool TmlProcessVtModes { get; set; }
        [SqlName("rd_download_driver_on_change")]
        public bool RdDownloadDriverOnChange { get; set; }
        [SqlName("tacho_download_falcon")]
        public bool TachoDownloadFalcon { get; set; }
        [SqlName("tacho_download_tachosys")]
        public bool TachoDownloadTachosys { get; set; }
        [SqlName("tacho_recal_date")]
        public DateTime? TachoRecalDate { get; set; }
        [SqlName("reg_nation")]
        public byte RegNation { get; private set; }
        [SqlName("reg_no")]
        public string RegNo { get; private set; }
        [SqlName("vin")]
        public string Vin { get; private set; }
        /// <summary>
        /// Converts between the tacho_media text and TachoMedia by matching each member's
        /// Description attribute.
        /// </summary>
        [SqlName("tacho_media")]
        public string _tachoMedia
        {
            get { return TachoMedia.GetEnumDescription(); }
            // Text that does not match a known ETachoMedia value is handled by
            // EnumExtension.Parse; the constructor calls this setter for every row read.
            set { TachoMedia = (ETachoMedia)EnumExtension.Parse(typeof(ETachoMedia), value); }
        }
                
        [SqlName("date_started")]
        public DateTime? DateStarted { get; private set; }
        [SqlName("date_left")]
        public DateTime? DateLeft { get; protected set; }

        /// <summary>
        /// Has no SqlName attribute; _tachoMedia carries its column value.
        /// </summary>
        public ETachoMedia TachoMedia { get; set; }

        [SqlName("fuel_correction_constant")]
        public double FuelCorrectionConstant { get; private set; }
        
        [SqlName("tacho_software_version")]
        public string TachoSoftwareVersion { get; private set; }

        [SqlName("parked_veh")]
        public int? ParkedVeh { get; set; }
        
        [SqlName("tacho_manu_code")]
        public byte? TachoManuCode { get; private set; }
        
        [SqlName("tacho_manu_name")]
        public string TachoManuName { get; private set; }

        /// <summary>
        /// Sets only the two key columns; everything else keeps its default, including TachoMedia,
        /// which defaults to a, the first member.
        /// </summary>
        public TgVehicle(string compCode, string vehCode)
        {
            CompCode = compCode;
            VehCode = vehCode;
        }

        /// <summary>
        /// The parameter order matches the reader ordinals used in SelectListInjected and
        /// SelectInjected, so reordering parameters means re-checking both call sites.
        /// </summary>
        public TgVehicle(string compCode, string vehCode,
            int vehRtid, string rdCompCard, int siteNo, string ruleType, string tachoPartNo,
            bool tmlProcessFalconModes, bool tmlProcessFalconDds, bool tmlProcessTachosysModes, bool tmlProcessTachosysDds,bool rdDownloadDriverOnChange,
            bool tachoDownloadFalcon,bool tachoDownloadTachosys, DateTime? tachoRecalDate,
            byte regNation, string regNo, string vin,
            bool tmlProcessVtModes, string tachoMedia, DateTime? dateStarted, DateTime? dateLeft,
            double fuelCorrectionConstant, string tachosoftwareversion, int? parkedVeh = null, byte? tachoManuCode = null, string tachoManuName = null)
        {
            CompCode = compCode;
            VehCode = vehCode;
            VehRtid = vehRtid;
            RdCompCard = rdCompCard;
            SiteNo = siteNo;
            // Goes through the string bridge, so an unknown or null rule string throws here before
            // the later properties are assigned.
            _ruleType = ruleType;
            TachoPartNo = tachoPartNo;
            // Trims surrounding whitespace from the part number; a null part number stays null.
            if (TachoPartNo != null)
                TachoPartNo = TachoPartNo.Trim();
            TmlProcessFalconModes = tmlProcessFalconModes;
            TmlProcessFalconDds = tmlProcessFalconDds;
            TmlProcessTachosysModes = tmlProcessTachosysModes;
            TmlProcessTachosysDds = tmlProcessTachosysDds;
            TmlProcessVtModes = tmlProcessVtModes;
            RdDownloadDriverOnChange = rdDownloadDriverOnChange;
            TachoDownloadFalcon = tachoDownloadFalcon;
            TachoDownloadTachosys = tachoDownloadTachosys;
            TachoRecalDate = tachoRecalDate;
            RegNation = regNation;
            RegNo = regNo;
            Vin = vin;
            _tachoMedia = tachoMedia;
            DateStarted = dateStarted;
            DateLeft = dateLeft;
            FuelCorrectionConstant = fuelCorrectionConstant;
            TachoSoftwareVersion = tachosoftwareversion;
            ParkedVeh = parkedVeh;
            TachoManuCode = tachoManuCode;
            TachoManuName = tachoManuName;
        }

        /// <summary>
        /// The debugger steps over this method, so formatting the object for display does not stop
        /// a step-through.
        /// </summary>
        [DebuggerStepThrough()]
        public override string ToString()
        {
            // Null strings print as the word null, so a missing value can be told apart from an
            // empty one.
            return $"[TgVehicle comp='{CompCode}' veh='{VehCode}' rtid='{VehRtid}' site='{SiteNo}' part='{TachoPartNo ?? "null"}' rdCompCard='{RdCompCard ?? "null"}' dateStarted='{DateStarted.MyDate()}' dateLeft='{DateLeft.MyDate()}' parkedVeh='{ParkedVeh}']";
        }

        #region Object Methods

        /// <summary>
        /// Returns the SQL text it ran so the caller can see exactly what was executed.
        /// </summary>
        public string Update(ISql sqlMain)
        {
            // The UPDATE statement is built from this object's SqlName-attributed properties.
            string query = SqlAtt.GetUpdateQuery(this);

            sqlMain.ExecNon(query);
            return query;
        }

        #endregion Object Methods

        #region Data Access: Static

        /// <summary>
        /// The optional where argument is raw SQL appended after AND, so it must not start with
        /// WHERE; for example, "site_no = 3" yields "... AND veh_rtid IS NOT NULL AND site_no = 3".
        /// </summary>
        public static List<TgVehicle> SelectList(ISql sqlMain,
            string where = null)
        {
            // The base filter drops rows with a null key column, so GetString on ordinals 0 and 1
            // and GetInt32 on ordinal 2 never see a null from these columns.
            string query = $"SELECT comp_code, veh_code, veh_rtid, rd_comp_card, site_no, veh_rule, tacho_part_no, tml_process_falcon_modes, tml_process_falcon_dds , tml_process_tachosys_modes, tml_process_tachosys_dds , rd_download_driver_on_change, tacho_download_falcon, tacho_download_tachosys, tacho_recal_date, reg_nation, reg_no, vin, tml_process_vt_modes, tacho_media, date_started, date_left, fuel_correction_constant, tacho_software_version, parked_veh, tacho_manu_code, tacho_manu_name FROM tg_vehicle WHERE comp_code IS NOT NULL AND veh_code IS NOT NULL AND veh_rtid IS NOT NULL";
            if (!string.IsNullOrEmpty(where))
                query += $" AND {where}";

            // The final false is passed through to SelectListInjected as its addToCache argument.
            return RepoSingleton.Instance.InjectSelectList<TgVehicle>(SelectListInjected, sqlMain, query, false).ToList();
        }

        /// <summary>
        /// Runs the query built by SelectList and creates one TgVehicle per row; an empty result
        /// gives an empty list, not null.
        /// </summary>
        private static List<TgVehicle> SelectListInjected(ISql sqlMain, object query, bool addToCache)
        {
            List<TgVehicle> obtained = new List<TgVehicle>();

            // The using block disposes the reader even if a constructor throws partway through the
            // rows.
            using (var sqlMainReader = sqlMain.Exec(query.ToString()))
            {
                while (sqlMainReader.Read())
                {
                    // Ordinals follow SelectList's column order, for example 18 is
                    // tml_process_vt_modes and 19 is tacho_media, matching the constructor's
                    // parameter order. GetString is used where the value is read without a
                    // null-aware variant, and GetStringN where a null is allowed.
                    obtained.Add(new TgVehicle(sqlMainReader.GetString(0), sqlMainReader.GetString(1), // comp/veh
                        sqlMainReader.GetInt32(2), sqlMainReader.GetStringN(3), // rt id/comp card
                        sqlMainReader.GetInt32(4), sqlMainReader.GetStringN(5), sqlMainReader.GetStringN(6), // site no/rule type/tacho part no
                        sqlMainReader.GetBoolean(7), sqlMainReader.GetBoolean(8), sqlMainReader.GetBoolean(9), sqlMainReader.GetBoolean(10), // tmlProcessFalconModes/tmlProcessFalconDds/tmlProcessTachosysModes/tmlProcessTachosysDds
                        sqlMainReader.GetBoolean(11), // rd download driver on change
                        sqlMainReader.GetBoolean(12), sqlMainReader.GetBoolean(13), sqlMainReader.GetDateTimeN(14), // tachoDownloadFalcon/tachoDownloadTachosys/tachoRecalDate
                        sqlMainReader.GetByte(15), sqlMainReader.GetString(16), sqlMainReader.GetString(17), // regNation/regNo/vin
                        sqlMainReader.GetBoolean(18), sqlMainReader.GetString(19), // TmlProcessVtModes/TachoMedia
                        sqlMainReader.GetDateTimeN(20), sqlMainReader.GetDateTimeN(21), sqlMainReader.GetDouble(22), // dateStarted/dateLeft/fuelCorrectionConstant
                        sqlMainReader.GetStringN(23),
                        sqlMainReader.GetInt32N(24),
                        sqlMainReader.GetByteN(25), sqlMainReader.GetStringN(26)));
                        
                }
            }

            return obtained;
        }

        /// <summary>
        /// Key values are escaped with sqlMain.Esc before they are placed in the SQL text.
        /// </summary>
        public static TgVehicle Select(ISql sqlMain, string compCode, string vehCode)
        {
            // Unlike SelectList, this string includes the WHERE keyword, because SelectInjected
            // appends it directly after the table name.
            string where = $"WHERE comp_code = {sqlMain.Esc(compCode)} AND veh_code = {sqlMain.Esc(vehCode)}";
            return RepoSingleton.Instance.InjectSelect<TgVehicle>(SelectInjected, sqlMain, where, false);
        }

        public static TgVehicle Select(ISql sqlMain, int vehRtid)
        {
            // The id is an int, so it is written into the SQL as a plain number.
            string where = $"WHERE veh_rtid = {vehRtid}";
            return RepoSingleton.Instance.InjectSelect<TgVehicle>(SelectInjected, sqlMain, where, false);
        }

        /// <summary>
        /// Gets a vechicle, null if not found
        /// </summary>
        /// <param name="sqlMain"></param>
        /// <param name="where"></param>
        /// <param name="useCache"></param>
        /// <returns></returns>
        private static TgVehicle SelectInjected(ISql sqlMain, object where, bool useCache)
        {
            // The column order differs from SelectList's: comp_code and veh_code come at ordinals
            // 13 and 14, not 0 and 1, so the reads below use their own indexes.
            string query = "SELECT veh_rtid, rd_comp_card, site_no, veh_rule, tacho_part_no, tml_process_falcon_modes, tml_process_falcon_dds , tml_process_tachosys_modes, tml_process_tachosys_dds , rd_download_driver_on_change, tacho_download_falcon, tacho_download_tachosys, tacho_recal_date, comp_code, veh_code, reg_nation, reg_no, vin, tml_process_vt_modes, tacho_media, date_started, date_left, fuel_correction_constant, tacho_software_version, parked_veh, tacho_manu_code, tacho_manu_name FROM tg_vehicle";
            // An empty where selects from the whole table, and the first row returned is used.
            if (!string.IsNullOrEmpty(where.ToString()))
                query += " " + where;

            using (var sqlMainReader = sqlMain.Exec(query.ToString()))
            {
                // Only the first row is read; any further matches are ignored.
                if (sqlMainReader.Read())
                    return new TgVehicle(sqlMainReader.GetString(13), sqlMainReader.GetString(14), // comp/veh
                        sqlMainReader.GetInt32(0), sqlMainReader.GetStringN(1), // rt id/comp card
                        sqlMainReader.GetInt32(2), sqlMainReader.GetStringN(3), sqlMainReader.GetStringN(4), // site no/rule type/tacho part no
                        sqlMainReader.GetBoolean(5), sqlMainReader.GetBoolean(6), sqlMainReader.GetBoolean(7), sqlMainReader.GetBoolean(8), // tmlProcessFalconModes/tmlProcessFalconDds/tmlProcessTachosysModes/tmlProcessTachosysDds
                        sqlMainReader.GetBoolean(9), // rd download driver on change
                        sqlMainReader.GetBoolean(10), sqlMainReader.GetBoolean(11), sqlMainReader.GetDateTimeN(12), // tachoDownloadFalcon/tachoDownloadTachosys/tachoRecalDate
                        sqlMainReader.GetByte(15), sqlMainReader.GetString(16), sqlMainReader.GetString(17), // regNation/regNo/vin
                        sqlMainReader.GetBoolean(18), sqlMainReader.GetString(19), // TmlProcessVtModes/TachoMedia
                        sqlMainReader.GetDateTimeN(20), sqlMainReader.GetDateTimeN(21), sqlMainReader.GetDouble(22), // dateStarted/dateLeft/fuelCorrectionConstant
                        sqlMainReader.GetStringN(23),
                        sqlMainReader.GetInt32N(24),
                        sqlMainReader.GetByteN(25), sqlMainReader.GetStringN(26));
            }
            // Reached when the query returns no rows.
            return null;
        }
        #endregion Data Access: Static

        /// <summary>
        /// Normalises a registration number to upper-case letters, digits and hyphens. For example,
        /// " ab-12 c " becomes "AB-12 C" after upper-casing and trimming, and then "AB-12C" after
        /// filtering.
        /// </summary>
        public static string Filter(string sReg)
        {
            // A null value throws, while an empty string is returned unchanged as a valid result.
            if(sReg == null)
                throw new Exception("null reg passed.");
            // Handle most common blank cases
            if(sReg == "")
                return "";
            
            // Trims only the hyphens and spaces in trimChars from both ends; inner spaces are
            // dropped by the loop below, and inner hyphens are kept.
            sReg = sReg.ToUpper().Trim(trimChars.ToCharArray());

            // Characters outside ASCII A-Z, 0-9 and '-' are discarded, including letters outside
            // ASCII that ToUpper may produce.
            string sValid = "";
            // Keep only 'A'-'Z', '0'-'9' and '-'
            foreach(char c in sReg)
            {
                if(c >= 'A' && c <= 'Z')
                    sValid += c.ToString();
                else if(c >= '0' && c <= '9')
                    sValid += c.ToString();
                else if (c == '-')
                    sValid += c.ToString();
            }

            // Non-empty input that leaves nothing, such as "!!" or " - ", throws, and the message
            // shows the text after upper-casing and trimming.
            if(sValid == "")
                throw new Exception("Bad reg no: '" + sReg + "'");
            return sValid;
        }

        /// <summary>
        /// The static initializer runs before Filter is first called, even though the field is
        /// declared after the method.
        /// </summary>
        private static readonly string trimChars = "- ";
        /// <summary>
        /// The Description of each member is the text stored in tacho_media, and _tachoMedia
        /// converts in both directions through it.
        /// </summary>
        public enum ETachoMedia
        {
            [Description("a")]
            a,
            [Description("d")]
            d,
            [Description("u")]
            u
        }
    }
}
