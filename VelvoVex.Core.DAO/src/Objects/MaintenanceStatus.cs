/*
 * Maps rows of the maintenance_status table, keyed by the timestamp T, onto MaintenanceStatus
 * objects and builds the SQL that reads and writes them. Every property has a private setter, so
 * values are set only through the one public constructor, which both callers and SelectList use.
 * Insert writes T explicitly, and no value is read back afterwards. Select narrows SelectList to
 * one T, and BulkInsert batches many items into multi-row statements using a chosen insert option.
 * Update and the insert methods build SQL from the SqlName attributes through SqlAtt, while
 * SelectList keeps its own column list in constructor order.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{

    [SqlName("maintenance_status", false, true, false, false, false)]
    public class MaintenanceStatus : IDbCrud
    {

        /// <summary>
        /// T is the key that ToString_PrimaryKey reports and Select filters on. Nothing in this
        /// class generates it, so Insert and BulkInsert include it by default.
        /// </summary>
        [SqlName("t", true, true, false, false, false)]
        public DateTime T { get; private set; }

        [SqlName("count_planned", false, true, false, false, false)]
        public int CountPlanned { get; private set; }

        [SqlName("maintenance_on", false, true, false, false, false)]
        public bool MaintenanceOn { get; private set; }

        /// <summary>
        /// DownUntil, Planned1Start and Planned1Mins are nullable and are read with the N variants
        /// of the reader methods, so NULL columns stay null.
        /// </summary>
        [SqlName("down_until", false, true, false, false, false)]
        public DateTime? DownUntil { get; private set; }

        [SqlName("planned_1_start", false, true, false, false, false)]
        public DateTime? Planned1Start { get; private set; }

        [SqlName("planned_1_mins", false, true, false, false, false)]
        public int? Planned1Mins { get; private set; }

        public override string ToString()
        {
            return String.Format("[MaintenanceStatus T='{0}' CountPlanned='{1}' MaintenanceOn='{2}' DownUntil='{3}'" +
                                 " Planned1Start='{4}' Planned1Mins='{5}' ]", T.MyDt(), CountPlanned, MaintenanceOn, DownUntil.MyDt(),
                                 Planned1Start.MyDt(), Planned1Mins);
        }

        public string ToString_PrimaryKey()
        {
            return String.Format("[PK T='{0}' ]", T.MyDt());
        }


        /// <summary>
        /// Construct a new item accepting all fields.
        /// </summary>
        public MaintenanceStatus(DateTime t, int countPlanned, bool maintenanceOn, DateTime? downUntil, DateTime? planned1Start, int? planned1Mins)
        {
            this.T = t;
            this.CountPlanned = countPlanned;
            this.MaintenanceOn = maintenanceOn;
            this.DownUntil = downUntil;
            this.Planned1Start = planned1Start;
            this.Planned1Mins = planned1Mins;
        }

        /// <summary>
        /// Update this event in the DB
        /// Sql.ExecNon
        /// </summary>
        public string Update(ISql sql)
        {
            String sqlStr = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(sqlStr);
            return sqlStr;
        }

        /// <summary>
        /// Insert a new event in the DB using a default insert mode of INSERT
        /// Sql.ExecNon
        /// </summary>
        public string Insert(ISql sql)
        {
            // Delegates to the overload with the plain INSERT option.
            return Insert(sql, SqlAtt.EInsertOption.INSERT);
        }

        /// <summary>
        /// Insert a new event in the DB using a specified insert mode
        /// Note can also be used to UPDATE.
        /// Sql.ExecNon
        /// </summary>
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // includePrimaryKey is true because T is supplied by the caller. Unlike the id-keyed
            // tables, LastInsertID is not read here.
            String sqlStr = SqlAtt.GetInsertQuery(this, true, insertOption);
            sql.ExecNon(sqlStr);
            return sqlStr;
        }

        /// <summary>
        /// Select an object by its primary key from the database
        /// </summary>
        static public MaintenanceStatus Select(ISql sql, DateTime t)
        {
            // The DateTime is passed through sql.Esc before being joined into the WHERE text. The
            // method returns null when no row has this T.
            string where = "t = " + sql.Esc(t);
            List<MaintenanceStatus> listMaintenanceStatus = SelectList(sql, where);
            return (listMaintenanceStatus.Count == 0) ? null : listMaintenanceStatus[0];
        }

        /// <summary>
        /// Select a list of objects matching a where clause from the database
        /// </summary>
        static public List<MaintenanceStatus> SelectList(ISql sql, string? where=null)
        {
            List<MaintenanceStatus> items = new List<MaintenanceStatus>();
            var sqlSb = new StringBuilder();
            // The column order must match the constructor's parameter order, since SelectList
            // reads by ordinal.
            sqlSb.Append("SELECT t, count_planned, maintenance_on, down_until, planned_1_start, planned_1_mins FROM maintenance_status");
            if (!String.IsNullOrEmpty(where))
            {
                sqlSb.Append(" WHERE ");
                sqlSb.Append(where);
            }

            int idx = 0;
            using (var reader = sql.Exec(sqlSb.ToString()))
            {
                while (reader.Read())
                {
                    // idx restarts for each row. Ordinals 3 to 5 (down_until, planned_1_start,
                    // planned_1_mins) are the nullable reads.
                    idx = 0;
                    MaintenanceStatus item = new MaintenanceStatus(
                        reader.GetDateTime(idx++)
                        ,reader.GetInt32(idx++)
                        ,reader.GetBoolean(idx++)
                        ,reader.GetDateTimeN(idx++)
                        ,reader.GetDateTimeN(idx++)
                        ,reader.GetInt32N(idx++)
                    );
                    items.Add(item);
                }
            }
            return items;
        }



        /// <summary>
        /// Save many items to DB using a single SQL.
        /// </summary>
        public static void BulkInsert(ISql sql, IEnumerable<MaintenanceStatus> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.INSERT)
        {
            // Both a null and an empty sequence return without touching the database.
            if (items == null || items.Count() == 0)
            {
                return;
            }
            StringBuilder sqlHeader = new StringBuilder();
            foreach (var item in items)
            {
                // The header carries the caller's insertOption, so one call can apply a mode other
                // than INSERT to every batch.
                if (sqlHeader.Length == 0) { sqlHeader.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption)); }
                else { sqlHeader.Append(", "); }
                sqlHeader.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // Once a batch passes 1047552 characters after a row is appended, it is executed
                // and cleared, and the next row starts a new header.
                if (sqlHeader.Length > 1047552)
                {
                    sql.ExecNon(sqlHeader);
                    sqlHeader.Length = 0;
                }
            }
            if (sqlHeader.Length > 0)
            {
                // Flushes the final partial batch; it is skipped when the last row exactly
                // triggered a flush.
                sql.ExecNon(sqlHeader);
            }
        }

    }
}
