/*
 * Maps rows of tg_card_issue to objects and back. SelectList runs one SELECT of all seventeen
 * columns, optionally narrowed by a caller-supplied WHERE clause, and passes each row by position
 * to the full constructor. The two Select overloads narrow that list by primary key or by the
 * three-part card number, and return the first match or null. Insert and Update give the whole
 * object to SqlAtt to build the statement, run it through the given ISql and return the query
 * text. The shard_state column travels as text through _shardState and is held as the nested
 * EShardState enum.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel; // Description annotations
using System.Runtime.Serialization; // ignoring in serialization
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	/*******************************************
	 * Made in dbclass-gen 4
	 * REGION: AUTO GENERATION CODE. 
	 * DO NOT MODIFY.
	 *
	 * If schema has changed, please use tool to generate it.
	 * If you want to add a partial class, please use separate file.
	 * Working on tg_card_issue table
	 * See also: tg_card_issue.sql
	 */
	[SqlName("tg_card_issue")]
	public class TgCardIssue_Driver
	{
		#region Fields
		///<summary>Column 'rrid' </summary>
		[SqlName("rrid", PrimaryKey: true)]
		public int Rrid { get; private set; }
		///<summary>Column 'card_no' </summary>
		[SqlName("card_no")]
		public string CardNo { get; private set; }
		///<summary>Column 'card_type' </summary>
		[SqlName("card_type")]
		public string CardType { get; private set; }
		///<summary>Column 'card_replacement' </summary>
		[SqlName("card_replacement")]
		public string CardReplacement { get; private set; }
		///<summary>Column 'card_renewal' </summary>
		[SqlName("card_renewal")]
		public string CardRenewal { get; private set; }
		///<summary>Column 'card_issuing_member_state' </summary>
		[SqlName("card_issuing_member_state")]
		public byte CardIssuingMemberState { get; private set; }
		///<summary>Column 'card_issuing_authority_name' </summary>
		[SqlName("card_issuing_authority_name")]
		public string CardIssuingAuthorityName { get; private set; }
		///<summary>Column 'card_issue_date' </summary>
		[SqlName("card_issue_date")]
		public DateTime CardIssueDate { get; private set; }
		///<summary>Column 'card_validity_begin' </summary>
		[SqlName("card_validity_begin")]
		public DateTime CardValidityBegin { get; private set; }
		///<summary>Column 'card_expiry_date' </summary>
		[SqlName("card_expiry_date")]
		public DateTime CardExpiryDate { get; private set; }
		///<summary>Column 'creator_comp_code' </summary>
		[SqlName("creator_comp_code")]
		public string CreatorCompCode { get; private set; }
		///<summary>Column 'shard_state' </summary>
		[SqlName("shard_state")]
		public string _shardState {get {return ((Enum)ShardState).GetEnumDescription(); } set {ShardState = (EShardState) EnumExtension.Parse(typeof(EShardState), value); } }
		/// <summary>
		/// Has no SqlName of its own, so the shard_state column reaches it only through
		/// _shardState: that getter converts it with GetEnumDescription, and the setter parses the
		/// text with EnumExtension.Parse.
		/// </summary>
		public EShardState ShardState { get; private set; }
		///<summary>Column 'db_host' </summary>
		[SqlName("db_host")]
		public string DbHost { get; private set; }
		///<summary>Column 'db_name' </summary>
		[SqlName("db_name")]
		public string DbName { get; private set; }
		///<summary>Column 'first_non_manual_card_activity' </summary>
		[SqlName("first_non_manual_card_activity")]
		public DateTime? FirstNonManualCardActivity { get; private set; }
		///<summary>Column 'created' </summary>
		[SqlName("created")]
		public DateTime Created { get; private set; }
		///<summary>Column 'last_update' </summary>
		[SqlName("last_update", ReadOnly: true)]
		public DateTime LastUpdate { get; private set; }
		#endregion

		#region ToString
		[System.Diagnostics.DebuggerStepThrough]
		public override string ToString()
		{
			// LastUpdate is not printed, and every date goes through MyDt, including the nullable
			// FirstNonManualCardActivity.
			return $"[TgCardIssue Rrid='{Rrid}' CardNo='{CardNo}' CardType='{CardType}' CardReplacement='{CardReplacement}' CardRenewal='{CardRenewal}' CardIssuingMemberState='{CardIssuingMemberState}' CardIssuingAuthorityName='{CardIssuingAuthorityName}' CardIssueDate='{CardIssueDate.MyDt()}' CardValidityBegin='{CardValidityBegin.MyDt()}' CardExpiryDate='{CardExpiryDate.MyDt()}' CreatorCompCode='{CreatorCompCode}' ShardState='{ShardState}' DbHost='{DbHost}' DbName='{DbName}' FirstNonManualCardActivity='{FirstNonManualCardActivity.MyDt()}' Created='{Created.MyDt()}' ]";
		}
		#endregion

		#region Constructor
		public TgCardIssue_Driver() {}
		/// <summary>
		/// Sets only the key and leaves every other property at its default value.
		/// </summary>
		public TgCardIssue_Driver(int rrid)
		{
			Rrid = rrid;
		}

		/// <summary>
		/// Tacho service partitions driver card number into two parts in a way that:
		/// CardNo is a 14digit "person",
		/// CardReplacement is 1digit "count of replacement",
		/// CardRenewal is 1digit "count of renewal".
		/// </summary>
		public string CardNoLong
		{
			// Puts the three stored parts back together in order; for example CardNo
			// "12345678901234", CardReplacement "0" and CardRenewal "1" give "1234567890123401". A
			// null part adds nothing to the result.
			get {return $"{CardNo}{CardReplacement}{CardRenewal}"; }
		}

		/// <summary>
		/// Parameter order is the column order of the SELECT in SelectList, which fills this
		/// constructor by position.
		/// </summary>
		public TgCardIssue_Driver(
			int rrid,
			string cardNo,
			string cardType,
			string cardReplacement,
			string cardRenewal,
			byte cardIssuingMemberState,
			string cardIssuingAuthorityName,
			DateTime cardIssueDate,
			DateTime cardValidityBegin,
			DateTime cardExpiryDate,
			string creatorCompCode,
			string shardState,
			string dbHost,
			string dbName,
			DateTime? firstNonManualCardActivity,
			DateTime created,
			DateTime lastUpdate)
		{
			this.Rrid = rrid;
			this.CardNo = cardNo;
			this.CardType = cardType;
			this.CardReplacement = cardReplacement;
			this.CardRenewal = cardRenewal;
			this.CardIssuingMemberState = cardIssuingMemberState;
			this.CardIssuingAuthorityName = cardIssuingAuthorityName;
			this.CardIssueDate = cardIssueDate;
			this.CardValidityBegin = cardValidityBegin;
			this.CardExpiryDate = cardExpiryDate;
			this.CreatorCompCode = creatorCompCode;
			// Goes through the _shardState setter rather than ShardState, so the text is parsed
			// into EShardState here.
			this._shardState = shardState;
			this.DbHost = dbHost;
			this.DbName = dbName;
			this.FirstNonManualCardActivity = firstNonManualCardActivity;
			this.Created = created;
			this.LastUpdate = lastUpdate;
		}
		#endregion

		#region Update, Insert, Select
		public string Update(VelvoVex.Data.DataClients.Interface.ISql sql)
		{
		 	// The statement is built from the object's current property values, so anything
		 	// changed since loading is written back; the query text is returned to the caller.
		 	var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		public string Insert(VelvoVex.Data.DataClients.Interface.ISql sql)
		{
			// The second argument is false here, where TgCardMinReparseDate passes true; once the
			// statement has run, the generated key is read back into Rrid.
			var query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.NormalInsert);
			sql.ExecNon(query);
			// LastInsertID is read right after ExecNon on the same ISql, so an object only has its
			// real key after Insert returns.
			Rrid = (int)sql.LastInsertID;
return query;
		}

		public static TgCardIssue_Driver Select(VelvoVex.Data.DataClients.Interface.ISql sql, int rrid)
		{
			// rrid is an int, so it is formatted straight into the clause without Esc.
			var where = $"rrid = {rrid}";
			var items = SelectList(sql, where);
			if (items.Count == 0)
			{
				return null;
			}
			return items[0];
		}

		/// <summary>
		/// Looks a card up by the split form that CardNoLong joins back together; each part is
		/// passed through sqlMain.Esc before it goes into the clause.
		/// </summary>
		public static TgCardIssue_Driver Select(
			VelvoVex.Data.DataClients.Interface.ISql sqlMain,
			string cardNoShort,
			string cardReplacement,
			string cardRenewal)
		{
			var where = $"card_no = {sqlMain.Esc(cardNoShort)} AND card_replacement = {sqlMain.Esc(cardReplacement)} AND card_renewal = {sqlMain.Esc(cardRenewal)}";
			var items = SelectList(sqlMain, where);
			if (items.Count == 0)
			{
				return null;
			}
			// There is no ORDER BY, so if several rows match, which one comes first is up to the
			// database.
			return items[0];
		}

		/// <summary>
		/// The where text is appended after " WHERE " exactly as given; a null or empty value
		/// selects the whole table.
		/// </summary>
		public static List<TgCardIssue_Driver> SelectList(VelvoVex.Data.DataClients.Interface.ISql sql, string where = null)
		{
			var items = new List<TgCardIssue_Driver>();
			string query = "SELECT rrid, card_no, card_type, card_replacement, card_renewal, card_issuing_member_state, card_issuing_authority_name, card_issue_date, card_validity_begin, card_expiry_date, creator_comp_code, shard_state, db_host, db_name, first_non_manual_card_activity, created, last_update FROM tg_card_issue";
			if (string.IsNullOrEmpty(where) == false)
			{
				query += " WHERE " + where;
			}
			int loc = 0;
			// The using block disposes the reader even if a column read throws partway through the
			// rows.
			using (VelvoVex.Data.DataClients.Interface.IRtMySqlDataReader r = sql.Exec(query))
			{
				while (r.Read())
				{
					// Reset for each row so that the running index starts again at column 0.
					loc = 0;
					// Arguments are read in SELECT order; only creator_comp_code (GetStringN) and
					// first_non_manual_card_activity (GetDateTimeN) use the N readers, and every
					// other column uses the plain typed reader.
					var z = new TgCardIssue_Driver(
						r.GetInt32(loc++),
						r.GetString(loc++),
						r.GetString(loc++),
						r.GetString(loc++),
						r.GetString(loc++),
						r.GetByte(loc++),
						r.GetString(loc++),
						r.GetDateTime(loc++),
						r.GetDateTime(loc++),
						r.GetDateTime(loc++),
						r.GetStringN(loc++),
						r.GetString(loc++),
						r.GetString(loc++),
						r.GetString(loc++),
						r.GetDateTimeN(loc++),
						r.GetDateTime(loc++),
						r.GetDateTime(loc++));
					items.Add(z);
				}
			}
			return items;
		}
		#endregion

		#region Nested types
		/// <summary>
		/// Each Description is the text form of the value in the shard_state column.
		/// </summary>
		public enum EShardState
		{
			[Description("not_using")] notUsing,
			[Description("not_setup")] notSetup,
			[Description("setup_using")] setupUsing,
		}

		#endregion
	}
}
