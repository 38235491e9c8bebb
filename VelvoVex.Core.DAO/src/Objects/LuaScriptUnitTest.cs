/*
 * Maps rows of the lua_script_unit_test table onto LuaScriptUnitTest objects and builds the SQL
 * that reads and writes them. A new record is made with the public constructor and written with
 * Insert, which takes the generated id back from the connection; it can later be changed with
 * Update. Stored rows come back through SelectList, which Select narrows to one id, and BulkInsert
 * joins many items into multi-row INSERT statements split by size. Update, Insert and BulkInsert
 * build their SQL from the SqlName attributes through SqlAtt, while SelectList uses its own
 * hard-coded column list, so both must change together when a column changes.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{

    [SqlName("lua_script_unit_test", false, true, false, false, false)]
    public class LuaScriptUnitTest : IDbCrud
    {

        /// <summary>
        /// Id has a private setter. It is filled from a database row, or after Insert from
        /// sql.LastInsertID, and stays 0 on a freshly constructed item.
        /// </summary>
        [SqlName("id", true, true, false, false, false)]
        public int Id { get; private set; }

        [SqlName("script_id", false, true, false, false, false)]
        public int ScriptId { get; private set; }

        [SqlName("name", false, true, false, false, false)]
        public string Name { get; set; }

        [SqlName("lua_input_expression", false, true, false, false, false)]
        public string LuaInputExpression { get; set; }

        [SqlName("lua_invariant_expresstion", false, true, false, false, false)]
        public string LuaInvariantExpresstion { get; set; }

        [SqlName("test_works", false, true, false, false, false)]
        public bool TestWorks { get; set; }

        [SqlName("test_t", false, true, false, false, false)]
        public DateTime? TestT { get; set; }

        [SqlName("exception_message", false, true, false, false, false)]
        public string ExceptionMessage { get; set; }

        /// <summary>
        /// Created and Updated are set only when the object is loaded by SelectList. Insert does
        /// not refresh them, so a newly inserted item keeps DateTime's default until it is selected
        /// again.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }

        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }

        public override string ToString()
        {
            // TestT is nullable and is formatted through MyDt. Created and Updated are left out of
            // this text.
            return String.Format("[LuaScriptUnitTest Id='{0}' ScriptId='{1}' Name='{2}' LuaInputExpression='{3}'" +
                                 " LuaInvariantExpresstion='{4}' TestWorks='{5}' TestT='{6}' ExceptionMessage='{7}'" +
                                 " ]", Id, ScriptId, Name, LuaInputExpression, LuaInvariantExpresstion, TestWorks, TestT.MyDt(), ExceptionMessage);
        }

        public string ToString_PrimaryKey()
        {
            return String.Format("[PK Id='{0}' ]", Id);
        }


        /// <summary>
        /// Construct a new item that can be inserted in to the database
        /// </summary>
        public LuaScriptUnitTest(int scriptId, string name, string luaInputExpression, string luaInvariantExpresstion, bool testWorks, DateTime? testT, string exceptionMessage)
        {
            // Id, Created and Updated keep their defaults here, so an item built this way is meant
            // for Insert rather than Update.
            this.ScriptId = scriptId;
            this.Name = name;
            this.LuaInputExpression = luaInputExpression;
            this.LuaInvariantExpresstion = luaInvariantExpresstion;
            this.TestWorks = testWorks;
            this.TestT = testT;
            this.ExceptionMessage = exceptionMessage;
        }

        /// <summary>
        /// Construct a new item using all fields
        /// </summary>
        private LuaScriptUnitTest(int id, int scriptId, string name, string luaInputExpression, string luaInvariantExpresstion, bool testWorks, DateTime? testT, string exceptionMessage, DateTime created, DateTime updated)
        {
            // This constructor is reached only from SelectList, which passes every column of a
            // stored row in SELECT order.
            this.Id = id;
            this.ScriptId = scriptId;
            this.Name = name;
            this.LuaInputExpression = luaInputExpression;
            this.LuaInvariantExpresstion = luaInvariantExpresstion;
            this.TestWorks = testWorks;
            this.TestT = testT;
            this.ExceptionMessage = exceptionMessage;
            this.Created = created;
            this.Updated = updated;
        }

        /// <summary>
        /// Update this event in the DB
        /// Sql.ExecNon
        /// </summary>
        public string Update(ISql sql)
        {
            // The executed SQL text is returned so callers can log it.
            String sqlStr = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(sqlStr);
            return sqlStr;
        }

        public string Insert(ISql sql)
        {
            // Passing includePrimaryKey false leaves id out of the statement so the database
            // assigns it. The new value is then read from LastInsertID and narrowed to int.
            String sqlStr = SqlAtt.GetInsertQuery(this, includePrimaryKey: false, insertOption: SqlAtt.EInsertOption.INSERT);
            sql.ExecNon(sqlStr);
            this.Id = (int) sql.LastInsertID;
            return sqlStr;
        }

        /// <summary>
        /// Select an object by its primary key from the database
        /// </summary>
        static public LuaScriptUnitTest Select(ISql sql, int id)
        {
            // Returns null when no row matches, and only the first row if more than one does.
            string where = "id = " + sql.Esc(id);
            List<LuaScriptUnitTest> listLuaScriptUnitTest = SelectList(sql, where);
            return (listLuaScriptUnitTest.Count == 0) ? null : listLuaScriptUnitTest[0];
        }

        /// <summary>
        /// Select a list of objects matching a where clause from the database
        /// </summary>
        static public List<LuaScriptUnitTest> SelectList(ISql sql, string? where=null)
        {
            List<LuaScriptUnitTest> items = new List<LuaScriptUnitTest>();
            var sqlSb = new StringBuilder();
            // The column order here must match the private constructor's parameter order, because
            // every field is read by ordinal position.
            sqlSb.Append("SELECT id, script_id, name, lua_input_expression, lua_invariant_expresstion, test_works, test_t, exception_message, created, updated FROM lua_script_unit_test");
            if (!String.IsNullOrEmpty(where))
            {
                sqlSb.Append(" WHERE ");
                sqlSb.Append(where);
            }

            int idx = 0;
            using (var reader = sql.Exec(sqlSb.ToString()))
            {
                while (reader.Read())
                {
                    // idx restarts at 0 for each row. For example, ordinal 6 is test_t, read with
                    // GetDateTimeN so that a NULL gives a null TestT, and ordinal 7 is
                    // exception_message, read with GetStringN.
                    idx = 0;
                    LuaScriptUnitTest item = new LuaScriptUnitTest(
                        reader.GetInt32(idx++)
                        ,reader.GetInt32(idx++)
                        ,reader.GetString(idx++)
                        ,reader.GetString(idx++)
                        ,reader.GetString(idx++)
                        ,reader.GetBoolean(idx++)
                        ,reader.GetDateTimeN(idx++)
                        ,reader.GetStringN(idx++)
                        ,reader.GetDateTime(idx++)
                        ,reader.GetDateTime(idx++)
                    );
                    items.Add(item);
                }
            }
            return items;
        }



        /// <summary>
        /// Save many items to DB using a single SQL.
        /// </summary>
        public static void BulkInsert(ISql sqlPar, IEnumerable<LuaScriptUnitTest> items, bool includePrimaryKey = false)
        {
            // Count() walks the sequence once before the loop walks it again. An empty sequence
            // sends nothing, and a null one throws ArgumentNullException from Count().
            if (items.Count() == 0)
            {
                return;
            }
            StringBuilder sql = new StringBuilder();
            foreach (var item in items)
            {
                // The first row of each batch gets the INSERT header from SqlAtt; later rows are
                // joined with a comma, so one statement carries many rows.
                if (sql.Length == 0) { sql.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, SqlAtt.EInsertOption.INSERT)); }
                else { sql.Append(", "); }
                sql.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // The size check runs after a row is appended, so a batch can pass 1047552
                // characters by up to one row. It is then executed and the builder is cleared, so
                // the next row starts a fresh header.
                if (sql.Length > 1047552)
                {
                    sqlPar.ExecNon(sql);
                    sql.Length = 0;
                }
            }
            // Sends the rows left after the last full batch. For example, ten small rows never
            // reach the limit and all go out here in one statement.
            if (sql.Length > 0)
            {
                sqlPar.ExecNon(sql);
            }
        }

    }
}
