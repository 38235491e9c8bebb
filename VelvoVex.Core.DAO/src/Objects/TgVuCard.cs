///////////////////////////////////////////////////////////////////////////////
// This is a generated file. It needs to be edited!
///////////////////////////////////////////////////////////////////////////////
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Maps one row of table tg_vu_card. SqlAtt reads the SqlName attributes to build UPDATE and
    /// INSERT text, and SelectList reads rows back through the private full constructor. Setters
    /// are private, so a value changes only by construction, or by Insert writing back Id.
    /// </summary>
    [SqlName("tg_vu_card")]
    public class TgVuCard : IDbCrud
    {
        #region Properties

        /// <summary>
        /// Auto-increment key. The public constructor leaves it at 0; it is filled from
        /// LastInsertID after Insert, or from the row in SelectList.
        /// </summary>
        [SqlName("id", PrimaryKey: true, AutoIncrement: true)]
        public UInt32 Id { get; private set; }

        [SqlName("veh_rtid")]
        public Int32 VehRtid { get; private set; }

        [SqlName("comp_code")]
        public String CompCode { get; private set; }

        [SqlName("veh_code")]
        public String VehCode { get; private set; }

        [SqlName("tg_card_img_rec_id")]
        public Int64 TgCardImgRecId { get; private set; }

        /// <summary>
        /// Nullable because the column may hold NULL, which is why SelectList reads it with
        /// GetInt32N rather than GetInt32.
        /// </summary>
        [SqlName("card_rrid")]
        public Int32? CardRrid { get; private set; }

        [SqlName("card_serial_manufactuer_code")]
        public Byte CardSerialManufactuerCode { get; private set; }

        [SqlName("card_serial_no")]
        public UInt32 CardSerialNo { get; private set; }

        [SqlName("card_serial_month")]
        public Byte CardSerialMonth { get; private set; }

        [SqlName("card_serial_year")]
        public Byte CardSerialYear { get; private set; }

        [SqlName("card_serial_equipment_type")]
        public Byte CardSerialEquipmentType { get; private set; }

        [SqlName("card_personaliser_id")]
        public String CardPersonaliserId { get; private set; }

        [SqlName("card_generation")]
        public Byte CardGeneration { get; private set; }

        [SqlName("card_no_short")]
        public String CardNoShort { get; private set; }

        [SqlName("card_replacement")]
        public String CardReplacement { get; private set; }

        [SqlName("card_renewal")]
        public String CardRenewal { get; private set; }

        /// <summary>
        /// Automatically stores DateTime.Now at insert
        /// </summary>
        [SqlName("created", CreatedTimeStamp: true)]
        public DateTime Created { get; private set; }

        #endregion Properties

        /* Ignore Compiler warning CA1305 at this code: because the output format is
         * defined and cultural invariant formatting is necessary and wanted */
        #region ToString()
#pragma warning disable 1305

        public override string ToString()
        {
            // Covers Id and the data columns but not Created.
            return $"[TgVuCard Id='{Id}' VehRtid='{VehRtid}' CompCode='{CompCode}' VehCode='{VehCode}' TgCardImgRecId='{TgCardImgRecId}' " +
                $"CardRrid='{CardRrid}' CardSerialManufactuerCode='{CardSerialManufactuerCode}' CardSerialNo='{CardSerialNo}' CardSerialMonth='{CardSerialMonth}' " +
                $"CardSerialYear='{CardSerialYear}' CardSerialEquipmentType='{CardSerialEquipmentType}' CardPersonaliserId='{CardPersonaliserId}' " +
                $"CardGeneration='{CardGeneration}' CardNoShort='{CardNoShort}' CardReplacement='{CardReplacement}' CardRenewal='{CardRenewal}' ]";
        }

        /// <summary>
        /// Identifies a record by key alone; an instance with Id 7 yields "[PK Id='7' ]".
        /// </summary>
        public String ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }
