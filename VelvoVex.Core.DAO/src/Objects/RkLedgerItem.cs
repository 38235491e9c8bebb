/*
 * Maps rows of rk_ledger_item to mutable ledger objects exposed through ILedgerByItem. Enum-valued
 * columns are held as text or integers in backing properties marked with SqlName and converted in
 * their accessors, while the enum properties carry the values the rest of the code uses.
 * Single-row reads, updates and inserts build their SQL through SqlAtt from the object itself;
 * SelectList instead reads a fixed column list by ordinal. The public insert constructor leaves Id
 * unset, and Insert fills it from the connection's last insert id after running the query.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("rk_ledger_item", false, true, false, false, false)]
    public class RkLedgerItem : ILedgerByItem
    {
        /// <summary>
        /// With a protected setter, outside code cannot change Id; it is set by the row
        /// constructors and by Insert.
        /// </summary>
        [SqlName(@"id", true, true, false, false, false)]
        public long Id { get; protected set; }

        [SqlName(@"ledger_type_id", false, true, false, false, false)]
        public long LedgerTypeId { get; set; }

        [SqlName(@"metric_item", false, true, false, false, false)]
        public int MetricItemId { get; set; }

        [SqlName(@"item_points", false, true, false, false, false)]
        public decimal ItemPoints { get; set; }

        [SqlName(@"points_source", false, true, false, false, false)]
        public string _pointsSource
        {
            get
            {
                return PointsSource.ToString();
            }
            set
            {
                PointsSource = (EMetricSource)Enum.Parse(typeof(EMetricSource), value);
            }
        }

        public EMetricSource PointsSource { get; set; }

        [SqlName(@"item_count", false, true, false, false, false)]
        public int ItemCount { get; set; }

        [SqlName(@"item_value", false, true, false, false, false)]
        public decimal ItemValue { get; set; }

        [SqlName(@"t_end", false, true, false, false, false)]
        public DateTime? TEnd { get; set; }

        [SqlName(@"t_start", false, true, false, false, false)]
        public DateTime? TStart { get; set; }

        [SqlName(@"t_mitigation", false, true, false, false, false)]
        public DateTime? TMitigation { get; set; }

        [SqlName(@"life_time", false, true, false, false, false)]
        public string LifeTime { get; set; }

        [SqlName(@"not_used", false, true, false, false, false)]
        public uint _notUsed
        {
            get
            {
                return (uint)NotUsed;
            }
            set
            {
                NotUsed = (EFlagNotUsed)value;
            }
        }

        public EFlagNotUsed NotUsed { get; set; }

        [SqlName(@"illegal", false, true, false, false, false)]
        public bool Illegal { get; set; }

        [SqlName(@"illegal_source", false, true, false, false, false)]
        public string _illegalSource
        {
            get
            {
                return IllegalSource.ToString();
            }
            set
            {
                IllegalSource = (EMetricSource)Enum.Parse(typeof(EMetricSource), value);
            }
        }

        public EMetricSource IllegalSource { get; set; }

        [SqlName(@"prov", false, true, false, false, false)]
        public string _prov
        {
            get
            {
                return Provenance.ToString();
            }
            set
            {
                Provenance = (EProvenance)Enum.Parse(typeof(EProvenance), value);
            }
        }

        public EProvenance Provenance { get; set; }

        [SqlName(@"notes", false, true, false, false, false)]
        public string Notes { get; set; }

        [SqlName(@"orig_id", false, true, false, false, false)]
        public long? OrigId { get; set; }

        [SqlName(@"item_created", false, true, false, false, false)]
        public DateTime? ItemCreated { get; set; }

        [SqlName(@"created", false, true, false, true, false)]
        public DateTime Created { get; set; }

        [SqlName(@"updated", false, true, false, true, false)]
        public DateTime Updated { get; set; }

        /// <summary>
        /// True for any nonzero stored not_used value, such as 1 or 6; only 0 gives false.
        /// </summary>
        public bool DoNotUse
        {
            get { return NotUsed != 0; }
        }

        /// <summary>
        /// Neither list has a SqlName attribute and nothing in this class assigns them, so they
        /// stay null after construction or loading until a caller sets them.
        /// </summary>
        public List<int> RkItemMitigation_Ids { get; set; }

        public List<int> ExternalErrorIds { get; set; }

        [DebuggerStepThrough]
        public override string ToString()
        {
            // Dates go through the MyDate and MyDt helpers; Created, Updated and ItemCreated are
            // not part of the text.
            return string.Format(
@"[RkLedgerItem Id='{0}' LedgerTypeId='{1}' MetricItem='{2}' ItemPoints='{3}' PointsSource='{4}' ItemCount='{5}' ItemValue='{6}' TStart='{7}' TEnd='{8}' TMitigation='{9}' LifeTime='{10}' NotUsed='{11}' Illegal='{12}' IllegalSource='{13}' Prov='{14}' Notes='{15}' OrigId='{16}' ]",
                    Id, LedgerTypeId, MetricItemId, ItemPoints, PointsSource, ItemCount, ItemValue, TStart.MyDate(), TEnd.MyDate(), TMitigation.MyDt(), LifeTime, NotUsed, Illegal, IllegalSource, Provenance, Notes, OrigId
                );
        }

        #region Constructors
        /// <summary>
        /// Builds a shell holding only Id, which Select uses both as the template for its query and
        /// as the object that gets populated.
        /// </summary>
        private RkLedgerItem(long id)
        {
            this.Id = id;
        }

        public RkLedgerItem() { }

        /// <summary>
        /// Used by SelectList for each row; the string and uint arguments go through the backing
        /// setters, so enum parsing happens here and one unknown value throws out of the whole list
        /// read.
        /// </summary>
        private RkLedgerItem(long id, long ledgerTypeId, int metricItem, decimal itemPoints, string pointsSource, int itemCount, decimal itemValue, DateTime? tStart, DateTime? tEnd, DateTime? tMitigation, string lifeTime, uint notUsed, bool illegal, string illegalSource, string prov, string notes, long? origId, DateTime created, DateTime updated, DateTime? itemCreated)
        {
            this.Id = id;
            this.LedgerTypeId = ledgerTypeId;
            this.MetricItemId = metricItem;
            this.ItemPoints = itemPoints;
            this._pointsSource = pointsSource;
            this.ItemCount = itemCount;
            this.ItemValue = itemValue;
            this.TStart = tStart;
            this.TEnd = tEnd;
            this.TMitigation = tMitigation;
            this.LifeTime = lifeTime;
            this._notUsed = notUsed;
            this.Illegal = illegal;
            this._illegalSource = illegalSource;
            this._prov = prov;
            this.Notes = notes;
            this.OrigId = origId;
            this.Created = created;
            this.Updated = updated;
            this.ItemCreated = itemCreated;
        }

        #endregion

        #region Insert
        /// <summary>
        /// For new rows: Id stays 0 until Insert assigns it, and Created and Updated stay
        /// DateTime.MinValue unless set afterwards.
        /// </summary>
        public RkLedgerItem(long ledgerTypeId, int metricItem, decimal itemPoints, EMetricSource pointsSource, int itemCount, decimal itemValue, DateTime? tStart, DateTime? tEnd, DateTime? tMitigation, string lifeTime, EFlagNotUsed notUsed, bool illegal, EMetricSource illegalSource, EProvenance prov, string notes, long? origId, DateTime itemCreated)
        {
            this.LedgerTypeId = ledgerTypeId;
            this.MetricItemId = metricItem;
            this.ItemPoints = itemPoints;
            this.PointsSource = pointsSource;
            this.ItemCount = itemCount;
            this.ItemValue = itemValue;
            this.TStart = tStart;
            this.TEnd = tEnd;
            this.TMitigation = tMitigation;
            this.LifeTime = lifeTime;
            this.NotUsed = notUsed;
            this.Illegal = illegal;
            this.IllegalSource = illegalSource;
            this.Provenance = prov;
            this.Notes = notes;
            this.OrigId = origId;
            this.ItemCreated = itemCreated;
        }
        #endregion

        #region ORM
        public string Update(ISql sql)
        {
            // The statement is built by SqlAtt.GetUpdateQuery from this object and run with
            // ExecNon, whose result is not used.
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            // do not return Id. return sql for if debug mode artisan wants to see it.
            return query;
        }

        public string Insert(ISql sql)
        {
            string query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.None);
            sql.ExecNon(query);
            // LastInsertID is read right after ExecNon on the same sql object, so nothing else
            // should run on that connection in between; the value is cast to int before it is
            // stored in the long Id.
            Id = (int)sql.LastInsertID;
            return query;
        }

        public static ILedgerByItem Select(ISql sql, long id)
        {
            RkLedgerItem ledgerItem = new RkLedgerItem(id);
            string query = SqlAtt.GetSelectQuery(ledgerItem);
            using (IRtMySqlDataReader rdr = sql.Exec(query))
            {
                // PopulateSingle fills the shell from the reader; when it reports false, null is
                // returned, so a missing id gives null rather than an exception.
                if (SqlAtt.PopulateSingle(ledgerItem, rdr)) return ledgerItem;
                return null;
            }
        }

        public static List<ILedgerByItem> SelectList(ISql sql, string where = null)
        {
            List<ILedgerByItem> list = new List<ILedgerByItem>();
            string query = @"SELECT id, ledger_type_id, metric_item, item_points, points_source, item_count, item_value, t_start, t_end, t_mitigation, life_time, not_used, illegal, illegal_source, prov, notes, orig_id, created, updated, item_created FROM rk_ledger_item";
            // The condition is appended verbatim after WHERE, so it must be valid SQL on this
            // table's columns; null or empty returns every row.
            if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;

            using (IRtMySqlDataReader rdr = sql.Exec(query))
            {
                while (rdr.Read())
                {
                    // Ordinals 0 to 19 follow the SELECT column list and the private constructor's
                    // parameter order, which both put t_start before t_end and item_created last;
                    // the N reader variants are used for the columns mapped to nullable
                    // parameters.
                    RkLedgerItem item = new RkLedgerItem
                    (
                        rdr.GetInt64(0), // id
                        rdr.GetInt64(1), // ledger_type_id
                        rdr.GetInt32(2), // metric_item
                        rdr.GetDecimal(3), // item_points
                        rdr.GetString(4), // points_source
                        rdr.GetInt32(5), // item_count
                        rdr.GetDecimal(6), // item_value
                        rdr.GetDateTimeN(7), // t_start
                        rdr.GetDateTimeN(8), // t_end
                        rdr.GetDateTimeN(9), // t_mitigation
                        rdr.GetStringN(10), // life_time
                        rdr.GetUInt32(11), // not_used
                        rdr.GetBoolean(12), // illegal
                        rdr.GetString(13), // illegal_source
                        rdr.GetString(14), // prov
                        rdr.GetString(15), // notes
                        rdr.GetInt64N(16), // orig_id
                        rdr.GetDateTime(17), // created
                        rdr.GetDateTime(18), // updated
                        rdr.GetDateTimeN(19) // item_created
                    );
                    list.Add(item);
                }
            }
            return list;
    }
        #endregion
    }
}
