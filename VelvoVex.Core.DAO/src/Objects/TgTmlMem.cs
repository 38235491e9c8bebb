using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Stores extra information about a member.
    /// </summary>
    [SqlName("tg_tml_mem")]
    public class TgTmlMem
    {
        /// <summary>
        /// member code.
        /// </summary>
        [SqlName("mem_code")]
        public Int32 MemCode { get; private set; }

        /// <summary>
        /// Company code.
        /// </summary>
        [SqlName("comp_code")]
        public string CompCode { get; private set; }

        /// <summary>
        /// First TimelineMode processed for member.
        /// </summary>
        [SqlName("mode_first_t")]
        public DateTime? ModeFirstT { get; set; }

        /// <summary>
        /// Last tacho mode processed for member.
        /// </summary>
        [SqlName("mode_tail_t")]
        public DateTime? ModeTailT { get; set; }

        /// <summary>
        /// Mode type for tacho mode switch.
        /// Can be null for causing a null in teh smysql database.
        /// </summary>
        [SqlName("mode_tail_type")]
        public string _modeTailType 
        {
            // A null ModeTailType is written as a null column.
            get {
                if (ModeTailType == null)
                    return null;
                return ModeTailType.Value.ToString(); 
            }
            set {
                // A null or empty column gives a null ModeTailType. Any other text goes to
                // Enum.Parse, which is case-sensitive here and throws on a name not in ETachoMode.
                if (String.IsNullOrEmpty(value))
                {
                    ModeTailType = null;
                    return;
                }
                ModeTailType = (ETachoMode) Enum.Parse(typeof(ETachoMode), value);
            } 
        }
        /// <summary>
        /// Mode type for tacho mode switch.
        /// </summary>
        public ETachoMode? ModeTailType { get; set; }

        /// <summary>
        /// Last tacho mode processed for member
        /// </summary>
        [SqlName("mode_tail_t_legal")]
        public DateTime? ModeTailTLegal { get; set; }

        /// <summary>
        /// Stores how hte dh metrics where collected for this member.
        /// </summary>
        [SqlName("dh_metrics_from")]
        public string _dhMetricsFrom
        {
            // DhMetricsFrom is not nullable, so a null column cannot be loaded. Enum.Parse throws
            // on null, empty or unknown text.
            get { return DhMetricsFrom.ToString(); }
            set { DhMetricsFrom = (EDhMetricsFrom)Enum.Parse(typeof(EDhMetricsFrom), value); }
        }
        /// <summary>
        /// Stores how the DH metrics where collected for this member.
        /// </summary>
        public EDhMetricsFrom DhMetricsFrom { get; set; }

        /// <summary>
        /// Constructor for an entry identified only by its member code.
        /// </summary>
        /// <param name="memCode"></param>
        private TgTmlMem(Int32 memCode)
        {
            // Only the key is set. Get uses this object as the template for the select and lets
            // PopulateSingle fill the rest.
            MemCode = memCode;
        }

        /// <summary>
        /// Crreete a newly initialsied tco member row.
        /// </summary>
        /// <param name="compCode"></param>
        /// <param name="memCode"></param>
        /// <param name="modeFirstT"></param>
        /// <param name="modeTailT"></param>
        /// <param name="modeTailType"></param>
        public TgTmlMem(Int32 memCode, string compCode, DateTime? modeFirstT, DateTime? modeTailT, ETachoMode? modeTailType)
        {
            // ModeTailTLegal stays null. DhMetricsFrom keeps the enum's default (value 0) until it
            // is set.
            MemCode = memCode;
            CompCode = compCode;
            ModeFirstT = modeFirstT;
            ModeTailT = modeTailT;
            ModeTailType = modeTailType;
        }

        /// <summary>
        /// Debug version of object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format(
                "[TgTmlMem mem='{0}' comp='{1}' modeFirst='{2}' modeLast='{3}' modeLastType='{4}' ]",
                MemCode, CompCode, ModeFirstT == null ? "null" : ModeFirstT.Value.MyDt(),
                ModeTailT == null ? "null" : ModeTailT.Value.MyDt(), 
                ModeTailType == null ? "null" : ModeTailType.Value.ToString());

        }

        /// <summary>
        /// Insert td new member into the database.
        /// </summary>
        /// <param name="sqlNdb"></param>
        public void Insert(ISql sqlNdb)
        {
            var query = SqlAtt.GetInsertQuery(this, true);
            sqlNdb.ExecNon(query);
        }

        /// <summary>
        /// Update td new member into the database.
        /// </summary>
        /// <param name="sqlNdb"></param>
        public void Update(ISql sqlNdb)
        {
            var query = SqlAtt.GetUpdateQuery(this);
            sqlNdb.ExecNon(query);
        }


        /// <summary>
        /// Fetch tko member if it exists in database.
        /// </summary>
        /// <param name="sqlNdb"></param>
        /// <param name="memCode"></param>
        public static TgTmlMem Get(ISql sqlNdb, int memCode)
        {
            // PopulateSingle returns false when no row matches, and the method then returns null
            // instead of the half-filled template.
            var tm = new TgTmlMem(memCode);
            var query = SqlAtt.GetSelectQuery(tm);
            using (var dr = sqlNdb.Exec(query))
            {
                if (SqlAtt.PopulateSingle(tm, dr))
                    return tm;
                return null;
            }
        }

    }
}
