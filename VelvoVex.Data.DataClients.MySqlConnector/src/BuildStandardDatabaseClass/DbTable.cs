/*
 * Turns the text of one MySQL CREATE TABLE statement into the C# source of a CRUD class, returned
 * as a string. The constructor first cleans the schema text. It then splits the text into the
 * header outside the outer parentheses and the column list inside, takes the table name from the
 * header, and parses each top-level comma-separated entry into a DbColumn. A fixed series of
 * emitter methods then appends to one shared StringBuilder: properties, ToString helpers,
 * constructors, Insert/Update, Select methods, bulk insert, a per-class cache and SQL field names.
 * Every emitter after AddProperties reads the column list it fills, so AddProperties must run
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VelvoVex.Data.DataClients.MySqlConnector.BuildStandardDatabaseClass {

    /// <summary>
    /// Does all its work in the constructor; afterwards an instance is read only through ClassOut
    /// and ClassName.
    /// </summary>
    public class DbTable {

        /// <summary>
        /// Holds the header text and column text while the constructor runs, then the full
        /// generated source once the constructor reaches its end.
        /// </summary>
        public string ClassOut { get; private set; }

        /// <summary>
        /// Recomputed from _tableName through Common.CamelCaseUp on each read, so it means
        /// something only after GetTableName has run.
        /// </summary>
        public string ClassName {
            get {
                return Common.CamelCaseUp(_tableName);
            }
        }

        /// <summary>
        /// Schema text after RemoveComments, with backticks removed and every CR and LF turned into
        /// a space, so the whole statement sits on one line.
        /// </summary>
        string _schemaClean;

        /// <summary>
        /// Text outside the outermost parentheses: CREATE TABLE, the name and any trailing table
        /// options. GetTableName reads the name from it.
        /// </summary>
        string _tableDef;
        /// <summary>
        /// Text inside the outermost parentheses: the column and key entries that AddProperties
        /// splits on top-level commas.
        /// </summary>
        string _tableContent;
        /// <summary>
        /// Receives every fragment of the generated source in emission order; the constructor
        /// copies it to ClassOut at the end.
        /// </summary>
        StringBuilder _tableOut = new StringBuilder();
        /// <summary>
        /// When set, Update and Insert are emitted as throwing stubs and no BulkInsert is emitted.
        /// The public constructor then appears only if its parameter list equals the full one.
        /// </summary>
        bool _readOnly;
        /// <summary>
        /// Only handed on to each DbColumn constructor.
        /// </summary>
        bool _nonPrimaryFieldsReadWrite;
        /// <summary>
        /// True when any parsed column is auto-increment. Generated inserts then leave primary-key
        /// values out, and BulkInsert's includePrimaryKey defaults to false.
        /// </summary>
        bool _autoIncrement;
        string _tableName;
        string _nameSpace;

        /// <summary>
        /// Each inner list holds the columns of one unique key. Each gets its own Select overload
        /// (or Select_ method, where its types repeat an earlier Select's) and cache prefix.
        /// </summary>
        public List<List<DbColumn>> _uniqueKeys = new List<List<DbColumn>>();

        /// <summary>
        /// Parsed columns in schema order, keeping only those whose doNotUse was false when built.
        /// The SELECT list, the reader ordinals in PopRec and the full constructor's arguments all
        /// follow this order.
        /// </summary>
        List<DbColumn> _fieldItems;

        /// <summary>
        /// Expects schema to hold a single CREATE TABLE statement. Everything is generated here,
        /// and readOnly and nonPrimaryFieldsReadWrite only steer what is emitted.
        /// </summary>
        public DbTable
            (string schema, bool readOnly, bool nonPrimaryFieldsReadWrite,
            string namespaceIn =
            "VelvoVex.Core.Models.Db") {

            _readOnly = readOnly;
            _nameSpace = namespaceIn;
            _nonPrimaryFieldsReadWrite = nonPrimaryFieldsReadWrite;

            // Comments are stripped while line breaks still exist, because RemoveComments works
            // line by line. Once newlines become spaces, a -- comment could no longer be bounded
            // to its own line.
            _schemaClean = RemoveComments(schema);
            _schemaClean = _schemaClean
                .Replace("`", "")
                .Replace("\n", " ")
                .Replace("\r", " ");

            // GetTableContent must run before GetTableName, which reads the _tableDef it fills.
            GetTableContent();
            ClassOut = $"{_tableDef}\r\n\r\n{_tableContent}";

            GetTableName();

            _tableOut.Append(
                @"using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Text;
using System.Linq;
");

            _tableOut.AppendFormat("\r\nnamespace {0} {{\r\n", _nameSpace);

            // The generated header stamps DateTime.Now, so two runs over the same schema give
            // different output.
            _tableOut.Append(
@"
/*
 * ------------------------------------------------------
 * Class created by class 'BuildStandardDatabaseClass'
 *   in solution VelvoVex.Data.DataClients.MySqlConnector.
 *   @ '" +
DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") +
@"'
 * ------------------------------------------------------
 */

