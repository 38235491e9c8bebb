using VelvoVex.Data.DataClients.Interface;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	// GENERATED CODE - DO NOT EDIT
	// Indicate query of site only
	[SqlName("site", false, true, false, false, false)]
	public class Site_Rd : ISiteKey
	{
		[SqlName("comp_code", true, true, false, false, false)]
		public string CompCode { get; private set; }
		[SqlName("site_no", true, true, false, false, false)]
		public int SiteNo { get; private set; }
		[SqlName("name", false, true, false, false, false)]
		public string Name { get; private set; }
		[SqlName("rd_comp_card", false, true, false, false, false)]
		public string RdCompCard { get; private set; }

		private Site_Rd(string compCode, int siteNo, string name, string rdCompCode)
		{
			this.CompCode = compCode;
			this.SiteNo = siteNo;
			this.Name = name;
			this.RdCompCard = rdCompCode;
		}
		public override string ToString()
		{
			return string.Format("[Site comp='{0}' site='{1}' name='{2}' rdCompCard='{3}']",
				CompCode, SiteNo, Name, RdCompCard == null ? "null" : RdCompCard);
		}
		public static Site_Rd Get(ISql sqlMain, string compCode, int siteNo)
		{
			string query = "SELECT name, rd_comp_card FROM site " +
				"WHERE comp_code = " + sqlMain.Esc(compCode) + " AND site_no = " + siteNo.ToString();
			using (IRtMySqlDataReader reader = sqlMain.Exec(query))
			{
				if (reader.Read())
				{
					return new Site_Rd(compCode,
						siteNo,
						reader.GetString(0),
						reader.IsDBNull(1) ? null : reader.GetString(1)
						);
				}
			}
			return null;
		}
		internal static Site_Rd Get_ByVehRtid(ISql sqlMain, int vehRtid)
		{
			string query = "SELECT s.comp_code, s.site_no, s.name, s.rd_comp_card FROM tg_vehicle v " +
				"JOIN site s ON s.comp_code = v.comp_code AND s.site_no = v.site_no WHERE v.veh_rtid = " + vehRtid.ToString();
			using (IRtMySqlDataReader reader = sqlMain.Exec(query))
			{
				if (reader.Read())
				{
					return new Site_Rd(reader.GetString(0), reader.GetInt32(1), reader.GetString(2), reader.IsDBNull(3) ? null : reader.GetString(3));
				}
			}
			return null;
		}
		public static List<Site_Rd> SelectList(ISql sqlMain, string where = null)
		{
			string query = "SELECT comp_code, site_no, name, rd_comp_card FROM site";
			if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;

			List<Site_Rd> rv = new List<Site_Rd>();
			using (IRtMySqlDataReader reader = sqlMain.Exec(query))
			{
				while (reader.Read())
				{
					rv.Add(new Site_Rd(reader.GetString(0), reader.GetInt32(1), reader.GetString(2), reader.GetStringN(3)));
				}
			}
			return rv;
		}
	}
}
