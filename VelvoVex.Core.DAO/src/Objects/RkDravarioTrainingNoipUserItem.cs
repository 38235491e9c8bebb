/*
 * Maps each row of rk_dravario_training_noip_user_item onto a typed object, and moves rows between
 * the database and objects through an ISql connection. SelectList runs a SELECT with an optional
 * raw WHERE text and builds each object from the reader by column position through the private
 * constructor. Select narrows that to one noip_id. Insert and Update hand the whole object to
 * SqlAtt, run the generated statement and return its text to the caller. The status column is
 * stored as text while code works with the ENoipStatus value, and _status converts between the
 * two.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System.Diagnostics;


namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("rk_dravario_training_noip_user_item", false, true, false, false, false)]
	public class RkDravarioTrainingNoipUserItem
	{
		[SqlName("noip_id", true, true, false, false, false)]
		public int NoipId { get; private set; }

		[SqlName("reference", false, true, false, false, false)]
		public string Reference { get; set; }

		[SqlName("comp_code", false, true, false, false, false)]
		public string CompCode { get; set; }

		[SqlName("user_code", false, true, false, false, false)]
		public int UserCode { get; set; }

		[SqlName("mem_code", false, true, false, false, false)]
		public int? MemCode { get; set; }

		[SqlName("offence_date", false, true, false, false, false)]
		public DateTime OffenceDate { get; set; }

		/// <summary>
		/// This is the column-facing view of Status. Reading it yields the enum's description text,
		/// and writing it parses text back into the enum, so _status is always computed from the
		/// current Status.
		/// </summary>
		[SqlName("status", false, true, false, false, false)]
		public string _status
		{
			get => Status.GetEnumDescription();
			set => Status = (ENoipStatus)EnumExtension.Parse(typeof(ENoipStatus), value);
		}

		public ENoipStatus Status { get; set; }

		[SqlName("offence", false, true, false, false, false)]
		public string Offence { get; set; }

		[SqlName("official_outcome", false, true, false, false, false)]
		public string OfficialOutcome { get; set; }

		/// <summary>
		/// The public constructor sets neither Created nor Updated, so a newly built object holds
		/// DateTime.MinValue in both until the row is read back through SelectList.
		/// </summary>
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }

		[SqlName("updated", false, true, false, true, false)]
		public DateTime Updated { get; private set; }

		[DebuggerStepThrough]
		public override string ToString()
		{
			return string.Format("[RkDravarioTrainingNoipUserItem NoipId='{0}' Reference='{1}' CompCode='{2}' UserCode='{3}' MemCode='{4}' OffenceDate='{5}' Status='{6}' Offence='{7}' OfficialOutcome='{8}' ]", NoipId, Reference, CompCode, UserCode, MemCode, OffenceDate.MyDt(), Status, Offence, OfficialOutcome);
		}

		/// <summary>
		/// Builds an object for a row with the status given as an enum. The caller supplies NoipId
		/// itself, because Insert does not read back a generated id.
		/// </summary>
		[DebuggerStepThrough]
		public RkDravarioTrainingNoipUserItem(int noipId, string reference, string compCode, int userCode, int? memCode, DateTime offenceDate, ENoipStatus status, string offence, string officialOutcome)
		{
			NoipId = noipId;
			Reference = reference;
			CompCode = compCode;
			UserCode = userCode;
			MemCode = memCode;
			OffenceDate = offenceDate;
			Status = status;
			Offence = offence;
			OfficialOutcome = officialOutcome;
		}

		[DebuggerStepThrough]
		private RkDravarioTrainingNoipUserItem(int noipId, string reference, string compCode, int userCode, int? memCode, DateTime offenceDate, string status, string offence, string officialOutcome, DateTime created, DateTime updated)
		{
			NoipId = noipId;
			Reference = reference;
			CompCode = compCode;
			UserCode = userCode;
			MemCode = memCode;
			OffenceDate = offenceDate;
			// Assigned through _status so that the stored text is parsed into Status.
			_status = status;
			Offence = offence;
			OfficialOutcome = officialOutcome;
			Created = created;
			Updated = updated;
		}

		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			var q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}

		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			// Passes true here, where RkExternalError passes false and then reads LastInsertID.
			// The NoipId already on this object is kept as it is, and no generated id is read
			// back.
			var q = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.standard);
			sql.ExecNon(q);
			return q;
		}

		[DebuggerStepThrough]
		public static RkDravarioTrainingNoipUserItem Select(ISql sql, int noipId)
		{
			// The int is written straight into the WHERE text. If more than one row matches, only
			// the first row the reader returned is kept; if no row matches, the result is null.
			var where = @"noip_id = " + noipId.ToString();
			var list = SelectList(sql, where);
			if (list.Count == 0)
			{
				return null;
			}
			else
			{
				return list[0];
			}
		}

		[DebuggerStepThrough]
		public static List<RkDravarioTrainingNoipUserItem> SelectList(ISql sql, string where = null)
		{
			var ret = new List<RkDravarioTrainingNoipUserItem>();

			// The column order here must match the private constructor's parameter order, because
			// SelectList reads each column by position.
			string q = @"SELECT noip_id, reference, comp_code, user_code, mem_code, offence_date, status, offence, official_outcome, created, updated FROM rk_dravario_training_noip_user_item";

			if (!string.IsNullOrEmpty(where))
			{
				q += @" WHERE " + where;
			}

			int i = 0;
			using (var mdr = sql.Exec(q))
			{
				while (mdr.Read())
				{
					// Resets the column index for each row, so every row is read starting from
					// position 0.
					i = 0;

					// Only mem_code and official_outcome are read with the N getters, in line with
					// MemCode being int?; every other column uses a plain getter.
					var item = new RkDravarioTrainingNoipUserItem(mdr.GetInt32(i++), mdr.GetString(i++), mdr.GetString(i++), mdr.GetInt32(i++), mdr.GetInt32N(i++), mdr.GetDateTime(i++), mdr.GetString(i++), mdr.GetString(i++), mdr.GetStringN(i++), mdr.GetDateTime(i++), mdr.GetDateTime(i++));
					ret.Add(item);
				}
			}

			return ret;
		}
	}
}
