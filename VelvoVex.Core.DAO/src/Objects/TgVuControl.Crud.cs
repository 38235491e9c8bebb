/*
 * Maps rows of the tg_vu_control table to TgVuControl objects and back through an ISql connection,
 * following the same pattern as the other objects in this namespace. The public constructor builds
 * an unsaved object whose RecId comes from Insert. SelectList reads rows by column index into the
 * private constructor. Both Select overloads build a WHERE text and take the first row from
 * SelectList. BulkInsert joins many rows into INSERT statements that are split by size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    public partial class TgVuControl : IDbCrud
    {
        #region BO constructor
        
        /// <summary>
        /// Builds an object without RecId or Created. The card type is a non-nullable ECardType, so
        /// every object has one.
        /// </summary>
        [DebuggerStepThrough()]
        public TgVuControl(
            string compCode, 
            string vehCode, 
            Int32 vehRtid, 
            DateTime t, 
            bool flagCardDownload, 
            bool flagVuDownload, 
            bool flagPrintout, 
            bool flagDisplayUsed, 
            ECardType cardType, 
            string cardNoShort, 
            string cardNoEnd, 
            DateTime? downloadBegin, 
            DateTime? downloadEnd
        )
        {
            this.CompCode = compCode;
            this.VehCode = vehCode;
            this.VehRtid = vehRtid;
            this.T = t;
            this.FlagCardDownload = flagCardDownload;
            this.FlagVuDownload = flagVuDownload;
            this.FlagPrintout = flagPrintout;
            this.FlagDisplayUsed = flagDisplayUsed;
            this.CardType = cardType;
            this.CardNoShort = cardNoShort;
            this.CardNoEnd = cardNoEnd;
            this.DownloadBegin = downloadBegin;
            this.DownloadEnd = downloadEnd;
        }

        #endregion BO Constructor

        #region DAO Constructor

        /// <summary>
        /// Called only from SelectList. The card type comes in as the stored string and is assigned
        /// to _cardType, whose setter parses it into CardType.
        /// </summary>
        [DebuggerStepThrough()]
        private TgVuControl(
            Int32 recId, 
            string compCode, 
            string vehCode, 
            Int32 vehRtid, 
            DateTime t, 
            bool flagCardDownload, 
            bool flagVuDownload, 
            bool flagPrintout, 
            bool flagDisplayUsed, 
            string cardType, 
            string cardNoShort, 
            string cardNoEnd, 
            DateTime? downloadBegin, 
            DateTime? downloadEnd, 
            DateTime created
        )
        {
            this.RecId = recId;
            this.CompCode = compCode;
            this.VehCode = vehCode;
            this.VehRtid = vehRtid;
            this.T = t;
            this.FlagCardDownload = flagCardDownload;
            this.FlagVuDownload = flagVuDownload;
            this.FlagPrintout = flagPrintout;
            this.FlagDisplayUsed = flagDisplayUsed;
            this._cardType = cardType;
            this.CardNoShort = cardNoShort;
            this.CardNoEnd = cardNoEnd;
            this.DownloadBegin = downloadBegin;
            this.DownloadEnd = downloadEnd;
            this.Created = created;
        }
        #endregion DAO constructor

        #region Update
        [DebuggerStepThrough()]
        public string Update(ISql sql)
        {
            string sqlQuery = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(sqlQuery);
            return sqlQuery;
        }

        #endregion Update

        #region Insert
        [DebuggerStepThrough()]
        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.Normal);
        }

        [DebuggerStepThrough()]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            string sqlQuery = SqlAtt.GetInsertQuery(this, includePrimaryKey: false, insertOption: insertOption);
            sql.ExecNon(sqlQuery);
            // The insert id is cast to int to match RecId, and is read right after the statement
            // on the same connection.
            this.RecId = (int)sql.LastInsertID;
            return sqlQuery;
        }

        #endregion Insert

        #region Select
        #region SelectList
        [DebuggerStepThrough()]
        public static List<TgVuControl> SelectList(ISql sql, string where = null)
        {
            List<TgVuControl> list = new List<TgVuControl>();
            
            string sqlQuery = @"SELECT rec_id, comp_code, veh_code, veh_rtid, t, flag_card_download, flag_vu_download, flag_printout, flag_display_used, card_type, card_no_short, card_no_end, download_begin, download_end, created FROM tg_vu_control";

            if (!string.IsNullOrEmpty(where)) sqlQuery += " WHERE " + where;
            
            int i = 0;
            using (IRtMySqlDataReader result = sql.Exec(sqlQuery))
            {
                while(result.Read())
                {
                    i = 0;
                    
                    // The i++ arguments are evaluated in the order written and must follow the
                    // SELECT column order above. card_type, card_no_short and card_no_end are read
                    // with GetString, while only download_begin and download_end use the nullable
                    // GetDateTimeN.
                    TgVuControl bo = new TgVuControl(
                        recId: result.GetInt32(i++),
                        compCode: result.GetString(i++),
                        vehCode: result.GetString(i++),
                        vehRtid: result.GetInt32(i++),
                        t: result.GetDateTime(i++),
                        flagCardDownload: result.GetBoolean(i++),
                        flagVuDownload: result.GetBoolean(i++),
                        flagPrintout: result.GetBoolean(i++),
                        flagDisplayUsed: result.GetBoolean(i++),
                        cardType: result.GetString(i++),
                        cardNoShort: result.GetString(i++),
                        cardNoEnd: result.GetString(i++),
                        downloadBegin: result.GetDateTimeN(i++),
                        downloadEnd: result.GetDateTimeN(i++),
                        created: result.GetDateTime(i++)
                    );

                    list.Add(bo);
                }
            }
            
            return list;
        }

        [DebuggerStepThrough()]
        public static TgVuControl Select(ISql sql, int recId)
        {
            // Looks up by rec_id, the key that Insert fills; returns null when there is no row.
            string where = "rec_id = " + sql.Esc(recId);
            List<TgVuControl> list = SelectList(sql, where);
            if (list.Count == 0) return null;
            return list[0];
        } 
        #endregion SelectList

        [DebuggerStepThrough()]
        public static TgVuControl Select(ISql sql, string compCode, string vehCode, DateTime t) 
        {
            // The three values are each passed through sql.Esc and combined with AND. There is no
            // ORDER BY, so if several rows match, the returned object is the first one the reader
            // yields.
            string where = "comp_code = " + sql.Esc(compCode) + " AND veh_code = " + sql.Esc(vehCode) + " AND t = " + sql.Esc(t);
            List<TgVuControl> list = SelectList(sql, where);
            if (list.Count == 0) return null;
            return list[0];
        }
        #endregion Select

        #region Other
        [DebuggerStepThrough()]
        public static void BulkInsert(ISql sqlPar, IEnumerable<TgVuControl> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
        {
            // An empty sequence returns with no statement sent; items is enumerated once here and
            // again in the loop.
            if (items.Count() == 0)
            {
                return;
            }
            
            StringBuilder sqlQuery = new StringBuilder();
            foreach (TgVuControl item in items)
            {
                if (sqlQuery.Length == 0) 
                {
                    sqlQuery.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else
                {
                    sqlQuery.Append(", ");
                }

                sqlQuery.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // Same size rule as the other BulkInsert methods: once the buffer is over 1047552
                // characters after a row is added, the statement is sent and the next item starts
                // a new header. RecId is not filled in on the items.
                if (sqlQuery.Length > 1047552)
                {
                    sqlPar.ExecNon(sqlQuery);
                    sqlQuery.Length = 0;
                }
            }

            if (sqlQuery.Length > 0)
            {
                sqlPar.ExecNon(sqlQuery);
            }
        }

        #endregion Other
    }
}
