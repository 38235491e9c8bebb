/*
 * Maps rows of rk_metric_item, one per metric code, holding default points, an illegal flag and a
 * source for each, plus a description, lifetime and mitigatable flag. SqlName attributes let
 * SqlAtt generate insert and update statements. The two source enums are stored as description
 * strings through shadow properties. SelectList reads rows positionally into a private full-row
 * constructor, Select narrows it by id, and BulkInsert packs many rows into multi-row INSERTs
 * split by size.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("rk_metric_item")]
    public class RkMetricItem : IDbCrud
    {
        [SqlName("id", PrimaryKey: true)]
        public int Id { get; set; }

        [SqlName("metric_type")]
        public int MetricType { get; set; }

        [SqlName("code")]
        public string Code { get; set; }

        [SqlName("default_points")]
        public decimal? DefaultPoints { get; set; }

        /// <summary>
        /// The column holds GetEnumDescription's text, and the setter hands that text to
        /// EnumExtension.Parse, so the two conversions must stay in step.
        /// </summary>
        [SqlName("default_points_source")]
        public string _defaultPointsSource { get => DefaultPointsSource.GetEnumDescription(); set => DefaultPointsSource = (EMetricSource)EnumExtension.Parse(typeof(EMetricSource), value); }
        public EMetricSource DefaultPointsSource { get; set; }

        [SqlName("descript")]
        public string Descript { get; set; }

        /// <summary>
        /// Nullable here, so a stored NULL is read back as null rather than false.
        /// </summary>
        [SqlName("illegal")]
        public bool? Illegal { get; set; }

        [SqlName("illegal_source")]
        public string _illegalSource { get => IllegalSource.GetEnumDescription(); set => IllegalSource = (EMetricSource)EnumExtension.Parse(typeof(EMetricSource), value); }
        public EMetricSource IllegalSource { get; set; }

        [SqlName("life_time")]
        public string LifeTime { get; set; }

        /// <summary>
        /// Private setters: only the read constructor fills these from the database.
        /// </summary>
        [SqlName("created", ReadOnly: true)]
        public DateTime Created { get; private set; }

        [SqlName("updated", ReadOnly: true)]
        public DateTime Updated { get; private set; }

        [SqlName("mitigatable")]
        public bool Mitigatable { get; set; }


        public override string ToString()
        {
            return $"[RkMetricItem Id='{Id}' MetricType='{MetricType}' Code='{Code}' DefaultPoints='{DefaultPoints}' DefaultPointsSource='{DefaultPointsSource}' Descript='{Descript}' Illegal='{Illegal}' IllegalSource='{IllegalSource}' LifeTime='{LifeTime}' Mitigatable='{Mitigatable}' ]";
        }
        /// <summary>
        /// Prints only the key, for messages about a single row.
        /// </summary>
        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }

        /// <summary>
        /// For items built in code: takes the enums directly and leaves Created and Updated at
        /// their defaults.
        /// </summary>
        public RkMetricItem(int id, int metricType, string code, decimal? defaultPoints, EMetricSource defaultPointsSource, string descript, bool? illegal, EMetricSource illegalSource, string lifeTime, bool mitigatable)
        {
            Id = id;
            MetricType = metricType;
            Code = code;
            DefaultPoints = defaultPoints;
            DefaultPointsSource = defaultPointsSource;
            Descript = descript;
            Illegal = illegal;
            IllegalSource = illegalSource;
            LifeTime = lifeTime;
            Mitigatable = mitigatable;
        }

        /// <summary>
        /// Read-side constructor: source columns arrive as strings and go through the shadow
        /// setters.
        /// </summary>
        private RkMetricItem(int id, int metricType, string code, decimal? defaultPoints, string defaultPointsSource, string descript, bool? illegal, string illegalSource, string lifeTime, DateTime created, DateTime updated, bool mitigatable)
        {
            Id = id;
            MetricType = metricType;
            Code = code;
            DefaultPoints = defaultPoints;
            _defaultPointsSource = defaultPointsSource;
            Descript = descript;
            Illegal = illegal;
            _illegalSource = illegalSource;
            LifeTime = lifeTime;
            Created = created;
            Updated = updated;
            Mitigatable = mitigatable;
        }

        public string Update(ISql sql)
        {
            string q = SqlAtt.GetUpdateQuery(this);

            sql.ExecNon(q);
            return q;
        }
        /// <summary>
        /// Delegates with the default insert option.
        /// </summary>
        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.Default);
        }

        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            string q = SqlAtt.GetInsertQuery(this, insertOption: insertOption);

            sql.ExecNon(q);
            return q;
        }

        public static RkMetricItem Select(ISql sql, int id)
        {
            // The id goes through sql.Esc before it is placed in the filter.
            string where = $"id = {sql.Esc(id)}";

            var output = SelectList(sql, where);

            if (output.Count == 0)
                return null;

            return output[0];
        }

        public static List<RkMetricItem> SelectList(ISql sql, string where = null)
        {
            var liodata = new List<RkMetricItem>();

            string q = "SELECT id, metric_type, code, default_points, default_points_source, descript, illegal, illegal_source, life_time, created, updated, mitigatable FROM rk_metric_item";
            if (!string.IsNullOrEmpty(where))
            {
                q += " WHERE " + where;
            }
            // C# evaluates arguments left to right, so each idx++ below lines up with the SELECT
            // list order; idx is reset to 0 for every row.
            int idx = 0;
            using (var reader = sql.Exec(q))
            {
                while (reader.Read())
                {
                    idx = 0;
                    // default_points, illegal and life_time are read with the N-suffixed readers;
                    // the other columns are read as non-nullable values.
                    RkMetricItem item = new RkMetricItem(reader.GetInt32(idx++), reader.GetInt32(idx++), reader.GetString(idx++), reader.GetDecimalN(idx++), reader.GetString(idx++), reader.GetString(idx++), reader.GetBooleanN(idx++), reader.GetString(idx++), reader.GetStringN(idx++), reader.GetDateTime(idx++), reader.GetDateTime(idx++), reader.GetBoolean(idx++));

                    liodata.Add(item);
                }
            }

            return liodata;
        }


        /// <summary>
        /// Returns at once for a null or empty sequence; otherwise every item lands in one or more
        /// multi-row INSERT statements.
        /// </summary>
        public static void BulkInsert(ISql sql, IEnumerable<RkMetricItem> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Default)
        {
            if (items == null || items.Count() == 0)
                return;

            StringBuilder sb = new StringBuilder();

            foreach (var item in items)
            {
                // An empty builder means a new statement, so the header is written; later rows are
                // only comma-separated.
                if (sb.Length == 0)
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey: includePrimaryKey, insertOption: insertOption));
                else
                    sb.Append(", ");


                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey: includePrimaryKey));

                // The size is checked after a row is appended, so a statement is sent once it
                // passes maxPacketSize - 1024. With a limit of 65,536 that is 64,512 characters,
                // and the next item then starts a fresh header.
                if (sb.Length > SqlAtt.maxPacketSize - 1024)
                {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }

            // Sends the last, partly filled statement.
            if (sb.Length > 0)
                sql.ExecNon(sb);
        }
    }
}
