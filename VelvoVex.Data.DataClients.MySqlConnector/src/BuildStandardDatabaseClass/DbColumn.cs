/*
 * Turns one line of a MySQL CREATE TABLE body into a description of a C# property, then renders it
 * back as generated source text. The constructor calls ParseWords to split the line into plain
 * words and the text found inside parentheses. It then handles the line as a PRIMARY KEY, UNIQUE
 * or other index line, or reads a column name, SQL type and modifiers into the public fields. Key
 * lines look up earlier columns by SQL name in the shared field list, so column lines must be
 * parsed before the key lines that name them. ToString then emits the optional enum definition,
 * the SqlName attribute and the property declaration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace VelvoVex.Data.DataClients.MySqlConnector.BuildStandardDatabaseClass
{
    /// <summary>
    /// All fields are public and filled in by the constructor; doNotUse marks lines that produce no
    /// property, such as key and constraint lines.
    /// </summary>
    public class DbColumn
    {
        /// <summary>
        /// Column name exactly as written in the SQL line, including any quoting characters; key
        /// lines match columns against this value with case-sensitive string equality.
        /// </summary>
        public string nameSql = "";
        /// <summary>
        /// nameSql with underscores removed, the letter after each underscore upper-cased, the
        /// first letter upper-cased and the rest lower-cased: created_at gives CreatedAt.
        /// </summary>
        public string nameProperty = "";
        /// <summary>
        /// Same conversion with the first letter lower-cased, so created_at gives createdAt; used
        /// to name the extra string property of enum columns.
        /// </summary>
        public string nameVariable = "";
        /// <summary>
        /// C# type name written into the generated property, such as int, uint?, byte[] or
        /// EStatus?; it stays empty when no known SQL type word is found, which makes the column
        /// unused.
        /// </summary>
        public string type = "";
        /// <summary>
        /// Ends up as Get plus a base name plus an optional N suffix, for example GetInt32N for a
        /// nullable INT or GetUInt64 for BIGINT UNSIGNED NOT NULL.
        /// </summary>
        public string readerName = "";

        // The following fields specify whether or not this column is of an enumerated type, and if so
        // the string containing definitions of C# enums to be inserted into the schema class
        public string enumStringOut = "";

        /// <summary>
        /// Set for index, constraint and key-list lines and for columns with no recognised type;
        /// ToString then returns an empty string.
        /// </summary>
        public bool doNotUse = false;
        /// <summary>
        /// True when both DEFAULT and CURRENT_TIMESTAMP appear anywhere in the line; emitted as
        /// CreatedTimeStamp: true.
        /// </summary>
        public bool autoTimestamp = false;
        public bool primaryKey = false;
        public bool autoIncrement = false;
        /// <summary>
        /// Starts true and is cleared only when the word NOT appears in the definition, so a column
        /// counts as nullable unless it is declared NOT NULL.
        /// </summary>
        public bool isNullable = true;
        /// <summary>
        /// Formatting call text appended after a date value: full date and time for DATETIME and
        /// TIMESTAMP, date only for DATE, empty for other types.
        /// </summary>
        public string ToStringModifer = "";

        /// <summary>
        /// When true, non-key properties get a public setter; key properties always get a private
        /// one.
        /// </summary>
        public bool _nonPrimaryFieldsReadWrite;

        /// <summary>
        /// schemaLine is one comma-separated entry of the table body, fieldList holds the columns
        /// parsed so far, and uniqueKeys collects UNIQUE column groups. Key lines still create an
        /// instance, but they only update other columns or uniqueKeys.
        /// </summary>
        public DbColumn(string schemaLine, List<DbColumn> fieldList, List<List<DbColumn>> uniqueKeys, bool nonPrimaryFieldsReadWrite)
        {
            schemaLine = schemaLine.Trim();
            string[] brackets;
            // Example: 'price DECIMAL(8,2) NOT NULL' gives the words price, DECIMAL, NOT and NULL,
            // and the brackets 8 and 2.
            string[] words = ParseWords(schemaLine, out brackets);

            this._nonPrimaryFieldsReadWrite = nonPrimaryFieldsReadWrite;

            // The first word decides whether this is a table-level key line rather than a column;
            // such lines return early without reading a type.
            switch (words[0].ToUpper())
            {
                case "PRIMARY":
                    // For 'PRIMARY KEY (a, b)' the listed earlier columns are flagged as primary
                    // keys and this entry is marked unused.
                    SetPrimaryKeys(schemaLine, fieldList);
                    return;
                case "KEY":
                case "FOREIGN":
                case "CONSTRAINT":
                    // Plain indexes, foreign keys and named constraints produce no property and
                    // change no other column.
                    this.doNotUse = true;
                    return;
                case "UNIQUE":
                    SetUniqueKey(schemaLine, fieldList, uniqueKeys);
                    return;
            }
            // Modifier flags are gathered in any order and combined only after the whole line is
            // read, so 'INT UNSIGNED NOT NULL' and 'INT NOT NULL UNSIGNED' give the same result.
            bool not = false;
            bool unsigned = false;
            bool nullable = false;
            bool hasDefault = false;
            bool currentTimestamp = false;
            bool autoIncrement = false;
            string[] bracketsOut = null;
            for (int i = 0; i < words.Length; i++)
            {
                string word = words[i].Trim();
                if (word.Length == 0 || word[0] == '(') continue;
                // A trailing '--' SQL comment ends the definition, and nothing after it is read.
                if (word.StartsWith("--")) break;
                // The first word is the column name, because key lines have already returned.
                if (i == 0)
                {
                    nameSql = word;
                    nameProperty = Common.CamelCaseUp(nameSql);
                    nameVariable = Common.CamelCaseDown(nameSql);
                    continue;
                }
                string upWord = word.ToUpper();
                // Skips numeric words, such as default values like 0 or 1.
                if (upWord.Length == 0 || char.IsNumber(upWord[0])) continue;
                switch (upWord)
                {
                    // ON means nothing by itself; in 'ON UPDATE CURRENT_TIMESTAMP' the
                    // CURRENT_TIMESTAMP word still sets its own flag.
                    case "ON":
                        continue;
                    case "NOT":     not = true; continue;
                    case "UNSIGNED": unsigned = true; continue;
                    case "NULL": isNullable = true; continue;
                    case "DEFAULT": hasDefault = true; continue;
                    case "CURRENT_TIMESTAMP": currentTimestamp = true; continue;
                    case "AUTO_INCREMENT": autoIncrement = true; continue;
                    case "TINYTEXT":
                    case "LONGTEXT":
                    case "CHAR":
                    case "TEXT":
                    case "VARCHAR":
                    case "BIGTEXT":
                    case "MEDIUMTEXT":
                        type = "string"; readerName = "String"; continue;
                    case "DECIMAL": type = "decimal"; readerName = "Decimal"; continue;
                    case "BIGINT": type = "long"; readerName = "Int64"; continue;
                    // TINYINT(1) is read as bool; any other width, or no width, gives sbyte. Only
                    // the first bracket value is checked.
                    case "TINYINT": if (brackets.Length > 0 && brackets[0] == "1") { type = "bool"; readerName = "Boolean"; } else { type = "sbyte"; readerName = "SByte"; } continue;
                    case "BOOLEAN": type = "bool"; readerName = "Boolean"; continue;
                    case "INT": type = "int"; readerName = "Int32"; continue;
                    case "SMALLINT": type = "Int16"; readerName = "Int16"; continue;
                    case "TINYBLOB":
                    case "LONGBLOB":
                    case "BLOB":
                    case "MEDIUMBLOB":
                        type = "byte[]"; readerName = "Blob"; continue;
                    case "FLOAT": type = "float"; readerName = "Float"; continue;
                    case "DOUBLE": type = "double"; readerName = "Double"; continue;
                    case "DATETIME":
                    case "TIMESTAMP":
                        type = "DateTime"; readerName = "DateTime"; ToStringModifer = ".ToString(\"yyyy-MM-dd HH:mm:ss\")"; continue;
                    case "DATE":
                        type = "DateTime"; readerName = "DateTime"; ToStringModifer = ".ToString(\"yyyy-MM-dd\")"; continue;
                    case "ENUM":
                        // The enum type name is E plus the property name, so status gives EStatus;
                        // the bracket values are kept so the enum body can be generated after the
                        // loop.
                        type = "E" + this.nameProperty; readerName = "String"; bracketsOut = brackets; continue;
                    case "PRIMARY":
                        // Inline 'PRIMARY KEY' inside a column definition: SetPrimaryKeys returns
                        // true when no parenthesis follows KEY, so this column becomes a key.
                        if (SetPrimaryKeys(schemaLine, fieldList))
                        {
                            this.primaryKey = true;
                        }
                        continue;
                    default: continue;
                }
            }
            // TINYINT(1) UNSIGNED becomes an unsigned byte rather than bool.
            if (type == "bool" && unsigned)
            {
                type = "byte"; readerName = "Byte";
            }
            // Only int, long and sbyte have unsigned forms here: INT becomes uint with reader
            // UInt32, and TINYINT becomes byte. Other types ignore UNSIGNED.
            if (unsigned)
            {
                switch (type)
                {
                    case "int": type = "u" + type; readerName = "U" + readerName; break;
                    case "long": type = "u" + type; readerName = "U" + readerName; break;
                    case "sbyte": type = "byte"; readerName = "Byte"; break;
                }
            }
            // isNullable is still true at this point, so this branch runs whenever NOT was absent.
            // Value types gain '?' and every listed type gets the N reader suffix. string keeps
            // its name because it can already hold null, and enum types are handled after their
            // body is built.
            if (!not && isNullable)
            {
                switch (type)
                {
                    case "int": type += "?"; readerName += "N"; break;
                    case "long": type += "?"; readerName += "N"; break;
                    case "uint": type += "?"; readerName += "N"; break;
                    case "byte": type += "?"; readerName += "N"; break;
                    case "ulong": type += "?"; readerName += "N"; break;
                    case "float": type += "?"; readerName += "N"; break;
                    case "Int16": type += "?"; readerName += "N"; break;
                    case "sbyte": type += "?"; readerName += "N"; break;
                    case "string": readerName += "N"; break;
                    case "decimal": type += "?"; readerName += "N"; break;
                    case "double": type += "?"; readerName += "N"; break;
                    case "bool": type += "?"; readerName = "BooleanN"; break;
                    case "DateTime": type += "?"; readerName += "N"; break;
                }
            }
            if (hasDefault && currentTimestamp) { autoTimestamp = true; }
            if (autoIncrement) { this.autoIncrement = true; }
            // From here on isNullable reflects NOT NULL; ToString uses it for the Nullable flag
            // and for the enum null checks.
            if (isNullable && not) { isNullable = false; }
            // The prefix is added last so the suffixes above stay at the end: Int32, then Int32N,
            // then GetInt32N.
            readerName = "Get" + readerName;
            // No recognised type word means this generator cannot map the line, so the line
            // produces no output.
            if (type == "") this.doNotUse = true;
            if (bracketsOut != null)
            {
                // It's an enum
                // Format all the indicated entries as strings in the 'bracketsOut' array
                StringBuilder sb = new StringBuilder();
                // Builds a C# enum named after the column type, for example 'public enum EStatus
                // {'. Each value gets a Description attribute holding the raw SQL text, and a
                // member name made by Common.SafeEnum.
                sb.AppendFormat("public enum E{0} {{\r\n", this.nameProperty);
                for (int i = 0; i < bracketsOut.Length; i++)
                {
                    string word = bracketsOut[i];
                    if (word == "")
                    {
                        continue;
                    }
                    sb.AppendFormat("  [Description(\"{0}\")]\r\n", word);
                    // Example: the values 'in stock' and 'pre+order' give the members @inStock and
                    // @pre_order; the @ prefix lets a value that is a C# keyword still serve as a
                    // member name. The comma is left off only after the last array element.
                    sb.AppendFormat("  @{0}{1}\r\n", Common.SafeEnum(word), ((((i + 1) < bracketsOut.Length) ? "," : "")));
                }
                sb.Append("}\r\n\r\n");
                enumStringOut = sb.ToString();
                // Enum types are not in the switch above, so their '?' and N suffix are added
                // here; readerName already has its Get prefix, giving GetStringN.
                if (!not && isNullable)
                {
                    type = type + "?";
                    readerName = readerName + "N";
                }
            }
        }

        /// <summary>
        /// Records the columns of 'UNIQUE KEY name (a, b)' as one group in uniqueKeys, in listed
        /// order, using columns already in fieldList. Names with no match are left out, so a group
        /// can be empty.
        /// </summary>
        private void SetUniqueKey(string schemaLine, List<DbColumn> fieldList, List<List<DbColumn>> uniqueKeys)
        {
            if (schemaLine.Contains("(") == false && schemaLine.Contains(")") == false) return;
            // Splitting on both parenthesis characters puts the text of the first group at index
            // 1: 'UNIQUE KEY uk (a, b)' gives 'a, b'.
            string[] fullSplit = schemaLine.Split(new Char[] { '(', ')' });
            if (fullSplit.Length < 2) return;
            this.doNotUse = true;
            string[] cols = fullSplit[1].Split(',');
            List<DbColumn> keyCols = new List<DbColumn>();
            foreach (string col in cols)
            {
                string col2 = col.Trim();
                foreach (var f in fieldList.Where(x => x.nameSql == col2))
                {
                    keyCols.Add(f);
                }
            }
            uniqueKeys.Add(keyCols);
        }

        /// <summary>
        /// Returns true when the current column should itself be a key, or when a key-list line
        /// matched at least one earlier column.
        /// </summary>
        private bool SetPrimaryKeys(string schemaLine, List<DbColumn> fieldList)
        {
            // No parenthesis after KEY means an inline column key, such as 'id INT(11) PRIMARY
            // KEY', which needs no lookup.
            if (BracketAfterKey(schemaLine) == false) return true;
            if (schemaLine.Contains("(") == false && schemaLine.Contains(")") == false) return false;
            string[] fullSplit = schemaLine.Split(new Char[] { '(', ')' });
            if (fullSplit.Length < 2) return false;
            // A key-list line produces no property of its own.
            this.doNotUse = true;
            string[] cols = fullSplit[1].Split(',');
            bool keyFound = false;
            foreach (string col in cols)
            {
                string col2 = col.Trim();
                // Each listed name is matched against nameSql of the columns parsed earlier;
                // columns declared after this line are not flagged.
                foreach (var f in fieldList.Where(x => x.nameSql == col2))
                {
                    f.primaryKey = true;
                    keyFound = true;
                }
            }
            return keyFound;
        }

        /// <summary>
        /// Decides whether a parenthesis follows the word KEY in 'PRIMARY KEY'. It throws when
        /// PRIMARY is not followed by KEY, so any line that reaches this check must contain PRIMARY
        /// KEY.
        /// </summary>
        private bool BracketAfterKey(string schemaLine)
        {
            Match keyMatch = Regex.Match(schemaLine.ToUpper(), @"\bPRIMARY\s+(KEY)\b");
            int keyAt = keyMatch.Success ? keyMatch.Groups[1].Index : -1;
            if (keyAt == -1) throw new Exception("No instance of 'KEY' next to 'PRIMARY' in schema?");
            // Only the first '(' in the line is compared: in 'PRIMARY KEY (id)' it lies after KEY,
            // while in 'id INT(11) PRIMARY KEY' the type width comes first.
            int bracketAt = schemaLine.IndexOf("(");
            if (bracketAt == -1) return false;
            return (bracketAt > keyAt);
        }

        /// <summary>
        /// Parses words from an sql column definition into separate words. White space acts as a delimiter unless it's within brackets
        /// </summary>
        /// <param name="sql">The sql string to parse</param>
        /// <param name="wordsBrackets">brackets in sql contents, e.g '(8,2)'</param>
        /// <returns>An array containing words separated as per the above requirement</returns>
        private string[] ParseWords(string sql, out string[] wordsBrackets)
        {
            // Parentheses never become part of a word. Their contents go to one shared buffer and
            // the text before them stays in the current word, so 'DECIMAL(8,2)' yields the word
            // DECIMAL.
            wordsBrackets = new string[0];
            List<string> words = new List<string>();
            string word = "";
            string brackets = "";
            int bracketDepth = 0;
            foreach (char ch in sql)
            {
                if (ch == '(')
                {
                    bracketDepth++;
                    continue;
                }
                else if (ch == ')')
                {
                    bracketDepth--;
                    continue;
                }
                else if (bracketDepth != 0)
                {
                    // The contents of every group on the line are joined without a separator;
                    // nested parentheses are dropped but their contents are kept.
                    brackets += ch.ToString();
                    continue;
                }
                // Outside parentheses, any space, tab or line break ends the current word, and
                // runs of whitespace add no empty words.
                if (ch == '\t' || ch == '\n' || ch == '\r' || ch == ' ')
                {
                    word.Trim();
                    if (word.Length > 0)
                    {
                        words.Add(word);
                    }
                    word = "";
                    continue;
                }
                word += ch.ToString();
            }
            word.Trim();
            if (word.Length > 0)
            {
                words.Add(word);
            }
            if (brackets.Length > 0)
            {
                List<string> bracketWords = new List<string>();
                string[] brackArray = brackets.Split(',');
                foreach (string w in brackArray)
                {
                    // Surrounding spaces and single quotes are removed from each comma-separated
                    // value, so ENUM('a', 'b') gives a and b, and DECIMAL(8,2) gives 8 and 2.
                    string outStr = w.Trim(new Char[] { ' ', '\'' });
                    bracketWords.Add(outStr);
                }
                wordsBrackets = bracketWords.ToArray();
            }
            return words.ToArray();
        }

        /// <summary>
        /// ToString override, turns a property into a C# DTO Property string
        /// </summary>
        public override string ToString()
        {
            // Unused entries, such as key lines, contribute no text.
            if (doNotUse) return "";
            StringBuilder sb = new StringBuilder();
            // The enum definition is written before the property that uses it.
            if (enumStringOut != "") { sb.Append(enumStringOut); }
            sb.AppendFormat("/// <summary>\r\n/// Property for field '{0}' {1}\r\n/// </summary>\r\n", nameSql, ((enumStringOut != "") ? " (String value of Enum)" : ""));
            sb.AppendFormat("[SqlName(\"{0}\"", nameSql);
            if (primaryKey) sb.Append(", PrimaryKey: true");
            if (autoTimestamp) sb.Append(", CreatedTimeStamp: true");
            // The Nullable flag is emitted only for strings; nullable value types show it through
            // their '?' type instead.
            if ((type == "string") && (isNullable)) { sb.Append(", Nullable: true"); }
            if (autoIncrement) sb.Append(", AutoIncrement: true");
            sb.AppendFormat(")]\r\n");
            // Enum columns get an extra string property named with an underscore and the variable
            // name, for example _status, which converts between the enum value and its text
            // through EnumExtension; the typed property follows it.
            if (!string.IsNullOrEmpty(enumStringOut))
            {
                // Add in the getter and setter for enums
                sb.AppendFormat("public string _{0} {{\r\nget {{\r\n", this.nameVariable);
                if (isNullable)
                {
                    sb.AppendFormat("if ({0} == null) return null;\r\n", this.nameProperty);
                }
                sb.AppendFormat("return EnumExtension.GetEnumDescription({0});\r\n", this.nameProperty);
                sb.AppendFormat("}}\r\nset {{\r\n");
                if (isNullable)
                {
                    // For nullable enums, a null string maps to a null enum, and a null enum reads
                    // back as null.
                    sb.AppendFormat("if (value == null) \r\n {0} = ({1})null;\r\nelse\r\n", this.nameProperty, this.type);
                }
                // typeof and the cast use the enum name without '?', because typeof of the
                // nullable form names a different type.
                sb.AppendFormat("{0}  = ({1})EnumExtension.Parse(typeof({1}), value);\r\n", this.nameProperty, this.type.TrimEnd('?'));
                sb.AppendFormat("}}\r\n}}\r\n\r\n");
                sb.AppendFormat("/// <summary>\r\n/// Property for field '{0}'\r\n/// </summary>\r\n", nameSql);
            }
            // The setter is private for key columns, and for all other columns unless
            // nonPrimaryFieldsReadWrite was passed as true.
            sb.AppendFormat("public {0} {1} {{ get; {2}set; }}\r\n", this.type, nameProperty, ((this._nonPrimaryFieldsReadWrite == true) && (this.primaryKey == false)) ? "" : "private ");
            return sb.ToString();
        }
    }
}
