/*
 * Maps rows of tg_tml_dds_start_period, where each row records that a drive period began for a
 * member at time T and what started it. Objects are written with Insert, whose insert option is
 * passed through to the shared query builder, or with Update. They are read back through
 * SelectFrom or SelectBetween, which both go through one reader loop. DeleteAfter removes a
 * member's rows from a given time on.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using static VelvoVex.Data.DataClients.MySqlConnector.SqlAtt;
using VelvoVex.Core.DAO;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    ///  Class for: tg_tml_dds_start_period
    /// </summary>
    [SqlName("tg_tml_dds_start_period")]
    public class TgTmlDdsStartPeriod
    {
        /// <summary>
        /// tg_tml_dds_start_period.mem_code
        /// </summary>
        [SqlName("mem_code", true)]
        public int MemCode { get; private set; }
        /// <summary>
        /// tg_tml_dds_start_period.t
        /// </summary>
        [SqlName("t", true)]
        public DateTime T { get; private set; }
        /// <summary>
        /// tg_tml_dds_start_period.period_started_by
        /// </summary>
        [SqlName("period_started_by")]
        public string _periodStartedBy { get { return PeriodStartedBy.ToString(); } set { PeriodStartedBy = (EDdsDrivePeriodStartedBy)Enum.Parse(typeof(EDdsDrivePeriodStartedBy), value); } }
        /// <summary>
        /// The enum value behind _periodStartedBy, which is the tagged string form used for SQL.
        /// Text that names no EDdsDrivePeriodStartedBy member makes the setter throw.
        /// </summary>
        public EDdsDrivePeriodStartedBy PeriodStartedBy { get; private set; }
        /// <summary>
        /// tg_tml_dds_start_period.created
        /// </summary>
        [SqlName("created", ReadOnly: true, CreatedTimeStamp: true)]
        public DateTime Created { get; private set; }

        /// <summary>
        /// When created is null, Created stays default(DateTime). Rows read from the database
        /// always supply it.
        /// </summary>
        public TgTmlDdsStartPeriod(int memCode, DateTime t, EDdsDrivePeriodStartedBy periodStartedBy, DateTime? created = null)
        {
            MemCode = memCode;
            T = t;
            PeriodStartedBy = periodStartedBy;
            if (created != null) { Created = created.GetValueOrDefault(); }
        }

        public override string ToString()
        {
            return string.Format("[TgTmlDdsPeriodStart mem='{0}' t='{1}' by='{2}' ]"
                , MemCode, T.MyDt(), PeriodStartedBy);
        }

        /// <summary>
        /// The extra true argument and insertOption are passed straight to GetInsertQuery. Unlike
        /// TgTmlDds, no generated key is read back afterwards.
        /// </summary>
        public void Insert(ISql sqlPar, EInsertOption insertOption = EInsertOption.insert)
        {
            string s = GetInsertQuery(this, true, insertOption);
            sqlPar.ExecNon(s);
        }

        public void Update(ISql sqlPar)
        {
            string s = GetUpdateQuery(this);
            sqlPar.ExecNon(s);
        }

        /// <summary>
        /// Removes the member's rows with t &gt;= dtFrom, so a row exactly at dtFrom is deleted
        /// too.
        /// </summary>
        public static void DeleteAfter(ISql sqlPar, int memCode, DateTime dtFrom)
        {
            string s = "DELETE FROM tg_tml_dds_start_period"
                + " WHERE mem_code = " + memCode.ToString()
                + " AND t >= " + sqlPar.Esc(dtFrom)
                ;
            sqlPar.ExecNon(s);
        }

        /// <summary>
        /// Returns the member's rows with t &gt;= dtFrom. There is no ORDER BY, so the order is
        /// whatever the database returns.
        /// </summary>
        public static List<TgTmlDdsStartPeriod> SelectFrom(ISql sqlPar, int memCode, DateTime dtFrom)
        {
            string query = "SELECT mem_code, t, period_started_by, created"
                + " FROM tg_tml_dds_start_period"
                + " WHERE mem_code = " + memCode.ToString()
                + " AND t >= " + sqlPar.Esc(dtFrom)
                ;

            return Select_int(sqlPar, query);
        }

        /// <summary>
        /// BETWEEN includes both dt0 and dt1. As in SelectFrom, no order is requested.
        /// </summary>
        public static List<TgTmlDdsStartPeriod> SelectBetween(ISql sqlPar, int memCode, DateTime dt0, DateTime dt1)
        {
            string query = "SELECT mem_code, t, period_started_by, created"
                + " FROM tg_tml_dds_start_period"
                + " WHERE mem_code = " + memCode.ToString()
                + " AND t BETWEEN " + sqlPar.Esc(dt0) + " AND " + sqlPar.Esc(dt1)
                ;

            return Select_int(sqlPar, query);
        }

        /// <summary>
        /// Reads every row into a list, which is empty when nothing matches. Unlike the TgTmlDds
        /// helpers, there is no try/catch, so reader and parse errors propagate unchanged.
        /// </summary>
        private static List<TgTmlDdsStartPeriod> Select_int(ISql sqlPar, string query)
        {
            List<TgTmlDdsStartPeriod> l = new List<TgTmlDdsStartPeriod>();
            using (var r = sqlPar.Exec(query))
            {
                while (r.Read())
                {
                    // The period_started_by text is parsed here rather than through
                    // _periodStartedBy, and unknown text throws ArgumentException.
                    TgTmlDdsStartPeriod x = new TgTmlDdsStartPeriod(
                        r.GetInt32(0) // mem_code
                        , r.GetDateTime(1) // t
                        , (EDdsDrivePeriodStartedBy)Enum.Parse(typeof(EDdsDrivePeriodStartedBy), r.GetString(2)) // period_started_by
                        , r.GetDateTime(3) // created
                        );
                    l.Add(x);
                }
            }
            return l;
        }

    }
}
