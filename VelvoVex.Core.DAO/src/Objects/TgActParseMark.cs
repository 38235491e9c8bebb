/*
 * Maps the tg_act_parse_mark table, where Select finds a row by member code together with a month
 * number, and follows the same pattern as TgActParse with five columns. SelectList reads rows by
 * position into the full constructor, Select wraps it for one mem_code and month_no pair, and
 * Update and Insert delegate statement building to SqlAtt through the SqlName attributes.
 */
using System.Diagnostics;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_act_parse_mark")]
    public class TgActParseMark
    {
        [SqlName("mem_code", true, true, false, false)]
        public int MemCode { get; private set; }
        /// <summary>
        /// The month is stored and read as sbyte (range -128 to 127), though Select takes it as an
        /// int and writes it into the filter as text.
        /// </summary>
        [SqlName("month_no", true, true, false, false)]
        public sbyte MonthNo { get; private set; }
        [SqlName("parser_image_xml")]
        public string ParserImageXml { get; private set; }
        [SqlName("end_parse_time")]
        public DateTime EndParseTime { get; private set; }
        [SqlName("last_update", false, true, false, true)]
        public DateTime LastUpdate { get; private set; }
        [DebuggerStepThrough]
        public override string ToString()
        {
            return $"[TgActParseMark MemCode='{MemCode}'"
                    + $" MonthNo='{MonthNo}'"
                    + $" ParserImageXml='{ParserImageXml}'"
                    + $" EndParseTime='{EndParseTime.MyDt()}' ]";
        }
        public TgActParseMark() { }
		public TgActParseMark(int memCode, sbyte monthNo, string parserImageXml, DateTime endParseTime, DateTime lastUpdate)
		{
				MemCode = memCode;
				MonthNo = monthNo;
				ParserImageXml = parserImageXml;
				EndParseTime = endParseTime;
				LastUpdate = lastUpdate;
		}
        public string Update(ISql sql)
        {
            var q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }
        public string Insert(ISql sql)
        {
            var q = SqlAtt.GetInsertQuery(this, true);
            sql.ExecNon(q);
            return q;
        }
        public static TgActParseMark? Select(ISql sql, int memCode, int monthNo)
        {
            // Both key parts are concatenated into the filter; for example, memCode 7 and monthNo
            // 3 give mem_code = 7 AND month_no = 3.
            var w = "mem_code = "+memCode+" AND month_no = "+monthNo;
            var list = SelectList(sql, w);
            if (list.Count == 0) return null;
            return list[0];
        }
        public static List<TgActParseMark> SelectList(ISql sql, string? where = null)
        {
            var list = new List<TgActParseMark>();
            var q = "SELECT mem_code, month_no, parser_image_xml, end_parse_time, last_update FROM tg_act_parse_mark";
            if (!string.IsNullOrEmpty(where)) q += " WHERE " + where;
            // The five reads follow the SELECT's column order, and the GetSByte call has to stay
            // aligned with month_no at index 1.
            int i = 0; using (var reader = sql.Exec(q)) { while (reader.Read()) { i = 0; var dao = new TgActParseMark(reader.GetInt32(i++), reader.GetSByte(i++), reader.GetString(i++), reader.GetDateTime(i++), reader.GetDateTime(i++)); list.Add(dao); } }
            return list;
        }
    }
}
