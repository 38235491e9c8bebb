/*
 * Maps one row of the wf_import table to an object and reads or writes it through an ISql
 * connection. SelectList builds the SELECT with an optional raw WHERE clause and fills each
 * instance through the private constructor. Select picks one row by rec_id, Insert stores a new
 * row and records its generated key, and Update writes the current values back. Every property has
 * a private setter, so values are fixed when the instance is constructed or loaded.
 */
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("wf_import", false, true, false, false, false)]
    public class WfImport
    {
        #region Data Members
        /// <summary>
        /// Set only by the private constructor or by Insert from LastInsertID. It is 0 on a new
        /// instance until that instance is inserted.
        /// </summary>
        [SqlName("rec_id", true, true, false, false, false)]
        public int RecId
        {
            get;
            private set;
        }

        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; private set; }

        [SqlName("driver_no", false, true, false, false, false)]
        public string DriverNo { get; private set; }

        [SqlName("mem_code", false, true, false, false, false)]
        public int? MemCode { get; private set; }

        [SqlName("veh_code", false, true, false, false, false)]
        public string VehCode { get; private set; }

        [SqlName("min_t", false, true, false, false, false)]
        public DateTime MinT { get; private set; }

        [SqlName("max_t", false, true, false, false, false)]
        public DateTime MaxT { get; private set; }

        [SqlName("json_data", false, true, false, false, false)]
        public string JsonData { get; private set; }

        [SqlName("processed", false, true, false, false, false)]
        public bool? Processed { get; private set; }

        [SqlName("created", false, true, false, true, false)]
        public DateTime Created
        {
            get;
            private set;
        }

        #endregion
        #region Generated Methods

		public override string ToString()
		{
			// Created is not part of the text. MinT and MaxT go through MyDt.
			return String.Format("[WfImport RecId='{0}' CompCode='{1}' DriverNo='{2}' MemCode='{3}' VehCode='{4}' MinT='{5}' MaxT='{6}' JsonData='{7}' Processed='{8}' ]", RecId, CompCode, DriverNo, MemCode, VehCode, MinT.MyDt(), MaxT.MyDt(), JsonData, Processed);
		}

        /// <summary>
        /// Builds a row that is not yet stored. RecId and Created stay at their defaults.
        /// </summary>
        public WfImport(string compCode, string driverNo, int? memCode, string vehCode, DateTime minT, DateTime maxT, string jsonData, bool? processed)
		{
			CompCode = compCode;
			DriverNo = driverNo;
			MemCode = memCode;
			VehCode = vehCode;
			MinT = minT;
			MaxT = maxT;
			JsonData = jsonData;
			Processed = processed;
		}

        /// <summary>
        /// Called from SelectList with its arguments in the SELECT's column order.
        /// </summary>
        private WfImport(int recId, string compCode, string driverNo, int? memCode, string vehCode, DateTime minT, DateTime maxT, string jsonData, bool? processed, DateTime created)
		{
			RecId = recId;
			CompCode = compCode;
			DriverNo = driverNo;
			MemCode = memCode;
			VehCode = vehCode;
			MinT = minT;
			MaxT = maxT;
			JsonData = jsonData;
			Processed = processed;
			Created = created;
		}

        public string Update(ISql sql)
		{
			// Because every setter is private, Update writes back the values the instance was
			// constructed or loaded with.
			string q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}

        public string Insert(ISql sql)
		{
			// The insert option is fixed to Ignore here, and this class has no overload that takes
			// a different one.
			string q = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.Ignore);
			sql.ExecNon(q);
			RecId = (int)sql.LastInsertID;

			return q;
		}

        public static WfImport Select(ISql sql, int recId)
		{
			// Returns the first row whose rec_id matches, or null when none does.
			string q = "rec_id = " + sql.Esc(recId);
			List<WfImport> l = SelectList(sql, q);
			if (l.Count == 0)
			{
				return null;
			}
			return l[0];
		}

        public static List<WfImport> SelectList(ISql sql, string where = null)
        {
			List<WfImport> l = new List<WfImport>();

			string q = "SELECT rec_id, comp_code, driver_no, mem_code, veh_code, min_t, max_t, json_data, processed, created FROM wf_import";
			// The where text is appended verbatim, and null or empty returns every row.
			if (String.IsNullOrEmpty(where) == false )
			{
				q += " WHERE " + where;
			}
			int c = 0;
			using (IRtMySqlDataReader reader = sql.Exec(q))
			{
				while(reader.Read())
				{
					// mem_code, veh_code and processed are read with the N-suffixed getters, and
					// the other columns with the plain ones. The read order must follow the
					// constructor's parameter order.
					c = 0;
					WfImport t = new WfImport(reader.GetInt32(c++), reader.GetString(c++), reader.GetString(c++), reader.GetInt32N(c++), reader.GetStringN(c++), reader.GetDateTime(c++), reader.GetDateTime(c++), reader.GetString(c++), reader.GetBooleanN(c++), reader.GetDateTime(c++));
					l.Add(t);
				}
			}
			return l;
		}

        #endregion
    }
}
