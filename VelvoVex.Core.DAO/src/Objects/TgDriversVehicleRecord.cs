/*
 * Maps one row of tg_drivers_vehicle_record to an object and moves it between the database and
 * code. SqlName attributes tie properties to columns, and SqlAtt builds the UPDATE and INSERT text
 * from them. SelectList instead uses a hand-written SELECT and reads columns by position into the
 * private constructor, which also sets RecId and Created. New records come from the public
 * constructor and are written with Insert or BulkInsert. Every statement runs on the ISql passed
 * in, so the caller owns the connection.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static VelvoVex.Data.DataClients.MySqlConnector.SqlAtt;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// SelectList repeats this table name in its literal query, so a rename must change both
    /// places.
    /// </summary>
    [SqlName("tg_drivers_vehicle_record")]
    public class TgDriversVehicleRecord : IDbCrud
    {
        [SqlName("rec_id", PrimaryKey: true, AutoIncrement: true)]
        public Int32 RecId { get; private set; }
        [SqlName("mem_code")]
        public Int32 MemCode { get; private set; }
        [SqlName("comp_code")]
        public String CompCode { get; private set; }
        [SqlName("veh_code")]
        public String VehCode { get; private set; }

        [SqlName("t")]
        public DateTime T { get; private set; }


        /// <summary>
        /// Only the odometer and first/last use properties have public setters, so they are the
        /// only fields that can be changed on a loaded record before calling Update.
        /// </summary>
        [SqlName("odometer_begin")]
        public UInt32? OdometerBegin { get; set; }
        [SqlName("odometer_end")]
        public UInt32? OdometerEnd { get; set; }
        
        [SqlName("first_use")]
        public DateTime? FirstUse { get; set; }
        [SqlName("last_use")]
        public DateTime? LastUse { get; set; }
        [SqlName("reg_nation")]
        public Byte RegNation { get; private set; }
        [SqlName("reg_no")]
        public String RegNo { get; private set; }
        [SqlName("data_block_counter")]
        public String DataBlockCounter { get; private set; }
        /// <summary>
        /// Column side of TachoMedia: the getter writes GetEnumDescription text and the setter
        /// parses text back with EnumExtension.Parse, so the two must stay inverses for a loaded
        /// row to match what was saved. TachoMedia has no SqlName and reaches the table only
        /// through this property.
        /// </summary>
        [SqlName("tacho_media")]
        public String _tachoMedia { 
            get => this.TachoMedia.GetEnumDescription();
            set => this.TachoMedia = (ETachoMedia) EnumExtension.Parse(typeof(ETachoMedia), value); 
        }
        public ETachoMedia TachoMedia { get; private set; }        

        [SqlName("vin")]
        public String Vin { get; private set; }
        [SqlName("generation")]
        public Byte Generation { get; private set; }

        [SqlName("tg_card_img")]
        public UInt64? TgCardImg { get; private set; }
        
        [SqlName("created", CreatedTimeStamp: true)]
        public DateTime Created { get; private set; }

        public override String ToString() =>
            $"[TgDriversVehicleRecord RecId='{this.RecId}' MemCode='{this.MemCode}' CompCode='{this.CompCode}' VehCode='{this.VehCode}' T='{this.T.MyDt()}' OdometerBegin='{this.OdometerBegin}' OdometerEnd='{this.OdometerEnd}' FirstUse='{this.FirstUse.MyDt()}' LastUse='{this.LastUse.MyDt()}' RegNation='{this.RegNation}' RegNo='{this.RegNo}' DataBlockCounter='{this.DataBlockCounter}' TachoMedia='{this.TachoMedia}' Vin='{this.Vin}' Generation='{this.Generation}' TgCardImg='{this.TgCardImg}' ]";
        public String ToString_PrimaryKey() =>
            $"[PK RecId='{this.RecId}' ]";

        /// <summary>
        /// Used for new records: RecId stays 0 until Insert reads it back, and Created keeps
        /// default(DateTime).
        /// </summary>
        public TgDriversVehicleRecord(
            Int32 memCode,
            String compCode,
            String vehCode,
            DateTime t,
            UInt32? odometerBegin,
            UInt32? odometerEnd,
            DateTime? firstUse,
            DateTime? lastUse,
            Byte regNation,
            String regNo,
            String dataBlockCounter,
            ETachoMedia tachoMedia,
            String vin,
            Byte generation,
            UInt64? tgCardImg
        )
        {
            this.MemCode = memCode;
            this.CompCode = compCode;
            this.VehCode = vehCode;
            this.T = t;
            this.OdometerBegin = odometerBegin;
            this.OdometerEnd = odometerEnd;
            this.FirstUse = firstUse;
            this.LastUse = lastUse;
            this.RegNation = regNation;
            this.RegNo = regNo;
            this.DataBlockCounter = dataBlockCounter;
            this.TachoMedia = tachoMedia;
            this.Vin = vin;
            this.Generation = generation;
            this.TgCardImg = tgCardImg;
        }
        /// <summary>
        /// Called only by SelectList. Its parameter order matches the SELECT column order, and
        /// tachoMedia arrives as stored text, so it goes through _tachoMedia to be parsed into the
        /// enum.
        /// </summary>
        private TgDriversVehicleRecord(
            Int32 recId,
            Int32 memCode,
            String compCode,
            String vehCode,
            DateTime t,
            UInt32? odometerBegin,
            UInt32? odometerEnd,
            DateTime? firstUse,
            DateTime? lastUse,
            Byte regNation,
            String regNo,
            String dataBlockCounter,
            String tachoMedia,
            String vin,
            Byte generation,
            UInt64? tgCardImg,
            DateTime created
        )
        {
            this.RecId = recId;
            this.MemCode = memCode;
            this.CompCode = compCode;
            this.VehCode = vehCode;
            this.T = t;
            this.OdometerBegin = odometerBegin;
            this.OdometerEnd = odometerEnd;
            this.FirstUse = firstUse;
            this.LastUse = lastUse;
            this.RegNation = regNation;
            this.RegNo = regNo;
            this.DataBlockCounter = dataBlockCounter;
            this._tachoMedia = tachoMedia;
            this.Vin = vin;
            this.Generation = generation;
            this.TgCardImg = tgCardImg;
            this.Created = created;
        }
        /// <summary>
        /// The statement text comes entirely from SqlAtt.GetUpdateQuery. It is run and then
        /// returned, so the caller can log what was executed.
        /// </summary>
        public String Update(VelvoVex.Data.DataClients.Interface.ISql sql)
        {
            String queryStr = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(queryStr);
            return queryStr;
        }
        public String Insert(VelvoVex.Data.DataClients.Interface.ISql sql) => this.Insert(sql, EInsertOption.insert);
        /// <summary>
        /// LastInsertID is read straight after ExecNon, with no other statement on sql in between,
        /// and then cast to Int32 to match RecId.
        /// </summary>
        public String Insert(VelvoVex.Data.DataClients.Interface.ISql sql, EInsertOption insertOption)
        {
            String queryStr = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(queryStr);
            this.RecId = (Int32) sql.LastInsertID;
            return queryStr;
        }
        public static TgDriversVehicleRecord? Select(VelvoVex.Data.DataClients.Interface.ISql sql, Int32 recId)
        {
            // Values pass through sql.Esc before they are spliced into the WHERE text, because
            // SelectList appends that text as given.
            String whereStr = $"rec_id = {sql.Esc(recId)}";
            List<TgDriversVehicleRecord> items = SelectList(sql, whereStr);
            // Returns null when no row matches. When several rows match, the first one the reader
            // yields wins, and the four-column overload below follows the same rule.
            if (items.Count == 0) { return null; }
            return items[0];
        }
        public static TgDriversVehicleRecord? Select(VelvoVex.Data.DataClients.Interface.ISql sql, Int32 memCode, DateTime t, String vehCode, String dataBlockCounter)
        {
            String whereStr = $"mem_code = {sql.Esc(memCode)} AND t = {sql.Esc(t)} AND veh_code = {sql.Esc(vehCode)} AND data_block_counter = {sql.Esc(dataBlockCounter)}";
            List<TgDriversVehicleRecord> items = SelectList(sql, whereStr);
            if (items.Count == 0) { return null; }
            return items[0];
        }
        public static List<TgDriversVehicleRecord> SelectList(VelvoVex.Data.DataClients.Interface.ISql sql, String? where = null)
        {
            List<TgDriversVehicleRecord> itemList = new List<TgDriversVehicleRecord>();
            String queryStr = $"SELECT rec_id, mem_code, comp_code, veh_code, t, odometer_begin, odometer_end, first_use, last_use, reg_nation, reg_no, data_block_counter, tacho_media, vin, generation, tg_card_img, created FROM tg_drivers_vehicle_record";
            // A null or empty where reads the whole table.
            if (!String.IsNullOrEmpty(where))
            {
                queryStr += $" WHERE {where}";
            }
            // colNo is reset for each row and incremented once per argument, so each argument
            // reads the next column. A column added to the SELECT needs a reader call at the same
            // position, and nullable columns need the N readers.
            Int32 colNo = 0;
            using (var rdr = sql.Exec(queryStr))
            {
                while (rdr.Read())
                {
                    colNo = 0;
                    var item = new TgDriversVehicleRecord(
                        rdr.GetInt32(colNo++),
                        rdr.GetInt32(colNo++),
                        rdr.GetString(colNo++),
                        rdr.GetString(colNo++),
                        rdr.GetDateTime(colNo++),
                        rdr.GetUInt32N(colNo++),
                        rdr.GetUInt32N(colNo++),
                        rdr.GetDateTimeN(colNo++),
                        rdr.GetDateTimeN(colNo++),
                        rdr.GetByte(colNo++),
                        rdr.GetString(colNo++),
                        rdr.GetStringN(colNo++),
                        rdr.GetString(colNo++),
                        rdr.GetStringN(colNo++),
                        rdr.GetByte(colNo++),
                        rdr.GetUInt64N(colNo++),
                        rdr.GetDateTime(colNo++)
                    );
                    itemList.Add(item);
                }
            }
            return itemList;
        }
        public static void BulkInsert(VelvoVex.Data.DataClients.Interface.ISql sql, IEnumerable<TgDriversVehicleRecord> items, Boolean includePrimaryKey = false, EInsertOption insertOption = EInsertOption.insert)
        {
            // Returns without touching sql when items is null or empty.
            if (items == null || items.Count() == 0) { return; }
            StringBuilder strb = new StringBuilder();
            foreach (var item in items)
            {
                // The first row of each batch gets the header from GetInsertHeader, and later rows
                // are joined with ", ", giving one multi-row INSERT per batch.
                if (strb.Length == 0) { strb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption)); }
                else { strb.Append(", "); }
                strb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                                            // The size is checked after each append, so a batch is
                                            // sent as soon as it passes 1047552 characters and the
                                            // next item starts a new header. For example, if the
                                            // limit is passed after item 2 of 3, items 1 and 2
                                            // form one INSERT and item 3 a second.
                                            if (strb.Length > 1047552) { sql.ExecNon(strb); strb.Length = 0; }
            }
            // Sends the final partial batch. It is skipped only when the last row has just
            // triggered a flush. Unlike Insert, no RecId is read back here.
            if (strb.Length > 0) { sql.ExecNon(strb); }
        }
    }
}
