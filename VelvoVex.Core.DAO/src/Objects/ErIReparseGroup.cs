/*
 * Maps rows of er_i_reparse_group to objects and back. A public constructor creates a new group,
 * Insert and Update run SQL that SqlAtt generates from the attributed properties, and Select and
 * SelectList rebuild objects from reader rows through a private constructor. A new group starts at
 * stage unpopulated with all four item counters at zero. GroupStage holds the stage as an enum in
 * memory, and _groupStage is the string form that reaches the group_stage column.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Attributed properties are the persisted columns. GroupStage has no SqlName and is stored
    /// only through _groupStage.
    /// </summary>
    [SqlName("er_i_reparse_group", false, true, false, false, false)]
    public class ErIReparseGroup
    {
        [SqlName("id", true, true, false, false, false)]
        public int Id { get; private set; }

        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; private set; }

        [SqlName("p_start", false, true, false, false, false)]
        public DateTime PStart { get; private set; }

        [SqlName("descript", false, true, false, false, false)]
        public string Descript { get; private set; }

        [SqlName("system_name", false, true, false, false, false)]
        public string SystemName { get; private set; }

        [SqlName("system_user", false, true, false, false, false)]
        public string SystemUser { get; private set; }

        [SqlName("group_stage", false, true, false, false, false)]
        public string _groupStage { get => GroupStage.GetEnumDescription(); set => GroupStage = (EGroupStage)EnumExtension.Parse(typeof(EGroupStage), value); }
        [SqlName("reparse_drivers", false, true, false, false, false)]
        public bool ReparseDrivers { get; private set; }

        [SqlName("reparse_vehicles", false, true, false, false, false)]
        public bool ReparseVehicles { get; private set; }

        /// <summary>
        /// Nullable, so a group may have no site number; SelectList reads it with GetInt32N.
        /// </summary>
        [SqlName("reparse_site_no", false, true, false, false, false)]
        public int? ReparseSiteNo { get; private set; }

        public EGroupStage GroupStage { get; set; }

        /// <summary>
        /// The four counters have private setters and are assigned only in the constructors. Their
        /// values on an object are therefore zero from construction, or whatever the row held when
        /// it was read; nothing in this class increments them.
        /// </summary>
        [SqlName("items_pending", false, true, true, false, false)]
        public int ItemsPending { get; private set; }

        [SqlName("items_running", false, true, true, false, false)]
        public int ItemsRunning { get; private set; }

        [SqlName("items_success", false, true, true, false, false)]
        public int ItemsSuccess { get; private set; }

        [SqlName("items_fail", false, true, true, false, false)]
        public int ItemsFail { get; private set; }

        /// <summary>
        /// Assigned only by the row-reading constructor. A newly constructed group keeps the
        /// DateTime default here until the row is read back.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }

        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }

        /// <summary>
        /// Doubled braces pass through the interpolation as placeholders {0} to {13}. PStart is
        /// formatted with MyDate, and a null ReparseSiteNo prints as empty text.
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString() => string.Format
        (
            $"[{nameof(ErIReparseGroup)} {nameof(Id)}='{{0}}' {nameof(CompCode)}='{{1}}' {nameof(PStart)}='{{2}}' {nameof(Descript)}='{{3}}' {nameof(SystemName)}='{{4}}' " +
            $"{nameof(SystemUser)}='{{5}}' {nameof(GroupStage)}='{{6}}' {nameof(ReparseDrivers)}='{{7}}' {nameof(ReparseVehicles)}='{{8}}' {nameof(ReparseSiteNo)}='{{9}}' " +
            $"{nameof(ItemsPending)}='{{10}}' {nameof(ItemsRunning)}='{{11}}' {nameof(ItemsSuccess)}='{{12}}' {nameof(ItemsFail)}='{{13}}']",
            Id, CompCode, PStart.MyDate(), Descript, SystemName, SystemUser, GroupStage, ReparseDrivers, ReparseVehicles, ReparseSiteNo,
            ItemsPending, ItemsRunning, ItemsSuccess, ItemsFail
        );

        #region Constructors

        /// <summary>
        /// Id stays 0 until Insert assigns it. GroupStage is always set to unpopulated and the
        /// counters to zero, because the caller cannot supply them here.
        /// </summary>
        public ErIReparseGroup(
            string compCode,
            DateTime pStart,
            string descript,
            string systemName,
            string systemUser,
            bool reparseDrivers,
            bool reparseVehicles,
            int? reparseSiteNo
        )
        {
            CompCode = compCode;
            PStart = pStart;
            Descript = descript;
            SystemName = systemName;
            SystemUser = systemUser;
            GroupStage = EGroupStage.unpopulated;
            ReparseDrivers = reparseDrivers;
            ReparseVehicles = reparseVehicles;
            ReparseSiteNo = reparseSiteNo;
            ItemsPending = 0;
            ItemsRunning = 0;
            ItemsSuccess = 0;
            ItemsFail = 0;
        }
        /// <summary>
        /// Called only from SelectList, with values in SELECT column order. The stage string goes
        /// through _groupStage, so GroupStage ends up holding the parsed enum.
        /// </summary>
        private ErIReparseGroup(
            int id,
            string compCode,
            DateTime pStart,
            string descript,
            string systemName,
            string systemUser,
            string groupStage,
            bool reparseDrivers,
            bool reparseVehicles,
            int? reparseSiteNo,
            int itemsPending,
            int itemsRunning,
            int itemsSuccess,
            int itemsFail,
            DateTime created,
            DateTime updated
        )
        {
            Id = id;
            CompCode = compCode;
            PStart = pStart;
            Descript = descript;
            SystemName = systemName;
            SystemUser = systemUser;
            _groupStage = groupStage;
            ReparseDrivers = reparseDrivers;
            ReparseVehicles = reparseVehicles;
            ReparseSiteNo = reparseSiteNo;
            ItemsPending = itemsPending;
            ItemsRunning = itemsRunning;
            ItemsSuccess = itemsSuccess;
            ItemsFail = itemsFail;
            Created = created;
            Updated = updated;
        }

        #endregion

        #region Data Operation

        /// <summary>
        /// Runs the update that SqlAtt builds from this object's current values and returns the
        /// query text.
        /// </summary>
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }
        public string Insert(ISql sql)
        {
            string query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.Insert);
            sql.ExecNon(query);
            // LastInsertID is read immediately after the insert executes, then narrowed to int for
            // Id.
            Id = (int)sql.LastInsertID;
            return query;
        }

        // Where
        public static ErIReparseGroup Select(ISql sql, int id)
        {
            // nameof(id) gives the text id, so Select(sql, 7) filters with id = 7. No match
            // returns null; otherwise the first row is returned.
            string where = $"{nameof(id)} = {id}";
            var list = SelectList(sql, where);
            if (list.Count == 0) return null;
            else return list[0];
        }
        public static System.Collections.Generic.List<ErIReparseGroup> SelectList(ISql sql, string where = null)
        {
            var list = new System.Collections.Generic.List<ErIReparseGroup>();

            const string query =
                "SELECT " +
                    "id, " +
                    "comp_code, " +
                    "p_start, " +
                    "descript, " +
                    "system_name, " +
                    "system_user, " +
                    "group_stage, " +
                    "reparse_drivers, " +
                    "reparse_vehicles, " +
                    "reparse_site_no, " +
                    "items_pending, " +
                    "items_running, " +
                    "items_success, " +
                    "items_fail, " +
                    "created, " +
                    "updated " +
                "FROM er_i_reparse_group";

            // A null or empty where reads every group; otherwise the text is placed after WHERE
            // exactly as written.
            string q = string.IsNullOrEmpty(where) ? query : $"{query} WHERE {where}";

            int i = 0;
            using (var reader = sql.Exec(q))
                while (reader.Read())
                {
                    // i restarts at 0 for each row, and left-to-right argument evaluation maps
                    // column indexes 0 to 15 onto the constructor parameters in order. Both flags
                    // are read with GetBoolean, the site number with GetInt32N, and the counters
                    // with plain GetInt32.
                    i = 0;
                    var row = new ErIReparseGroup
                    (
                        reader.GetInt32(i++),
                        reader.GetString(i++),
                        reader.GetDateTime(i++),
                        reader.GetString(i++),
                        reader.GetString(i++),
                        reader.GetString(i++),
                        reader.GetString(i++),
                        reader.GetBoolean(i++),
                        reader.GetBoolean(i++),
                        reader.GetInt32N(i++),
                        reader.GetInt32(i++),
                        reader.GetInt32(i++),
                        reader.GetInt32(i++),
                        reader.GetInt32(i++),
                        reader.GetDateTime(i++),
                        reader.GetDateTime(i++)
                    );
                    list.Add(row);
                }

            // The using block has already disposed the reader. No rows yields an empty list.
            return list;
        }

        #endregion
    }
}
