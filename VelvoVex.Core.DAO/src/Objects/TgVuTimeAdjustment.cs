/*
 * Maps one row of tg_vu_time_adjustment to an object and reads and writes it through an ISql
 * connection. The public constructor builds a new row with Id unset. Insert writes it and takes Id
 * from the connection. SelectList reads rows back through the private constructor, and BulkInsert
 * batches many rows into size-limited INSERT statements. The time source is held as an enum but
 * goes to and from the table as text through the _timeSource property, which converts in both
 * directions.
 */
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("tg_vu_time_adjustment", false, true, false)]
	public class TgVuTimeAdjustment : IDbCrud
	{
		[SqlName("id", true, true)] 
		public uint Id { get; private set; }

		[SqlName("veh_rtid")] 
		public int VehRtid { get; private set; }

		[SqlName("comp_code")] 
		public string CompCode { get; private set; }

		[SqlName("veh_code")]
		public string VehCode { get; private set; }

		[SqlName("time_new")] 
		public DateTime TimeNew { get; private set; }

		[SqlName("time_old")] 
		public DateTime TimeOld { get; private set; }

		[SqlName("seconds_error")] 
		public int SecondsError { get; private set; }

		/// <summary>
		/// The getter returns the enum's Description text and the setter parses text back through
		/// EnumExtension.Parse. Each Description here equals its member name, so "workshop" from
		/// the database gives TimeSource workshop (1) whether the lookup goes by name or by
		/// description.
		/// </summary>
		[SqlName("time_source")] 
		public string _timeSource {
			get => TimeSource.GetEnumDescription();
			set => TimeSource = (ETimeSource)EnumExtension.Parse(typeof(ETimeSource), value);
		}

		public enum ETimeSource {
			[Description("gnss")]      gnss       = 0,
			[Description("workshop")]  workshop   = 1
		}
		
		/// <summary>
		/// TimeSource has no SqlName, so only _timeSource maps to the time_source column. The
		/// public constructor sets this property directly, while rows read from the database reach
		/// it through _timeSource.
		/// </summary>
		public ETimeSource TimeSource { get; private set; }
		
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

		[SqlName("tg_card_img_rec_id")] 
		public long TgCardImgRecId { get; private set; }

		[SqlName("created", false, true, false, true)]
		public DateTime Created { get; private set; }



		/// <summary>
		/// Created is left out of this text, and both times are formatted through MyDt.
		/// </summary>
		public override string ToString() {
			return $"[TgVuTimeAdjustment Id='{Id}' VehRtid='{VehRtid}' CompCode='{CompCode}' VehCode='{VehCode}' " +
					$"TimeNew='{TimeNew.MyDt()}' TimeOld='{TimeOld.MyDt()}' SecondsError='{SecondsError}' TimeSource='{TimeSource}' " +
					$"CardNationNumeric='{CardNationNumeric}' CardGeneration='{CardGeneration}' CardNoShort='{CardNoShort}' " +
					$"CardReplacement='{CardReplacement}' CardRenewal='{CardRenewal}' TgCardImgRecId='{TgCardImgRecId}' ]";
		}

		public string ToString_PrimaryKey() {
			return $"[PK Id='{Id}' ]";
		}


		#region ======= Constructors ==========================================================
		/// <summary>
		/// Id stays 0 and Created keeps its default until Insert or a select supplies them;
		/// TimeSource is given directly as an enum value.
		/// </summary>
		public TgVuTimeAdjustment(
			int vehRtid,
			string compCode,
			string vehCode,
			DateTime timeNew,
			DateTime timeOld,
			int secondsError,
			ETimeSource timeSource,
			byte cardNationNumeric,
			byte cardGeneration,
			string cardNoShort,
			string cardReplacement,
			string cardRenewal,
			long tgCardImgRecId
		) {
			this.VehRtid = vehRtid;
			this.CompCode = compCode;
			this.VehCode = vehCode;
			this.TimeNew = timeNew;
			this.TimeOld = timeOld;
			this.SecondsError = secondsError;
			this.TimeSource = timeSource;
			this.CardNationNumeric = cardNationNumeric;
			this.CardGeneration = cardGeneration;
			this.CardNoShort = cardNoShort;
			this.CardReplacement = cardReplacement;
			this.CardRenewal = cardRenewal;
			this.TgCardImgRecId = tgCardImgRecId;
		}

		/// <summary>
		/// time_source arrives as raw text and is assigned through _timeSource, so the enum is
		/// parsed here for each row read.
		/// </summary>
		private TgVuTimeAdjustment(
			uint id, 
			int vehRtid,
			string compCode,
			string vehCode,
			DateTime timeNew,
			DateTime timeOld,
			int secondsError,
			string timeSource,
			byte cardNationNumeric,
			byte cardGeneration,
			string cardNoShort,
			string cardReplacement,
			string cardRenewal,
			long tgCardImgRecId,
			DateTime created
		) {
			this.Id = id;
			this.VehRtid = vehRtid;
			this.CompCode = compCode;
			this.VehCode = vehCode;
			this.TimeNew = timeNew;
			this.TimeOld = timeOld;
			this.SecondsError = secondsError;
			this._timeSource = timeSource;
			this.CardNationNumeric = cardNationNumeric;
			this.CardGeneration = cardGeneration;
			this.CardNoShort = cardNoShort;
			this.CardReplacement = cardReplacement;
			this.CardRenewal = cardRenewal;
			this.TgCardImgRecId = tgCardImgRecId;
			this.Created = created;
		}
		#endregion ===================================================================



		#region ======= Methods ===================================================
        
		public string Update(ISql sql) {
			var q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}

		public string Insert(ISql sql) {
			// No insert option is passed, unlike the two-argument overload in TgVuTachoPartGeo; Id
			// is then taken from LastInsertID and cast to uint.
			var q = SqlAtt.GetInsertQuery(this, false);
			sql.ExecNon(q);
			Id = (uint)sql.LastInsertID;

			return q;
		}


		public static TgVuTimeAdjustment Select(ISql sql, uint id) {
			// The id goes through sql.Esc; an id with no matching row returns null.
			var where = $"id = { sql.Esc(id)}"; 
			var list = SelectList(sql, where);
			if (list.Count == 0)
				return null;
			else
				return list[0];
		}


		/// <summary>
		/// The where text is added verbatim after WHERE, so values in it should be escaped with
		/// sql.Esc; a null or empty where selects the whole table.
		/// </summary>
		public static List<TgVuTimeAdjustment> SelectList(ISql sql, string where = null)
		{
			var list = new List<TgVuTimeAdjustment>();
			var q = "SELECT id, veh_rtid, comp_code, veh_code, time_new, time_old, seconds_error, "+
					"time_source, card_nation_numeric, card_generation, card_no_short, card_replacement, card_renewal, tg_card_img_rec_id, created " +
					$"FROM tg_vu_time_adjustment";
			if (!string.IsNullOrEmpty(where))
				q += $" WHERE {where}";

			var i = 0;
			// Columns are read by position in SELECT order, with i reset to 0 for each row. The
			// three card text columns use GetStringN rather than GetString, and time_source is
			// read as a plain string.
			using (var r = sql.Exec(q)) {
				while (r.Read()) {
					i = 0;
					var o = new TgVuTimeAdjustment(
						id              : r.GetUInt32(i++),
						vehRtid         : r.GetInt32(i++),
						compCode        : r.GetString(i++),
						vehCode         : r.GetString(i++),
						timeNew         : r.GetDateTime(i++),
						timeOld         : r.GetDateTime(i++),
						secondsError    : r.GetInt32(i++),
						timeSource      : r.GetString(i++),
						cardNationNumeric: r.GetByte(i++),
						cardGeneration  : r.GetByte(i++),
						cardNoShort     : r.GetStringN(i++),
						cardReplacement : r.GetStringN(i++),
						cardRenewal     : r.GetStringN(i++),
						tgCardImgRecId  : r.GetInt64(i++),
						created         : r.GetDateTime(i++)
					);
					list.Add(o);
				}
			}

			return list;
		}



		/// <summary>
		/// Always uses the plain Insert option. A null or empty sequence sends nothing. Each
		/// statement gets one header followed by comma-joined rows.
		/// </summary>
		public static void BulkInsert(ISql sqlPar, IEnumerable<TgVuTimeAdjustment> items, bool includePrimaryKey = false){
			if(items == null || items.Count() == 0)
				return;

			var q = new StringBuilder();
			foreach (var item in items) {
				if (q.Length == 0)
					q.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, SqlAtt.EInsertOption.Insert));
				else
					q.Append(", ");
                
				q.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				// Once the buffer exceeds 1024 * 1023 = 1,047,552 characters, the statement runs
				// and the buffer is cleared. The check comes after each row, so the last row added
				// can push a statement past the limit, and the next row opens a new statement.
				if(q.Length > 1024 * 1023)
				{
					sqlPar.ExecNon(q);
					q.Length = 0;
				}
			}
			// Sends the rows left over after the last flush.
			if (q.Length > 0)
				sqlPar.ExecNon(q);
		}
		#endregion ///// END OF Methods //////////////////////////////////////////////////////

	} // END OF class TgVuTimeAdjustment
} // END OF namespace
