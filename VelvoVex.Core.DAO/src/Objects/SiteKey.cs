/*
 * A site key made of a company code and a site number. It has content-based equality, a matching
 * hash and ordering, and SelectList loads the keys for all sites of one company.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;


namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
	/// This class functions both as a key object and contains a Select returning a list of keys.
	/// The key of a site is its comp code and site no.
	/// </summary>
	public class SiteKey : ISiteKey, IComparable<SiteKey>
	{
		public String CompCode { get; private set; }
		public Int32 SiteNo { get; private set; }

		public SiteKey(String compCode, Int32 siteNo)
		{
			CompCode = compCode;
			SiteNo = siteNo;
		}

		public override string ToString()
		{
			return String.Format("[SiteKey compCode='{0}' siteNo='{1}']", CompCode, SiteNo);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			if (!(obj is SiteKey))
				return false;

			SiteKey sk = (SiteKey)obj;
			return (sk.CompCode == CompCode && sk.SiteNo == SiteNo);
		}

		public override int GetHashCode()
		{
			// Equal keys give equal strings and therefore equal hashes. For example, ("AB", 12)
			// hashes the string "AB12".
			return (CompCode + SiteNo.ToString()).GetHashCode();
		}

		/// <summary>
		/// Orders by CompCode first and then by SiteNo, so ("A", 5) sorts before ("B", 1).
		/// </summary>
		public int CompareTo(SiteKey other)
		{
			int a = CompCode.CompareTo(other.CompCode);
			if (a != 0) return a;
			return SiteNo.CompareTo(other.SiteNo);
		}

		public static List<SiteKey> SelectList(ISql sqlMain, String compCode, String where = null)
		{
			// compCode is escaped with Esc. Every returned key reuses the compCode passed in, not
			// a value read from the row.
			String query = "SELECT site_no FROM site WHERE comp_code = " + sqlMain.Esc(compCode);
			// Extra filter text is joined with AND onto the company condition, without changes.
			if (!String.IsNullOrEmpty(where)) query += " AND " + where;
			List<SiteKey> ret = new List<SiteKey>();
			using (var rm = sqlMain.Exec(query))
				while (rm.Read())
				{
					ret.Add(new SiteKey(compCode, rm.GetInt32(0)));
				}
			return ret;
		}

		public static bool operator ==(SiteKey s0, SiteKey s1)
		{
			// Casting to object makes these null checks compare references instead of calling this
			// operator again. Two nulls count as equal, and a single null never equals a key.
			if (((object)s0 == null) && ((object)s1 == null))
				return true;
			if (((object)s0 == null) && ((object)s1 != null))
				return false;
			if (((object)s0 != null) && ((object)s1 == null))
				return false;

			return (s0.Equals(s1));
		}

		public static bool operator !=(SiteKey s0, SiteKey s1)
		{
			// Mirrors operator ==, so two nulls give false and exactly one null gives true.
			if (((object)s0 == null) && ((object)s1 == null))
				return false;
			if (((object)s0 == null) && ((object)s1 != null))
				return true;
			if (((object)s0 != null) && ((object)s1 == null))
				return true;

			return (!s0.Equals(s1));
		}
	}
}
