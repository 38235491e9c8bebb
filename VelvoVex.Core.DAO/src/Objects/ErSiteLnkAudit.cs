/*
 * Reads er_site_lnk_audit rows into objects that cannot be changed after they are built.
 * SelectList builds a SELECT with an optional WHERE text, reads each row by column position and
 * passes it to the private constructor. Select narrows this to a single id. The dml text column
 * becomes the EDml enum through the _dml property.
 */
using System;
using System.Collections.Generic;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
	/// Read-only view of er_site_lnk_audit: the link columns plus id, time t and the dml kind. This
	/// class has no Insert or Update.
	/// </summary>
	[SqlName("er_site_lnk_audit")]
	public class ErSiteLnkAudit : ISiteKey
	{
		[SqlName("id", PrimaryKey: true)]
		public ulong Id{ get; private set;} 
		
		[SqlName("t", ReadOnly: true)]
		public DateTime T{ get; private set;} 
		
		// DML (String)
		[SqlName("dml")]
		public string _dml
		{
			// Reading _dml turns Dml back into its description text, and writing it parses text
			// into Dml through EnumExtension.Parse.
			get { return Dml.GetEnumDescription(); }
			set { Dml = (EDml)VelvoVex.Data.DataClients.MySqlConnector.EnumExtension.Parse(typeof(EDml), value); }
		}

		public EDml Dml { get; private set; }
		
		[SqlName("comp_code_site")]
		public string CompCodeSite{ get; private set;} 
		
		[SqlName("site_no")]
		public int SiteNo{ get; private set;} 
		
		[SqlName("comp_code_op_id")]
		public string CompCodeOpId{ get; private set;} 
		
		[SqlName("op_id")]
		public int OpId{ get; private set;} 
		
		[SqlName("mem_code_user")]
		public int? MemCodeUser{ get; private set;} 
		
		/// <summary>
		/// The ISiteKey company code is the site's company, not the operator's.
		/// </summary>
		public string CompCode
		{
			get { return CompCodeSite; }
		}

		public override string ToString()
		{
			return $"[ErSiteLnkAudit Id='{Id}' Dml='{Dml}' CompCodeSite='{CompCodeSite}' SiteNo='{SiteNo}' CompCodeOpId='{CompCodeOpId}' OpId='{OpId}' MemCodeUser='{MemCodeUser}' ]";
		}
		
		/// <summary>
		/// The constructor has no access modifier, so it is private, and in this class instances
		/// come only from SelectList.
		/// </summary>
		ErSiteLnkAudit(ulong id, DateTime t, string dml, string compCodeSite, int siteNo, string compCodeOpId, int opId, int? memCodeUser) {
			Id = id;
			T = t;
			// Assigned through _dml so that the text is parsed into Dml.
			_dml = dml;
			CompCodeSite = compCodeSite;
			SiteNo = siteNo;
			CompCodeOpId = compCodeOpId;
			OpId = opId;
			MemCodeUser = memCodeUser;		}
		
		public static ErSiteLnkAudit Select(ISql sql, int id)
		{
			// The int id is formatted straight into the where text. The first matching row is
			// returned, or null when no row matches.
			var where = $"id = {id}";
			var list = SelectList(sql, where);
			if(list.Count == 0) return null;
			return list[0];
		}

		public static List<ErSiteLnkAudit> SelectList(ISql sql, string where = null)
		{
			List<ErSiteLnkAudit> res = new List<ErSiteLnkAudit>();
			string query = "SELECT id, t, dml, comp_code_site, site_no, comp_code_op_id, op_id, mem_code_user FROM er_site_lnk_audit";
			// The where text is appended verbatim, and null or empty reads the whole table.
			if(!string.IsNullOrEmpty(where)) query += " WHERE " + where;
			int fieldIndex = 0;
			using(var dr = sql.Exec(query))
			{
				while(dr.Read())
				{
					fieldIndex = 0;
					// The reader calls follow the SELECT column order. Only mem_code_user is read
					// with a nullable getter.
					ErSiteLnkAudit it = new ErSiteLnkAudit(dr.GetUInt64(fieldIndex++), dr.GetDateTime(fieldIndex++), dr.GetString(fieldIndex++), dr.GetString(fieldIndex++), dr.GetInt32(fieldIndex++), dr.GetString(fieldIndex++), dr.GetInt32(fieldIndex++), dr.GetInt32N(fieldIndex++));
					res.Add(it);
				}
			}
			return res;
		}
	}
}
