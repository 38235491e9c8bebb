/*
 * Reads rows of the tg_infringe_points_audit_07 table into read-only objects that implement
 * ITgInfringePointsAudit. Instances come only from SelectList, through the private constructor.
 * The class has no Insert or Update, so nothing is written from here. The dml, inf_type and
 * source_table text is parsed into enums through shadow properties while each row is built, and
 * Select limits SelectList to one id. The class differs from TgInfringePointsAudit04 only in its
 * table name and ToString label.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Objects
{
    using ETgInfringePointsAuditDml = VelvoVex.Core.DAO.Objects.EDml;
    /// <summary>
    /// As in the _04 table class, Dml is typed through an alias of EDml declared above the class.
    /// </summary>
    [SqlName("tg_infringe_points_audit_07")]
    public class TgInfringePointsAudit07 : ITgInfringePointsAudit
    {
        [SqlName("id", true, true)] public int Id { get; private set; }
        [SqlName("t", false, true, false, true)] public DateTime T { get; private set; }

        /// <summary>
        /// Reading a row sets this property, which parses the text into Dml. Its getter gives back
        /// Dml's description. _infType and _sourceTable work the same way for InfType and
        /// SourceTable.
        /// </summary>
        [SqlName("dml")]
        public string _dml
        {
            get
            {
                return Dml.GetEnumDescription();
            }

            set
            {
                Dml = (ETgInfringePointsAuditDml)EnumExtension.Parse(typeof(ETgInfringePointsAuditDml), value);
            }
        }

        public ETgInfringePointsAuditDml Dml { get; private set; }

        [SqlName("inf_type")]
        public string _infType
        {
            get
            {
                return InfType.GetEnumDescription();
            }

            set
            {
                InfType = (ETgInfringePointsAuditInfType)EnumExtension.Parse(typeof(ETgInfringePointsAuditInfType), value);
            }
        }

        public ETgInfringePointsAuditInfType InfType { get; private set; }

        [SqlName("source_table")]
        public string _sourceTable
        {
            get
            {
                return SourceTable.GetEnumDescription();
            }

            set
            {
                SourceTable = (ETgInfringePointsAuditInfSourceTable)EnumExtension.Parse(typeof(ETgInfringePointsAuditInfSourceTable), value);
            }
        }

        public ETgInfringePointsAuditInfSourceTable SourceTable { get; private set; }

        [SqlName("comp_code")] public string CompCode { get; private set; }
        [SqlName("code")] public string Code { get; private set; }
        [SqlName("points")] public decimal Points { get; private set; }
        [SqlName("use_gfp")] public bool UseGfp { get; private set; }
        /// <summary>
        /// The band columns can be null, which is why they are decimal? and are filled by
        /// GetDecimalN.
        /// </summary>
        [SqlName("gfp_band_0")] public decimal? GfpBand0 { get; private set; }
        [SqlName("gfp_band_1")] public decimal? GfpBand1 { get; private set; }
        [SqlName("gfp_band_2")] public decimal? GfpBand2 { get; private set; }
        [SqlName("gfp_band_3")] public decimal? GfpBand3 { get; private set; }
        [SqlName("deleted")] public bool Deleted { get; private set; }
        [SqlName("created", false, true, false, true)] public DateTime Created { get; private set; }

        /// <summary>
        /// Timestamps T and Created are not included in this text.
        /// </summary>
        public override string ToString()
        {
            return $"[TgInfringePointsAudit07 Id='{Id}' Dml='{Dml}' InfType='{InfType}' SourceTable='{SourceTable}' CompCode='{CompCode}' Code='{Code}' Points='{Points}' UseGfp='{UseGfp}' GfpBand0='{GfpBand0}' GfpBand1='{GfpBand1}' GfpBand2='{GfpBand2}' GfpBand3='{GfpBand3}' Deleted='{Deleted}' ]";
        }

        /// <summary>
        /// Assigning through the shadow properties converts the three text columns into their enums
        /// as the object is built.
        /// </summary>
        private TgInfringePointsAudit07(int id, DateTime t, string dml, string infType, string sourceTable, string compCode, string code, decimal points, bool useGfp, decimal? gfpBand0, decimal? gfpBand1, decimal? gfpBand2, decimal? gfpBand3, bool deleted, DateTime created)
        {
            Id = id;
            T = t;
            _dml = dml;
            _infType = infType;
            _sourceTable = sourceTable;
            CompCode = compCode;
            Code = code;
            Points = points;
            UseGfp = useGfp;
            GfpBand0 = gfpBand0;
            GfpBand1 = gfpBand1;
            GfpBand2 = gfpBand2;
            GfpBand3 = gfpBand3;
            Deleted = deleted;
            Created = created;
        }

        /// <summary>
        /// The id is escaped with sql.Esc before it is placed in the filter. The first match is
        /// returned, or null if there is none.
        /// </summary>
        public static TgInfringePointsAudit07 Select(ISql sql, int id)
        {
            string where = $"id = {sql.Esc(id)}";
            List<TgInfringePointsAudit07> list = SelectList(sql, where);
            if (list.Count == 0) return null;
            return list[0];
        }

        public static List<TgInfringePointsAudit07> SelectList(ISql sql, string where = null)
        {
            List<TgInfringePointsAudit07> list = new();
            string query = @"SELECT id, t, dml, inf_type, source_table, comp_code, code, points, use_gfp, gfp_band_0, gfp_band_1, gfp_band_2, gfp_band_3, deleted, created FROM tg_infringe_points_audit_07";

            // The filter is appended as given after WHERE. A null or empty value reads every row.
            if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;

            int i = 0;

            using (IRtMySqlDataReader rdr = sql.Exec(query))
            {

                while (rdr.Read())
                {
                    i = 0;

                    // Each i++ advances one column in SELECT order, from 0 to 14, because
                    // arguments are evaluated left to right. Reordering columns on only one side
                    // misaligns every later value. comp_code is read with GetStringN.
                    TgInfringePointsAudit07 curr = new(rdr.GetInt32(i++), rdr.GetDateTime(i++), rdr.GetString(i++), rdr.GetString(i++), rdr.GetString(i++), rdr.GetStringN(i++), rdr.GetString(i++), rdr.GetDecimal(i++), rdr.GetBoolean(i++), rdr.GetDecimalN(i++), rdr.GetDecimalN(i++), rdr.GetDecimalN(i++), rdr.GetDecimalN(i++), rdr.GetBoolean(i++), rdr.GetDateTime(i++));

                    list.Add(curr);
                }
            }
            return list;
        }
    }
}
