/*
 * Reads a vehicle-unit view of tg_card_issue for one card number. Select takes the newest row by
 * created and cuts the serial number, serial type and manufacturer code out of fixed positions in
 * card_no. It parses the two short codes from hex, and fills the object from the remaining vu_
 * columns. It returns null when no row matches and also when any read or parse step throws.
 */
using VelvoVex.Data.DataClients.Interface;
using System;

namespace VelvoVex.Core.DAO.Objects
{
	// Description
	// =======
	// The TB TgCardIssue is not very handy when for Speeding page view. 
	// Using custom class to include vu serial number, type, etc.


	public class TgCardIssue_Veh	
	{
		public int Rrid { get; private set; }
		public string CardNo { get; private set; }
		public string SerialNo { get; private set; }
		public byte SerialType { get; private set; }
		public byte ManuCode { get; private set; }
		public string ManuName { get; private set; }
		public DateTime ManuDate { get; private set; }
		public string PartNo { get; private set; }
		public string ApprovalNo { get; private set; }
		public string SoftwareVersion { get; private set; }
		public DateTime InstallDate { get; private set; }

		/// <summary>
		/// Only Select in this class calls this, with values already parsed.
		/// </summary>
		public TgCardIssue_Veh(int rrid, string cardNo, string serialNo, byte serialType, byte manuCode, string manuName, DateTime manuDate, string partNo, string approvalNo, string softwareVersion, DateTime installDate)
		{
			this.Rrid = rrid;
			this.CardNo = cardNo;
			this.SerialNo = serialNo;
			this.SerialType = serialType;
			this.ManuCode = manuCode;
			this.ManuName = manuName;
			this.ManuDate = manuDate;
			this.PartNo = partNo;
			this.ApprovalNo = approvalNo;
			this.SoftwareVersion = softwareVersion;
			this.InstallDate = installDate;
		}

		public override string ToString()
		{
			return $"[TgCardIssue_veh rrid='{Rrid}' cardNo='{CardNo}' serial='{SerialNo}' manu='{ManuCode}' manuName='{ManuName}' partNo='{PartNo}' software='{SoftwareVersion}' ]";
		}

		public static TgCardIssue_Veh Select(ISql sqlMain, string cardNo)
		{
			// SUBSTR is 1-based: characters 1 to 10 give the serial, 17 to 18 the serial type and
			// 20 to 21 the manufacturer code; the 18th and 21st characters are skipped.
			string query = $"SELECT " +
				$"rrid, " +
				$"SUBSTR(card_no, 1, 10) AS tacho_serial, " +
				$"SUBSTR(card_no, 17, 2) AS tacho_serial_type, " +
				$"SUBSTR(card_no, 20, 2) AS tacho_manu_code, " +
				$"vu_manu_name, " +
				$"vu_manu_date, " +
				$"vu_part_number, " +
				$"vu_approval_number, " +
				$"vu_software_verison, " +
				$"vu_software_install_date " +
				$"FROM tg_card_issue WHERE card_no = {sqlMain.Esc(cardNo)} ORDER BY created DESC LIMIT 1";
			using (var r = sqlMain.Exec(query))
			{
				if (r.Read() == false)
				{
					return null;
				}
				byte serialType;
				byte manuCode;
				try
				{
					// Hex text such as "1A" parses to 26; text that is not hex, or is larger than
					// FF, throws and ends in the catch below.
					serialType = byte.Parse(r.GetString(2), System.Globalization.NumberStyles.HexNumber);
					manuCode = byte.Parse(r.GetString(3), System.Globalization.NumberStyles.HexNumber);
					// cardNo is the caller's argument, not a column value, and the part number is
					// trimmed while the other strings are kept as read.
					var raw = new TgCardIssue_Veh(
						r.GetInt32(0), 
						cardNo, 
						r.GetString(1), 
						serialType, 
						manuCode, 
						r.GetString(4), 
						r.GetDateTime(5), 
						r.GetString(6).Trim(), 
						r.GetString(7), 
						r.GetString(8), 
						r.GetDateTime(9));
					return raw;
				}
				catch (Exception)
				{
					// Any failure here looks the same to the caller as "no row found".
					return null;
				}
			}

		}
	}


}
