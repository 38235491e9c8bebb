/*
 * Turns an object's SqlNameAttribute-mapped properties into MySQL statement text (SELECT, INSERT,
 * REPLACE, UPDATE, CREATE TABLE, DROP TABLE and WHERE clauses), and fills such an object back from
 * the first row of a data reader. Most builders start from GetNameValues, which reflects over the
 * properties in GetProperties order and wraps each mapped one in an SqlField with its current
 * value, type and flags. Each builder then picks fields by those flags: primary key, nullable,
 * read-only, created-timestamp and auto-increment. Reading runs the other way: PopulateSingle
 * routes each result column by name to SetValue or SetValue_Blob, which look for the property
 * whose bare SqlName matches. Nothing is kept between calls, so every call reflects over the type
 * again.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.Data.Common;
using System.Diagnostics;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;

namespace VelvoVex.Data.DataClients.MySqlConnector {

	/// <summary>
	/// Builds MySQL statement text from objects whose public properties carry SqlNameAttribute,
	/// with the class-level SqlNameAttribute naming the table. Properties without the attribute are
	/// ignored everywhere. Values are inlined as text through SqlBase.esc and escNotNull.
	/// </summary>
	public static class SqlAtt {

		/// <summary>
		/// Gets the list of field names as Sql names, quote-wrapped if a reserved word.
		/// </summary>
		[DebuggerStepThrough]
		public static string[] GetFields_ForQuery(object o) {
			// Order follows GetProperties, and every builder here walks properties the same way,
			// so column lists and value lists line up by position.
			List<string> ret = new List<string>();
			PropertyInfo[] myProperties = o.GetType().GetProperties();
			foreach (PropertyInfo myPropInfo in myProperties) {
				SqlNameAttribute attr = (SqlNameAttribute)Attribute.GetCustomAttribute(myPropInfo, typeof(SqlNameAttribute));
				if (attr != null) {
					ret.Add(attr.SqlName_ForQuery);
				}
			}
			return ret.ToArray();
		}

		/// <summary>
		/// Gets the list of field names as SQL names.
		/// </summary>
		[DebuggerStepThrough]
		public static string[] GetFields_SqlNames(object o) {
			List<string> ret = new List<string>();
			PropertyInfo[] myProperties = o.GetType().GetProperties();
			foreach (PropertyInfo myPropInfo in myProperties) {
				SqlNameAttribute attr = (SqlNameAttribute)Attribute.GetCustomAttribute(myPropInfo, typeof(SqlNameAttribute));
				if (attr != null) {
					// Bare names are the ones SetValue, GetWhere and GetNameValueExpression
					// compare against, so these, not the quoted forms, are what to pass to them.
					ret.Add(attr.SqlName);
				}
			}
			return ret.ToArray();
		}

		/// <summary>
		/// Reads each mapped property's current value once, in GetProperties order. With
		/// IncludePrimaryKey false, key fields are dropped altogether. A type with no mapped
		/// property gives an empty array.
		/// </summary>
		[DebuggerStepThrough]
		public static SqlField[] GetNameValues(object o, bool IncludePrimaryKey = true) {
			List<SqlField> ret = new List<SqlField>();
			PropertyInfo[] myProperties = o.GetType().GetProperties();
			foreach (PropertyInfo myPropInfo in myProperties) {
				SqlNameAttribute attr = (SqlNameAttribute)Attribute.GetCustomAttribute(myPropInfo, typeof(SqlNameAttribute));
				if (attr != null) {
					if (IncludePrimaryKey || !attr.PrimaryKey) {
						ret.Add(new SqlField(attr.SqlName, myPropInfo.GetValue(o, null), myPropInfo.PropertyType, attr.PrimaryKey, attr.Nullable, attr.ReadOnly, attr.CreatedTimeStamp, attr.AutoIncrement));
					}
				}
			}
			return ret.ToArray();
		}

		/// <summary>
		/// Holds the same fields as GetNameValues, keyed by bare SqlName. Dictionary.Add throws
		/// ArgumentException if two properties carry the same SqlName, where GetNameValues would
		/// keep both.
		/// </summary>
		[DebuggerStepThrough]
		public static Dictionary<string, SqlField> GetNameValues_ht(object o, bool IncludePrimaryKey = true) {
			Dictionary<string, SqlField> ret = new Dictionary<string, SqlField>();
			PropertyInfo[] myProperties = o.GetType().GetProperties();
			foreach (PropertyInfo myPropInfo in myProperties) {
				SqlNameAttribute attr = (SqlNameAttribute)Attribute.GetCustomAttribute(myPropInfo, typeof(SqlNameAttribute));
				if (attr != null) {
					if (IncludePrimaryKey || !attr.PrimaryKey) {
						ret.Add(attr.SqlName, new SqlField(attr.SqlName, myPropInfo.GetValue(o, null), myPropInfo.PropertyType, attr.PrimaryKey, attr.Nullable, attr.ReadOnly, attr.CreatedTimeStamp, attr.AutoIncrement));
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Matches by bare SqlName, key fields included, and always renders the value through esc
		/// whatever the field's Nullable flag, unlike GetExpression_ForQuery. A name with no mapped
		/// property throws.
		/// </summary>
		[DebuggerStepThrough]
		public static string GetNameValueExpression(object o, string sqlName) {
			SqlField[] nvs = GetNameValues(o);
			foreach (SqlField kv in nvs) {
				if (kv.SqlName == sqlName) {
					return string.Format("{0} = {1}", kv.SqlName_ForQuery, SqlBase.esc(kv.Value));
				}
			}
			throw new Exception("SQLName: '" + sqlName + "' is not found in table.");
		}

		/// <summary>
		/// A null value with useIsNull gives 'col IS NULL', since an equals comparison with NULL
		/// matches no row in SQL. Otherwise Nullable fields are rendered through esc and the rest
		/// through escNotNull. GetWhere and the UPDATE WHERE pass true; the UPDATE SET list passes
		/// false, so an assignment keeps its '='.
		/// </summary>
		[DebuggerStepThrough]
		public static string GetExpression_ForQuery(SqlField kv, bool useIsNull = false) {
			if (kv.Value == null & useIsNull) {
				return string.Format("{0} IS NULL", kv.SqlName_ForQuery);
			}
			if (kv.Nullable) {
				return string.Format("{0} = {1}", kv.SqlName_ForQuery, SqlBase.esc(kv.Value));
			}
			return string.Format("{0} = {1}", kv.SqlName_ForQuery, SqlBase.escNotNull(kv.Value));
		}

		/// <summary>
		/// Builds a comma-separated list of quoted columns in property order. Keys are left out by
		/// default: for example, a key id plus a column name gives only the name column unless
		/// IncludePrimaryKey is true.
		/// </summary>
		[DebuggerStepThrough]
		public static string GetSelectFields(object o, bool IncludePrimaryKey = false) {
			
			SqlField[] kvs = GetNameValues(o, IncludePrimaryKey);
			StringBuilder ret = new StringBuilder();
			
			foreach (SqlField s in kvs) {
				if (ret.Length > 0) { ret.Append(", "); }
				ret.Append(s.SqlName_ForQuery);
			}
			return ret.ToString();
		}

		/// <summary>
		/// Get the table name.
		/// </summary>
		[DebuggerStepThrough]
		public static string GetTableName_ForQuery(object o) {
			// Returns an empty string when the type has no SqlNameAttribute, so queries built from
			// it have no table name.
			object[] attributelist = o.GetType().GetCustomAttributes(typeof(SqlNameAttribute), false);
			if (attributelist.Length == 0) { return ""; }
			return ((SqlNameAttribute)attributelist[0]).SqlName_ForQuery;
		}

		/// <summary>
		/// Get the table name.
		/// </summary>
		[DebuggerStepThrough]
		public static string GetTableName(object o) {
			object[] attributelist = o.GetType().GetCustomAttributes(typeof(SqlNameAttribute), false);
			if (attributelist.Length == 0) { return ""; }
			return ((SqlNameAttribute)attributelist[0]).SqlName;
		}

		/// <summary>
		/// The public overloads fetch the property array once and pass it to the private ones.
		/// PopulateSingle calls the private ones directly, so a whole row costs one GetProperties
		/// call.
		/// </summary>
		[DebuggerStepThrough]
		public static void SetValue(object o, string sqlName, string value) {
			PropertyInfo[] myProperties = o.GetType().GetProperties();
			SetValue(myProperties, o, sqlName, value);
		}

		[DebuggerStepThrough]
		private static void SetValue(PropertyInfo[] myProperties, object o, string sqlName, string value) {
			for (int i = 0; i < myProperties.Length; i++) {
				PropertyInfo myProperty = myProperties[i];
				SqlNameAttribute x = (SqlNameAttribute)Attribute.GetCustomAttribute(myProperty, typeof(SqlNameAttribute));
				if (x != null && x.SqlName == sqlName) {
					if (value == null) {
						myProperty.SetValue(o, null, null);
					} else {
						// The property type's TypeConverter parses the text, for example "42" into
						// 42 for an int property. Text the converter cannot parse makes
						// ConvertFromString throw, and the property is left unchanged.
						TypeConverter cvt = TypeDescriptor.GetConverter(myProperty.PropertyType);
						myProperty.SetValue(o, cvt.ConvertFromString(value), null);
					}
					return;
				}
			}
			// Reached only when no mapped property has this SQL name.
			throw new Exception(string.Format("Field '{0}' is not found on table '{1}'", sqlName, o));
		}

		[DebuggerStepThrough]
		public static void SetValue(object o, string sqlName, object value) {
			PropertyInfo[] myProperties = o.GetType().GetProperties();
			SetValue(myProperties, o, sqlName, value);
		}

		[DebuggerStepThrough]
		private static void SetValue(PropertyInfo[] myProperties, object o, string sqlName, object value) {
			for (int i = 0; i < myProperties.Length; i++) {
				PropertyInfo myProperty = myProperties[i];
				SqlNameAttribute x = (SqlNameAttribute)Attribute.GetCustomAttribute(myProperty, typeof(SqlNameAttribute));
				if (x != null && x.SqlName == sqlName) {
					if (value == null) {
						myProperties[i].SetValue(o, null, null);
					} else {
						string valueType = value.GetType().FullName;
						string targetType = myProperty.PropertyType.FullName;
						// A sbyte read into a bool or bool? property becomes nonzero -> true, e.g.
						// 1 -> true, 0 -> false. Contains also matches the Nullable<Boolean> full
						// name. Any other value is assigned as-is, so its type must already fit
						// the property.
						if (valueType == "System.SByte" && targetType.Contains("System.Boolean")) { // System.SByte <-- System.Boolean :)
							bool vb = ((sbyte)value) != 0;
							myProperties[i].SetValue(o, vb, null);
						} else {
							myProperties[i].SetValue(o, value, null);
						}
					}
					return;
				}
			}
			throw new Exception(String.Format("Field '{0}' is not found on object '{1}'", sqlName, o));
		}

		private static void SetValue_Blob(PropertyInfo[] myProperties, object o, string sqlName, IRtMySqlDataReader r, int col) {
			// The first call, with a null buffer, returns the column length, and the second copies
			// that many bytes. The cast limits a blob to int.MaxValue bytes.
			int fileSize = (int)r.GetBytes(col, 0, null, 0, 0);
			byte[] rawData = new byte[fileSize];
			r.GetBytes(col, 0, rawData, 0, fileSize);
			// The bytes are read before the property is looked up, so a name with no mapped
			// property still reads the whole column and then throws.
			for (int i = 0; i < myProperties.Length; i++) {
				PropertyInfo myProperty = myProperties[i];
				SqlNameAttribute x = (SqlNameAttribute)Attribute.GetCustomAttribute(myProperty, typeof(SqlNameAttribute));
				if (x == null) { continue; }
				if (x.SqlName == sqlName) {
					myProperties[i].SetValue(o, rawData, null);
					return;
				}
			}
			throw new Exception(string.Format("Field '{0}' is not found on object '{1}'", sqlName, o));
		}

		/// <summary>
		/// Joins with AND one expression per mapped field whose bare SqlName appears in fields,
		/// using IS NULL for null values. Output follows property order, not argument order.
		/// Unknown names are skipped silently, and when nothing matches the result is an empty
		/// string. The WHERE keyword itself is not included.
		/// </summary>
		[DebuggerStepThrough]
		public static string GetWhere(object o, params string[] fields) {
			SqlField[] nvs = GetNameValues(o);
			StringBuilder ret = new StringBuilder();
			foreach (SqlField kv in nvs) {
				foreach (string s in fields) {
					if (s == kv.SqlName) {
						if (ret.Length > 0) { ret.Append(" AND "); }
						ret.Append(GetExpression_ForQuery(kv, true));
						break;
					}
				}
			}
			return ret.ToString();
		}

		/// <summary>
		/// Selects the non-key columns and filters on the key columns using the object's current
		/// values. For example, key id = 5 and column name give roughly SELECT name FROM table
		/// WHERE id = 5, quoting aside. With no key field the query has no WHERE and reads every
		/// row. Keys always go through esc and '=', so a null key is compared with '=' rather than
		/// IS NULL.
		/// </summary>
		[DebuggerStepThrough]
		public static string GetSelectQuery(object o) {
			SqlField[] nvs = GetNameValues(o);
			StringBuilder sb = new StringBuilder();
			sb.Append("SELECT ");
			

			int primary = 0;
			bool x;
			x = true;
			foreach (SqlField kv in nvs) {
				if (kv.PrimaryKey) {primary++;continue;}
				// x flags the first item, so the separator goes before every later one; the
				// builders below reuse the same pattern.
				if (x) { x = false; }
				else { sb.Append(", "); }
				sb.Append(kv.SqlName_ForQuery);
			}				

			sb.Append(" FROM ");
			sb.Append(GetTableName_ForQuery(o));

			if (primary != 0) {

				sb.Append(" WHERE ");

				x = true;
				foreach (SqlField kv in nvs) {
					if (kv.PrimaryKey) {
						if (x) { x = false; } else { sb.Append(" AND "); }
						sb.AppendFormat("{0} = {1}", kv.SqlName_ForQuery, SqlBase.esc(kv.Value));
					}
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Returns false, leaving o untouched, when the reader has no row. Each column is matched
		/// by its result name to a mapped property. A column with no match throws partway through,
		/// after earlier columns have already been set.
		/// </summary>
		[DebuggerStepThrough]
		public static bool PopulateSingle(object o, IRtMySqlDataReader r) {
			// Will ONLY read the first line from the reader

			if (!r.Read()) { return false; }

			PropertyInfo[] myProperties = o.GetType().GetProperties();
			for (int i = 0; i < r.FieldCount; i++) {
				// Cycle through each field

				string name = r.GetName(i);
				if (r.IsDBNull(i)) {
					SetValue(myProperties, o, name, null);
				} else if (r.GetFieldType(i) == typeof(byte[])) {
					SetValue_Blob(myProperties, o, name, r, i);
				} else {
					SetValue(myProperties, o, name, r[i]);
				}
			}

			return true;
		}

		/// <summary>
		/// Each column's type comes from Type2SqlType, which throws for a property type it has no
		/// mapping for, so one such property stops the whole statement. Engine and CharType are
		/// inserted unquoted after ENGINE= and DEFAULT CHARSET=.
		/// </summary>
		[DebuggerStepThrough]
		public static string GetCreateTableQuery(object o, bool IfNotExists = false, string Engine = "InnoDB", string CharType = "Latin1") {
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("CREATE TABLE{0} {1} (", IfNotExists ? " IF NOT EXISTS" : "", GetTableName_ForQuery(o));

			SqlField[] nvs = GetNameValues(o);

			bool x;
			x = true;
			foreach (SqlField kv in nvs) {
				if (x) { x = false; }
				else { sb.Append(", "); }
				// MariaDB takes an auto-increment column only as the first column of a key: one that does
				// not lead the primary key is a unique key of its own.
				sb.AppendFormat("{0} {1}{2}", kv.SqlName_ForQuery, Type2SqlType(kv.Type), !kv.AutoIncrement ? "" : kv == Array.Find(nvs, f => f.PrimaryKey) ? " AUTO_INCREMENT" : " AUTO_INCREMENT UNIQUE");
			}

			// This second pass appends ', PRIMARY KEY (a, b)' after the column definitions, in
			// property order, and only when at least one field is a key.
			x = true;
			foreach (SqlField kv in nvs) {
				if (kv.PrimaryKey) {
					if (x) { sb.Append(", PRIMARY KEY ("); x = false; } else { sb.Append(", "); }
					sb.Append(kv.SqlName_ForQuery);
				}
			}
			// Closes the key list; the next append closes the column list.
			if (!x) { sb.Append(')'); }
			sb.AppendFormat(") ENGINE={0} DEFAULT CHARSET={1}", Engine, CharType);
			return sb.ToString();
		}

		/// <summary>
		/// Exact type names are tried first. The Contains checks then catch wrapped types such as
		/// Nullable&lt;T&gt;, whose full name embeds the inner type name. Any other type throws.
		/// </summary>
		static object Type2SqlType(Type type) {
			string tn = type.FullName;

			switch (tn) {
				case "System.Int32":
					return "INT NOT NULL";
				case "System.Int64":
					return "BIGINT NOT NULL";
				case "System.UInt32":
					return "INT UNSIGNED NOT NULL";
				case "System.UInt64":
					return "BIGINT UNSIGNED NOT NULL";
				case "System.String":
					return "VARCHAR(255)";
				case "System.Boolean":
					return "BOOLEAN NOT NULL";
				case "System.DateTime":
					return "TIMESTAMP NOT NULL DEFAULT '2000-01-01'";
				case "System.Byte[]":
					return "BLOB"; // Can't really convert to a VARCHAR or anything like that. It relies on the developer taking care of it.
			}

			// The idea is to handle things like: "Value Type BaseCore.bint(In32) BaseCore.bint(System.Int32)" :|

			if (tn.Contains("Int32") && !tn.Contains("UInt32")) {
				// Nullable wrappers drop NOT NULL so the column can hold NULL; for example,
				// System.Nullable`1[[System.Int32, ...]] gives INT. The UInt32 exclusion is needed
				// because "UInt32" contains "Int32".
				return tn.Contains("Nullable") ? "INT" : "INT NOT NULL";
			}
			if (tn.Contains("Int64") && !tn.Contains("UInt64")) {
				return tn.Contains("Nullable") ? "BIGINT" : "BIGINT NOT NULL";
			}
			if (tn.Contains("UInt32")) {
				return tn.Contains("Nullable") ? "INT UNSIGNED" : "INT UNSIGNED NOT NULL";
			}
			if (tn.Contains("UInt64")) {
				return tn.Contains("Nullable") ? "BIGINT UNSIGNED" : "BIGINT UNSIGNED NOT NULL";
			}
			string notNull = tn.Contains("Nullable") ? "" : " NOT NULL";
			// UInt16 is tested before Int16, and SByte before Byte, because "UInt16" contains
			// "Int16" and "SByte" contains "Byte".
			if (tn.Contains("UInt16")) { return "SMALLINT UNSIGNED" + notNull; }
			if (tn.Contains("Int16")) { return "SMALLINT" + notNull; }
			if (tn.Contains("SByte")) { return "TINYINT" + notNull; }
			if (tn.Contains("Byte")) { return "TINYINT UNSIGNED" + notNull; }
			if (tn.Contains("Decimal")) { return "DECIMAL(20,6)" + notNull; }
			if (tn.Contains("Double")) { return "DOUBLE" + notNull; }
			if (tn.Contains("Single")) { return "FLOAT" + notNull; }
			if (tn.Contains("DateTime")) {
				return tn.Contains("Nullable") ? "TIMESTAMP NULL" : "TIMESTAMP NOT NULL DEFAULT '2000-01-01'";
			}
			if (tn.Contains("Boolean")) {
				if (tn.Contains("Nullable")) {
					return "BOOLEAN";
				}
				return "BOOLEAN NOT NULL";
			}
			throw new Exception(string.Format("Don't know MySQL type for C# type: {0}", type));
		}

		/// <summary>
		/// IF EXISTS is on by default, so dropping a table that is not there does not make the
		/// server raise an error.
		/// </summary>
		[DebuggerStepThrough]
		public static string GetDropTableQuery(object o, bool IfExist = true) {
			return string.Format("DROP TABLE{0} {1}", IfExist ? " IF EXISTS" : "", GetTableName_ForQuery(o));
		}

		/// <summary>
		/// Pairs with GetInsertRow for multi-row inserts. Both skip ReadOnly fields and walk the
		/// properties in the same order, so this header can be followed by rows joined with commas.
		/// Both keep AutoIncrement columns, which GetInsertQuery leaves out.
		/// </summary>
		[DebuggerStepThrough]
		public static string GetInsertHeader(object o, bool includePrimaryKey = true, EInsertOption insertOption = EInsertOption.Insert) {
			StringBuilder sb = new StringBuilder();

			// Each alias of EInsertOption shares one of these three values, so any named option
			// lands in a case. Only a cast number outside 0 to 2 reaches the default.
			switch (insertOption) {
				case EInsertOption.Insert:
					sb.AppendFormat("INSERT INTO {0} (", GetTableName_ForQuery(o));
					break;
				case EInsertOption.Replace:
					sb.AppendFormat("REPLACE INTO {0} (", GetTableName_ForQuery(o));
					break;
				case EInsertOption.InsertIgnore:
					sb.AppendFormat("INSERT IGNORE INTO {0} (", GetTableName_ForQuery(o));
					break;

				default:
					throw new Exception("Unhandled EInsertOption: '" + insertOption.ToString() + "'");
			}



			SqlField[] nvs = GetNameValues(o, includePrimaryKey);


			bool x = true;
			for (int i = 0; i < nvs.Length; i++) {
				if (nvs[i].ReadOnly) { continue; }
				if (x) {
					x = false;
				} else {
					sb.Append(", ");
				}
				sb.Append(nvs[i].SqlName_ForQuery);
			}
			sb.Append(") VALUES ");
			return sb.ToString();
		}

		/// <summary>
		/// includePrimaryKey must match the value given to GetInsertHeader, or the row's value
		/// count differs from the header's column count. Each call yields one parenthesised tuple.
		/// </summary>
		[DebuggerStepThrough]
		public static string GetInsertRow(object o, bool includePrimaryKey = true) {
			SqlField[] nvs = GetNameValues(o, includePrimaryKey);

			StringBuilder sb = new StringBuilder();
			sb.Append('(');
			bool x = true;
			for (int i = 0; i < nvs.Length; i++) {
				if (nvs[i].ReadOnly) { continue; }

				if (x) {
					x = false;
				} else {
					sb.Append(", ");
				}

				// CreatedTimeStamp columns take the server clock with millisecond precision
				// instead of the property value.
				if (nvs[i].CreatedTimeStamp) {
					sb.Append(" NOW(3) ");
				} else if (nvs[i].Nullable) {
					sb.Append(SqlBase.esc(nvs[i].Value));
				} else {
					sb.Append(SqlBase.escNotNull(nvs[i].Value));
				}
			}
			sb.Append(')');
			return sb.ToString();
		}

		public enum EInsertOption : int {
			Insert,
			InsertIgnore,
			Replace,
			// Other names the table classes give the same three options.
			None = Insert,
			Normal = Insert,
			Default = Insert,
			insert = Insert,
			normal = Insert,
			INSERT = Insert,
			Standard = Insert,
			Regular = Insert,
			OptNone = Insert,
			Nothing = Insert,
			ERROR_IF_EXISTS = Insert,
			Error = Insert,
			NONE = Insert,
			NORMAL = Insert,
			REGULAR = Insert,
			none = Insert,
			plain = Insert,
			Plain = Insert,
			regular = Insert,
			standard = Insert,
			kNone = Insert,
			Basic = Insert,
			Append = Insert,
			EInsertOption_NORMAL = Insert,
			InsertInto = Insert,
			insertInto = Insert,
			InsertStandard = Insert,
			New = Insert,
			NoIgnore = Insert,
			NoRepl = Insert,
			NormalInsert = Insert,
			OptionNone = Insert,
			TableDefault = Insert,
			byInsert = Insert,
			Set = Insert,
			Ignore = InsertIgnore,
			ignore = InsertIgnore,
			IGNORE = InsertIgnore,
			IgnoreDuplicates = InsertIgnore,
			eIgnoreOnUniqueKey = InsertIgnore,
			insertOrIgnore = InsertIgnore,
			InsertIfNew = InsertIgnore,
			DoNothing = InsertIgnore,
			replace = Replace,
			Overwite = Replace,
			OrUpdate = Replace,
			OnDuplicateKeyUpdate = Replace,
			update = Replace,
			SuRIUD = Replace
		}

		/// <summary>
		/// Largest query the bulk inserts build: the server's max_allowed_packet of 1 MiB.
		/// </summary>
		public const int maxPacketSize = 1048576;

		/// <summary>
		/// Single-statement insert. ReadOnly columns are left out of both the column list and the
		/// value list.
		/// </summary>
		public static string GetInsertQuery(object o, bool includePrimaryKey = true, EInsertOption insertOption = EInsertOption.Insert) {
			StringBuilder sb = new StringBuilder();

			switch (insertOption) {
				case EInsertOption.Insert:
					sb.AppendFormat("INSERT INTO {0} (", GetTableName_ForQuery(o));
					break;
				case EInsertOption.Replace:
					sb.AppendFormat("REPLACE INTO {0} (", GetTableName_ForQuery(o));
					break;
				case EInsertOption.InsertIgnore:
					sb.AppendFormat("INSERT IGNORE INTO {0} (", GetTableName_ForQuery(o));
					break;

				default:
					throw new Exception("Unhandled EInsertOption: '" + insertOption.ToString() + "'");
			}
			// Both loops below skip ReadOnly and AutoIncrement fields with the same test, which
			// keeps the column and value lists aligned. As a result, the statement gives no value
			// for an auto-increment column.
			SqlField[] nvs = GetNameValues(o, includePrimaryKey);

			bool x;
			x = true;
			for (int i = 0; i < nvs.Length; i++) {
				if (nvs[i].ReadOnly || nvs[i].AutoIncrement) { continue; }
				if (x) {
					x = false;
				} else {
					sb.Append(", ");
				}
				sb.Append(nvs[i].SqlName_ForQuery);
			}

			sb.Append(") VALUES (");

			x = true;
			for (int i = 0; i < nvs.Length; i++) {
				if (nvs[i].ReadOnly || nvs[i].AutoIncrement) { continue; }

				if (x) {
					x = false;
				} else {
					sb.Append(", ");
				}

				if (nvs[i].CreatedTimeStamp) {
					sb.Append(" NOW(3) ");
				} else if (nvs[i].Nullable) {
					sb.Append(SqlBase.esc(nvs[i].Value));
				} else {
					sb.Append(SqlBase.escNotNull(nvs[i].Value));
				}
			}
			sb.Append(')');
			return sb.ToString();
		}

		/// <summary>
		/// SET covers fields that are neither key, ReadOnly nor CreatedTimeStamp, so a creation
		/// time written on insert is not overwritten. The key fields form the WHERE, using IS NULL
		/// for null values. Without any key field there is no WHERE, and the statement updates
		/// every row of the table.
		/// </summary>
		[DebuggerStepThrough]
		public static string GetUpdateQuery(object o) {
			var sb = new StringBuilder();
			sb.AppendFormat("UPDATE {0} SET ", GetTableName_ForQuery(o));

			SqlField[] nvs = GetNameValues(o);

			int primary = 0;
			bool x;
			x = true;
			foreach (SqlField kv in nvs) {
				if (kv.PrimaryKey) {
					primary++;
				} else if (!kv.ReadOnly && !kv.CreatedTimeStamp) {
					if (x) { x = false; } else { sb.Append(", "); }
					sb.Append(SqlAtt.GetExpression_ForQuery(kv));
				}
			}

			if (primary != 0) {
				sb.Append(" WHERE ");

				x = true;
				foreach (SqlField kv in nvs) {
					if (kv.PrimaryKey) {
						if (x) { x = false; } else { sb.Append(" AND "); }
						sb.Append(SqlAtt.GetExpression_ForQuery(kv, true));
					}
				}
			}
			return sb.ToString();
		}

	}
}
