/*
 * Reads audit rows from rk_dravario_training_noip_user_item_audit. Each row holds the noip item's
 * fields plus its own id, its creation time and the kind of change, recorded as insert, update or
 * delete. The only constructor is private and the class has no Insert, so within this class
 * instances come only from SelectList, which builds each one from the reader by column position.
 * The dml and status columns hold description text, which the _dml and _status properties convert
 * to and from the EDml and ENoipStatus enums.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System.Diagnostics;
using System.ComponentModel;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("rk_dravario_training_noip_user_item_audit", false, true, false, false, false)]
	public class RkDravarioTrainingNoipUserItemAudit
	{
		/// <summary>
		/// The Description strings are the exact text stored in the dml column. _dml writes and
		/// parses them, so changing one of them changes what is read and written.
		/// </summary>
		public enum EDml
		{
			[Description("insert")]
			insert,
			[Description("update")]
			update,
			[Description("delete")]
			delete,
		}

		[SqlName("id", true, true, false, false, false)]
		public int Id { get; private set; }
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }
		/// <summary>
		/// Dml has a private setter, so outside code can change it only by assigning this string,
		/// which is parsed through the EDml descriptions.
		/// </summary>
		[SqlName("dml", false, true, false, false, false)]
		public string _dml
		{
			get => Dml.GetEnumDescription();
			set => Dml = (EDml)EnumExtension.Parse(typeof(EDml), value);
		}
		public EDml Dml { get; private set; }
		[SqlName("noip_id", false, true, false, false, false)]
		public int NoipId { get; private set; }
		[SqlName("reference", false, true, false, false, false)]
		public string Reference { get; private set; }
		[SqlName("comp_code", false, true, false, false, false)]
		public string CompCode { get; private set; }
		[SqlName("user_code", false, true, false, false, false)]
		public int UserCode { get; private set; }
		[SqlName("mem_code", false, true, false, false, false)]
		public int? MemCode { get; private set; }
		[SqlName("offence_date", false, true, false, false, false)]
		public DateTime OffenceDate { get; private set; }
		[SqlName("status", false, true, false, false, false)]
		public string _status
		{
			get => Status.GetEnumDescription();
			set => Status = (ENoipStatus)EnumExtension.Parse(typeof(ENoipStatus), value);
		}
		public ENoipStatus Status { get; private set; }
		[SqlName("offence", false, true, false, false, false)]
		public string Offence { get; set; }
		[SqlName("official_outcome", false, true, false, false, false)]
		public string OfficialOutcome { get; private set; }

		[DebuggerStepThrough]
		public override string ToString()
		{
			return string.Format("[RkDravarioTrainingNoipUserItemAudit Id='{0}' Dml='{1}' NoipId='{2}' Reference='{3}' CompCode='{4}' UserCode='{5}' MemCode='{6}' OffenceDate='{7}' Status='{8}' Offence='{9}' OfficialOutcome='{10}' ]", Id, Dml, NoipId, Reference, CompCode, UserCode, MemCode, OffenceDate.MyDt(), Status, Offence, OfficialOutcome);
		}

		/// <summary>
		/// Takes its values in the same order as the SELECT in SelectList. The dml and status
		/// values arrive as text and are parsed through _dml and _status.
		/// </summary>
		[DebuggerStepThrough]
		private RkDravarioTrainingNoipUserItemAudit(int id, DateTime created, string dml, int noipId, string reference, string compCode, int userCode, int? memCode, DateTime offenceDate, string status, string offence, string officialOutcome)
		{
			Id = id;
			Created = created;
			_dml = dml;
			NoipId = noipId;
			Reference = reference;
			CompCode = compCode;
			UserCode = userCode;
			MemCode = memCode;
			OffenceDate = offenceDate;
			_status = status;
			Offence = offence;
			OfficialOutcome = officialOutcome;
		}

		/// <summary>
		/// Writes the object's current values back through SqlAtt and returns the statement text
		/// that was run.
		/// </summary>
		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			var q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}

		[DebuggerStepThrough]
		public static List<RkDravarioTrainingNoipUserItemAudit> SelectList(ISql sql, string where = null)
		{
			var ret = new List<RkDravarioTrainingNoipUserItemAudit>();

			// id, created and dml come first here, so every shared column sits three positions
			// later than in the item table; noip_id, for example, is at position 3 instead of 0.
			string q = @"SELECT id, created, dml, noip_id, reference, comp_code, user_code, mem_code, offence_date, status, offence, official_outcome FROM rk_dravario_training_noip_user_item_audit";

			if (!string.IsNullOrEmpty(where))
			{
				q += @" WHERE " + where;
			}

			int i = 0;
			using (var mdr = sql.Exec(q))
			{
				while (mdr.Read())
				{
					// Resets the column index at the start of each row.
					i = 0;

					// The N getters are used only for mem_code and official_outcome, matching the
					// int? MemCode; every other column uses a plain getter.
					var item = new RkDravarioTrainingNoipUserItemAudit(mdr.GetInt32(i++), mdr.GetDateTime(i++), mdr.GetString(i++), mdr.GetInt32(i++), mdr.GetString(i++), mdr.GetString(i++), mdr.GetInt32(i++), mdr.GetInt32N(i++), mdr.GetDateTime(i++), mdr.GetString(i++), mdr.GetString(i++), mdr.GetStringN(i++));
					ret.Add(item);
				}
			}

			return ret;
		}
	}
}
