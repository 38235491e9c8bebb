using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.ComponentModel;

namespace VelvoVex.Core.DAO.Objects
{
	// GENERATED CODE - DO NOT EDIT
	[SqlName("tachosys_auth_failure", false, true, false, false, false)]
	public class TachosysAuthFailure
	{
		[SqlName("card_no", true, true, false, false, false)]
		public string CardNo { get; private set; }
		[SqlName("card_name", false, true, false, false, false)]
		public string CardName { get; set; }
		[SqlName("t", true, true, false, true, false)]
		public DateTime T { get; private set; }
		[SqlName("comp_code", false, true, false, false, false)]
		public string CompCode { get; set; }
		[SqlName("stage", false, true, false, false, false)]
		public string Stage { get; set; }
		[SqlName("error_code", false, true, false, false, false)]
		public string ErrorCode { get; set; }
		[SqlName("result", false, true, false, false, false)]
		public string _result
		{
			get
			{
				return Result.GetEnumDescription();
			}
			set
			{
				Result = (EResult)EnumExtension.Parse(typeof(EResult), value);
			}
		}
		public EResult Result { get; set; }
		[SqlName("terminal_id", false, true, false, false, false)]
		public string TerminalId { get; set; }
		[SqlName("veh_code", false, true, false, false, false)]
		public string VehCode { get; set; }
		
		public override string ToString()
		{
			return $"[TachosysAuthFailure CardNo='{CardNo}' CardName='{CardName}' CompCode='{CompCode}' Stage='{Stage}' ErrorCode='{ErrorCode}' Result='{Result}' TerminalId='{TerminalId}' VehCode='{VehCode}' ]";
		}

		public TachosysAuthFailure(string cardNo)
		{
			this.CardNo = cardNo;
		}
		private TachosysAuthFailure(string cardNo, string cardName, DateTime t, string compCode, string stage, string errorCode, string result, string terminalId, string vehCode)
		{
			this.CardNo = cardNo;
			this.CardName = cardName;
			this.T = t;
			this.CompCode = compCode;
			this.Stage = stage;
			this.ErrorCode = errorCode;
			this._result = result;
			this.TerminalId = terminalId;
			this.VehCode = vehCode;
		}
		public string Update(ISql sql)
		{
			string q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}
		public string Insert(ISql sql)
		{
			string q = SqlAtt.GetInsertQuery(this, true);
			sql.ExecNon(q);
			return q;
		}

		public static TachosysAuthFailure Select(ISql sql, string cardNo, DateTime t)
		{
			string where = "card_no = " + sql.Esc(cardNo) + " AND t = " + sql.Esc(t);
			List<TachosysAuthFailure> rv = SelectList(sql, where);
			if (rv.Count == 0) return null;
			return rv[0];
		}
		public static List<TachosysAuthFailure> SelectList(ISql sql, string where = null)
		{
			List<TachosysAuthFailure> rv = new List<TachosysAuthFailure>();
			string query = "SELECT card_no, card_name, t, comp_code, stage, error_code, result, terminal_id, veh_code FROM tachosys_auth_failure";
			if(!string.IsNullOrEmpty(where)) query += " WHERE " + where;
			using (var reader = sql.Exec(query))
			{
				while (reader.Read())
				{
					TachosysAuthFailure obj = new TachosysAuthFailure(
						reader.GetString(0),
						reader.GetStringN(1),
						reader.GetDateTime(2),
						reader.GetString(3),
						reader.GetString(4),
						reader.GetString(5),
						reader.GetString(6),
						reader.GetStringN(7),
						reader.GetStringN(8)
					);
					rv.Add(obj);
				}
			}
			return rv;
		}
		public enum EResult
		{
			[Description("pass")]
			pass,
			[Description("fail")]
			fail,
		}
		public static string Binary2String(byte[] data)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int i = 0; i < data.Length; i++)
			{
				if(i != 0) sb.Append(" ");
				sb.AppendFormat("{0:X2}", data[i]);
			}
			return sb.ToString();
		}
	}
}
