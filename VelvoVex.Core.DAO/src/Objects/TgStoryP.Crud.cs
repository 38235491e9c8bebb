/*
 * Maps TgStoryP objects to and from rows of the tg_story_p table through an ISql connection.
 * SelectList builds a fixed SELECT over all 25 columns, with an optional filter, and passes each
 * reader row into the full-row constructor by column position. Select narrows that to a single
 * rec_id. Insert and Update get their statement text from SqlAtt, run it and return it, and Insert
 * then copies the generated key into RecId. A new record is built with the constructor that takes
 * no recId, so RecId stays 0 until Insert has run.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

#endregion

namespace VelvoVex.Core.DAO.Objects
{
    public partial class TgStoryP
    {
        /// <summary>
        /// Full-row constructor used by SelectList, with parameters in the same order as the
        /// columns of its SELECT; recType is assigned through _recType so the stored text is parsed
        /// into RecType.
        /// </summary>
        public TgStoryP( UInt64 recId, String compCode, Int32? memCode, String vehCode, Int32? vehRtid, Int16? site, String recType, DateTime t, Int64? origId, Int32 onDuty, String c0, Int32 c1, Int32 c2, Int32 c3, Int32 c4, String c5, UInt32 c6, String c7, Int32 c8, String c9, Int32? duty, Int32? agencyCode, Int64? flStory, Int32? rrJob, DateTime created)
        {
            this.RecId=recId;
            this.CompCode=compCode;
            this.MemCode=memCode;
            this.VehCode=vehCode;
            this.VehRtid=vehRtid;
            this.Site=site;
            this._recType=recType;
            this.T=t;
            this.OrigId=origId;
            this.OnDuty=onDuty;
            this.C0=c0;
            this.C1=c1;
            this.C2=c2;
            this.C3=c3;
            this.C4=c4;
            this.C5=c5;
            this.C6=c6;
            this.C7=c7;
            this.C8=c8;
            this.C9=c9;
            this.Duty=duty;
            this.AgencyCode=agencyCode;
            this.FlStory=flStory;
            this.RrJob=rrJob;
            this.Created=created;
        }

        /// <summary>
        /// Constructor for a record not yet stored: RecId keeps its default of 0 until Insert fills
        /// it in.
        /// </summary>
        public TgStoryP(String compCode, Int32? memCode, String vehCode, Int32? vehRtid, Int16? site, String recType, DateTime t, Int64? origId, Int32 onDuty, String c0, Int32 c1, Int32 c2, Int32 c3, Int32 c4, String c5, UInt32 c6, String c7, Int32 c8, String c9, Int32? duty, Int32? agencyCode, Int64? flStory, Int32? rrJob, DateTime created)
        {
            this.CompCode = compCode;
            this.MemCode = memCode;
            this.VehCode = vehCode;
            this.VehRtid = vehRtid;
            this.Site = site;
            this._recType = recType;
            this.T = t;
            this.OrigId = origId;
            this.OnDuty = onDuty;
            this.C0 = c0;
            this.C1 = c1;
            this.C2 = c2;
            this.C3 = c3;
            this.C4 = c4;
            this.C5 = c5;
            this.C6 = c6;
            this.C7 = c7;
            this.C8 = c8;
            this.C9 = c9;
            this.Duty = duty;
            this.AgencyCode = agencyCode;
            this.FlStory = flStory;
            this.RrJob = rrJob;
            this.Created = created;
        }

        public string Update(ISql sql)
        {
            // The statement text is produced by SqlAtt from this object's current values; it is
            // executed and also returned to the caller.
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        public string Insert(ISql sql)
        {
            string query = SqlAtt.GetInsertQuery(this);
            sql.ExecNon(query);
            // Copies the key generated for the new row into RecId, whose setter is private, so
            // after Insert the object can be used with Update or Select.
            this.RecId = (UInt64)sql.LastInsertID;
            return query;
        }

        public static TgStoryP Select(ISql sql, Int32 recId)
        {
            // recId is concatenated as a number, so 42 gives the filter "rec_id = 42".
            string where = "rec_id = " + recId;
            List<TgStoryP> list = SelectList(sql, where);
            // No matching row yields null; if several rows match, the first one read is returned.
            if (list.Count == 0)
            {
                return null;
            }

            return list[0];
        }

        public static List<TgStoryP> SelectList(ISql sql, string where = null)
        {
            List<TgStoryP> list = new List<TgStoryP>();

            // The column order here fixes the reader ordinals 0 to 24 used below, so adding or
            // reordering a column means changing both places and the full-row constructor.
            string query = "SELECT " +
                "rec_id, " +
                "comp_code, " +
                "mem_code, " +
                "veh_code, " +
                "veh_rtid, " +
                "site, " +
                "rec_type, " +
                "t, " +
                "orig_id, " +
                "on_duty, " +
                "c0, " +
                "c1, " +
                "c2, " +
                "c3, " +
                "c4, " +
                "c5, " +
                "c6, " +
                "c7, " +
                "c8, " +
                "c9, " +
                "duty, " +
                "agency_code, " +
                "fl_story, " +
                "rr_job, " +
                "created " +
                "FROM tg_story_p";
            // A null or empty filter selects every row of the table; otherwise the text is
            // appended unchanged after WHERE.
            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }

            // The using block disposes the reader once all rows are read, or if reading throws
            // partway.
            using (IRtMySqlDataReader rdr = sql.Exec(query))
            {
                while (rdr.Read())
                {
                    // The N-suffixed getters feed the nullable constructor parameters, such as
                    // mem_code or veh_code; the other columns are read as non-nullable values.
                    TgStoryP tgStoryP = new TgStoryP(rdr.GetUInt64(0), rdr.GetString(1), rdr.GetInt32N(2), rdr.GetStringN(3), rdr.GetInt32N(4), rdr.GetInt16N(5), rdr.GetString(6), rdr.GetDateTime(7), rdr.GetInt64N(8), rdr.GetInt32(9), rdr.GetString(10), rdr.GetInt32(11), rdr.GetInt32(12), rdr.GetInt32(13), rdr.GetInt32(14), rdr.GetString(15), rdr.GetUInt32(16), rdr.GetString(17), rdr.GetInt32(18), rdr.GetString(19), rdr.GetInt32N(20), rdr.GetInt32N(21), rdr.GetInt64N(22), rdr.GetInt32N(23), rdr.GetDateTime(24));
                    list.Add(tgStoryP);
                }
            }

            return list;
        }
    }


}
