/*
 * Reads firmware release records from tachosys_firmware_upgrade and orders them by version. Select
 * fetches one record by rec_id. SelectAll fetches all records, optionally filtered by product mask
 * and language, then sorts them with CompareTo. Unlike the table types beside it, this one has no
 * insert or update, and it is filled field by field after construction.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("tachosys_firmware_upgrade")]
	public class TachosysFirmwareUpgrade: IComparable<TachosysFirmwareUpgrade>
	{
		[SqlName("rec_id", true)]
		public int RecId { get; private set; }
		[SqlName("filename")]
		public string Filename { get; private set;}
		[SqlName("major")]
		public byte Major { get; private set;}
		[SqlName("minor")]
		public byte Minor { get; private set;}
		[SqlName("build")]
		public string Build { get; private set;}
		[SqlName("language")]
		public string Language { get; private set;}
		[SqlName("product_mask")]
		public string ProductMask { get; private set;}
		[SqlName("released_on")]
		public DateTime ReleasedOn { get; private set;}
		[SqlName("notes")]
		public string Notes { get; private set; }


		/// <summary>
		/// Minor is padded to two digits: Major 3, Minor 5 and Build "b12" give "3.05 b12", while
		/// ToString shows "3.5 b12".
		/// </summary>
		public string FullVersion => $"{Major}.{Minor:00} {Build}";

		public override string ToString()
		{
			return $"[TachosysFirmware id='{RecId}' ver='{Major}.{Minor} {Build}' mask='{ProductMask}' ]";
		}

		public TachosysFirmwareUpgrade(int recId)
		{
			RecId = recId;
		}

		/// <summary>
		/// Orders by Major, then Minor, then Build as text, and other must not be null. Because
		/// Build is compared as a string, build "10" sorts before build "9".
		/// </summary>
		public int CompareTo(TachosysFirmwareUpgrade other)
		{
			if (Major > other.Major)
				return 1;
			if (Major < other.Major)
				return -1;

			if (Minor > other.Minor)
				return 1;
			if (Minor < other.Minor)
				return -1;

			return Build.CompareTo(other.Build);
		}

		public static TachosysFirmwareUpgrade Select(ISql sqlMain, int recId)
		{
			// The SELECT lists language before build, and the reads below use the same positions:
			// language at 4 and build at 5.
			string q = $"SELECT rec_id, filename, major, minor, language, build, product_mask, released_on, notes " +
				$"FROM tachosys_firmware_upgrade WHERE rec_id = {recId}";
			using (IRtMySqlDataReader dr = sqlMain.Exec(q))
			{
				// Only the first row is read, and no row gives null.
				if (dr.Read())
				{
					TachosysFirmwareUpgrade ret = new TachosysFirmwareUpgrade(dr.GetInt32(0));
					ret.Filename = dr.GetString(1);
					ret.Major = dr.GetByte(2);
					ret.Minor = dr.GetByte(3);
					ret.Language = dr.GetString(4);
					ret.Build = dr.GetString(5);
					ret.ProductMask = dr.GetString(6);
					ret.ReleasedOn = dr.GetDateTime(7);
					ret.Notes = dr.GetStringN(8);
					return ret;
				}
			}
			return null;
		}

		public static List<TachosysFirmwareUpgrade> SelectAll(ISql sqlMain, string mask = null, string language = null)
		{
			List<TachosysFirmwareUpgrade> retList = new List<TachosysFirmwareUpgrade>();
			// WHERE TRUE lets each optional filter be added with a plain AND. A null or empty mask
			// or language adds no filter.
			string q = $"SELECT rec_id, filename, major, minor, language, build, product_mask, released_on, notes " +
				$"FROM tachosys_firmware_upgrade WHERE TRUE";
			if (!string.IsNullOrEmpty(mask))
				q += $" AND product_mask = {sqlMain.Esc(mask)}";
			if (!string.IsNullOrEmpty(language))
				q += $" AND language = {sqlMain.Esc(language)}";

			using (IRtMySqlDataReader dr = sqlMain.Exec(q))
			{
				while (dr.Read())
				{
					TachosysFirmwareUpgrade tmp = new TachosysFirmwareUpgrade(dr.GetInt32(0));
					tmp.Filename = dr.GetString(1);
					tmp.Major = dr.GetByte(2);
					tmp.Minor = dr.GetByte(3);
					tmp.Language = dr.GetString(4);
					tmp.Build = dr.GetString(5);
					tmp.ProductMask = dr.GetString(6);
					tmp.ReleasedOn = dr.GetDateTime(7);
					// A NULL notes column gives a null Notes value here.
					tmp.Notes = dr.IsDBNull(8) ? null : dr.GetString(8);
					retList.Add(tmp);
				}
			}

			// Sorts in ascending order through CompareTo, so the lowest version comes first.
			retList.Sort();

			return retList;
		}
	}
}