");


            // Emits an empty partial class of the same name ahead of the generated one, as the
            // place for hand-written members.
            AddExtensionTemplate();

            _tableOut.AppendFormat(@"/// <summary>
/// Crud Class for database table {0}
/// </summary>
", _tableName);

            // The attribute and the class declaration are written in two parts, giving
            // [SqlName("table")] directly above public partial class Name : IDbCrud {.
            _tableOut.AppendFormat("[SqlName(\"{0}\"", _tableName);

            _tableOut.AppendFormat(")]\r\npublic partial class {0} : IDbCrud {{\r\n\r\n", Common.CamelCaseUp(_tableName));

            // Fills _fieldItems and appends the property text. It must precede the _autoIncrement
            // line and all later emitters, which read _fieldItems.
            AddProperties();

            _autoIncrement = _fieldItems.Where(x => x.autoIncrement).Count() != 0;

            // The remaining emitters only read fields and append text, so their order decides only
            // the layout of members in the generated class.
            AddPrimaryKeyICrud();
            AddToString();
            AddConstructors();
            AddCrud();
            AddSelectMethods();
            AddStaticBulkInsert();
            AddAutoCache();
            AddFieldNames();

            // Closes the generated class and then the namespace opened above.
            _tableOut.Append("\r\n}\r\n}\r\n");

            ClassOut = _tableOut.ToString();
        }

        void AddExtensionTemplate() {

            _tableOut.AppendFormat("// Please add user extensions here.");
            _tableOut.AppendFormat("\r\npublic partial class {0} {{\r\n", Common.CamelCaseUp(_tableName));
            _tableOut.AppendFormat("\r\n}}\r\n\r\n");
        }

        /// <summary>
        /// Emits ToString_PrimaryKey, which formats only primary-key columns. For primary keys Id
        /// at index 0 and Code, the output is return string.Format("[PK Id='{0}' Code='{1}' ]",
        /// Id…, Code…); where each argument is the property name followed by its ToStringModifer
        /// text.
        /// </summary>
        void AddPrimaryKeyICrud() {
            _tableOut.AppendFormat(
@"/// <summary>
/// method to satisfy ICrud {0}
/// </summary>
", _tableName);

            _tableOut.AppendLine("[DebuggerStepThrough]");

            _tableOut.Append(@"public string ToString_PrimaryKey() {
");
            _tableOut.AppendFormat("return string.Format(\"[PK ");

            // n numbers the placeholders by primary-key count, while a walks all columns. A space
            // goes before each placeholder except the one for the column at index 0.
            int n = 0;

            for (int a = 0; a < _fieldItems.Count; ++a) {

                DbColumn item = _fieldItems[a];

                if (item.primaryKey) {

                    if (a != 0) _tableOut.Append(" ");

                    _tableOut.AppendFormat(
                        "{0}='{{{1}}}'", item.nameProperty, n++);
                }
            }

            _tableOut.Append(" ]\",\r\n");
            bool first = true;
            // Uses the same filter and order as the first pass, so argument k lines up with
            // placeholder {k}.
            for (int a = 0; a < _fieldItems.Count; ++a) {
                DbColumn item = _fieldItems[a];
                if (item.primaryKey) {
                    if (first)
                        first = false;
                    else
                        _tableOut.Append(", ");
                    _tableOut.AppendFormat(
                        "{0}{1}", item.nameProperty, item.ToStringModifer);
                }
            }
            _tableOut.Append(");\r\n");
            _tableOut.Append(
@"}

");
        }

        /// <summary>
        /// Drops blank lines and lines starting with --, and cuts other lines at their first --.
        /// For example, "  id INT, -- key" becomes "id INT, ". Lines are rejoined with CRLF, so the
        /// caller still sees the line breaks.
        /// </summary>
        string RemoveComments(string schema) {
            StringBuilder sb = new StringBuilder();
            string[] items = schema.Split(new char[] { '\r', '\n' });

            foreach (string item in items) {
                string itemTrim = item.Trim();
                if (itemTrim.Length == 0)
                    continue;
                if (itemTrim.StartsWith("--"))
                    continue;

                // A line holding -- is trimmed and then truncated there; a line without it is kept
                // untrimmed.
                if (itemTrim.Contains("--")) {
                    int posComment = itemTrim.IndexOf("--");
                    itemTrim = itemTrim.Substring(0, posComment);
                    sb.AppendFormat("{0}\r\n", itemTrim);
                } else
                    sb.Append(item + "\r\n");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Emits up to two constructors. The public one takes every column except auto-timestamp
        /// and auto-increment ones, typed with the column type. The full one takes every column in
        /// _fieldItems order, with enum columns typed as string, and PopRec passes exactly this
        /// list. For columns A (auto-increment), B and C (auto-timestamp), the public constructor
        /// takes only B, and the full one takes A, B and C.
        /// </summary>
        void AddConstructors() {

            _tableOut.AppendLine("");
            _tableOut.AppendLine("#region Constructors");
            _tableOut.AppendLine("");

            var itemsForAuto = _fieldItems
                .Where(x => !x.doNotUse && !x.autoTimestamp && !x.autoIncrement);

            string itemsForAutoString = string.Join(", ", itemsForAuto
                .Select(x => string.Format("{0} {1}",
                    x.type, x.nameVariable
                ))
                .ToArray());

            var itemsForFull = _fieldItems
                .Where(x => !x.doNotUse);

            string itemsForFullString = string.Join(", ", itemsForFull
                .Select(x => string.Format(
                    "{0} {1}", (
                    x.enumStringOut == "" ? x.type : "string"), x.nameVariable
                ))
                .ToArray());


            // The two lists match when no column is auto-increment, auto-timestamp or enum. One
            // constructor then serves both uses and is emitted as public, even for read-only
            // tables.
            if (!_readOnly || (itemsForAutoString == itemsForFullString)) {
                // pub const auto insert
                _tableOut.AppendFormat(
    @"/// <summary>
/// Public Constructor of {0}
/// </summary>
", _tableName);

                _tableOut.AppendLine("[DebuggerStepThrough]");

                _tableOut.AppendFormat(
    "public {0}({1}) {{\r\n", Common.CamelCaseUp(_tableName),
    itemsForAutoString);

                _tableOut.AppendFormat("{0}",
                    string.Join("\r\n", itemsForAuto
                .Select(x => string.Format(
                    "this.{0} = {1};", x.nameProperty, x.nameVariable))
                .ToArray()));

                _tableOut.Append("\r\n}\r\n\r\n");
            }

            // parse construct with enums
            if (itemsForAutoString != itemsForFullString) {
                // This private constructor is what PopRec calls whenever the lists differ.
                _tableOut.AppendFormat(
        @"/// <summary>
/// Private Constructor of {0}
/// </summary>
", _tableName);

                _tableOut.AppendLine("[DebuggerStepThrough]");

                _tableOut.AppendFormat(
                    "private {0}({1}) {{\r\n", Common.CamelCaseUp(_tableName),
                    itemsForFullString);

                // Enum columns are assigned to the field named _ plus their variable name rather
                // than to the property, taking the string parameter.
                _tableOut.AppendFormat("{0}",
                    string.Join("\r\n", itemsForFull
                    .Select(x => string.Format(
                        "this.{0} = {1};",
                        (x.enumStringOut == "" ? x.nameProperty : "_" + x.nameVariable),
                        x.nameVariable)
                    )
                .ToArray()));

                _tableOut.Append("\r\n}\r\n\r\n");
            }

            _tableOut.AppendLine("");
            _tableOut.AppendLine("#endregion");
            _tableOut.AppendLine("");
        }

        /// <summary>
        /// Emits Update and two Insert overloads. On a read-only table both throw. Otherwise they
        /// build the query through SqlAtt, run it with ExecNon and return the query text, and
        /// Insert(sql) forwards to the overload with SqlAtt.EInsertOption.Insert.
        /// </summary>
        void AddCrud() {

            _tableOut.AppendLine("");
            _tableOut.AppendLine("#region Insert & Update");
            _tableOut.AppendLine("");

            if (_readOnly) {
                _tableOut.AppendFormat(
        @"/// <summary>
/// UPDATE {0}
/// </summary>
", _tableName);

                _tableOut.AppendLine("[DebuggerStepThrough]");

                _tableOut.Append(
@"public string Update(ISql sql) {
throw new Exception(""Cannot UPDATE, this table is read-only."");
}

");

                _tableOut.AppendFormat(
        @"/// <summary>
/// INSERT {0}
/// </summary>
", _tableName);

                _tableOut.AppendLine("[DebuggerStepThrough]");

                _tableOut.Append(
@"public string Insert(ISql sql) {");

                _tableOut.Append(
@"throw new Exception(""Cannot INSERT, this table is read-only."");
}

");
            } else {

                _tableOut.AppendFormat(
        @"/// <summary>
/// UPDATE {0}
/// </summary>
", _tableName);

                _tableOut.AppendLine("[DebuggerStepThrough]");

                _tableOut.Append(
@"public string Update(ISql sql) {
string query = SqlAtt.GetUpdateQuery(this);
sql.ExecNon(query);
return query;
}

");


                _tableOut.AppendFormat(
        @"/// <summary>
/// INSERT {0}
/// </summary>
", _tableName);

                _tableOut.AppendLine("[DebuggerStepThrough]");

                _tableOut.Append(
@"public string Insert(ISql sql) {");

                _tableOut.Append(
@"return Insert(sql, SqlAtt.EInsertOption.Insert);
}

");

                _tableOut.AppendFormat(
        @"/// <summary>
/// INSERT {0}
/// </summary>
", _tableName);

                _tableOut.AppendLine("[DebuggerStepThrough]");

                _tableOut.Append(
@"public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {");



                // includePrimaryKey is false whenever any column is auto-increment, leaving
                // primary-key values to the database; the loop below then reads the new id back.
                _tableOut.AppendFormat(
@"
string query = SqlAtt.GetInsertQuery(this, includePrimaryKey: {0}, insertOption: insertOption);
sql.ExecNon(query);
", (_autoIncrement?"false":"true"));


                // Only the first auto-increment column receives sql.LastInsertID, cast to its
                // property type.
                foreach (DbColumn item in _fieldItems) {
                    if (item.autoIncrement) {
                        _tableOut.AppendFormat(
@"{0} = ({1})sql.LastInsertID;
", item.nameProperty, item.type);
                        break;
                    }
                }
                _tableOut.Append(
@"return query;
}

");

            }

            _tableOut.AppendLine("");
            _tableOut.AppendLine("#endregion");
            _tableOut.AppendLine("");
        }

        /// <summary>
        /// Emits ToString over all columns except auto-timestamp ones, using the placeholder scheme
        /// of ToString_PrimaryKey, e.g. "[Name Id='{0}' Title='{1}' ]" for a class named Name.
        /// </summary>
        void AddToString() {

            _tableOut.AppendLine("");
            _tableOut.AppendLine("#region ToString");
            _tableOut.AppendLine("");

            _tableOut.AppendFormat(
@"/// <summary>
/// Row values for table {0}
/// </summary>
", _tableName);

            _tableOut.AppendLine("[DebuggerStepThrough]");

            _tableOut.AppendFormat(
@"public override string ToString() {{
  return string.Format(""[{0} ",
 Common.CamelCaseUp(_tableName));


            int n = 0;

            for (int a = 0; a < _fieldItems.Count; ++a) {

                DbColumn item = _fieldItems[a];

                // Auto-timestamp columns are left out of both the format string and its arguments.
                if (!item.autoTimestamp) {

                    if (a != 0) _tableOut.Append(" ");

                    _tableOut.AppendFormat(
                        "{0}='{{{1}}}'", item.nameProperty, n++);
                }
            }

            _tableOut.Append(" ]\",\r\n");

            bool first = true;
            for (int a = 0; a < _fieldItems.Count; ++a) {
                DbColumn item = _fieldItems[a];
                if (!item.autoTimestamp) {
                    if (first)
                        first = false;
                    else
                        _tableOut.Append(", ");
                    _tableOut.AppendFormat(
                        "{0}{1}", item.nameProperty, item.ToStringModifer);
                }
            }
            _tableOut.Append(");\r\n}\r\n");

            _tableOut.AppendLine("");
            _tableOut.AppendLine("#endregion");
            _tableOut.AppendLine("");
        }
        /// <summary>
        /// Emits the SelectFieldList constant, a Select for the primary key and for each unique key
        /// with optional caching, SelectList and SelectList_WithJoin over the shared
        /// SelectList_Int, and PopRec. pks is a lazy iterator over _fieldItems, re-evaluated each
        /// time it is enumerated.
        /// </summary>
        void AddSelectMethods() {

            var pks = GetPrimaryKeys();

            int uniqueKeyNo = 0;

            _tableOut.AppendLine("");
            _tableOut.AppendLine("#region Select Methods");
            _tableOut.AppendLine("");

            // For table t with columns a and b this produces "SELECT" + " `t`.`a`" // 0 + ",
            // `t`.`b`" // 1 + " FROM `t`" over several lines. The trailing numbers are the reader
            // ordinals that PopRec uses for the same columns.
            _tableOut.Append(
"const string SelectFieldList = \"SELECT\"\r\n\t\t+ \" ");
            int n = 0;
            _tableOut.Append(
string.Join("\", ",
    _fieldItems
    .Where(x => !x.doNotUse)
    .Select(x => string.Format("`{0}`.`{1}`\"  // {2}\r\n\t\t+ ", 
    _tableName, x.nameSql, n++))
        .ToArray()));
            _tableOut.AppendFormat("\" FROM `{0}`\";\r\n\r\n", _tableName);


            // Emits the cache-key line for a Select method from its parameter variables. For
            // prefix PK and columns id and code it writes string cacheKey =
            // string.Format("PK_{0}_{1}", id…, code…); with each argument followed by its
            // ToStringModifer text. It resets the shared counter n first, so placeholders start at
            // {0}.
            void AddCacheMethods(
                // for cache key
                string prefix,
                // list of items to iterate to create cache key
                IEnumerable<DbColumn> parameters,
                // None:   var.item
                // string: "var" . item 
                // Thus generate prefix as required
                string varPreffix = null
                ) {
                n = 0;
                _tableOut.AppendFormat(
@"string cacheKey = string.Format(""{0}_{1}"", {2});
",
                    prefix,
                    string.Join("_", parameters.Select(x => "{" + n++ + "}").ToArray()),
                    string.Join(", ", parameters.Select(x => string.Format("{0}{1}{2}",
                    string.IsNullOrEmpty(varPreffix) ? "" : varPreffix + ".",
                    x.nameVariable, x.ToStringModifer)).ToArray())
                    );
            }

            // Uses the key layout of AddCacheMethods but builds it from property names, here
            // prefixed by rec. For equal values, a row cached by SelectList_Int therefore gets the
            // same key that Select by primary key computes from its arguments.
            void AddCacheMethods2(
                // for cache key
                string prefix,
                // list of items to iterate to create cache key
                IEnumerable<DbColumn> parameters,
                // None:   var.item
                // string: "var" . item 
                // Thus generate prefix as required
                string varPreffix = null
                ) {
                n = 0;
                _tableOut.AppendFormat(
@"string cacheKey = string.Format(""{0}_{1}"", {2});
",
                    prefix,
                    string.Join("_", parameters.Select(x => "{" + n++ + "}").ToArray()),
                    string.Join(", ", parameters.Select(x => string.Format("{0}{1}{2}",
                    string.IsNullOrEmpty(varPreffix) ? "" : varPreffix + ".",
                    x.nameProperty, x.ToStringModifer)).ToArray())
                    );
            }

            {
                var parameters = _fieldItems.Where(x => x.primaryKey);

                _tableOut.AppendLine("");

                _tableOut.AppendFormat(
    @"/// <summary>
/// SELECT from PRIMARY KEY of table {0}
/// </summary>
", _tableName);

                _tableOut.AppendLine("[DebuggerStepThrough]");


                _tableOut.AppendFormat(
        "public static {0} Select(ISql sql, {1}, bool useCache = false) {{\r\n", ClassName, PrimaryKeyMethodParameters()
        );


                {
                    _tableOut.AppendLine("if (useCache) {");


                    // The primary-key cache uses prefix PK. The recursive call below passes
                    // useCache: false, so it goes straight to the database.
                    AddCacheMethods("PK", parameters);

                    _tableOut.AppendLine($"{ClassName} rec = _cache.Get(cacheKey);");
                    _tableOut.AppendLine(
@"if (rec != null)
    return rec;");

                    _tableOut.AppendFormat(
@"rec = Select(sql, {0}, useCache: false);  // Recursive
", string.Join(", ", parameters.Select(x => x.nameVariable).ToArray())
);

                    // A null result is stored too, but the generated Get returns null for a null
                    // entry, so a missing row is queried again on the next call.
                    _tableOut.AppendLine(
@"_cache.Set(cacheKey, rec);");
                    _tableOut.AppendLine(
@"return rec;");

                    _tableOut.AppendLine(
@"} else {");
                }

                // With primary keys a and b, the emitted line reads string query = SelectFieldList
                // + " WHERE `t`.`a` = " + Sql.esc(a) + " AND `t`.`b` = " + Sql.esc(b); and enum
                // columns pass through EnumExtension.GetEnumDescription first. With no primary-key
                // columns it writes the word UNKNOWN as both column and value.
                if (pks == null || pks.Count() == 0)
                    _tableOut.AppendFormat(
                    "string query = {0} + \" WHERE `{1}`.`{2}` = \" + {3};", "SelectFieldList",
                    _tableName, "UNKNOWN", "UNKNOWN");
                else
                    _tableOut.AppendFormat(
                    "string query = {0} + \" WHERE {1};",
                    "SelectFieldList",
                    string.Join(" +\r\n \" AND ", pks
                    .Select(x => string.Format(
                    "`{0}`.`{1}` = \" + Sql.esc({2})", _tableName, x.nameSql,
                    string.IsNullOrEmpty(x.enumStringOut) ? x.nameVariable : "EnumExtension.GetEnumDescription(" + x.nameVariable + ")"))
                    .ToArray()));

                _tableOut.AppendLine(
@"using (IRtMySqlDataReader r = sql.Exec(query)) {");

                _tableOut.AppendLine(
@"if (r.Read())
    return PopRec(r);
else
    return null;");

                _tableOut.AppendLine(
@"}
}
");
                _tableOut.AppendLine(
@"}

");
            }

            if (_uniqueKeys != null && _uniqueKeys.Count > 0) {

                var signatures = new HashSet<string> { string.Join(", ", pks.Select(x => x.type)) };
                foreach (List<DbColumn> items in _uniqueKeys) {
                    // A key whose types repeat the primary key's or an earlier unique key's would
                    // declare a second Select of the same signature, so it is named Select_ and
                    // its column names, e.g. Select_Note.
                    string select = signatures.Add(string.Join(", ", items.Select(x => x.type)))
                        ? "Select" : "Select_" + string.Join("_", items.Select(x => x.nameProperty));

                    _tableOut.AppendFormat(
        @"/// <summary>
/// SELECT from UNIQUE KEY ({0}) of table {1}
/// </summary>
", string.Join(", ", items.Select(x => x.nameSql).ToArray()), _tableName);

                    _tableOut.AppendLine("[DebuggerStepThrough]");


                    _tableOut.AppendFormat(
                        "public static {0} {2}(ISql sql, {1}, bool useCache = false) {{\r\n", ClassName, UniqueKeyMethodParameters(items), select
                    );

                    _tableOut.AppendLine("if (useCache) {");
                    // Each unique key gets cache prefix UK0, UK1 and so on in list order, counting
                    // Select_ methods too, so each key set has its own prefix apart from PK.
                    AddCacheMethods($"UK{uniqueKeyNo++}", items);
                    _tableOut.AppendLine($"{ClassName} rec = _cache.Get(cacheKey);");
                    _tableOut.AppendLine(
@"if (rec != null)
    return rec;");
                    // The recursive call uses the chosen name, so a Select_ method calls itself
                    // rather than an overload.
                    _tableOut.AppendFormat(
@"rec = {1}(sql, {0}, useCache: false);  // Recursive
", string.Join(", ", items.Select(x => x.nameVariable).ToArray()), select
);
                    _tableOut.AppendLine(
@"_cache.Set(cacheKey, rec);");
                    _tableOut.AppendLine(
@"return rec;");

                    _tableOut.AppendLine(
@"} else {");

                    if (items == null || items.Count() == 0)
                        _tableOut.AppendFormat(
                        "string query = {0} + \" WHERE `{1}`.`{2}` = \" + {3};", "SelectFieldList",
                        _tableName, "UNKNOWN", "UNKNOWN");
                    else
                        _tableOut.AppendFormat(
                            "string query = {0} + \" WHERE {1};",
                            "SelectFieldList",
                            string.Join(" +\r\n \" AND ", items.Select(x => string.Format(
                            "`{0}`.`{1}` = \" + Sql.esc({2})", _tableName,
                            x.nameSql, x.nameVariable)).ToArray()));

                    _tableOut.AppendLine(
@"using (IRtMySqlDataReader r = sql.Exec(query)) {");

                    _tableOut.AppendLine(
@"if (r.Read())
    return PopRec(r);
else
    return null;");

                    _tableOut.AppendLine(
@"}
}
");
                    _tableOut.AppendLine(
@"}

");
                }
            }

            _tableOut.AppendLine("");

            _tableOut.AppendFormat(
@"/// <summary>
/// SELECT rows from table {0}
/// </summary>
", _tableName);

            _tableOut.AppendLine("[DebuggerStepThrough]");

            // The where text is appended verbatim after WHERE. For example, where "`t`.`a` > 5"
            // yields SelectFieldList + " WHERE `t`.`a` > 5".
            _tableOut.AppendFormat(
    @"public static List<{0}> SelectList(ISql sql, string where = null, bool addResultToCache = false) {{
", Common.CamelCaseUp(_tableName));

            _tableOut.AppendFormat(
 $"string query = SelectFieldList;\r\n");
            _tableOut.AppendFormat(
 @"if (!string.IsNullOrEmpty(where))
query += "" WHERE "" + where;
", _tableName);

            _tableOut.Append(
@"return SelectList_Int(sql, query, addResultToCache);");

            _tableOut.Append(
@"
}

");

            _tableOut.AppendFormat(
@"/// <summary>
/// SELECT rows from table {0} JOIN join.
/// </summary>
", _tableName);

            _tableOut.AppendLine("[DebuggerStepThrough]");

            _tableOut.AppendFormat(
    @"public static List<{0}> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false) {{
", Common.CamelCaseUp(_tableName));

            // SelectFieldList ends in FROM `table`, so the join text follows the table name, and
            // where is added after it as in SelectList.
            _tableOut.AppendFormat(
 "string query = SelectFieldList + \" JOIN \" + join;", _tableName);

            _tableOut.AppendFormat(
 @"if (!string.IsNullOrEmpty(where))
query += "" WHERE "" + where;
");

            _tableOut.Append(
@"return SelectList_Int(sql, query, addResultToCache);");

            _tableOut.Append(
@"
}

");




            // Shared by both list methods. It reads every row through PopRec and, when
            // addResultToCache is set, stores each row under its primary-key cache key.
            _tableOut.AppendFormat(
                @"private static List<{0}> SelectList_Int(ISql sql, string query, bool addResultToCache) {{
",
                Common.CamelCaseUp(_tableName)
                );

            _tableOut.AppendFormat(
                @"List<{0}> lOut = new List<{0}>();
",
                Common.CamelCaseUp(_tableName),
                Common.CamelCaseUp(_tableName)
                );


            _tableOut.AppendFormat(
@"using (IRtMySqlDataReader r = sql.Exec(query)) {{
while (r.Read()) {{
", _tableName);

            _tableOut.AppendLine(
@"lOut.Add(PopRec(r));");


            _tableOut.AppendLine(
@"}
}
if (addResultToCache) {");

            _tableOut.AppendLine(
@"foreach (var rec in lOut) {");

            AddCacheMethods2("PK",
                _fieldItems
                .Where(x => x.primaryKey),
                "rec");

            _tableOut.AppendLine($"_cache.Set(cacheKey, rec);");


            _tableOut.AppendLine(
@"}
}
return lOut;
}");

            // Passes reader values straight to the full-list constructor, so the column order here
            // must match SelectFieldList and that constructor.
            _tableOut.AppendFormat(
                @"private static {0} PopRec(IRtMySqlDataReader r) {{
",
                Common.CamelCaseUp(_tableName)
                );

            // For columns a and b it writes r.X(0), // a and then r.Y(1)); // b, where X and Y are
            // each column's readerName. The last entry closes the constructor call and the
            // statement.
            void ExtractField(IEnumerable<DbColumn> items) {
                var itemsN = items.Count();
                for (int n = 0; n < itemsN; ++n) {
                    var item = items.ElementAt(n);

                    _tableOut.AppendFormat(
                            "r.{0}({1}){2} // {3}\r\n",
                            item.readerName, n,
                            n == itemsN - 1 ? ");" : ",", item.nameSql);
                }
            }

            {
                var headerItems = _fieldItems
                    .Where(x => !x.doNotUse);

                {
                    _tableOut.AppendFormat("return new {0}(\r\n", 
                        Common.CamelCaseUp(_tableName));

                    ExtractField(headerItems);

                }
            }

            _tableOut.AppendLine("}\r\n");

            _tableOut.AppendLine("");
            _tableOut.AppendLine("#endregion");
            _tableOut.AppendLine("");
        }

        /// <summary>
        /// Emits BulkInsert only for writable tables. The generated method writes one INSERT header
        /// from the first item, appends each row with comma separators and sends the batch once it
        /// grows past the limit. The next item then starts a new header, and no id is read back.
        /// </summary>
        void AddStaticBulkInsert() {
            if (_readOnly)
                return;

            _tableOut.AppendLine("");
            _tableOut.AppendLine("#region Bulk Insert");
            _tableOut.AppendLine("");

            _tableOut.AppendFormat(
@"/// <summary>
/// Bulk Insert for table {0}.  WARNING!  This does not set AUTO_INCREMENT fields.
/// </summary>
", _tableName);

            _tableOut.Append(
@"[DebuggerStepThrough]
");

            _tableOut.AppendFormat(
@"public static void BulkInsert(ISql sql, IEnumerable<{0}> items, bool includePrimaryKey = {1}, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert) {{
",
Common.CamelCaseUp(_tableName),
_autoIncrement?"false":"true"
);

            _tableOut.Append("\r\n");

            _tableOut.Append(
@"if (items == null || items.Count() == 0)
return;
");

            _tableOut.Append("\r\n");

            _tableOut.Append(
@"StringBuilder sb = new StringBuilder();
");

            _tableOut.Append("\r\n");

            _tableOut.Append(
@"foreach (var item in items) {
");

            _tableOut.Append("\r\n");

            _tableOut.Append(
@"if (sb.Length == 0) {
sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey: includePrimaryKey, insertOption: insertOption));
} else {
sb.Append("", "");
}
");

            _tableOut.Append("\r\n");

            _tableOut.Append(
@"sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
");

            _tableOut.Append("\r\n");

            // 1024 * 1023 is 1,047,552 characters. The check runs after a row is added, so a batch
            // can exceed the limit by one row before it is sent.
            _tableOut.Append(
@"if (sb.Length > 1024 * 1023) {
sql.ExecNon(sb);
sb.Length = 0;
}
");

            _tableOut.Append("\r\n");

            _tableOut.Append(
@"}
");

            _tableOut.Append("\r\n");

            _tableOut.Append(
@"if (sb.Length > 0)
sql.ExecNon(sb);
");

            _tableOut.Append("\r\n");

            _tableOut.Append(
@"}
");

            _tableOut.Append("\r\n");

            _tableOut.AppendLine("");
            _tableOut.AppendLine("#endregion");
            _tableOut.AppendLine("");
        }

        /// <summary>
        /// Emits a static per-class cache: a dictionary from key to CacheRec guarded by a lock. It
        /// is registered with AutoCache on construction, which supplies MaxCacheAge.
        /// </summary>
        void AddAutoCache() {

            _tableOut.AppendLine("");
            _tableOut.AppendLine("#region AutoCache: Singleton");
            _tableOut.AppendLine("");

            _tableOut.AppendLine("static readonly Cache _cache = new Cache();");

            _tableOut.AppendLine("");
            _tableOut.AppendLine("class Cache : IAutoCache {");
            _tableOut.AppendLine("");

            _tableOut.AppendLine("readonly Dictionary<string, CacheRec> _items " +
                " = new Dictionary<string, CacheRec>();");

            _tableOut.AppendLine("");

            _tableOut.AppendLine("public Cache() {");
            _tableOut.AppendLine("MaxCacheAge = AutoCache.RegisterCache(this);");
            _tableOut.AppendLine("}");
            _tableOut.AppendLine("");

            _tableOut.AppendLine("public IEnumerable<ICacheRec> Items {");
            _tableOut.AppendLine("get {");
            _tableOut.AppendLine("lock (_items) {");
            _tableOut.AppendLine("List<ICacheRec> l =" +
            "new List<ICacheRec>(_items.Count);");
            _tableOut.AppendLine("foreach (var item in _items.Values)");
            _tableOut.AppendLine("l.Add(item);");
            _tableOut.AppendLine("return l;");
            _tableOut.AppendLine("}");
            _tableOut.AppendLine("}");
            _tableOut.AppendLine("}");
            _tableOut.AppendLine("");

            _tableOut.AppendLine("public TimeSpan MaxCacheAge { get; set; }");
            _tableOut.AppendLine("");

            _tableOut.AppendLine("public string CacheTableName => \"" + _tableName + "\";");
            _tableOut.AppendLine("");

            _tableOut.AppendLine("public void Flush() {");
            _tableOut.AppendLine("lock (_items)");
            _tableOut.AppendLine("_items.Clear();");
            _tableOut.AppendLine("}");
            _tableOut.AppendLine("");

            _tableOut.AppendLine("public int Count() {");
            _tableOut.AppendLine("return _items.Count();");
            _tableOut.AppendLine("}");
            _tableOut.AppendLine("");

            _tableOut.AppendLine("public " + ClassName + " Get(string cacheKey) {");
            _tableOut.AppendLine("lock (_items) {");
            _tableOut.AppendLine("if (!_items.ContainsKey(cacheKey))");
            _tableOut.AppendLine("return null;");
            _tableOut.AppendLine("var item = _items[cacheKey];");
            _tableOut.AppendLine("if (item == null)");
            _tableOut.AppendLine("return null;");
            // An entry counts as fresh only while its age, measured in UTC from creation, is
            // strictly below MaxCacheAge.
            _tableOut.AppendLine("if (item.Age < MaxCacheAge) {");
            _tableOut.AppendLine("return item.Item;");
            _tableOut.AppendLine("} else {");
            // An expired entry is set to null rather than removed. Its key stays in Count and
            // ToString, and appears as a null in Items, until Set replaces it or Flush clears
            // everything.
            _tableOut.AppendLine("_items[cacheKey] = null;");
            _tableOut.AppendLine("return null;");
            _tableOut.AppendLine("}");
            _tableOut.AppendLine("}");
            _tableOut.AppendLine("}");
            _tableOut.AppendLine("");

            _tableOut.AppendLine("public void Set(string cacheKey, "
                + ClassName + " rec) {");

            _tableOut.AppendLine("");
            _tableOut.AppendLine("var cacheRec = new CacheRec(cacheKey, rec);");
            _tableOut.AppendLine("");

            _tableOut.AppendLine("lock (_items) {");
            _tableOut.AppendLine("if (!_items.ContainsKey(cacheKey))");
            _tableOut.AppendLine("_items.Add(cacheKey, cacheRec);");
            _tableOut.AppendLine("else");
            _tableOut.AppendLine("_items[cacheKey] = cacheRec;");
            _tableOut.AppendLine("}");
            _tableOut.AppendLine("}");

            _tableOut.AppendLine(@"public override string ToString() => string.Format(""[Cache tableName='{0}' items='{1}']"", CacheTableName, _items.Count);");
            _tableOut.AppendLine("");

            _tableOut.AppendLine("");
            _tableOut.AppendLine("}");
            _tableOut.AppendLine("");

            _tableOut.AppendLine("class CacheRec : ICacheRec {");
            _tableOut.AppendLine("");

            _tableOut.AppendLine("public string CacheKey { get; private set; }");
            _tableOut.AppendLine("public " + ClassName + " Item { get; private set; }");
            _tableOut.AppendLine("public object ItemAsObject { get { return Item; } }");
            _tableOut.AppendLine("public DateTime Created { get; private set; }");
            _tableOut.AppendLine("");

            _tableOut.AppendLine("public TimeSpan Age {");
            _tableOut.AppendLine("get {");
            _tableOut.AppendLine("return DateTime.UtcNow - Created;");
            _tableOut.AppendLine("}");
            _tableOut.AppendLine("}");
            _tableOut.AppendLine("");

            _tableOut.AppendLine("public CacheRec(string cacheKey, "
                + ClassName + " rec) {");
            _tableOut.AppendLine("this.CacheKey = cacheKey;");
            _tableOut.AppendLine("this.Item = rec;");
            _tableOut.AppendLine("this.Created = DateTime.UtcNow;");
            _tableOut.AppendLine("}");
            _tableOut.AppendLine("");

            _tableOut.AppendLine(@"public override string ToString() => string.Format(""[CacheItem created='{0}' key='{1}']"",
Created.ToString(""yyyy-MM-dd HH:mm:ss""), CacheKey);");
            _tableOut.AppendLine("}");
            _tableOut.AppendLine("");

            _tableOut.AppendLine("#endregion");
        }

        /// <summary>
        /// Builds the primary-key parameter list, e.g. "int id, string code". Enum columns keep
        /// their declared type, which the emitted Select query converts with GetEnumDescription.
        /// </summary>
        string PrimaryKeyMethodParameters() {
            return string.Join(", ", _fieldItems
                .Where(x => x.primaryKey)
                .Select(x => string.Format("{0} {1}", x.type, x.nameVariable))
                .ToArray());
        }

        /// <summary>
        /// Uses the same format for one unique key's columns, in the key's own order.
        /// </summary>
        string UniqueKeyMethodParameters(List<DbColumn> items) {
            return string.Join(", ", items
                .Select(x => string.Format("{0} {1}", x.type, x.nameVariable))
                .ToArray());
        }

        /// <summary>
        /// Lazy: each enumeration re-filters _fieldItems, so the results follow its contents at
        /// that moment.
        /// </summary>
        IEnumerable<DbColumn> GetPrimaryKeys() {
            var items = _fieldItems.Where(x => x.primaryKey);
            foreach (DbColumn column in items) {
                yield return column;
            }
        }

        /// <summary>
        /// Splits _tableContent on commas at parenthesis depth 0, so "id INT, price DECIMAL(10,2),
        /// PRIMARY KEY (id)" gives three entries, which are not trimmed here. Each entry becomes a
        /// DbColumn, given the columns built so far and _uniqueKeys. Those flagged doNotUse are
        /// dropped, and the rest are emitted as properties through their ToString.
        /// </summary>
        void AddProperties() {

            List<string> items = new List<string>();

            int p = 0;
            string item = "";

            foreach (char a in _tableContent) {
                if (a == '(') {
                    p++;
                } else if (a == ')') {
                    p--;
                }

                if (a == ',' && p == 0) {
                    if (item.Length != 0)
                        items.Add(item);
                    item = "";
                } else {
                    item += a.ToString();
                }
            }
            // The last entry has no trailing comma, so it is added after the loop.
            if (item != "")
                items.Add(item);



            _fieldItems = new List<DbColumn>();
            foreach (string item2 in items) {
                DbColumn dc = new DbColumn(item2, _fieldItems, _uniqueKeys, _nonPrimaryFieldsReadWrite);
                if (!dc.doNotUse)
                    _fieldItems.Add(dc);
            }

            foreach (DbColumn di in _fieldItems) {
                _tableOut.AppendFormat("{0}\r\n", di);
            }
        }

        /// <summary>
        /// Takes the first space- or tab-separated token of _tableDef that is not CREATE, TABLE,
        /// IF, NOT or EXISTS, ignoring case. For "CREATE TABLE IF NOT EXISTS orders ENGINE=InnoDB"
        /// that token is orders. If no such token exists, _tableName stays null.
        /// </summary>
        void GetTableName() {

            string[] items = _tableDef.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string item in items) {
                string itemUpper = item.ToUpper();

                if (itemUpper == "CREATE")
                    continue;
                if (itemUpper == "TABLE")
                    continue;
                if (itemUpper == "IF")
                    continue;
                if (itemUpper == "NOT")
                    continue;
                if (itemUpper == "EXISTS")
                    continue;

                _tableName = item;
                return;
            }

            return;
        }

        /// <summary>
        /// Parse text into table-definition and table-contents
        /// </summary>
        void GetTableContent() {
            // The outermost ( and its matching ) are dropped, and depth decides where every other
            // character goes. For "CREATE TABLE t (id INT(11), n VARCHAR(20)) ENGINE=InnoDB",
            // _tableDef gets CREATE TABLE t plus the ENGINE option, and _tableContent gets "id
            // INT(11), n VARCHAR(20)".
            int bracket = 0;

            _tableDef = _tableContent = "";

            foreach (char a in _schemaClean) {
                if (a == '(') {
                    bracket++;

                    if (bracket == 1)
                        continue;
                } else if (a == ')') {
                    bracket--;

                    if (bracket == 0)
                        continue;
                }

                if (bracket == 0)
                    _tableDef += a.ToString();
                else
                    _tableContent += a.ToString();
            }

            _tableDef = _tableDef.Trim();
            _tableContent = _tableContent.Trim();
        }

        /// <summary>
        /// Emits SqlTableName and a nested SqlFieldNames class whose properties return
        /// backtick-quoted names such as `t` and `t`.`a`.
        /// </summary>
        void AddFieldNames() {
            _tableOut.AppendLine("");
            _tableOut.AppendLine("#region Field Names");
            _tableOut.AppendLine("");

            _tableOut.AppendFormat(
"\tpublic static string SqlTableName {{ get {{ return \"`{0}`\"; }} }}\r\n", _tableName);

            _tableOut.AppendLine(
@"public static class SqlFieldNames {");
            foreach (DbColumn di in _fieldItems) {
                _tableOut.AppendFormat(
"\tpublic static string {0} {{ get {{ return \"`{1}`.`{2}`\"; }} }}\r\n", di.nameProperty, 
_tableName, di.nameSql);
            }
            _tableOut.AppendLine("}");

            _tableOut.AppendLine("");
            _tableOut.AppendLine("#endregion");
            _tableOut.AppendLine("");
        }
    }
}
