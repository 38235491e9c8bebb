/*
 * Maps one row of the tg_vu_speed_hour_new table to an object whose properties can only be set
 * inside the class, and moves it to and from the database through ISql. Each row is identified by
 * company code, vehicle code and the time t. Reads go through SelectList, which builds a SELECT
 * with a fixed column order and fills each object by column position; Select narrows that to one
 * key. Writes build SQL text with SqlAtt helpers from the SqlName attributes, either one row at a
 * time (Insert, Update) or as batched multi-row inserts (BulkInsert).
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

    [SqlName("tg_vu_speed_hour_new")]
    public class TgVuSpeedHourNew : IDbCrud
    { 
        [SqlName("comp_code", true, true, false, false, false)]
        public string CompCode { get; private set; }

        [SqlName("veh_code", true, true, false, false, false)]
        public string VehCode { get; private set; }

        [SqlName("t", true, true, false, false, false)]
        public DateTime T { get; private set; }

        [SqlName("s_max")]
        public SByte SMax { get; private set; }

        [SqlName("s_min")]
        public SByte SMin { get; private set; }

        [SqlName("s_mean")]
        public Single SMean { get; private set; }

        [SqlName("s_dev")]
        public Single SDev { get; private set; }

        [SqlName("last_update", false, true, false, true, false)]
        public DateTime LastUpdate { get; private set; }

        [SqlName("harsh_break")]
        public SByte HarshBreak { get; private set; }

        [SqlName("tg_card_img")]
        public Int64? TgCardImg { get; private set; }

        public override string ToString()
        {
            return $$"""[TgVuSpeedHourNew CompCode='{{CompCode}}' VehCode='{{VehCode}}' T='{{T.MyDt()}}' SMax='{{SMax}}' SMin='{{SMin}}' SMean='{{SMean}}' SDev='{{SDev}}' HarshBreak='{{HarshBreak}}' TgCardImg='{{TgCardImg}}' ]""";
        }

        public string ToString_PrimaryKey()
        {
            return $$"""[PK CompCode='{{CompCode}}' VehCode='{{VehCode}}' T='{{T.MyDt()}}' ]""";
        }

        /// <summary>
        /// Constructor for new rows; it leaves LastUpdate at its default value, which is only
        /// filled when an object is read back through SelectList.
        /// </summary>
        public TgVuSpeedHourNew(string compCode, string vehCode, DateTime t, SByte sMax, SByte sMin, Single sMean, Single sDev, SByte harshBreak, Int64? tgCardImg)
        {
            CompCode = compCode;
            VehCode = vehCode;
            T = t;
            SMax = sMax;
            SMin = sMin;
            SMean = sMean;
            SDev = sDev;
            HarshBreak = harshBreak;
            TgCardImg = tgCardImg;
        }

        /// <summary>
        /// Used by SelectList; its parameter order must match the column order of the SELECT there.
        /// </summary>
        TgVuSpeedHourNew(string compCode, string vehCode, DateTime t, SByte sMax, SByte sMin, Single sMean, Single sDev, DateTime lastUpdate, SByte harshBreak, Int64? tgCardImg)
        {
            CompCode = compCode;
            VehCode = vehCode;
            T = t;
            SMax = sMax;
            SMin = sMin;
            SMean = sMean;
            SDev = sDev;
            LastUpdate = lastUpdate;
            HarshBreak = harshBreak;
            TgCardImg = tgCardImg;
        }

        ///<summary>using primary keys values, update the records with SqlAtt.GetUpdateQuery()</summary>
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// Key values come from the object itself (includePrimaryKey: true), so CompCode, VehCode
        /// and T must be set before calling; returns the SQL it executed.
        /// </summary>
        public string Insert(ISql sql)
        {
            string query = SqlAtt.GetInsertQuery(this, includePrimaryKey: true, SqlAtt.EInsertOption.Basic);
           sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// Returns the first row that matches all three key columns, or null when no row matches.
        /// </summary>
        public static TgVuSpeedHourNew? Select(ISql sql, string compCode, string vehCode, DateTime t)
        {
            var where =
       $$"""comp_code = {{sql.Esc(compCode)}} AND veh_code = {{sql.Esc(vehCode)}} AND t = {{sql.Esc(t)}}""";
            var list = SelectList(sql, where);
            if (list.Count == 0)
                return null;
            return list[0];
        }


        public static List<TgVuSpeedHourNew> SelectList(ISql sql, string? where = null)
        {
            List<TgVuSpeedHourNew> list = new();
            string query = $$"""SELECT comp_code, veh_code, t, s_max, s_min, s_mean, s_dev, last_update, harsh_break, tg_card_img FROM tg_vu_speed_hour_new""";
            if (!String.IsNullOrEmpty(where))
            {
                query += $" WHERE {where}";
            }

            // The index goes back to 0 for each row; the reader calls follow the SELECT list, so
            // adding or moving a column means changing the query, the reader calls and the
            // constructor together.
            var i = 0;
            using var reader = sql.Exec(query);
            while (reader.Read())
            {
                i = 0;

                // tg_card_img is the one column here read with the nullable getter, matching the
                // Int64? property.
                var x = new TgVuSpeedHourNew(
                     reader.GetString(i++),
                 reader.GetString(i++),
                 reader.GetDateTime(i++),
                 reader.GetSByte(i++),
                 reader.GetSByte(i++),
                 reader.GetFloat(i++),
                 reader.GetFloat(i++),
                 reader.GetDateTime(i++),
                 reader.GetSByte(i++),
                 reader.GetInt64N(i++));


                list.Add(x);
            }
            return list;
        }

        public static void BulkInsert(ISql sqlPar, IEnumerable<TgVuSpeedHourNew> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Basic)
        {
            // Empty input returns without sending anything to the database.
            if (items.Count() == 0)
                return;
            var p = new StringBuilder();

            foreach (var crudItem in items)
            {
                // The header is written only when the buffer is empty, that is at the start and
                // after each flush, so every batch is a complete INSERT statement; later rows are
                // joined with ", ".
                if (p.Length == 0)
                    p.Append(SqlAtt.GetInsertHeader(crudItem, includePrimaryKey, insertOption));
                else
                    p.Append(", ");
                p.Append(SqlAtt.GetInsertRow(crudItem, includePrimaryKey));

                // The size check runs after a row is appended, so a batch can pass the threshold
                // by one row; for example, with a maxPacketSize of 64 KiB a batch is sent once it
                // passes 56 KiB.
                if (p.Length > SqlAtt.maxPacketSize - 8 * 1024)
                {
                    sqlPar.ExecNon(p);
                    p.Length = 0;
                }
            }
            // Sends the rows left after the last flush.
            if (p.Length > 0)
            {
                sqlPar.ExecNon(p);
            }
        }
    }
}
