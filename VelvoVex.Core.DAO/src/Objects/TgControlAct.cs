/*
 * Maps rows of tg_control_act to objects keyed by rec_id, which Insert reads back from the
 * database after writing. In code the card type is the ECardType enum, but it travels to and from
 * the database as text through the _cardType property. Both SqlAtt query building and the reading
 * constructor use that property. SelectList reads rows by column position into the private
 * constructor, Select narrows that to one rec_id, and BulkInsert batches many records into
 * multi-row INSERT statements.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
	[SqlName("tg_control_act", false, true, false)]
	public class TgControlAct : IDbCrud {
		
		/// <summary>
		/// Each Description matches its member name, so the text stored in card_type is the same
		/// whether it is produced from the name or from the description.
		/// </summary>
		public enum ECardType {
			[Description("Reserved")] Reserved,
			[Description("DriverCard")] DriverCard,
			[Description("WorkshopCard")] WorkshopCard,
			[Description("ControlCard")] ControlCard,
			[Description("CompanyCard")] CompanyCard,
			[Description("ManufacturingCard")] ManufacturingCard,
			[Description("VehicleUnit")] VehicleUnit,
			[Description("MotionSensor")] MotionSensor
		}

		[SqlName("rec_id", true, true, false)]
		public Int64 RecId { get; private set; }
		
		[SqlName("rrid", false, true, false)]
		public Int32 Rrid { get; private set; }
		
		[SqlName("control_type", false, true, false)]
		public byte ControlType { get; private set; }
		
		[SqlName("control_time", false, true, false)]
		public DateTime ControlTime { get; private set; }
		
		/// <summary>
		/// The getter turns CardType into its Description text, and the setter parses stored text
		/// back into CardType. The SqlName attribute sits on this string property, not on CardType,
		/// so SqlAtt sees the text form.
		/// </summary>
		[SqlName("card_type", false, true, false)]
		public String _cardType { get {return CardType.GetEnumDescription(); } set { CardType = (ECardType)EnumExtension.Parse(typeof(ECardType), value); } }
		public ECardType CardType { get; private set; }
		
		[SqlName("card_issuing_member_state", false, true, false)]
		public byte CardIssuingMemberState { get; private set; }
		
		[SqlName("full_card_number", false, true, false)]
		public String FullCardNumber { get; private set; }
		
		[SqlName("card_generation", false, true, false)]
		public byte CardGeneration { get; private set; }
		
		[SqlName("reg_nation", false, true, false)]
		public byte RegNation { get; private set; }
		
		[SqlName("reg_no", false, true, false)]
		public String RegNo { get; private set; }
		
		[SqlName("download_period_begin", false, true, false)]
		public DateTime DownloadPeriodBegin { get; private set; }
		
		[SqlName("download_period_end", false, true, false)]
		public DateTime DownloadPeriodEnd { get; private set; }
		
		[SqlName("last_update", false, true, false, true, false)]
		public DateTime LastUpdate { get; private set; }
		

		public override String ToString() {
			return string.Format("[TgControlAct RecId='{0}' Rrid='{1}' ControlType='{2}' ControlTime='{3}' CardType='{4}' CardIssuingMemberState='{5}' FullCardNumber='{6}' CardGeneration='{7}' RegNation='{8}' RegNo='{9}' DownloadPeriodBegin='{10}' DownloadPeriodEnd='{11}' ]", RecId, Rrid, ControlType, ControlTime.MyDt(), CardType, CardIssuingMemberState, FullCardNumber, CardGeneration, RegNation, RegNo, DownloadPeriodBegin.MyDt(), DownloadPeriodEnd.MyDt());
		}

		public string ToString_PrimaryKey() {
			return string.Format("[PK RecId='{0}' ]", RecId);
		}

		/// <summary>
		/// For new records: RecId stays 0 and LastUpdate stays DateTime.MinValue, because only the
		/// private constructor sets LastUpdate and only Insert fills RecId.
		/// </summary>
		public TgControlAct(System.Int32 rrid, byte controlType, System.DateTime controlTime, ECardType cardType, byte cardIssuingMemberState, System.String fullCardNumber, byte cardGeneration, byte regNation, System.String regNo, System.DateTime downloadPeriodBegin, System.DateTime downloadPeriodEnd) {
			Rrid = rrid;
			ControlType = controlType;
			ControlTime = controlTime;
			CardType = cardType;
			CardIssuingMemberState = cardIssuingMemberState;
			FullCardNumber = fullCardNumber;
			CardGeneration = cardGeneration;
			RegNation = regNation;
			RegNo = regNo;
			DownloadPeriodBegin = downloadPeriodBegin;
			DownloadPeriodEnd = downloadPeriodEnd;
		}

		/// <summary>
		/// Receives card_type as text and assigns it through _cardType, so the string is parsed
		/// into CardType here.
		/// </summary>
		private TgControlAct(System.Int64 recId, System.Int32 rrid, byte controlType, System.DateTime controlTime, String cardType, byte cardIssuingMemberState, System.String fullCardNumber, byte cardGeneration, byte regNation, System.String regNo, System.DateTime downloadPeriodBegin, System.DateTime downloadPeriodEnd, System.DateTime lastUpdate) {
			RecId = recId;
			Rrid = rrid;
			ControlType = controlType;
			ControlTime = controlTime;
			_cardType = cardType;
			CardIssuingMemberState = cardIssuingMemberState;
			FullCardNumber = fullCardNumber;
			CardGeneration = cardGeneration;
			RegNation = regNation;
			RegNo = regNo;
			DownloadPeriodBegin = downloadPeriodBegin;
			DownloadPeriodEnd = downloadPeriodEnd;
			LastUpdate = lastUpdate;
		}

		public string Update(ISql sql) {
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		/// <summary>
		/// Passes false to GetInsertQuery, as BulkInsert does by default, then stores
		/// sql.LastInsertID as RecId.
		/// </summary>
		public string Insert(ISql sql) {
			string query = SqlAtt.GetInsertQuery(this, false, default(SqlAtt.EInsertOption));
			sql.ExecNon(query);
			RecId = sql.LastInsertID;
			return query;
		}

		/// <summary>
		/// Returns null when no row has this rec_id, otherwise the first entry from SelectList.
		/// </summary>
		public static TgControlAct Select(ISql sql, Int64 recId) {
			string where = "rec_id = " + sql.Esc(recId);
			List<TgControlAct> entries = SelectList(sql, where);

			if (entries.Count == 0) {
				// Does not exist
				return null;
			}

			return entries[0];
		}

		public static List<TgControlAct> SelectList(ISql sql, string where = null) {
			var data = new List<TgControlAct>();
			string query = "SELECT rec_id, rrid, control_type, control_time, card_type, card_issuing_member_state, full_card_number, card_generation, reg_nation, reg_no, download_period_begin, download_period_end, last_update FROM " + "tg_control_act";

			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;

			// inc is reset for each row; the thirteen reads must stay in the SELECT list's column
			// order, which is also the private constructor's parameter order.
			int inc = 0;

			using (var r = sql.Exec(query)) {
				while (r.Read()) {
					inc = 0;
					TgControlAct entry = new TgControlAct(
								r.GetInt64(inc++), // rec_id
								r.GetInt32(inc++), // rrid
								r.GetByte(inc++), // control_type
								r.GetDateTime(inc++), // control_time
								r.GetString(inc++), // card_type
								r.GetByte(inc++), // card_issuing_member_state
								r.GetString(inc++), // full_card_number
								r.GetByte(inc++), // card_generation
								r.GetByte(inc++), // reg_nation
								r.GetString(inc++), // reg_no
								r.GetDateTime(inc++), // download_period_begin
								r.GetDateTime(inc++), // download_period_end
								r.GetDateTime(inc++) // last_update
								);

					data.Add(entry);
				}
			}
			return data;
		}

		/// <summary>
		/// Rows follow one insert header, separated by commas. When the text passes maxPacketSize
		/// minus 1024 characters, the batch is sent through sqlPar and restarted. Every row uses
		/// the default insert option, and an empty input sends nothing.
		/// </summary>
		public static void BulkInsert(ISql sqlPar, IEnumerable<TgControlAct> items, bool includePrimaryKey = false) {
			if (items.Count() == 0)
				return;

			StringBuilder query = new StringBuilder();

			foreach (var i in items) {
				if (query.Length == 0)
					query.Append(SqlAtt.GetInsertHeader(i, includePrimaryKey, default(SqlAtt.EInsertOption)));
				else
					query.Append(", ");

				query.Append(SqlAtt.GetInsertRow(i, includePrimaryKey));

				if (query.Length > SqlAtt.maxPacketSize - 1024) {
					sqlPar.ExecNon(query);
					query.Length = 0;
				}
			}

			if (query.Length > 0)
				sqlPar.ExecNon(query);
		}
		
	}
}
