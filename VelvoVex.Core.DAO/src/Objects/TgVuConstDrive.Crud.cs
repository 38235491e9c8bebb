/*
 * Maps rows of the tg_vu_const_drive table to TgVuConstDrive objects and back, using an ISql
 * connection to run the statements. New objects are built with the public constructor, which has
 * no Id, and get their Id from Insert. Objects read by SelectList come through the private
 * constructor, which also sets Id and Created. Update, Insert and BulkInsert take their statement
 * text from SqlAtt helpers, and SelectList writes its own column list, so the SELECT columns and
 * the constructor arguments have to stay in step. Update and Insert return the SQL they ran.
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
    public partial class TgVuConstDrive : IDbCrud
    {
        #region BO constructor
        
        /// <summary>
        /// Builds an object that has not been stored yet: Id keeps its default of 0 and Created
        /// keeps default(DateTime) until the row is inserted or read back. The card types are given
        /// as nullable ECardType values and stored directly on the enum properties.
        /// </summary>
        [DebuggerStepThrough()]
        public TgVuConstDrive(
            int vehRtid, 
            string compCode, 
            string vehCode, 
            long tgCardImgRecId, 
            DateTime tConstDrive, 
            ECardType? driverCardType, 
            byte? driverCardNationNumeric, 
            byte? driverCardGeneration, 
            string driverCardNoShort, 
            string driverCardReplacement, 
            string driverCardRenewal, 
            ECardType? codriverCardType, 
            byte? codriverCardNationNumeric, 
            byte? codriverCardGeneration, 
            string codriverCardNoShort, 
            string codriverCardReplacement, 
            string codriverCardRenewal, 
            DateTime gnssT, 
            byte gnssAccuracy, 
            Decimal gnssLat, 
            Decimal gnssLon
        )
        {
            this.VehRtid = vehRtid;
            this.CompCode = compCode;
            this.VehCode = vehCode;
            this.TgCardImgRecId = tgCardImgRecId;
            this.TConstDrive = tConstDrive;
            this.DriverCardType = driverCardType;
            this.DriverCardNationNumeric = driverCardNationNumeric;
            this.DriverCardGeneration = driverCardGeneration;
            this.DriverCardNoShort = driverCardNoShort;
            this.DriverCardReplacement = driverCardReplacement;
            this.DriverCardRenewal = driverCardRenewal;
            this.CodriverCardType = codriverCardType;
            this.CodriverCardNationNumeric = codriverCardNationNumeric;
            this.CodriverCardGeneration = codriverCardGeneration;
            this.CodriverCardNoShort = codriverCardNoShort;
            this.CodriverCardReplacement = codriverCardReplacement;
            this.CodriverCardRenewal = codriverCardRenewal;
            this.GnssT = gnssT;
            this.GnssAccuracy = gnssAccuracy;
            this.GnssLat = gnssLat;
            this.GnssLon = gnssLon;
        }

        #endregion BO Constructor

        #region DAO Constructor

        /// <summary>
        /// Used only by SelectList to turn a result row into an object, with Id and Created taken
        /// from the database. The two card types arrive as the raw column strings and are assigned
        /// through _driverCardType and _codriverCardType, whose setters parse them into the
        /// ECardType properties; a null string leaves the enum null.
        /// </summary>
        [DebuggerStepThrough()]
        private TgVuConstDrive(
            uint id, 
            int vehRtid, 
            string compCode, 
            string vehCode, 
            long tgCardImgRecId, 
            DateTime tConstDrive, 
            string driverCardType, 
            byte? driverCardNationNumeric, 
            byte? driverCardGeneration, 
            string driverCardNoShort, 
            string driverCardReplacement, 
            string driverCardRenewal, 
            string codriverCardType, 
            byte? codriverCardNationNumeric, 
            byte? codriverCardGeneration, 
            string codriverCardNoShort, 
            string codriverCardReplacement, 
            string codriverCardRenewal, 
            DateTime gnssT, 
            byte gnssAccuracy, 
            Decimal gnssLat, 
            Decimal gnssLon, 
            DateTime created
        )
        {
            this.Id = id;
            this.VehRtid = vehRtid;
            this.CompCode = compCode;
            this.VehCode = vehCode;
            this.TgCardImgRecId = tgCardImgRecId;
            this.TConstDrive = tConstDrive;
            // Assigning the string property rather than DriverCardType is what turns the stored
            // text into the enum.
            this._driverCardType = driverCardType;
            this.DriverCardNationNumeric = driverCardNationNumeric;
            this.DriverCardGeneration = driverCardGeneration;
            this.DriverCardNoShort = driverCardNoShort;
            this.DriverCardReplacement = driverCardReplacement;
            this.DriverCardRenewal = driverCardRenewal;
            this._codriverCardType = codriverCardType;
            this.CodriverCardNationNumeric = codriverCardNationNumeric;
            this.CodriverCardGeneration = codriverCardGeneration;
            this.CodriverCardNoShort = codriverCardNoShort;
            this.CodriverCardReplacement = codriverCardReplacement;
            this.CodriverCardRenewal = codriverCardRenewal;
            this.GnssT = gnssT;
            this.GnssAccuracy = gnssAccuracy;
            this.GnssLat = gnssLat;
            this.GnssLon = gnssLon;
            this.Created = created;
        }
        #endregion DAO constructor

        #region Update
        [DebuggerStepThrough()]
        public string Update(ISql sql)
        {
            // The statement is built from the current property values; Id is not changed here.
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
            // includePrimaryKey is false, so the statement leaves out id and the database assigns
            // it.
            string sqlQuery = SqlAtt.GetInsertQuery(this, includePrimaryKey: false, insertOption: insertOption);
            sql.ExecNon(sqlQuery);
            // LastInsertID is read right after ExecNon on the same ISql, so it belongs to this
            // statement; it is cast to uint to fit Id.
            this.Id = (uint)sql.LastInsertID;
            return sqlQuery;
        }

        #endregion Insert

        #region Select
        #region SelectList
        [DebuggerStepThrough()]
        public static List<TgVuConstDrive> SelectList(ISql sql, string where = null)
        {
            List<TgVuConstDrive> list = new List<TgVuConstDrive>();
            
            // The column order here is the order in which the reader below consumes values by
            // index, so any column added or moved must be matched in the constructor call.
            string sqlQuery = @"SELECT id, veh_rtid, comp_code, veh_code, tg_card_img_rec_id, t_const_drive, driver_card_type, driver_card_nation_numeric, driver_card_generation, driver_card_no_short, driver_card_replacement, driver_card_renewal, codriver_card_type, codriver_card_nation_numeric, codriver_card_generation, codriver_card_no_short, codriver_card_replacement, codriver_card_renewal, gnss_t, gnss_accuracy, gnss_lat, gnss_lon, created FROM tg_vu_const_drive";

            // The where text is appended as given after " WHERE ", with no parameters; null or
            // empty returns every row.
            if (!string.IsNullOrEmpty(where)) sqlQuery += " WHERE " + where;
            
            int i = 0;
            using (IRtMySqlDataReader result = sql.Exec(sqlQuery))
            {
                while(result.Read())
                {
                    // i is reset for each row so that reading starts again at column 0.
                    i = 0;
                    
                    // C# evaluates these arguments in the order written, not in the parameter
                    // order, so each i++ takes the next column. Reordering these named arguments
                    // would pair values with the wrong columns even though the names still match.
                    // Nullable columns are read with the N variants (GetStringN, GetByteN), the
                    // others with the plain getters.
                    TgVuConstDrive bo = new TgVuConstDrive(
                        id: result.GetUInt32(i++),
                        vehRtid: result.GetInt32(i++),
                        compCode: result.GetString(i++),
                        vehCode: result.GetString(i++),
                        tgCardImgRecId: result.GetInt64(i++),
                        tConstDrive: result.GetDateTime(i++),
                        driverCardType: result.GetStringN(i++),
                        driverCardNationNumeric: result.GetByteN(i++),
                        driverCardGeneration: result.GetByteN(i++),
                        driverCardNoShort: result.GetStringN(i++),
                        driverCardReplacement: result.GetStringN(i++),
                        driverCardRenewal: result.GetStringN(i++),
                        codriverCardType: result.GetStringN(i++),
                        codriverCardNationNumeric: result.GetByteN(i++),
                        codriverCardGeneration: result.GetByteN(i++),
                        codriverCardNoShort: result.GetStringN(i++),
                        codriverCardReplacement: result.GetStringN(i++),
                        codriverCardRenewal: result.GetStringN(i++),
                        gnssT: result.GetDateTime(i++),
                        gnssAccuracy: result.GetByte(i++),
                        gnssLat: result.GetDecimal(i++),
                        gnssLon: result.GetDecimal(i++),
                        created: result.GetDateTime(i++)
                    );

                    list.Add(bo);
                }
            }
            
            return list;
        }

        [DebuggerStepThrough()]
        public static TgVuConstDrive Select(ISql sql, uint id)
        {
            // The id is passed through sql.Esc before it is joined into the WHERE text.
            string where = "id = " + sql.Esc(id);
            List<TgVuConstDrive> list = SelectList(sql, where);
            // No match returns null; otherwise the first row read is returned.
            if (list.Count == 0) return null;
            return list[0];
        } 
        #endregion SelectList
        #endregion Select

        #region Other
        [DebuggerStepThrough()]
        public static void BulkInsert(ISql sql, IEnumerable<TgVuConstDrive> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
        {
            // A null or empty sequence returns without touching the database. Unlike Insert, this
            // method leaves each item's Id unchanged.
            if (items == null || items.Count() == 0)
            {
                return;
            }
            
            StringBuilder sqlQuery = new StringBuilder();
            foreach (TgVuConstDrive item in items)
            {
                // An empty buffer means a new statement, so the header is written from the current
                // item; every later item in the same statement is joined with ", ".
                // includePrimaryKey goes to both the header and each row so the column list and
                // the values agree.
                if (sqlQuery.Length == 0) 
                {
                    sqlQuery.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else
                {
                    sqlQuery.Append(", ");
                }

                sqlQuery.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // The check runs after a row is added, so a flushed statement holds that row and
                // can go past 1047552 characters by up to one row's length. For example, if the
                // buffer is at 1047000 and the next row adds 600, the buffer reaches 1047600 and
                // is sent, the buffer is cleared, and the next item starts a new header.
                if (sqlQuery.Length > 1047552)
                {
                    sql.ExecNon(sqlQuery);
                    sqlQuery.Length = 0;
                }
            }

            // Sends whatever rows are left after the last flush; nothing runs if the final row
            // itself caused a flush.
            if (sqlQuery.Length > 0)
            {
                sql.ExecNon(sqlQuery);
            }
        }

        #endregion Other
    }
}
