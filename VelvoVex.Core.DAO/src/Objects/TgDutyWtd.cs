using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Maps to tg_duty_wtd. duty_rec holds a ulong, the same type as TgDutyP.RecId.
    /// </summary>
    [SqlName("tg_duty_wtd")]
    public class TgDutyWtd
    {
        [SqlName("rec_id")]
        public int RecId { get; private set; }

        [SqlName("duty_rec")]
        public ulong DutyRec { get; private set; }

        /// <summary>
        /// This is the string bridge for the wtd_event column. The getter writes the enum's
        /// Description text, and the setter parses stored text back into WtdEvent, so table values
        /// must match what that parse accepts.
        /// </summary>
        [SqlName("wtd_event")]
        public string _wtdEvent { get { return WtdEvent.GetEnumDescription(); } set { WtdEvent = (EWtdEvent)EnumExtension.Parse(typeof(EWtdEvent), value); } }
        public EWtdEvent WtdEvent { get; private set; }

        /// <summary>
        /// The Description strings are the text the getter writes to the table.
        /// </summary>
        public enum EWtdEvent
        {
            [Description("poa")]
            poa,
            /// <summary>
            /// The @ is needed because break is a C# keyword.
            /// </summary>
            [Description("break")]
            @break
        }

        [SqlName("t_start")]
        public DateTime TStart { get; private set; }

        [SqlName("t_end")]
        public DateTime TEnd { get; private set; }

        [SqlName("mins")]
        public int Mins { get; private set; }

        [SqlName("mem_code")]
        public int MemCode { get; private set; }

        [SqlName("comp_code")]
        public string? CompCode { get; private set; }

        [SqlName("veh_code")]
        public string? VehCode { get; private set; }

        [SqlName("site_no")]
        public int? SiteNo { get; private set; }

        [SqlName("lat")]
        public decimal? Lat { get; private set; }

        [SqlName("lon")]
        public decimal? Lon { get; private set; }

        /// <summary>
        /// This column is marked not for insert. In this class it only gets a value through the
        /// full constructor used when reading rows.
        /// </summary>
        [SqlName("created", ReadOnly: true)]
        public DateTime Created { get; private set; }

        public override string ToString()
        {
            return string.Format("[TgDutyWtd RecId='{0}' DutyRec='{1}' WtdEvent='{2}' TStart='{3}' TEnd='{4}' Mins='{5}' MemCode='{6}' CompCode='{7}' VehCode='{8}' SiteNo='{9}' Lat='{10}' Lon='{11}' ]",
                RecId, DutyRec, WtdEvent, this.TStart.MyDt(), this.TEnd.MyDt(), Mins, MemCode, CompCode, VehCode, SiteNo, Lat, Lon);
        }

        // Constructors
        public TgDutyWtd()
        {
        }

        public TgDutyWtd(int recId)
        {
            RecId = recId;
        }

        public TgDutyWtd(int recId, ulong dutyRec, string wtdEvent, DateTime tStart, DateTime tEnd, int mins, int memCode, string compCode, string? vehCode, int? siteNo, decimal? lat, decimal? lon, DateTime created)
        {
            this.RecId = recId;
            this.DutyRec = dutyRec;
            // Assigned through _wtdEvent so that text from a row goes through the same parse as
            // the column mapping.
            this._wtdEvent = wtdEvent;
            this.TStart = tStart;
            this.TEnd = tEnd;
            this.Mins = mins;
            this.MemCode = memCode;
            this.CompCode = compCode;
            this.VehCode = vehCode;
            this.SiteNo = siteNo;
            this.Lat = lat;
            this.Lon = lon;
            this.Created = created;
        }

        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// This function perform INSERT operation to a single row based on the properties of the current object and sets new PrimaryKey to that
        /// </summary>
        /// <param name="sql">sql class for query execution purpose</param>
        /// <returns>INSERT query that was executed</returns>
        public string Insert(ISql sql)
        {
            string query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.Normal);
            sql.ExecNon(query);
            // Cast to int to match this class's RecId type; TgDutyP keeps the id as ulong.
            this.RecId = (int)sql.LastInsertID;
            return query;
        }

        /// <summary>
        /// This function performs SELECT operation in database table based on the provided parameter
        /// </summary>
        /// <param name="sql">sql class for query execution purpose</param>
        /// <param name="recId">The rec_id to filter the results</param>
        /// <returns>TgDutyWtd object that matches all conditions or null otherwise</returns>
        public static TgDutyWtd? Select(ISql sql, int recId)
        {
            // recId 7 gives "rec_id = 7". Null is returned when no row matches; otherwise the
            // first row is returned.
            string where = "rec_id = " + recId;
            var list = TgDutyWtd.SelectList(sql, where);
            if (list.Count == 0)
                return null;
            return list[0];
        }

        /// <summary>
        /// This function returns the rows of tg_duty_wtd in the database as a list of TgDutyWtd objects.
        /// </summary>
        /// <param name="sql">sql class for query execution purpose</param>
        /// <param name="where">The where condition to filter the results</param>
        /// <returns>List of TgDutyWtd objects</returns>
        public static List<TgDutyWtd> SelectList(ISql sql, string? where = null)
        {
            var list = new List<TgDutyWtd>();
            string query = "SELECT rec_id, duty_rec, wtd_event, t_start, t_end, mins, mem_code, comp_code, veh_code, site_no, lat, lon, created FROM tg_duty_wtd";
            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }
            int i = 0;
            using (var reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    // Reads the 13 columns in SELECT order. wtd_event and comp_code are read as
                    // non-null strings, while veh_code, site_no, lat and lon may be null.
                    i = 0;
                    TgDutyWtd item = new TgDutyWtd(reader.GetInt32(i++), reader.GetUInt64(i++), reader.GetString(i++), reader.GetDateTime(i++), reader.GetDateTime(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetString(i++), reader.GetStringN(i++), reader.GetInt32N(i++), reader.GetDecimalN(i++), reader.GetDecimalN(i++), reader.GetDateTime(i++));
                    list.Add(item);
                }
            }
            return list;
        }
    }
}
