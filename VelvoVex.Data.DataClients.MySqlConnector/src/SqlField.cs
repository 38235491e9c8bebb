/*
 * Describes one column and its value for building SQL: its name, value, CLR type and flags such as
 * primary key, nullability, read-only and auto-increment. The constructor sets every property and
 * all setters are private, so an instance cannot be changed from outside.
 */
using System;
using System.Data.Common;
using VelvoVex.Data.DataClients.Lib;

namespace VelvoVex.Data.DataClients.MySqlConnector {
	public class SqlField {
		public string SqlName { get; private set; }
		public object Value { get; private set; }
		public bool PrimaryKey { get; private set; }
		public bool Nullable { get; private set; }
		public Type Type { get; private set; }
		public bool ReadOnly { get; private set; }
		public bool CreatedTimeStamp { get; private set; }
		public bool AutoIncrement { get; private set; }

		/// <summary>
		/// Wraps the name in backticks only when ReservedWords reports it as reserved, so a
		/// reserved name x is written as `x` while other names pass through bare.
		/// </summary>
		public string SqlName_ForQuery {
			get {
				if (!ReservedWords.IsReserved(SqlName)) { return SqlName; }
				return "`" + SqlName + "`";
			}
		}

		public SqlField(
				string SqlName,
				object Value,
				Type Type,
				bool PrimaryKey = false,
				bool Nullable = true,
				bool ReadOnly = false,
				bool CreatedTimeStamp = false,
				bool AutoIncrement = false
			) {

			this.SqlName = SqlName;
			this.Value = Value;
			this.PrimaryKey = PrimaryKey;
			this.Nullable = Nullable;
			this.Type = Type;
			this.AutoIncrement = AutoIncrement;
			this.ReadOnly = ReadOnly;
			this.CreatedTimeStamp = CreatedTimeStamp;
		}

		/// <summary>
		/// A null Value prints as NULL; ReadOnly and CreatedTimeStamp are left out of the text.
		/// </summary>
		public override string ToString() {
			return string.Format("[SqlField Name='{0}' Value='{1}' Type='{2}' PrimaryKey='{3}' Nullable='{4}' AutoIncrement='{5}']",
				SqlName,
				Value == null ? "NULL" : Value.ToString(),
				Type.Name,
				PrimaryKey,
				Nullable,
				AutoIncrement
				);
		}


	}
}
