/*
 * Maps the tg_vu_itc_consent table, which records a card owner's consent, to objects and keeps the
 * generated id in step after an insert. The card type is held as an enum, and a string-valued
 * property carrying the SqlName attribute converts it to and from the stored text. SelectList
 * reads columns by position into the private constructor, Select narrows it to one id, and
 * BulkInsert batches many rows into multi-row INSERT statements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
	/// Record of consent by a tachograph card owner for the workshop (i.e. ITC) to update their card
	///	</summary>
	[SqlName("tg_vu_itc_consent")]
	public class TgVuItcConsent : IDbCrud
	{
		#region sql table properties

		/// <summary>
		/// (Auto-Inremented Primary Key)
		/// </summary>
		[SqlName("id", true)]
		public uint Id { get; private set; }

		/// <summary>
		/// Rt_vehicle Id to which the card applies
		/// </summary>
		[SqlName("veh_rtid")]
		public int VehRtid { get; private set; }

		[SqlName("comp_code")]
		public string CompCode { get; private set; }

		[SqlName("veh_code")]
		public string VehCode { get; private set; }

		[SqlName("tg_card_img_rec_id")]
		public long TgCardImgRecId { get; private set; }

		/// <summary>
		/// The string form of CardType used for the card_type column. Reading it returns the enum's
		/// description, and writing it parses the text back with EnumExtension.Parse, so the stored
		/// text must be a value that Parse accepts.
		/// </summary>
		[SqlName("card_type")]
		public string _cardType
		{
			get { return CardType.GetEnumDescription(); }
			set { CardType = (ECardType)EnumExtension.Parse(typeof(ECardType), value); }
		}

        /// <summary>
        /// Has no SqlName attribute, so it is not a column itself and reaches the table only
        /// through _cardType.
        /// </summary>
        public ECardType CardType { get; private set; }


        [SqlName("card_nation_numeric")]
        public byte CardNationNumeric { get; private set; }

        [SqlName("card_generation")]
        public byte CardGeneration { get; private set; }

		[SqlName("card_no_short")]
		public string CardNoShort { get; private set; }

		[SqlName("card_replacement")]
		public string CardReplacement { get; private set; }

		[SqlName("card_renewal")]
		public string CardRenewal { get; private set; }

		/// <summary>
		/// member.mem_code and workshop principle, the person performing the download and confirming consent.
		/// </summary>
		[SqlName("mem_code")]
		public int? MemCode { get; private set; }

		[SqlName("consent")]
		public bool Consent { get; private set; }

		/// <summary>
		/// Date/Time this record was created
		/// </summary>
		[SqlName("created", false, true)]
		public DateTime Created { get; private set; }
		#endregion

		#region constructors

		public override string ToString()
		{
			return string.Format("[TgVuItcConsent Id='{0}' VehRtid='{1}' CompCode='{2}' VehCode='{3}' " +
				"TgCardImgRecId='{4}' CardType='{5}' CardNationNumeric='{6}' CardGeneration='{7}' CardNoShort='{8}' "+
				"CardReplacement='{9}' CardRenewal='{10}' MemCode='{11}' Consent='{12}' ]",
				Id, VehRtid, CompCode, VehCode, TgCardImgRecId, CardType, CardNationNumeric, CardGeneration, 
                CardNoShort, CardReplacement, CardRenewal, MemCode, Consent);
		}
		/// <summary>
		/// Prints only the key, for messages that need to identify the row and nothing else.
		/// </summary>
		public string ToString_PrimaryKey()
		{
			return string.Format("[PK Id='{0}' ]", Id);
		}

		/// <summary>
		/// Builds a new row. Id stays 0 until Insert sets it from the connection, and Created keeps
		/// its default because no value is passed in.
		/// </summary>
		public TgVuItcConsent(int vehRtid, string compCode, string vehCode, long tgCardImgRecId, ECardType cardType,
            byte cardNationNumeric, byte cardGeneration, string cardNoShort, string cardReplacement, string cardRenewal,
            int? memCode, bool consent)
		{
			VehRtid = vehRtid;
			CompCode = compCode;
			VehCode = vehCode;
			TgCardImgRecId = tgCardImgRecId;
			CardType = cardType;
            CardNationNumeric = cardNationNumeric;
            CardGeneration = cardGeneration;
            CardNoShort = cardNoShort;
			CardReplacement = cardReplacement;
			CardRenewal = cardRenewal;
			MemCode = memCode;
			Consent = consent;
		}

		/// <summary>
        /// Used by SelectList
		/// </summary>
		private TgVuItcConsent(uint id, int vehRtid, string compCode, string vehCode, long tgCardImgRecId,
			string cardType, byte cardNationNumeric, byte cardGeneration, string cardNoShort, string cardReplacement,
			string cardRenewal, int? memCode, bool consent, DateTime created)
		{
			Id = id;
			VehRtid = vehRtid;
			CompCode = compCode;
			VehCode = vehCode;
			TgCardImgRecId = tgCardImgRecId;
			// Goes through the _cardType setter, which parses the stored text into CardType.
			_cardType = cardType;
            CardNationNumeric = cardNationNumeric;
            CardGeneration = cardGeneration;
            CardNoShort = cardNoShort;
            CardReplacement = cardReplacement;
			CardRenewal = cardRenewal;
			MemCode = memCode;
			Consent = consent;
			Created = created;
		}
		#endregion

		#region sql methods
		public string Update(ISql sql)
		{
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}
		
		/// <summary>
		/// Shortcut that uses the plain Insert option.
		/// </summary>
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.Insert);
		}

		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// Passes false as the second argument to GetInsertQuery and then reads the generated
			// key from sql.LastInsertID. The key is cast to uint, so the object's Id matches the
			// new row only if nothing else inserts on this connection in between.
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			Id = (uint)sql.LastInsertID;
			return query;
		}
		
		/// <summary>
		/// The id is escaped with sql.Esc. The result is the first matching row, or null when the
		/// list is empty.
		/// </summary>
		public static TgVuItcConsent Select(ISql sql, uint id)
		{
			string where = "id = " + sql.Esc(id);
			List<TgVuItcConsent> l = SelectList(sql, where);
			if (l.Count == 0)
				return null;
			return l[0];
		}

		/// <summary>
		/// The where text is appended raw after " WHERE ". A null or empty string returns every
		/// row.
		/// </summary>
		public static List<TgVuItcConsent> SelectList(ISql sql, string where = null)
		{
			List<TgVuItcConsent> o = new List<TgVuItcConsent>();
			string query = "SELECT id, veh_rtid, comp_code, veh_code, tg_card_img_rec_id, card_type, " +
				"card_nation_numeric, card_generation, card_no_short, card_replacement, card_renewal, mem_code, " +
				"consent, created FROM tg_vu_itc_consent";
			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;
			int iCol = 0;
			using (IRtMySqlDataReader reader = sql.Exec(query))
			{
				while (reader.Read())
				{
					iCol = 0;
					// Reads the ordinals in SELECT order, so card_type at index 5 arrives as a
					// string and is converted by the private constructor. Only mem_code uses a
					// nullable getter.
					TgVuItcConsent item = new TgVuItcConsent(reader.GetUInt32(iCol++),	// id
						reader.GetInt32(iCol++),	// veh_rtid
						reader.GetString(iCol++),	// comp_code
						reader.GetString(iCol++),	// veh_code
						reader.GetInt64(iCol++),	// tg_card_img_rec_id
						reader.GetString(iCol++),	// card_type
						reader.GetByte(iCol++),	    // card_nation_numeric
						reader.GetByte(iCol++),	    // card_generation
						reader.GetString(iCol++),	// card_no_short
						reader.GetString(iCol++),	// card_replacement
						reader.GetString(iCol++),	// card_renewal
						reader.GetInt32N(iCol++),	// mem_code
						reader.GetBoolean(iCol++),	// consent
						reader.GetDateTime(iCol++));	// created

					o.Add(item);
				}
			}
			return o;
		}

		/// <summary>
		/// Returns at once for an empty sequence. Otherwise it builds INSERT statements where the
		/// header comes from the first item of each batch and the rows that follow are separated by
		/// ", ".
		/// </summary>
		public static void BulkInsert(ISql sqlPar, IEnumerable<TgVuItcConsent> items, bool includePrimaryKey = false,
			SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert)
		{
			if (items.Count() == 0)
				return;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (TgVuItcConsent item in items)
			{
				// An empty buffer means a new statement is starting, either at the first item or
				// just after a flush, so the header is written again.
				if (sb.Length == 0)
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				else
					sb.Append(", ");
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// The check runs after a row is appended, so the row that crosses the limit is
				// sent in the current statement. A single statement can therefore exceed the limit
				// by up to one row.
				if (sb.Length > 1047552)
				{
					sqlPar.ExecNon(sb);
					sb.Length = 0;
				}
			}
			// Sends the rows that did not reach the limit.
			if (sb.Length > 0)
				sqlPar.ExecNon(sb);
		}
		#endregion
    }
}
