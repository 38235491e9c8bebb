/*
 * Maps rows of the maintenance_status_v2 table onto MaintenanceStatusV2 objects, with an
 * auto-assigned id and two text columns surfaced as enums. Each enum has a string-typed companion
 * property carrying the SqlName attribute, so SqlAtt and the private constructor handle the stored
 * text while callers use the enum. A new record is made with the public constructor and written
 * with Insert, which reads back the generated id. Rows come back through SelectList, which two
 * Select overloads narrow by id or by T, and BulkInsert batches many items into multi-row
 * statements. SelectList's hard-coded column list must stay in the order of the private
 * constructor's parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{

    [SqlName("maintenance_status_v2", false, true, false, false, false)]
    public class MaintenanceStatusV2 : IDbCrud
    {

        /// <summary>
        /// Id is filled from the row or, after Insert, from LastInsertID, and is 0 on a freshly
        /// constructed item.
        /// </summary>
        [SqlName("id", true, true, false, false, true)]
        public int Id { get; private set; }

        /// <summary>
        /// T has no public setter and is not a constructor argument, so it holds DateTime's default
        /// until the item is loaded by SelectList.
        /// </summary>
        [SqlName("t", false, true, false, true, false)]
        public DateTime T { get; private set; }

        /// <summary>
        /// This string property is the one SqlAtt sees for live_status. Its getter returns the
        /// enum's Description text, and its setter parses that text back into LiveStatus, so the
        /// column holds description strings rather than enum names.
        /// </summary>
        [SqlName("live_status", false, true, false, false, false)]
        public string _liveStatus { get { return LiveStatus.GetEnumDescription(); } set { LiveStatus = (ELiveStatus)EnumExtension.Parse(typeof(ELiveStatus), value); } }
        public ELiveStatus LiveStatus { get; private set; }

        [SqlName("advertise", false, true, false, false, false)]
        public bool Advertise { get; private set; }

        /// <summary>
        /// A null column maps to a null MaintenanceType and back again. Only a non-null value is
        /// parsed or described.
        /// </summary>
        [SqlName("maintenance_type", false, true, false, false, false)]
        public string? _maintenanceType { get { return MaintenanceType.HasValue ? MaintenanceType.GetEnumDescription() : null; } set { MaintenanceType = value == null ? null : (EMaintenanceType)EnumExtension.Parse(typeof(EMaintenanceType), value); } }
        public EMaintenanceType? MaintenanceType { get; private set; }

        [SqlName("shards", false, true, false, false, false)]
        public string? Shards { get; private set; }

        [SqlName("services", false, true, false, false, false)]
        public string? Services { get; private set; }

        [SqlName("start_t", false, true, false, false, false)]
        public DateTime? StartT { get; private set; }

        [SqlName("finish_t", false, true, false, false, false)]
        public DateTime? FinishT { get; private set; }

        [SqlName("duration_mins", false, true, false, false, false)]
        public int? DurationMins { get; private set; }

        [SqlName("json_error", false, true, false, false, false)]
        public string? JsonError { get; private set; }

        public override string ToString()
        {
            return String.Format("[MaintenanceStatusV2 Id='{0}' LiveStatus='{1}' Advertise='{2}' MaintenanceType='{3}'" +
                                 " Shards='{4}' Services='{5}' StartT='{6}' FinishT='{7}' DurationMins='{8}'" +
                                 " JsonError='{9}' ]", Id, LiveStatus, Advertise, MaintenanceType, Shards, Services,
                                 StartT.MyDt(), FinishT.MyDt(), DurationMins, JsonError);
        }

        public string ToString_PrimaryKey()
        {
            return String.Format("[PK Id='{0}' ]", Id);
        }


        /// <summary>
        /// Construct a new item that can be inserted in to the database
        /// </summary>
        public MaintenanceStatusV2(ELiveStatus liveStatus, bool advertise, EMaintenanceType? maintenanceType, string? shards, string? services, DateTime? startT, DateTime? finishT, int? durationMins, string? jsonError)
        {
            // Id and T are left at their defaults; the item is meant for Insert.
            this.LiveStatus = liveStatus;
            this.Advertise = advertise;
            this.MaintenanceType = maintenanceType;
            this.Shards = shards;
            this.Services = services;
            this.StartT = startT;
            this.FinishT = finishT;
            this.DurationMins = durationMins;
            this.JsonError = jsonError;
        }

        /// <summary>
        /// Construct a new item using all fields
        /// </summary>
        private MaintenanceStatusV2(int id, DateTime t, string liveStatus, bool advertise, string? maintenanceType, string? shards, string? services, DateTime? startT, DateTime? finishT, int? durationMins, string? jsonError)
        {
            this.Id = id;
            this.T = t;
            // Assigning through the string properties parses the stored text into LiveStatus and
            // MaintenanceType. A value that does not match a description is handled by
            // EnumExtension.Parse.
            this._liveStatus = liveStatus;
            this.Advertise = advertise;
            this._maintenanceType = maintenanceType;
            this.Shards = shards;
            this.Services = services;
            this.StartT = startT;
            this.FinishT = finishT;
            this.DurationMins = durationMins;
            this.JsonError = jsonError;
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
        /// Sets the Id field.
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
        /// Sets the Id field.
        /// Sql.ExecNon
        /// </summary>
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // includePrimaryKey false leaves id out, so the database assigns it. The new id is
            // then read from LastInsertID and narrowed to int, whatever insertOption was used.
            String sqlStr = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(sqlStr);
            this.Id = (int) sql.LastInsertID;
            return sqlStr;
        }

        /// <summary>
        /// Select an object by its primary key from the database
        /// </summary>
        static public MaintenanceStatusV2 Select(ISql sql, int id)
        {
            // The id is passed through sql.Esc before being joined into the WHERE text. The method
            // returns null on no match.
            string where = "id = " + sql.Esc(id);
            List<MaintenanceStatusV2> listMaintenanceStatusV2 = SelectList(sql, where);
            return (listMaintenanceStatusV2.Count == 0) ? null : listMaintenanceStatusV2[0];
        }

        /// <summary>
        /// Select an object by its primary key from the database
        /// </summary>
        static public MaintenanceStatusV2 Select(ISql sql, DateTime t)
        {
            // This overload filters on t, which is not the key column. If several rows share a
            // timestamp, only the first one the query returns is given back.
            string where = "t = " + sql.Esc(t);
            List<MaintenanceStatusV2> listMaintenanceStatusV2 = SelectList(sql, where);
            return (listMaintenanceStatusV2.Count == 0) ? null : listMaintenanceStatusV2[0];
        }

        /// <summary>
        /// Select a list of objects matching a where clause from the database
        /// </summary>
        static public List<MaintenanceStatusV2> SelectList(ISql sql, string? where=null)
        {
            List<MaintenanceStatusV2> items = new List<MaintenanceStatusV2>();
            var sqlSb = new StringBuilder();
            // The column order must match the private constructor's parameters. live_status comes
            // back as text and is converted by that constructor.
            sqlSb.Append("SELECT id, t, live_status, advertise, maintenance_type, shards, services, start_t, finish_t, duration_mins, json_error FROM maintenance_status_v2");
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
                    // idx restarts for each row. For example, ordinal 2 is live_status, read with
                    // GetString, and ordinal 4 is maintenance_type, read with GetStringN so that a
                    // NULL gives a null enum.
                    idx = 0;
                    MaintenanceStatusV2 item = new MaintenanceStatusV2(
                        reader.GetInt32(idx++)
                        ,reader.GetDateTime(idx++)
                        ,reader.GetString(idx++)
                        ,reader.GetBoolean(idx++)
                        ,reader.GetStringN(idx++)
                        ,reader.GetStringN(idx++)
                        ,reader.GetStringN(idx++)
                        ,reader.GetDateTimeN(idx++)
                        ,reader.GetDateTimeN(idx++)
                        ,reader.GetInt32N(idx++)
                        ,reader.GetStringN(idx++)
                    );
                    items.Add(item);
                }
            }
            return items;
        }



        /// <summary>
        /// Save many items to DB using a single SQL.
        /// </summary>
        public static void BulkInsert(ISql sql, IEnumerable<MaintenanceStatusV2> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.INSERT)
        {
            // Both a null and an empty sequence return without touching the database.
            if (items == null || items.Count() == 0)
            {
                return;
            }
            StringBuilder sqlHeader = new StringBuilder();
            foreach (var item in items)
            {
                // includePrimaryKey defaults to false here, so ids are left to the database.
                // Unlike Insert, nothing reads the generated ids back into the items.
                if (sqlHeader.Length == 0) { sqlHeader.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption)); }
                else { sqlHeader.Append(", "); }
                sqlHeader.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // Batches that pass 1047552 characters after a row is appended are executed and
                // cleared, and the next row starts a new header.
                if (sqlHeader.Length > 1047552)
                {
                    sql.ExecNon(sqlHeader);
                    sqlHeader.Length = 0;
                }
            }
            if (sqlHeader.Length > 0)
            {
                // Sends the final partial batch if any rows are left.
                sql.ExecNon(sqlHeader);
            }
        }

    }
}
