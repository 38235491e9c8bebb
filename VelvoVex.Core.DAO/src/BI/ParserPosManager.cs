//
// ParserPosMan: Manages the database state of various modules
// that parse through the database, persisting their 'top'
// data.
//

using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using static VelvoVex.Data.DataClients.MySqlConnector.SqlAtt;
using System;
using System.Collections.Generic;
using EInsertOption = VelvoVex.Data.DataClients.MySqlConnector.SqlAtt.EInsertOption;

namespace VelvoVex.Core.DAO.BI
{
    /// <summary>
    /// Keeps each parser's last-read auto-increment value in parser_pos. A row is keyed on module,
    /// instance and table.
    /// </summary>
    public static class ParserPosManager
    {
        private static HashSet<string> _checkRecordExists = new HashSet<string>();

        /// <summary>
        /// A missing row and a NULL column both give a null position.
        /// </summary>
        private static long? GetPositionFromDb(ISql sqlMain, ParserPos pos)
        {
            var sql = "SELECT end_last_parse_value FROM parser_pos WHERE module = " + sqlMain.Esc(pos.Module) +
                      " AND instance = " + sqlMain.Esc(pos.Instance) + " AND table_name = " + sqlMain.Esc(pos.TableName);

            using (var rs = sqlMain.Exec(sql))
            {
                if (rs.Read())                 
                    pos.EndLastParseValue = rs.GetInt64N(0);
                else
                    pos.EndLastParseValue = null;

                return pos.EndLastParseValue;
            }
        }


        public static void Delete(ISql _sqlMain, ParserPos pos)
        {
            string sql = "DELETE FROM parser_pos WHERE module = " +
                    _sqlMain.Esc(pos.Module) +
                      " AND instance = " + _sqlMain.Esc(pos.Instance) + " AND table_name = " + _sqlMain.Esc(pos.TableName);

            lock (_checkRecordExists)
            {
                _sqlMain.ExecNon(sql);
                _checkRecordExists.Remove(pos.GetKey());
            }
        }

        public static long? GetPositionMax(ISql sqlTable, ParserPos pos)
        {
            // The table and column names go into the SQL unescaped. An empty table makes MAX
            // return NULL, which gives a null position.
            string sql = "SELECT MAX(" + pos.AutoIntName + ") FROM " + pos.TableName;

            using (var rs = sqlTable.Exec(sql))
            {
                rs.Read();
                if (rs.IsDBNull(0))
                {
                    pos.EndLastParseValue = null;
                }
                else
                {
                    pos.EndLastParseValue = rs.GetInt64(0);
                }

                return pos.EndLastParseValue;
            }
        }

        //
        // Set our given position in the main database.
        public static string? SetPosition(ISql sqlMain, ParserPos pos)
        {
            // The lock guards the shared HashSet. The insert-ignore runs once per key per process,
            // and again after a Delete, so the UPDATE below has a row to hit.
            lock (_checkRecordExists)
            {
                if (_checkRecordExists.Contains(pos.GetKey()) == false)
                {
                    pos.Insert(sqlMain, EInsertOption.ignore);
                    _checkRecordExists.Add(pos.GetKey());
                }

                // With a null position the row is only ensured. Nothing is updated, and an empty
                // string is returned instead of the SQL text.
                if (pos.EndLastParseValue == null)
                {
                    return string.Empty;
                }

                var sql = "UPDATE parser_pos SET end_last_parse_value = " + pos.EndLastParseValue.ToString() +
                            " WHERE module = " + sqlMain.Esc(pos.Module) + " AND instance = " + sqlMain.Esc(pos.Instance) + " AND table_name = " + sqlMain.Esc(pos.TableName);

                sqlMain.ExecNon(sql);
                return sql;
            }
        }
        //
        // Retrieve the last position in the table (MAX auto int), this is otherwise not stored.
        public static ParserPos GetPositionAtEndOfLastRead(ISql sqlMain, ISql sqlTable, string module, string instance, string tableName, string autoIntName)
        {
            var pos = new ParserPos(module, instance, tableName, autoIntName);
            GetPositionAtEndOfLastRead(sqlMain, sqlTable, pos);
            return pos;
        }

        //
        // Retrieve the last position in the table (MAX auto int), this is otherwise not stored.
        public static long? GetPositionAtEndOfLastRead(ISql sqlMain, ISql sqlTable, ParserPos pos)
        {
            // A stored position wins. Only when none is stored does the position start at the
            // table's current MAX, so a new parser skips rows that already exist. An empty table
            // stores nothing, and the next call looks again.
            GetPositionFromDb(sqlMain, pos);
            if (pos.EndLastParseValue == null)
            {
                GetPositionMax(sqlTable, pos);
                SetPosition(sqlMain, pos);
            }

            return pos.EndLastParseValue;
        }
    }
}
