/*
 * Maps rows of tg_vu_speeding_new, identified by the generated rec_id, to objects and reads and
 * writes them through ISql. The card type is held as a nullable ECardType enum but stored as its
 * description text through the mapped _cardType property, which converts in both directions. New
 * objects are built without RecId, LastUpdate and Created; Insert leaves out the key and then
 * takes RecId from the connection's last insert id. SelectList reads every column by position into
 * the private constructor, and the two Select overloads narrow it by rec_id or by the event's
 * identifying columns. BulkInsert sends rows in multi-row INSERT statements, splitting them by
 * text size.
 */
using MySqlConnector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    using static EnumExtension;

    [SqlName("tg_vu_speeding_new")]
    public class TgVuSpeedingNew : IDbCrud
    { 
        [SqlName("rec_id", true, true, false, false, false)]
        public UInt64 RecId { get; private set; }

        [SqlName("comp_code")]
        public string? CompCode { get; private set; }

        [SqlName("veh_code")]
        public string? VehCode { get; private set; }

        [SqlName("begin_time")]
        public DateTime BeginTime { get; private set; }

        [SqlName("event_fault_type_code")]
        public Byte EventFaultTypeCode { get; private set; }

        [SqlName("event_fault_purpose")]
        public Byte EventFaultPurpose { get; private set; }

        [SqlName("end_time")]
        public DateTime? EndTime { get; private set; }

        [SqlName("max_speed")]
        public Byte MaxSpeed { get; private set; }

        [SqlName("avg_speed")]
        public Byte AvgSpeed { get; private set; }


        /// <summary>
        /// Only _cardType carries the column mapping, so the SQL helpers read and write the card
        /// type as text; CardType has no SqlName and is the typed value the rest of the class uses.
        /// </summary>
        [SqlName("card_type")]
        public string? _cardType
        {
            // Converts the enum to its description text; a null card type stays null.
            get => CardType == null ? null : CardType.GetEnumDescription();
            // Parses the stored text back into ECardType; null stays null.
            set { CardType = value == null ? null : (ECardType?)EnumExtension.Parse(typeof(ECardType), value); }
        }
        public ECardType? CardType { get; private set; }

        [SqlName("card_no_short")]
        public String? CardNoShort { get; private set; }

        [SqlName("card_no_end")]
        public String? CardNoEnd { get; private set; }

        [SqlName("card_generation")]
        public SByte CardGeneration { get; private set; }

        [SqlName("mem_code")]
        public Int32? MemCode { get; private set; }

        [SqlName("similar_events")]
        public Byte SimilarEvents { get; private set; }

        [SqlName("last_update", false, true, false, true, false)]
        public DateTime LastUpdate { get; private set; }

        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }


        public override string ToString()
        {
            return $$"""[TgVuSpeedingNew RecId='{{RecId}}' CompCode='{{CompCode}}' VehCode='{{VehCode}}' BeginTime='{{BeginTime.MyDt()}}' EventFaultTypeCode='{{EventFaultTypeCode}}' EventFaultPurpose='{{EventFaultPurpose}}' EndTime='{{EndTime.MyDt()}}' MaxSpeed='{{MaxSpeed}}' AvgSpeed='{{AvgSpeed}}' CardType='{{CardType}}' CardNoShort='{{CardNoShort}}' CardNoEnd='{{CardNoEnd}}' CardGeneration='{{CardGeneration}}' MemCode='{{MemCode}}' SimilarEvents='{{SimilarEvents}}' ]""";
        }

        public string ToString_PrimaryKey()
        {
            return $$"""[PK RecId='{{RecId}}' ]""";
        }

        /// <summary>
        /// Constructor for new events; RecId stays 0 and LastUpdate and Created keep their default
        /// values until the row is inserted or read back.
        /// </summary>
        public TgVuSpeedingNew(string? compCode, string? vehCode, DateTime beginTime, Byte eventFaultTypeCode, Byte eventFaultPurpose, DateTime? endTime, Byte maxSpeed, Byte avgSpeed, ECardType? cardType, String? cardNoShort, String? cardNoEnd, SByte cardGeneration, Int32? memCode, Byte similarEvents)
        {
            CompCode = compCode;
            VehCode = vehCode;
            BeginTime = beginTime;
            EventFaultTypeCode = eventFaultTypeCode;
            EventFaultPurpose = eventFaultPurpose;
            EndTime = endTime;
            MaxSpeed = maxSpeed;
            AvgSpeed = avgSpeed;
            CardType = cardType;
            CardNoShort = cardNoShort;
            CardNoEnd = cardNoEnd;
            CardGeneration = cardGeneration;
            MemCode = memCode;
            SimilarEvents = similarEvents;
        }

        /// <summary>
        /// Used by SelectList; card type arrives as raw column text and is assigned through
        /// _cardType so that the parsing setter fills CardType.
        /// </summary>
        TgVuSpeedingNew(UInt64 recId, string? compCode, string? vehCode, DateTime beginTime, Byte eventFaultTypeCode, Byte eventFaultPurpose, DateTime? endTime, Byte maxSpeed, Byte avgSpeed, string? cardType, String? cardNoShort, String? cardNoEnd, SByte cardGeneration, Int32? memCode, Byte similarEvents, DateTime lastUpdate, DateTime created)
        {
            RecId = recId;
            CompCode = compCode;
            VehCode = vehCode;
            BeginTime = beginTime;
            EventFaultTypeCode = eventFaultTypeCode;
            EventFaultPurpose = eventFaultPurpose;
            EndTime = endTime;
            MaxSpeed = maxSpeed;
            AvgSpeed = avgSpeed;
            _cardType = cardType;
            CardNoShort = cardNoShort;
            CardNoEnd = cardNoEnd;
            CardGeneration = cardGeneration;
            MemCode = memCode;
            SimilarEvents = similarEvents;
            LastUpdate = lastUpdate;
            Created = created;
        }

        ///<summary>using primary keys values, update the records with SqlAtt.GetUpdateQuery()</summary>
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        public string Insert(ISql sql)
        {
            // Same as the overload below with the Basic insert option.
            return Insert(sql, SqlAtt.EInsertOption.Basic);
        }

        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // The key is left out of the INSERT so the database generates rec_id.
            string query = SqlAtt.GetInsertQuery(this, includePrimaryKey: false, insertOption);
            sql.ExecNon(query);
            // LastInsertID is read right after ExecNon on the same ISql, so it must stay after the
            // insert; the cast to UInt64 matches the rec_id property type.
            RecId = (UInt64)sql.LastInsertID;
            return query;
        }

        /// <summary>
        /// Looks up by key; returns null when no row has this rec_id.
        /// </summary>
        public static TgVuSpeedingNew? Select(ISql sql, UInt64 recId)
        {
            var where =
            $$"""rec_id = {{sql.Esc(recId)}}""";
            var list = SelectList(sql, where);
            if (list.Count == 0)
                return null;
            return list[0];
        }

        /// <summary>
        /// Matches on five columns; when several rows match, the first row the query returns is
        /// used, and the query has no ORDER BY.
        /// </summary>
        public static TgVuSpeedingNew? Select(ISql sql, string? compCode, string? vehCode, DateTime beginTime, Byte eventFaultTypeCode, Byte eventFaultPurpose)
        {
            var where =
       $$"""comp_code = {{sql.Esc(compCode)}} AND veh_code = {{sql.Esc(vehCode)}} AND begin_time = {{sql.Esc(beginTime)}} AND event_fault_type_code = {{sql.Esc(eventFaultTypeCode)}} AND event_fault_purpose = {{sql.Esc(eventFaultPurpose)}}""";
            var list = SelectList(sql, where);
            if (list.Count == 0)
                return null;
            return list[0];
        }


        public static List<TgVuSpeedingNew> SelectList(ISql sql, string? where = null)
        {
            List<TgVuSpeedingNew> list = new();
            string query = $$"""SELECT rec_id, comp_code, veh_code, begin_time, event_fault_type_code, event_fault_purpose, end_time, max_speed, avg_speed, card_type, card_no_short, card_no_end, card_generation, mem_code, similar_events, last_update, created FROM tg_vu_speeding_new""";
            if (!String.IsNullOrEmpty(where))
            {
                query += $" WHERE {where}";
            }

            // The index goes back to 0 for each row; the 17 reader calls follow the SELECT list in
            // order, so the query, these calls and the private constructor must change together.
            var i = 0;
            using var reader = sql.Exec(query);
            while (reader.Read())
            {
                i = 0;

                var x = new TgVuSpeedingNew(
                     reader.GetUInt64(i++),
                 reader.GetString(i++),
                 reader.GetString(i++),
                 reader.GetDateTime(i++),
                 reader.GetByte(i++),
                 reader.GetByte(i++),
                 reader.GetDateTimeN(i++),
                 reader.GetByte(i++),
                 reader.GetByte(i++),
                 reader.GetStringN(i++),
                 reader.GetStringN(i++),
                 reader.GetStringN(i++),
                 reader.GetSByte(i++),
                 reader.GetInt32N(i++),
                 reader.GetByte(i++),
                 reader.GetDateTime(i++),
                 reader.GetDateTime(i++));


                list.Add(x);
            }
            return list;
        }

        /// <summary>
        /// includePrimaryKey defaults to false so the database generates each rec_id; unlike
        /// Insert, this method does not write any generated id back to the items.
        /// </summary>
        public static void BulkInsert(ISql sql, IEnumerable<TgVuSpeedingNew>? items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Basic)
        {
            // Null or empty input returns without sending anything to the database.
            if (items == null || items.Count() == 0)
                return;
            var p = new StringBuilder();

            foreach (var crudItem in items)
            {
                // The header is written only when the buffer is empty, at the start and after each
                // flush, so every batch is a complete INSERT statement; later rows are joined with
                // ", ".
                if (p.Length == 0)
                    p.Append(SqlAtt.GetInsertHeader(crudItem, includePrimaryKey, insertOption));
                else
                    p.Append(", ");
                p.Append(SqlAtt.GetInsertRow(crudItem, includePrimaryKey));

                // Checked after each appended row, so a batch can go past the threshold of
                // maxPacketSize minus 8 KiB by one row before it is sent and the buffer cleared.
                if (p.Length > SqlAtt.maxPacketSize - 8 * 1024)
                {
                    sql.ExecNon(p);
                    p.Length = 0;
                }
            }
            // Sends the rows left after the last flush.
            if (p.Length > 0)
            {
                sql.ExecNon(p);
            }
        }
    }
}
