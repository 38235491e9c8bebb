/*
 * Maps rows of the tg_duty_p table to TgDutyP objects and back, with each property tied to its
 * column by a SqlName attribute. Reads go through SelectList, which builds a SELECT over all 26
 * columns, reads each row by position and passes the values straight to the full constructor.
 * Select narrows that read to a single rec_id. Writes go the other way: Insert and Update hand the
 * object to SqlAtt for the query text, run it on the given ISql and return that text, and Insert
 * also takes the new key from LastInsertID.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Ties the class to tg_duty_p, the same table that SelectList names in its hand-written query.
    /// </summary>
    [SqlName("tg_duty_p")]
    public class TgDutyP
    {
        /// <summary>
        /// Every property has a private setter, so values change only through the constructors or
        /// through Insert, which overwrites this key with the id the database assigns.
        /// </summary>
        [SqlName("rec_id")]
        public ulong RecId { get; private set; }

        [SqlName("comp_code")]
        public string? CompCode { get; private set; }

        [SqlName("mem_code")]
        public int MemCode { get; private set; }

        [SqlName("veh_code")]
        public string? VehCode { get; private set; }

        [SqlName("site")]
        public int? Site { get; private set; }

        [SqlName("duty_start")]
        public DateTime DutyStart { get; private set; }

        [SqlName("duty_end")]
        public DateTime DutyEnd { get; private set; }

        [SqlName("odometer_start")]
        public uint OdometerStart { get; private set; }

        [SqlName("odometer_end")]
        public uint OdometerEnd { get; private set; }

        [SqlName("time_w")]
        public int? TimeW { get; private set; }

        [SqlName("time_r")]
        public int? TimeR { get; private set; }

        [SqlName("time_a")]
        public int? TimeA { get; private set; }

        [SqlName("time_d")]
        public int? TimeD { get; private set; }

        [SqlName("lead_in")]
        public int? LeadIn { get; private set; }

        [SqlName("lead_out")]
        public int? LeadOut { get; private set; }

        [SqlName("lead_in_tol")]
        public uint LeadInTol { get; private set; }

        [SqlName("lead_out_tol")]
        public uint LeadOutTol { get; private set; }

        [SqlName("agency_code")]
        public int? AgencyCode { get; private set; }

        [SqlName("shift")]
        public int? Shift { get; private set; }

        [SqlName("customer_contract")]
        public int? CustomerContract { get; private set; }

        [SqlName("time_w_out")]
        public int? TimeWOut { get; private set; }

        [SqlName("time_r_out")]
        public int? TimeROut { get; private set; }

        [SqlName("time_a_out")]
        public int? TimeAOut { get; private set; }

        [SqlName("time_d_out")]
        public int? TimeDOut { get; private set; }

        [SqlName("not_with_company")]
        public bool NotWithCompany { get; private set; }

        [SqlName("slot")]
        public byte Slot { get; private set; }

        public override string ToString()
        {
            // Lists all 26 properties in declaration order, with the two duty times formatted
            // through MyDt(). string.Format writes a null argument as empty text, so a null
            // nullable value prints as an empty pair of quotes.
            return string.Format("[TgDutyP RecId='{0}' CompCode='{1}' MemCode='{2}' VehCode='{3}' Site='{4}' DutyStart='{5}' DutyEnd='{6}' OdometerStart='{7}' OdometerEnd='{8}' TimeW='{9}' TimeR='{10}' TimeA='{11}' TimeD='{12}' LeadIn='{13}' LeadOut='{14}' LeadInTol='{15}' LeadOutTol='{16}' AgencyCode='{17}' Shift='{18}' CustomerContract='{19}' TimeWOut='{20}' TimeROut='{21}' TimeAOut='{22}' TimeDOut='{23}' NotWithCompany='{24}' Slot='{25}' ]",
                RecId, CompCode, MemCode, VehCode, Site, this.DutyStart.MyDt(), this.DutyEnd.MyDt(), OdometerStart, OdometerEnd, TimeW, TimeR, TimeA, TimeD, LeadIn, LeadOut, LeadInTol, LeadOutTol, AgencyCode, Shift, CustomerContract, TimeWOut, TimeROut, TimeAOut, TimeDOut, NotWithCompany, Slot);
        }

        // Constructors
        public TgDutyP()
        {
        }

        /// <summary>
        /// Sets only the key and leaves every other property at its default value.
        /// </summary>
        public TgDutyP(ulong recId)
        {
            RecId = recId;
        }

        /// <summary>
        /// Parameter order matches the column order of the SELECT in SelectList, which passes
        /// reader values in by position. Reordering one without the other silently shifts values
        /// into the wrong properties.
        /// </summary>
        public TgDutyP(ulong recId, string compCode, int memCode, string vehCode, int? site, DateTime dutyStart, DateTime dutyEnd, uint odometerStart, uint odometerEnd, int? timeW, int? timeR, int? timeA, int? timeD, int? leadIn, int? leadOut, uint leadInTol, uint leadOutTol, int? agencyCode, int? shift, int? customerContract, int? timeWOut, int? timeROut, int? timeAOut, int? timeDOut, bool notWithCompany, byte slot)
        {
            this.RecId = recId;
            this.CompCode = compCode;
            this.MemCode = memCode;
            this.VehCode = vehCode;
            this.Site = site;
            this.DutyStart = dutyStart;
            this.DutyEnd = dutyEnd;
            this.OdometerStart = odometerStart;
            this.OdometerEnd = odometerEnd;
            this.TimeW = timeW;
            this.TimeR = timeR;
            this.TimeA = timeA;
            this.TimeD = timeD;
            this.LeadIn = leadIn;
            this.LeadOut = leadOut;
            this.LeadInTol = leadInTol;
            this.LeadOutTol = leadOutTol;
            this.AgencyCode = agencyCode;
            this.Shift = shift;
            this.CustomerContract = customerContract;
            this.TimeWOut = timeWOut;
            this.TimeROut = timeROut;
            this.TimeAOut = timeAOut;
            this.TimeDOut = timeDOut;
            this.NotWithCompany = notWithCompany;
            this.Slot = slot;
        }

        public string Update(ISql sql)
        {
            // The query text is built entirely by SqlAtt from this object's current values, and
            // the same string is returned after it runs so the caller gets the exact text that was
            // executed.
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
            // LastInsertID is cast to ulong to match the key's type, and the new id replaces
            // whatever RecId held before the insert.
            this.RecId = (ulong)sql.LastInsertID;
            return query;
        }

        /// <summary>
        /// This function performs SELECT operation in database table based on the provided parameter
        /// </summary>
        /// <param name="sql">sql class for query execution purpose</param>
        /// <param name="recId">The rec_id to filter the results</param>
        /// <returns>TgDutyP object that matches all conditions or null otherwise</returns>
        public static TgDutyP? Select(ISql sql, int recId)
        {
            // For recId 42 this gives the filter "rec_id = 42", so SelectList runs its full SELECT
            // followed by WHERE rec_id = 42.
            string where = "rec_id = " + recId;
            var list = TgDutyP.SelectList(sql, where);
            // When no row matches, the result is null rather than an exception. When several rows
            // match, only the first one read is returned.
            if (list.Count == 0)
                return null;
            return list[0];
        }

        /// <summary>
        /// This function returns the rows of tg_duty_p in the database as a list of TgDutyP objects.
        /// </summary>
        /// <param name="sql">sql class for query execution purpose</param>
        /// <param name="where">The where condition to filter the results</param>
        /// <returns>List of TgDutyP objects</returns>
        public static List<TgDutyP> SelectList(ISql sql, string? where = null)
        {
            var list = new List<TgDutyP>();
            // This column order is fixed: it must match the getter sequence below and the
            // constructor's parameter order.
            string query = "SELECT rec_id, comp_code, mem_code, veh_code, site, duty_start, duty_end, odometer_start, odometer_end, time_w, time_r, time_a, time_d, lead_in, lead_out, lead_in_tol, lead_out_tol, agency_code, shift, customer_contract, time_w_out, time_r_out, time_a_out, time_d_out, not_with_company, slot FROM tg_duty_p";
            // A null or empty filter leaves the query without a WHERE clause, so every row of the
            // table is read.
            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }
            int i = 0;
            // The using block disposes the reader once all rows are read, or when an exception
            // escapes the loop.
            using (var reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    // The column index restarts at 0 for each row. C# evaluates arguments left to
                    // right, so each i++ steps to the next column in SELECT order, from 0 through
                    // 25.
                    i = 0;
                    // veh_code, site and the int? time, lead, agency, shift and contract columns
                    // are read with the N-suffixed getters. The remaining columns use the plain
                    // getters.
                    TgDutyP item = new TgDutyP(reader.GetUInt64(i++), reader.GetString(i++), reader.GetInt32(i++), reader.GetStringN(i++), reader.GetInt32N(i++), reader.GetDateTime(i++), reader.GetDateTime(i++), reader.GetUInt32(i++), reader.GetUInt32(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetUInt32(i++), reader.GetUInt32(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetBoolean(i++), reader.GetByte(i++));
                    list.Add(item);
                }
            }
            // When nothing matches, the method returns an empty list, not null.
            return list;
        }
    }
}
