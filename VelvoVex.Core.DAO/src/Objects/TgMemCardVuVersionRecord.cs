using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

// ReSharper disable InconsistentNaming
// ReSharper disable UnusedMember.Global
// ReSharper disable UnusedMethodReturnValue.Global
// ReSharper disable once CheckNamespace

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_mem_card_vu_version_record", false, true, false, false, false)]
    public class TgMemCardVuVersionRecord : IDbCrud
    {
        #region Private

        /// <summary>
        /// Setters are private, so after construction only Insert changes a value (Id). Update
        /// therefore writes back the values the object was built or loaded with.
        /// </summary>
        [SqlName("id",                      true,  true, false, false, false)] public UInt32 Id { get; private set; }
        [SqlName("t",                       false, true, false, false, false)] public DateTime T { get; private set; }
        [SqlName("mem_code",                false, true, false, false, false)] public Int32 MemCode { get; private set; }
        [SqlName("veh_rtid",                false, true, false, false, false)] public Int32 VehRtid { get; private set; }
        [SqlName("comp_code",               false, true, false, false, false)] public String CompCode { get; private set; }
        [SqlName("veh_code",                false, true, false, false, false)] public String VehCode { get; private set; }
        [SqlName("manufacturer_code",       false, true, false, false, false)] public Byte ManufacturerCode { get; private set; }
        [SqlName("device_id",               false, true, false, false, false)] public Byte DeviceId { get; private set; }
        [SqlName("vu_software_version",     false, true, false, false, false)] public String VuSoftwareVersion { get; private set; }
        [SqlName("prov_rrid",               false, true, false, false, false)] public Int32 ProvRrid { get; private set; }
        [SqlName("prov_id",                 false, true, false, false, false)] public Int32 ProvId { get; private set; }
        [SqlName("created",                 false, true, false, true, false)]  public DateTime Created { get; private set; }
        #endregion

        /// <summary>Override object.ToString()</summary>
        public override String ToString()
        {
            return $"[TgMemCardVuVersionRecord Id='{this.Id}' T='{this.T.MyDt()}' MemCode='{this.MemCode}' VehRtid='{this.VehRtid}' CompCode='{this.CompCode}' VehCode='{this.VehCode}' ManufacturerCode='{this.ManufacturerCode}' DeviceId='{this.DeviceId}' VuSoftwareVersion='{this.VuSoftwareVersion}' ProvRrid='{this.ProvRrid}' ProvId='{this.ProvId}' ]";
        }

        /// <summary>Primary key description. Use underlying class' ToString() for the full record</summary>
        public String ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }

        /// <summary>ctor</summary>
        public TgMemCardVuVersionRecord(DateTime t, Int32 memCode, Int32 vehRtid, String compCode, String vehCode, Byte manufacturerCode, Byte deviceId, String vuSoftwareVersion, Int32 provRrid, Int32 provId)
        {
            // Id and Created are left at their defaults here.
            T = t;
            MemCode = memCode;
            VehRtid = vehRtid;
            CompCode = compCode;
            VehCode = vehCode;
            ManufacturerCode = manufacturerCode;
            DeviceId = deviceId;
            VuSoftwareVersion = vuSoftwareVersion;
            ProvRrid = provRrid;
            ProvId = provId;
        }

        /// <summary>Create from DB</summary>
        private TgMemCardVuVersionRecord(UInt32 id, DateTime t, Int32 memCode, Int32 vehRtid, String compCode, String vehCode, Byte manufacturerCode, Byte deviceId, String vuSoftwareVersion, Int32 provRrid, Int32 provId, DateTime created)
        {
            Id = id;
            T = t;
            MemCode = memCode;
            VehRtid = vehRtid;
            CompCode = compCode;
            VehCode = vehCode;
            ManufacturerCode = manufacturerCode;
            DeviceId = deviceId;
            VuSoftwareVersion = vuSoftwareVersion;
            ProvRrid = provRrid;
            ProvId = provId;
            Created = created;
        }

        /// <summary>Update a TgMemCardVuVersionRecord record</summary>
        /// <param name="sql">database connection to use</param>
        /// <returns>SQL that does the update</returns>
        public String Update(ISql sql)
        {
            var query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary> Insert a new TgMemCardVuVersionRecord record. The new Id will be stored the value of this new instance's Id</summary>
        /// <param name="sql">database connection to use</param>
        /// <returns>SQL that does the insert</returns>
        public String Insert(ISql sql)
        {
            var query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.Insert);
            sql.ExecNon(query);
            // Read right after ExecNon on the same connection, so it is this insert's id. Created
            // stays default until the record is reloaded.
            Id = (UInt32)sql.LastInsertID;
            return query;
        }

        #region Static functions

        /// <summary>Select one TgMemCardVuVersionRecord record from the DB</summary>
        /// <param name="sql">The database to query</param>
        /// <returns>NULL if no record found</returns>
        public static TgMemCardVuVersionRecord Select(ISql sql, UInt32 id)
        {
            // Goes through SelectList and returns the first row. This class keeps no cache, so
            // every call queries the database.
            var where = "id = " + sql.Esc(id);

            var list = SelectList(sql, where);
            if (list.Count == 0) return null;
            return list[0];
        }
        /// <summary>Select list of TgMemCardVuVersionRecord records from database</summary>
		/// <param name="sql">database connection to use</param>
		/// <param name="where">Extra things to tack onto the expression - like a where clause</param>
        /// <returns>list TgMemCardVuVersionRecord records</returns>
		public static List<TgMemCardVuVersionRecord> SelectList(ISql sql, String where = null)
        {
            var list = new List<TgMemCardVuVersionRecord>();

            // This column order drives the col++ reads below. Add or move columns in both places
            // together.
            const String selFlds = "SELECT id, t, mem_code, veh_rtid, comp_code, veh_code, manufacturer_code, device_id, vu_software_version, prov_rrid, prov_id, created FROM tg_mem_card_vu_version_record";

            var query = selFlds;

            if (!String.IsNullOrEmpty(where))
                query += $" WHERE {where}";

            var col = 0;
            using(var r = sql.Exec(query))
            {
                while(r.Read())
                {
                    col = 0;
                    // col is reset for each row and incremented left to right, so the argument
                    // order must match the column order in selFlds. id is read as UInt32, and
                    // manufacturer_code and device_id are read as Byte.
                    var rec = new TgMemCardVuVersionRecord(r.GetUInt32(col++), r.GetDateTime(col++), r.GetInt32(col++), r.GetInt32(col++), r.GetString(col++), r.GetString(col++), r.GetByte(col++), r.GetByte(col++), r.GetString(col++), r.GetInt32(col++), r.GetInt32(col++), r.GetDateTime(col++));
                    list.Add(rec);
                }
            }

            return list;
        }

        #endregion Static functions

        #region Insert bulk

        /// <summary>Convert object to a SQL bulk insert batch string.</summary>
        /// <param name="sqlPar">database connection to use</param>
        /// <param name="items">items to bulk insert to database</param>
        /// <param name="includePrimaryKey">also bulk insert the primary key values. TRUE = ID's will be set from database. FALSE = ID's will NOT be set from the database</param>
        public static void BulkInsert(ISql sqlPar, IEnumerable<TgMemCardVuVersionRecord> items, Boolean includePrimaryKey = false)
        {
            // items must not be null, since Count throws on null input. Empty input executes
            // nothing. Only plain INSERT is used here.
            if(items.Count<TgMemCardVuVersionRecord>() == 0)
                return;

            var bulkInsertSql = new StringBuilder();

            foreach(var vv in items)
            {
                // An empty buffer means the first item or a chunk just sent, so each chunk carries
                // its own header.
                if(bulkInsertSql.Length == 0)
                {
                    // First row - setup sql insert header
                    bulkInsertSql.Append(SqlAtt.GetInsertHeader(vv, includePrimaryKey, SqlAtt.EInsertOption.Insert));
                }
                else
                    bulkInsertSql.Append(", ");

                bulkInsertSql.Append(SqlAtt.GetInsertRow(vv, includePrimaryKey));

                // Insert the data in chunks of ~1MB to avoid 'Packet larger than max_allowed_packet' exceptions and to speed up execution
                if(bulkInsertSql.Length > SqlAtt.maxPacketSize - 2 * 1024)   // 2kb of 'overhead'
                {
                    sqlPar.ExecNon(bulkInsertSql);
                    bulkInsertSql.Length = 0;
                }
            }

            if(bulkInsertSql.Length > 0)
            {
                sqlPar.ExecNon(bulkInsertSql);
            }
        }

        #endregion Insert bulk
    }
}
