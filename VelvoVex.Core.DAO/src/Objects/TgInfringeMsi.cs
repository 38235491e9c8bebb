/*
 * Maps rows of the tg_infringe_msi table to immutable objects and back. Each property carries the
 * name of the column it is read from and written to. Two enum properties are stored through string
 * shadow properties. Objects built in code are written with Insert or Update, which pass the
 * object to SqlAtt to get the statement. Objects read from the table come from SelectList through
 * the private constructor, which is the only constructor that also fills Created.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_infringe_msi")]
    public class TgInfringeMsi
    {
        [SqlName("rec_id", true, true)] public int RecId { get; private set; }
        [SqlName("mem_code")] public int MemCode { get; private set; }
        [SqlName("site_no")] public int SiteNo { get; private set; }
        [SqlName("veh_code")] public string VehCode { get; private set; }
        [SqlName("comp_code")] public string CompCode { get; private set; }
        [SqlName("t")] public DateTime T { get; private set; }
        [SqlName("code")] public string Code { get; private set; }

        /// <summary>
        /// The column holds text. The setter parses that text into InfringType, and the getter
        /// turns InfringType back into its description. Both the row reader and the statement
        /// builder go through this property, so it and InfringType always describe the same value.
        /// </summary>
        [SqlName("infring_type")]
        public string _infringType
        {
            get
            {
                return InfringType.GetEnumDescription();
            }

            set
            {
                InfringType = (EInfringType)EnumExtension.Parse(typeof(EInfringType), value);
            }
        }

        public EInfringType InfringType { get; private set; }

        /// <summary>
        /// This uses the same text-to-enum pairing as _infringType, here backing Msi.
        /// </summary>
        [SqlName("msi")]
        public string _msi
        {
            get
            {
                return Msi.GetEnumDescription();
            }

            set
            {
                Msi = (EMsi)EnumExtension.Parse(typeof(EMsi), value);
            }
        }

        public EMsi Msi { get; private set; }

        [SqlName("created", false, true, false, true)] public DateTime Created { get; private set; }

        public override string ToString()
        {
            return $"[TgInfringeMsi RecId='{RecId}' MemCode='{MemCode}' SiteNo='{SiteNo}' VehCode='{VehCode}' CompCode='{CompCode}' T='{T.MyDt()}' Code='{Code}' InfringType='{InfringType}' Msi='{Msi}' ]";
        }

        /// <summary>
        /// Created is not assigned here, so it keeps DateTime's default value. Only rows read back
        /// through the private constructor carry a stored one.
        /// </summary>
        public TgInfringeMsi(int recId, int memCode, int siteNo, string vehCode, string compCode, DateTime t, string code, EInfringType infringType, EMsi msi)
        {
            RecId = recId;
            MemCode = memCode;
            SiteNo = siteNo;
            VehCode = vehCode;
            CompCode = compCode;
            T = t;
            Code = code;
            InfringType = infringType;
            Msi = msi;
        }

        /// <summary>
        /// This is called only from SelectList. It assigns the string shadow properties rather than
        /// the enums, so the raw column text is parsed into InfringType and Msi while the object is
        /// built.
        /// </summary>
        private TgInfringeMsi(int recId, int memCode, int siteNo, string vehCode, string compCode, DateTime t, string code, string infringType, string msi, DateTime created)
        {
            RecId = recId;
            MemCode = memCode;
            SiteNo = siteNo;
            VehCode = vehCode;
            CompCode = compCode;
            T = t;
            Code = code;
            _infringType = infringType;
            _msi = msi;
            Created = created;
        }

        /// <summary>
        /// This returns the query text that was executed, so the caller can log or inspect it.
        /// </summary>
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// Like Update, this executes the generated statement and then returns its text.
        /// </summary>
        public string Insert(ISql sql)
        {
            string query = SqlAtt.GetInsertQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// This returns the first row SelectList finds, or null when none match. For example, recId
        /// 5 becomes the filter "rec_id = 5".
        /// </summary>
        public static TgInfringeMsi Select(ISql sql, int recId)
        {
            string where = $"rec_id = {recId}";
            List<TgInfringeMsi> list = SelectList(sql, where);
            if (list.Count == 0) return null;
            return list[0];
        }

        public static List<TgInfringeMsi> SelectList(ISql sql, string where = null)
        {
            List<TgInfringeMsi> list = new();
            string query = @"SELECT rec_id, mem_code, site_no, veh_code, comp_code, t, code, infring_type, msi, created FROM tg_infringe_msi";

            // The where text is appended unchanged after WHERE. A null or empty value reads every
            // row in the table.
            if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;

            int i = 0;

            using (IRtMySqlDataReader rdr = sql.Exec(query))
            {

                while (rdr.Read())
                {
                    i = 0;

                    // C# evaluates arguments left to right, so i++ walks columns 0 to 9 in the
                    // order of the SELECT list. Reordering either the column list or these reads
                    // breaks the mapping. veh_code is read with GetStringN, while the other text
                    // columns use GetString.
                    TgInfringeMsi curr = new(rdr.GetInt32(i++), rdr.GetInt32(i++), rdr.GetInt32(i++), rdr.GetStringN(i++), rdr.GetString(i++), rdr.GetDateTime(i++), rdr.GetString(i++), rdr.GetString(i++), rdr.GetString(i++), rdr.GetDateTime(i++));

                    list.Add(curr);
                }
            }
            return list;
        }
    }
}
