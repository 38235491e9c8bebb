/*
 * Maps rows of the tg_card_detail table to objects and writes them back. Reads go through a
 * hand-written SELECT whose column order must stay in step with the private constructor's
 * parameter order, because values are taken by position. Writes go through SqlAtt, which builds
 * UPDATE and INSERT text from the SqlName attributes on the properties. BulkInsert packs many
 * objects into multi-row INSERT statements and sends each one once it grows past a size threshold.
 * The Nation property exposes the stored nation number as the tachograph enum type.
 */
#nullable enable

#pragma warning disable CS0168, CS0169, CS0414

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Data;
using MySqlConnector;
using VelvoVex.Data.DataClients.MySqlConnector;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;

using Tacho = VelvoVex.Tachomaster.TachoUtilities.TachoDigital;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("tg_card_detail", false, true)]
	public class TgCardDetail : IDbCrud
	{

		/// <summary>
		/// Converts the stored nation number to the enum type, so a null column gives null. If the
		/// conversion throws, the catch returns null as well, so callers never get an exception
		/// from this getter.
		/// </summary>
		public Tacho.Shared.NationNumericCode? Nation { get {
			try // For empty
			{
				return (Tacho.Shared.NationNumericCode?)this.CardDrivingLicenseIssuingNation;
			} catch {
				Tacho.Shared.NationNumericCode? nat = null;
				return nat;
			}
		}}

		// P R O P E R T I E S

		[SqlName("rrid", true)]
		public int Rrid { get; private set; }

		/// <summary>
		/// The public constructor does not set this, so an object built for insertion holds
		/// default(DateTime) here. Only rows read back through SelectList carry the stored value.
		/// </summary>
		[SqlName("created", false, true, false, true)]
		public DateTime Created { get; private set; }

		[SqlName("icc_card_serial_no")]
		public string IccCardSerialNo { get; private set; }

		[SqlName("icc_card_month_year")]
		public string IccCardMonthYear { get; private set; }

		[SqlName("icc_card_manufacturer_code")]
		public int IccCardManufacturerCode { get; private set; }

		[SqlName("icc_card_approval_number")]
		public string IccCardApprovalNumber { get; private set; }

		[SqlName("icc_card_personaliser_id")]
		public int IccCardPersonaliserId { get; private set; }

		[SqlName("icc_ic_assembler_id")]
		public string IccIcAssemblerId { get; private set; }

		[SqlName("icc_ic_iccifier")]
		public string IccIcIccifier { get; private set; }

		[SqlName("icc_chip_serial_number")]
		public string IccChipSerialNumber { get; private set; }

		[SqlName("icc_chip_manufacturing_references")]
		public string IccChipManufacturingReferences { get; private set; }

		[SqlName("driver_card_no_events_per_type")]
		public int DriverCardNoEventsPerType { get; private set; }

		[SqlName("driver_card_no_faults_per_type")]
		public int DriverCardNoFaultsPerType { get; private set; }

		[SqlName("driver_card_card_activity_length_range")]
		public int DriverCardCardActivityLengthRange { get; private set; }

		[SqlName("driver_card_no_of_card_vehicle_records")]
		public int DriverCardNoOfCardVehicleRecords { get; private set; }

		[SqlName("driver_card_no_of_place_records")]
		public int DriverCardNoOfPlaceRecords { get; private set; }

		[SqlName("ident_issue_member_state")]
		public int IdentIssueMemberState { get; private set; }

		[SqlName("ident_card_no")]
		public string IdentCardNo { get; private set; }

		[SqlName("ident_card_issuing_authority_name")]
		public string IdentCardIssuingAuthorityName { get; private set; }

		[SqlName("ident_card_issue_date")]
		public DateTime IdentCardIssueDate { get; private set; }

		[SqlName("ident_card_validity_date")]
		public DateTime IdentCardValidityDate { get; private set; }

		[SqlName("ident_card_expiry_date")]
		public DateTime IdentCardExpiryDate { get; private set; }

		[SqlName("ident_driver_surname")]
		public string IdentDriverSurname { get; private set; }

		[SqlName("ident_driver_first_name")]
		public string IdentDriverFirstName { get; private set; }

		[SqlName("ident_driver_dob")]
		public DateTime IdentDriverDob { get; private set; }

		[SqlName("ident_driver_preferred_language")]
		public string IdentDriverPreferredLanguage { get; private set; }

		[SqlName("card_driving_license_issuing_authority")]
		public string CardDrivingLicenseIssuingAuthority { get; private set; }

		/// <summary>
		/// This is the only nullable int column in the table and is read with GetInt32N. Nation is
		/// derived from it.
		/// </summary>
		[SqlName("card_driving_license_issuing_nation")]
		public int? CardDrivingLicenseIssuingNation { get; private set; }

		[SqlName("card_driving_license_number")]
		public string CardDrivingLicenseNumber { get; private set; }

		// R E G U L A R   C O N S T R U C T O R

		public override string ToString()
		{
			// Created is not part of this text. The date properties are formatted through MyDt,
			// and the nullable nation prints as an empty string when null.
			return string.Format("[TgCardDetail Rrid='{0}' IccCardSerialNo='{1}' IccCardMonthYear='{2}' IccCardManufacturerCode='{3}' IccCardApprovalNumber='{4}' IccCardPersonaliserId='{5}' IccIcAssemblerId='{6}' IccIcIccifier='{7}' IccChipSerialNumber='{8}' IccChipManufacturingReferences='{9}' DriverCardNoEventsPerType='{10}' DriverCardNoFaultsPerType='{11}' DriverCardCardActivityLengthRange='{12}' DriverCardNoOfCardVehicleRecords='{13}' DriverCardNoOfPlaceRecords='{14}' IdentIssueMemberState='{15}' IdentCardNo='{16}' IdentCardIssuingAuthorityName='{17}' IdentCardIssueDate='{18}' IdentCardValidityDate='{19}' IdentCardExpiryDate='{20}' IdentDriverSurname='{21}' IdentDriverFirstName='{22}' IdentDriverDob='{23}' IdentDriverPreferredLanguage='{24}' CardDrivingLicenseIssuingAuthority='{25}' CardDrivingLicenseIssuingNation='{26}' CardDrivingLicenseNumber='{27}' ]",
			Rrid, IccCardSerialNo, IccCardMonthYear, IccCardManufacturerCode, IccCardApprovalNumber, IccCardPersonaliserId, IccIcAssemblerId, IccIcIccifier, IccChipSerialNumber, IccChipManufacturingReferences, DriverCardNoEventsPerType, DriverCardNoFaultsPerType, DriverCardCardActivityLengthRange, DriverCardNoOfCardVehicleRecords, DriverCardNoOfPlaceRecords, IdentIssueMemberState, IdentCardNo, IdentCardIssuingAuthorityName, IdentCardIssueDate.MyDt(), IdentCardValidityDate.MyDt(), IdentCardExpiryDate.MyDt(), IdentDriverSurname, IdentDriverFirstName, IdentDriverDob.MyDt(), IdentDriverPreferredLanguage, CardDrivingLicenseIssuingAuthority, CardDrivingLicenseIssuingNation, CardDrivingLicenseNumber);
		}
		/// <summary>
		/// Renders only the key column, for log lines that need to identify a row without dumping
		/// the personal fields.
		/// </summary>
		public string ToString_PrimaryKey()
		{
			return string.Format("[PK Rrid='{0}' ]", Rrid);
		}
		/// <summary>
		/// Builds an object meant for insertion. It has no created parameter, so Created is left at
		/// its default value.
		/// </summary>
		public TgCardDetail(int rrid, string iccCardSerialNo, string iccCardMonthYear, int iccCardManufacturerCode, string iccCardApprovalNumber, int iccCardPersonaliserId, string iccIcAssemblerId, string iccIcIccifier, string iccChipSerialNumber, string iccChipManufacturingReferences, int driverCardNoEventsPerType, int driverCardNoFaultsPerType, int driverCardCardActivityLengthRange, int driverCardNoOfCardVehicleRecords, int driverCardNoOfPlaceRecords, int identIssueMemberState, string identCardNo, string identCardIssuingAuthorityName, DateTime identCardIssueDate, DateTime identCardValidityDate, DateTime identCardExpiryDate, string identDriverSurname, string identDriverFirstName, DateTime identDriverDob, string identDriverPreferredLanguage, string cardDrivingLicenseIssuingAuthority, int? cardDrivingLicenseIssuingNation, string cardDrivingLicenseNumber)
		{
			Rrid = rrid;
			IccCardSerialNo = iccCardSerialNo;
			IccCardMonthYear = iccCardMonthYear;
			IccCardManufacturerCode = iccCardManufacturerCode;
			IccCardApprovalNumber = iccCardApprovalNumber;
			IccCardPersonaliserId = iccCardPersonaliserId;
			IccIcAssemblerId = iccIcAssemblerId;
			IccIcIccifier = iccIcIccifier;
			IccChipSerialNumber = iccChipSerialNumber;
			IccChipManufacturingReferences = iccChipManufacturingReferences;
			DriverCardNoEventsPerType = driverCardNoEventsPerType;
			DriverCardNoFaultsPerType = driverCardNoFaultsPerType;
			DriverCardCardActivityLengthRange = driverCardCardActivityLengthRange;
			DriverCardNoOfCardVehicleRecords = driverCardNoOfCardVehicleRecords;
			DriverCardNoOfPlaceRecords = driverCardNoOfPlaceRecords;
			IdentIssueMemberState = identIssueMemberState;
			IdentCardNo = identCardNo;
			IdentCardIssuingAuthorityName = identCardIssuingAuthorityName;
			IdentCardIssueDate = identCardIssueDate;
			IdentCardValidityDate = identCardValidityDate;
			IdentCardExpiryDate = identCardExpiryDate;
			IdentDriverSurname = identDriverSurname;
			IdentDriverFirstName = identDriverFirstName;
			IdentDriverDob = identDriverDob;
			IdentDriverPreferredLanguage = identDriverPreferredLanguage;
			CardDrivingLicenseIssuingAuthority = cardDrivingLicenseIssuingAuthority;
			CardDrivingLicenseIssuingNation = cardDrivingLicenseIssuingNation;
			CardDrivingLicenseNumber = cardDrivingLicenseNumber;
		}
		/// <summary>
		/// Used only by SelectList. Its parameters follow the exact column order of the SELECT
		/// statement (rrid first, created second). Adding a column means changing the query, this
		/// signature and the reader calls together.
		/// </summary>
		TgCardDetail(int rrid, DateTime created, string iccCardSerialNo, string iccCardMonthYear, int iccCardManufacturerCode, string iccCardApprovalNumber, int iccCardPersonaliserId, string iccIcAssemblerId, string iccIcIccifier, string iccChipSerialNumber, string iccChipManufacturingReferences, int driverCardNoEventsPerType, int driverCardNoFaultsPerType, int driverCardCardActivityLengthRange, int driverCardNoOfCardVehicleRecords, int driverCardNoOfPlaceRecords, int identIssueMemberState, string identCardNo, string identCardIssuingAuthorityName, DateTime identCardIssueDate, DateTime identCardValidityDate, DateTime identCardExpiryDate, string identDriverSurname, string identDriverFirstName, DateTime identDriverDob, string identDriverPreferredLanguage, string cardDrivingLicenseIssuingAuthority, int? cardDrivingLicenseIssuingNation, string cardDrivingLicenseNumber) // SQL mapping (SELECT)
		{
			Rrid = rrid;
			Created = created;
			IccCardSerialNo = iccCardSerialNo;
			IccCardMonthYear = iccCardMonthYear;
			IccCardManufacturerCode = iccCardManufacturerCode;
			IccCardApprovalNumber = iccCardApprovalNumber;
			IccCardPersonaliserId = iccCardPersonaliserId;
			IccIcAssemblerId = iccIcAssemblerId;
			IccIcIccifier = iccIcIccifier;
			IccChipSerialNumber = iccChipSerialNumber;
			IccChipManufacturingReferences = iccChipManufacturingReferences;
			DriverCardNoEventsPerType = driverCardNoEventsPerType;
			DriverCardNoFaultsPerType = driverCardNoFaultsPerType;
			DriverCardCardActivityLengthRange = driverCardCardActivityLengthRange;
			DriverCardNoOfCardVehicleRecords = driverCardNoOfCardVehicleRecords;
			DriverCardNoOfPlaceRecords = driverCardNoOfPlaceRecords;
			IdentIssueMemberState = identIssueMemberState;
			IdentCardNo = identCardNo;
			IdentCardIssuingAuthorityName = identCardIssuingAuthorityName;
			IdentCardIssueDate = identCardIssueDate;
			IdentCardValidityDate = identCardValidityDate;
			IdentCardExpiryDate = identCardExpiryDate;
			IdentDriverSurname = identDriverSurname;
			IdentDriverFirstName = identDriverFirstName;
			IdentDriverDob = identDriverDob;
			IdentDriverPreferredLanguage = identDriverPreferredLanguage;
			CardDrivingLicenseIssuingAuthority = cardDrivingLicenseIssuingAuthority;
			CardDrivingLicenseIssuingNation = cardDrivingLicenseIssuingNation;
			CardDrivingLicenseNumber = cardDrivingLicenseNumber;
		}

		// U P D A T E   -   I N S E R T   -   D E L E T E

		public string Update(ISql sql)
		{
			// The cast selects the object-typed overload. The statement is built from the current
			// property values, executed, and then returned as text so the caller can log it.
			var query = SqlAtt.GetUpdateQuery((object)this);
			sql.ExecNon(query);
			return query;
		}

		public string Insert(ISql sql)
		{
			// Default insert, which delegates with EInsertOption.Normal.
			return Insert(sql, SqlAtt.EInsertOption.Normal);
		}
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// Executes the generated statement and returns its text. The insert option is passed
			// through to SqlAtt unchanged.
			var query = SqlAtt.GetInsertQuery((object)this, true, insertOption);
			sql.ExecNon(query);
			return query;
		}

		// O T H E R

		public static TgCardDetail? Select(ISql sql, int rrid)
		{
			// Builds an equality condition on the escaped key. It returns the first row that
			// SelectList yields, or null when no row matches.
			var cond = "rrid = " + sql.Esc(rrid);
			var list = SelectList(sql, cond);
			if (list.Count == 0)
				return null;
			return list[0];
		}

		public static List<TgCardDetail> SelectList(ISql sql, string? where = null)
		{
			// Holds the rrid of the row currently being read, so that a conversion failure can
			// name it. If the failure happens before any row has been read, the message reports 0.
			int rridcurr = 0;
			try
			{

				var dst = new List<TgCardDetail>();
				var query = "SELECT rrid, created, icc_card_serial_no, icc_card_month_year, icc_card_manufacturer_code, icc_card_approval_number, icc_card_personaliser_id, icc_ic_assembler_id, icc_ic_iccifier, icc_chip_serial_number, icc_chip_manufacturing_references, driver_card_no_events_per_type, driver_card_no_faults_per_type, driver_card_card_activity_length_range, driver_card_no_of_card_vehicle_records, driver_card_no_of_place_records, ident_issue_member_state, ident_card_no, ident_card_issuing_authority_name, ident_card_issue_date, ident_card_validity_date, ident_card_expiry_date, ident_driver_surname, ident_driver_first_name, ident_driver_dob, ident_driver_preferred_language, card_driving_license_issuing_authority, card_driving_license_issuing_nation, card_driving_license_number FROM tg_card_detail";
				
				// The condition is appended verbatim. Callers must escape any values inside it
				// themselves, as Select does with sql.Esc.
				if (!string.IsNullOrEmpty(where))
					query += " WHERE " + where;
				
				// Reset for each row, so every row is read starting at column 0.
				int getCol = 0;
				using(var dr = sql.Exec(query))
				{
					while(dr.Read())
					{
						getCol = 0;
						// Reads column 0 without advancing getCol, so the constructor call below
						// reads it again as rrid. Capturing it first means that a later failing
						// column can still be traced to this row.
						rridcurr = dr.GetInt32((getCol));  // For MySqlConversionException

						// C# evaluates arguments left to right, and each getCol++ reads the
						// current index before advancing it. For example, rrid comes from column
						// 0, created from column 1 and card_driving_license_number from column 28.
						// The last three columns use the N readers because they can be null.
						var el = new TgCardDetail(
							dr.GetInt32(getCol++),  // rrid
							dr.GetDateTime(getCol++),  // created
							dr.GetString(getCol++),  // icc_card_serial_no
							dr.GetString(getCol++),  // icc_card_month_year
							dr.GetInt32(getCol++),  // icc_card_manufacturer_code
							dr.GetString(getCol++),  // icc_card_approval_number
							dr.GetInt32(getCol++),  // icc_card_personaliser_id
							dr.GetString(getCol++),  // icc_ic_assembler_id
							dr.GetString(getCol++),  // icc_ic_iccifier
							dr.GetString(getCol++),  // icc_chip_serial_number
							dr.GetString(getCol++),  // icc_chip_manufacturing_references
							dr.GetInt32(getCol++),  // driver_card_no_events_per_type
							dr.GetInt32(getCol++),  // driver_card_no_faults_per_type
							dr.GetInt32(getCol++),  // driver_card_card_activity_length_range
							dr.GetInt32(getCol++),  // driver_card_no_of_card_vehicle_records
							dr.GetInt32(getCol++),  // driver_card_no_of_place_records
							dr.GetInt32(getCol++),  // ident_issue_member_state
							dr.GetString(getCol++),  // ident_card_no
							dr.GetString(getCol++),  // ident_card_issuing_authority_name
							dr.GetDateTime(getCol++),  // ident_card_issue_date
							dr.GetDateTime(getCol++),  // ident_card_validity_date
							dr.GetDateTime(getCol++),  // ident_card_expiry_date
							dr.GetString(getCol++),  // ident_driver_surname
							dr.GetString(getCol++),  // ident_driver_first_name
							dr.GetDateTime(getCol++),  // ident_driver_dob
							dr.GetString(getCol++),  // ident_driver_preferred_language
							dr.GetStringN(getCol++),  // card_driving_license_issuing_authority
							dr.GetInt32N(getCol++),  // card_driving_license_issuing_nation
							dr.GetStringN(getCol++)  // card_driving_license_number
						);

						// Rows are added in the order the reader returns them. Since the query has
						// no ORDER BY, that order is whatever the database returns.
						dst.Add(el);
					}
				}

				return dst;
			} catch (MySqlConversionException ex)
			{
				// Only MySqlConversionException is wrapped. The new message carries the failing
				// rrid followed by the full text of the original exception, which is not kept as
				// InnerException. Other exception types pass through unchanged.
				throw new Exception($"rrid='{rridcurr}'\r\n{ex}");
			}
		}

		/// <summary>
		/// Sends all items as one or more multi-row INSERT statements. includePrimaryKey and
		/// insertOption are applied to the header and to every row alike.
		/// </summary>
		public static void BulkInsert(ISql sql, IEnumerable<TgCardDetail> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
		{
			// If items is null or empty, nothing is executed. Count() walks the sequence once, and
			// the foreach below walks it a second time.
			if (items == null || items.Count() == 0)
				return;
			var sb = new StringBuilder();
			
			foreach(var it in items)
			{
				// An empty buffer means a new statement is starting, so the header is built from
				// the current item. Later rows in the same statement are only separated by a
				// comma.
				if (sb.Length == 0)
					sb.Append(SqlAtt.GetInsertHeader((object)it, includePrimaryKey, insertOption));
				else
					sb.Append(", ");
				
				sb.Append(SqlAtt.GetInsertRow(it, includePrimaryKey));
				
				// The size check runs after a row has been appended, so one statement can exceed
				// 1047552 characters by at most one row. Clearing the buffer makes the next item
				// start a fresh statement with its own header.
				if (sb.Length > 1047552)
				{
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}
			
			// Sends the rows left over after the last full batch. For example, with no flush
			// during the loop, every item goes out in this single statement.
			if (sb.Length > 0)
				sql.ExecNon(sb);
		}
	}
}
