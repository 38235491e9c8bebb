/*
 * Maps rows of ws_access_control, which grant a login code read and write flags for one named
 * section. The section is held as an EWsSection value and stored as its description text, and the
 * _wsSection property converts between the two forms. Update writes only the two access flags
 * through a parameterized command, matching the row on login code and section. The other members
 * load rows with a filter, or insert a row through the generated query.
 */
using MySqlConnector;
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
	[SqlName("ws_access_control")]
	public class WsAccessControl {
		/// <summary>
		/// Each member's Description equals its name. _wsSection stores and parses that text, so a
		/// renamed member would need a matching description to keep existing rows readable.
		/// </summary>
		public enum EWsSection {
			[System.ComponentModel.Description("velvovex")]
			velvovex = 0,
			[System.ComponentModel.Description("tachomaster")]
			tachomaster = 1,
			[System.ComponentModel.Description("roadrunner")]
			roadrunner = 2,
			[System.ComponentModel.Description("falcon")]
			falcon = 3,
			[System.ComponentModel.Description("checkmaster")]
			checkmaster = 4,
			[System.ComponentModel.Description("predrive")]
			predrive = 5,
		}

		[SqlName("login_code")]
		public String LoginCode { get; private set; }

		[SqlName("ws_section")]
		public String _wsSection { 
			get => WsSection.GetEnumDescription(); 
			set => WsSection = (EWsSection)EnumExtension.Parse(typeof(EWsSection), value);
		}

		public EWsSection WsSection { get; private set; }

		[SqlName("access_read")]
		public Boolean AccessRead { get; private set; }
	
		[SqlName("access_write")]
		public Boolean AccessWrite { get; private set; }
	
		[SqlName("created", ReadOnly: true)]
		public DateTime Created { get; private set; }
	
		[SqlName("updated", ReadOnly: true)]
		public DateTime Updated { get; private set; }
	
		public override String ToString() {
			return $"[WsAccessControl LoginCode='{LoginCode}' WsSection='{WsSection}' AccessRead='{AccessRead}' AccessWrite='{AccessWrite}' ]";
		}
	
		/// <summary>
		/// WsSection defaults to velvovex (value 0) until _wsSection is set.
		/// </summary>
		public WsAccessControl() {
		}
	
		public WsAccessControl(String loginCode, String wsSection, Boolean accessRead, Boolean accessWrite, DateTime created, DateTime updated) {
			this.LoginCode = loginCode;
			// Assigns through _wsSection so that the raw column text from SelectList is parsed
			// into the enum.
			this._wsSection = wsSection;
			this.AccessRead = accessRead;
			this.AccessWrite = accessWrite;
			this.Created = created;
			this.Updated = updated;
		}

		#region SqlAtt Simple Methods

		public String Update(ISql sql) {
			// Only access_read and access_write change. The login code and section serve as the
			// row match, so they cannot be altered through this method.
			String query = "UPDATE ws_access_control SET access_read = @accessRead, access_write = @accessWrite WHERE login_code = @loginCode AND ws_section = @wsSection";
			using (IRtMySqlCommand cmd = sql.GetCommand(query)) {
				cmd.Parameters.AddWithValue("@accessRead", AccessRead);
				cmd.Parameters.AddWithValue("@accessWrite", AccessWrite);
				cmd.Parameters.AddWithValue("@loginCode", LoginCode);
				// The section is bound as its description text, the same form in which SelectList
				// reads it.
				cmd.Parameters.AddWithValue("@wsSection", _wsSection);
				cmd.ExecuteNonQuery();
			}
			// The returned string holds the @ placeholders, not the bound values.
			return query;
		}

		public String Insert(ISql sql) {
			String query = this.GetInsertQuery(false, SqlAtt.EInsertOption.None);
			sql.ExecNon(query);
			return query;
		}

		public static WsAccessControl Select(ISql sql, String login, String wsSection) {
			// Both values are escaped with sql.Esc. wsSection is matched as text, so it must be
			// the description form, such as "roadrunner".
			List<WsAccessControl> list = SelectList(sql, $"login_code = {sql.Esc(login)} AND ws_section = {sql.Esc(wsSection)}");
			if (list.Count == 0) return null;
			return list[0];
		}

		public static List<WsAccessControl> SelectList(ISql sql, string where = null) {
			List<WsAccessControl> list = new List<WsAccessControl>();
			string query = "SELECT login_code, ws_section, access_read, access_write, created, updated FROM ws_access_control";
			if (!string.IsNullOrEmpty(where)) query += $" WHERE {where}";
			
			int index;
	
			using (var reader = sql.Exec(query)) {
				while (reader.Read()) {
					index = 0;
					// The column order is login_code, ws_section, access_read, access_write,
					// created, updated. It must stay in step with the constructor's parameters.
					WsAccessControl obj = new WsAccessControl(
						reader.GetString (index++), 
						reader.GetString(index++), 
						reader.GetBoolean(index++), 
						reader.GetBoolean(index++), 
						reader.GetDateTime(index++), 
						reader.GetDateTime(index++)
					);
					list.Add(obj);
				}
			}
			return list;
		}

		#endregion
	}
}