#pragma warning restore 1305
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for user-defined table object. Use optional parameters as object filler for work without a valid DB connection
        /// </summary>
        /// <param name="cardRrid">Given parameter is only a result from SELECT query</param>
        /* default constructor should be created manyually and not by plugin 'dtoProxyCreator'*/
        public TgVuCard(
            Int32 vehRtid, String compCode, String vehCode, Int64 tgCardImgRecId, Int32? cardRrid, Byte cardSerialManufactuerCode,
            UInt32 cardSerialNo, Byte cardSerialMonth, Byte cardSerialYear, Byte cardSerialEquipmentType, String cardPersonaliserId,
            Byte cardGeneration, String cardNoShort, String cardReplacement, String cardRenewal)
        {
            // Id and Created are not assigned here, so they keep their defaults until the database
            // supplies them through Insert or SelectList.
            VehRtid = vehRtid; CompCode = compCode; VehCode = vehCode; TgCardImgRecId = tgCardImgRecId; CardRrid = cardRrid;
            CardSerialManufactuerCode = cardSerialManufactuerCode; CardSerialNo = cardSerialNo; CardSerialMonth = cardSerialMonth; CardSerialYear = cardSerialYear; CardSerialEquipmentType = cardSerialEquipmentType;
            CardPersonaliserId = cardPersonaliserId; CardGeneration = cardGeneration; CardNoShort = cardNoShort; CardReplacement = cardReplacement; CardRenewal = cardRenewal;
        }

        /// <summary>
        /// Used by SelectList, which passes values by column position, so this parameter order must
        /// match the column list of its SELECT statement.
        /// </summary>
        private TgVuCard(UInt32 id, Int32 vehRtid, String compCode, String vehCode, Int64 tgCardImgRecId, Int32? cardRrid,
            Byte cardSerialManufactuerCode, UInt32 cardSerialNo, Byte cardSerialMonth, Byte cardSerialYear, Byte cardSerialEquipmentType,
            String cardPersonaliserId, Byte cardGeneration, String cardNoShort, String cardReplacement, String cardRenewal,
            DateTime created)
        {
            Id = id; VehRtid = vehRtid; CompCode = compCode; VehCode = vehCode; TgCardImgRecId = tgCardImgRecId; CardRrid = cardRrid;
            CardSerialManufactuerCode = cardSerialManufactuerCode; CardSerialNo = cardSerialNo; CardSerialMonth = cardSerialMonth; CardSerialYear = cardSerialYear; CardSerialEquipmentType = cardSerialEquipmentType;
            CardPersonaliserId = cardPersonaliserId; CardGeneration = cardGeneration; CardNoShort = cardNoShort; CardReplacement = cardReplacement; CardRenewal = cardRenewal;
            Created = created;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds the UPDATE text from this instance's attributed properties, runs it and returns
        /// the SQL. It relies on Id holding the key of an existing row, so call it on an object
        /// loaded by Select or after Insert.
        /// </summary>
        public String Update(ISql sql)
        {
            String query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);

            return query;
        }

        /// <summary>
        /// Inserts this instance into DB.
        /// </summary>
        public String Insert(ISql sql)
        {
            // Delegates to the overload below with the enum's default value as the insert option.
            return Insert(sql, default(SqlAtt.EInsertOption));
        }

        /// <summary>
        /// Inserts this instance into DB.
        /// INSERT variants behaviour -> enum SqlElem.EInsertOption flags:
        /// INSERT (normal INSERT), INSERT_IGNORE (existing keys stay unchanged),
        /// INSERT_REPLACE (replace records with existing primary key - security is already deleted in DB)
        /// </summary>
        public String Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // The key is excluded so the database assigns Id through auto-increment.
            String query = SqlAtt.GetInsertQuery(this, includePrimaryKey: false, insertOption);
            sql.ExecNon(query);
            // Must follow ExecNon directly, since it reads the key generated by the latest insert
            // on this ISql.
            Id = (UInt32)sql.LastInsertID;

            return query;
        }

        #endregion Public Methods

        #region Static

        public static TgVuCard Select(ISql sql, UInt32 id)
        {
            // The id goes through sql.Esc before it is joined into the WHERE text.
            string where = "id = " + sql.Esc(id);
            List<TgVuCard> queryResult = SelectList(sql, where);
            // No matching row returns null rather than throwing. Because id is the primary key, at
            // most one row can match.
            if (queryResult.Count == 0)
            {
                return null;
            }

            return queryResult[0];
        }

        /// <summary>
        /// where is raw SQL placed after WHERE without escaping, so callers must escape values
        /// themselves, as Select does. A null or empty where returns every row of the table.
        /// </summary>
        public static List<TgVuCard> SelectList(ISql sql, String? where = null)
        {
            List<TgVuCard> result = new List<TgVuCard>();
            // This column order must stay in step with the private constructor's parameters and
            // the typed getters in the loop below.
            String query = "SELECT id, veh_rtid, comp_code, veh_code, tg_card_img_rec_id, card_rrid, card_serial_manufactuer_code, card_serial_no, card_serial_month, card_serial_year, card_serial_equipment_type, card_personaliser_id, card_generation, card_no_short, card_replacement, card_renewal, created FROM tg_vu_card";
            if (!(String.IsNullOrEmpty(where)))
            {
                query += " WHERE " + where;
            }

            int pos = 0;
            // The using block disposes the reader even when a read or conversion throws.
            using (IRtMySqlDataReader mySqlDataReader = sql.Exec(query))
            {
                while (mySqlDataReader.Read())
                {
                    // Reset for each row so that every row is read from column 0 up to column 16.
                    pos = 0;
                    // Each pos++ moves one column. C# evaluates arguments left to right, so index
                    // 0 feeds id and index 16 feeds created; a getter whose type differs from the
                    // column fails here.
                    TgVuCard newItem = new TgVuCard(mySqlDataReader.GetUInt32(pos++), mySqlDataReader.GetInt32(pos++), mySqlDataReader.GetString(pos++), mySqlDataReader.GetString(pos++), mySqlDataReader.GetInt64(pos++), mySqlDataReader.GetInt32N(pos++), mySqlDataReader.GetByte(pos++), mySqlDataReader.GetUInt32(pos++), mySqlDataReader.GetByte(pos++), mySqlDataReader.GetByte(pos++), mySqlDataReader.GetByte(pos++), mySqlDataReader.GetString(pos++), mySqlDataReader.GetByte(pos++), mySqlDataReader.GetString(pos++), mySqlDataReader.GetString(pos++), mySqlDataReader.GetString(pos++), mySqlDataReader.GetDateTime(pos++));
                    result.Add(newItem);
                }
            }

            return result;
        }

        /// <summary>
        /// Inserts all elements of list/enumeration in a performant way
        /// Splits into Slices for the query (to keep the transfer buffer at acceptable size)
        /// </summary>
        public static void BulkInsert(ISql sqlPar, IEnumerable<TgVuCard> items, bool includePrimaryKey, SqlAtt.EInsertOption insertOption = default(SqlAtt.EInsertOption))
        {
            // Count() may enumerate items once before the loop enumerates them again. An empty
            // sequence returns without any query, and a null sequence throws from Count().
            if (items.Count() == 0)
            {
                return;
            }

            StringBuilder query = new StringBuilder();

            foreach (TgVuCard item in items)
            {
                if (query.Length == 0)
                {
                    // The first item of each slice writes the INSERT header, so every slice is
                    // sent as its own complete statement; each later item adds ", " and then its
                    // value row.
                    query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else
                {
                    query.Append(", ");
                }
                query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // Take last possible moment to check if slice-size is reached
                if (query.Length > 1047552)
                {
                    sqlPar.ExecNon(query);
                    // Once cleared, the next item sees length 0 and starts a new statement with a
                    // fresh header.
                    query.Length = 0;   // fast reset query-'string'
                }
            }
            // execute the rest of the query
            if (query.Length > 0)
            {
                // Sends the rows left below the limit. Three small items, for example, never reach
                // the limit and are inserted here in a single statement.
                sqlPar.ExecNon(query);
            }
        }

        #endregion Static
    }
}
