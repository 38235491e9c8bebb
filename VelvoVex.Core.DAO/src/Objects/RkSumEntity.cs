/*
 * Holds one row of rk_sum_entity: risk figures summed for a profile, grouped by an entity kind, a
 * period and a key, at time T. The key spans profile_id, sum_entity, period, sum_key and t. The
 * enum properties SumEntity and Period are mapped through the string properties _sumEntity and
 * _period, which carry their Description text. SelectList turns rows into objects through the long
 * constructor, which parses those two strings. Insert and Update pass the object to SqlAtt, which
 * builds the SQL that runs on the given ISql.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("rk_sum_entity")]
    public class RkSumEntity
    {
        /// <summary>
        /// Each Description is the stored sum_entity value, so marketSector is stored as
        /// market_sector; renaming a Description changes what is written and what existing rows
        /// parse to.
        /// </summary>
        public enum ESumEntity
        {
            [Description("site")] site,
            [Description("market_sector")] marketSector,
            [Description("profile")] profile,
            [Description("area")] area,
            [Description("contract")] contract,
            [Description("region")] region,
            [Description("agency")] agency,
        }

        #region Attributes
        [SqlName("profile_id", PrimaryKey: true, Nullable: false)]
        public int ProfileId { get; set; }
        /// <summary>
        /// Carries SumEntity as its Description text for the key column, and the setter parses text
        /// back into the enum.
        /// </summary>
        [SqlName("sum_entity", PrimaryKey: true, Nullable: false)]
        public string _sumEntity
        {
            get { return SumEntity.GetEnumDescription(); }
            set { SumEntity = (ESumEntity)EnumExtension.Parse(typeof(ESumEntity), value); }
        }
        public ESumEntity SumEntity { get; set; }
        /// <summary>
        /// Works the same way as _sumEntity, but for the EPeriod enum.
        /// </summary>
        [SqlName("period", PrimaryKey: true, Nullable: false)]
        public string _period
        {
            get { return Period.GetEnumDescription(); }
            set { Period = (EPeriod)EnumExtension.Parse(typeof(EPeriod), value); }
        }
        public EPeriod Period { get; set; }
        [SqlName("sum_key", PrimaryKey: true, Nullable: false)]
        public string SumKey { get; set; }
        [SqlName("t", PrimaryKey: true, Nullable: false)]
        public DateTime T { get; set; }
        [SqlName("risk_count")]
        public int RiskCount { get; set; }
        [SqlName("risk_score_max")]
        public decimal RiskScoreMax { get; set; }
        [SqlName("risk_score_min")]
        public decimal RiskScoreMin { get; set; }
        [SqlName("risk_score_mean")]
        public decimal RiskScoreMean { get; set; }
        [SqlName("illegal")]
        public int Illegal { get; set; }
        [SqlName("mem_count")]
        public int? MemCount { get; set; }
        [SqlName("km_driven")]
        public int KmDriven { get; set; }
        [SqlName("km_const")]
        public double KmConst { get; set; }
        [SqlName("rs_norm_km")]
        public decimal RsNormKm { get; set; }
        [SqlName("shift_count")]
        public decimal ShiftCount { get; set; }
        [SqlName("shift_const")]
        public double ShiftConst { get; set; }
        [SqlName("rs_norm_shift")]
        public decimal RsNormShift { get; set; }
        [SqlName("mins_shift")]
        public int MinsShift { get; set; }
        [SqlName("mins_const")]
        public double MinsConst { get; set; }
        [SqlName("rs_norm_mins")]
        public decimal RsNormMins { get; set; }
        /// <summary>
        /// Both timestamp columns are marked CreatedTimeStamp: true and have private setters, so
        /// callers cannot assign them.
        /// </summary>
        [SqlName("created", Nullable: false, CreatedTimeStamp: true)]
        public DateTime Created { get; private set; }
        [SqlName("updated", Nullable: false, CreatedTimeStamp: true)]
        public DateTime Updated { get; private set; }
        #endregion

        [DebuggerStepThrough]
        public override string ToString()
        {
            return $"[RkSumEntity ProfileId='{ProfileId}' SumEntity='{SumEntity}' Period='{Period}' SumKey='{SumKey}' T='{T.MyDt()}' RiskCount='{RiskCount}' RiskScoreMax='{RiskScoreMax}' RiskScoreMin='{RiskScoreMin}' RiskScoreMean='{RiskScoreMean}' Illegal='{Illegal}' MemCount='{MemCount}' KmDriven='{KmDriven}' KmConst='{KmConst}' RsNormKm='{RsNormKm}' ShiftCount='{ShiftCount}' ShiftConst='{ShiftConst}' RsNormShift='{RsNormShift}' MinsShift='{MinsShift}' MinsConst='{MinsConst}' RsNormMins='{RsNormMins}' ]";
        }

        /// <summary>
        /// Leaves every field at its default, so SumEntity is site and Period is EPeriod's zero
        /// value; all other setters are public, so fields can be filled after construction.
        /// </summary>
        public RkSumEntity()
        {
        }

        /// <summary>
        /// sumEntity and period are text passed through _sumEntity and _period, so each must match
        /// a Description of its enum; for example, "market_sector" sets SumEntity to marketSector.
        /// </summary>
        public RkSumEntity(int profileId, string sumEntity, string period, string sumKey, DateTime t, int riskCount, decimal riskScoreMax, decimal riskScoreMin, decimal riskScoreMean, int illegal, int? memCount, int kmDriven, double kmConst, decimal rsNormKm, decimal shiftCount, double shiftConst, decimal rsNormShift, int minsShift, double minsConst, decimal rsNormMins)
        {
            ProfileId = profileId;
            _sumEntity = sumEntity;
            _period = period;
            SumKey = sumKey;
            T = t;
            RiskCount = riskCount;
            RiskScoreMax = riskScoreMax;
            RiskScoreMin = riskScoreMin;
            RiskScoreMean = riskScoreMean;
            Illegal = illegal;
            MemCount = memCount;
            KmDriven = kmDriven;
            KmConst = kmConst;
            RsNormKm = rsNormKm;
            ShiftCount = shiftCount;
            ShiftConst = shiftConst;
            RsNormShift = rsNormShift;
            MinsShift = minsShift;
            MinsConst = minsConst;
            RsNormMins = rsNormMins;
        }


        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }


        public string Insert(ISql sql)
        {
            // No key is read back after the insert, because every key column is already set on the
            // object.
            string query = SqlAtt.GetInsertQuery(this, true);
            sql.ExecNon(query);
            return query;
        }


        public static RkSumEntity Select(ISql sql, int profileId, ESumEntity sumEntity, string sumKey, VelvoVex.Core.DAO.EPeriod period)
        {
            // Filters on profile, entity, key and period but not on t, so when rows for several t
            // values match, the first row the reader returns is used, and null is returned when
            // none match. sum_key goes through Esc, while the enum Descriptions are quoted
            // directly.
            string where = $"profile_id = {profileId} AND sum_entity = '{sumEntity.GetEnumDescription()}' AND sum_key = {sql.Esc(sumKey)} AND period = '{period.GetEnumDescription()}'";
            List<RkSumEntity> list = SelectList(sql, where);
            if (list.Count == 0)
                return null;
            else
                return list[0];
        }


        /// <summary>
        /// where is raw SQL appended after WHERE, so its values must already be escaped; null or
        /// empty reads the whole table.
        /// </summary>
        public static List<RkSumEntity> SelectList(ISql sql, string? where = null)
        {
            List<RkSumEntity> result = new();
            string query = "SELECT profile_id, sum_entity, period, sum_key, t, risk_count, risk_score_max, risk_score_min, risk_score_mean, illegal, mem_count, km_driven, km_const, rs_norm_km, shift_count, shift_const, rs_norm_shift, mins_shift, mins_const, rs_norm_mins, created, updated FROM rk_sum_entity";
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;
            int index = 0;
            using (IRtMySqlDataReader reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    // The twenty reads follow the SELECT column order from profile_id to
                    // rs_norm_mins and must line up with the constructor's parameters; created and
                    // updated, the last two selected columns, are not read.
                    index = 0;
                    RkSumEntity obj = new(reader.GetInt32(index++), reader.GetString(index++), reader.GetString(index++), reader.GetString(index++), reader.GetDateTime(index++), reader.GetInt32(index++), reader.GetDecimal(index++), reader.GetDecimal(index++), reader.GetDecimal(index++), reader.GetInt32(index++), reader.GetInt32N(index++), reader.GetInt32(index++), reader.GetDouble(index++), reader.GetDecimal(index++), reader.GetDecimal(index++), reader.GetDouble(index++), reader.GetDecimal(index++), reader.GetInt32(index++), reader.GetDouble(index++), reader.GetDecimal(index++));
                    result.Add(obj);
                }
            }
            return result;
        }
    }
}
