using System;

namespace VelvoVex.Data.DataClients.MySqlConnector
{
    /// <summary>
    /// Denotes a class or property as corresponding to a database entity
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public class SqlNameAttribute : Attribute
    {
        /// <summary>
        /// The name that this variable or instance will be stored under in a database
        /// </summary>
        public string SqlName { get; private set; }
        /// <summary>
        /// Is this part of the Primary Key set in database?
        /// </summary>
        public bool PrimaryKey { get; private set; }

        /// <summary>
        /// Does this column in the Sql database support nullability?
        /// </summary>
        public bool Nullable { get; private set; }
        /// <summary>
        /// Is this attribute read-only? If true then the client code *cannot* set a value for this attribute,
        /// and will not be updated upon query (generally only used for 'time' attributes at time of Insert ...).
        /// </summary>
        public bool ReadOnly { get; private set; }
        /// <summary>
        /// Set this if the column in the Sql database is an 'auto increment' column
        /// </summary>
        public bool AutoIncrement { get; private set; }
        /// <summary>
        /// Set this if the column in the Sql database is a timestamp column which is defaulted to CURRENT_TIMESTAMP to record the
        /// timestamp of when the row was created
        /// </summary>
        public bool CreatedTimeStamp { get; private set; }

        /// <summary>
        /// Nullable defaults to true and the other flags to false. Parameter names match the
        /// properties so callers can use named arguments, e.g. [SqlName("id", PrimaryKey: true)],
        /// as DbColumn.ToString generates.
        /// </summary>
        public SqlNameAttribute(string SqlName, bool PrimaryKey = false, bool Nullable = true, bool ReadOnly = false, bool CreatedTimeStamp = false, bool AutoIncrement = false)
        {
            this.SqlName = SqlName;
            this.PrimaryKey = PrimaryKey;
            this.Nullable = Nullable;
            this.ReadOnly = ReadOnly;
            this.CreatedTimeStamp = CreatedTimeStamp;
            this.AutoIncrement = AutoIncrement;
        }

        public override string ToString()
        {
            return String.Format("[SqlNameAtt name='{0}' pk='{1}' nullable='{2}' ro='{3}' createTime='{4}' autoIncrement='{5}']",
                SqlName, PrimaryKey, Nullable, ReadOnly, CreatedTimeStamp, AutoIncrement);
        }

        /// <summary>
        /// Wraps the name in backticks when ReservedWords.IsReserved reports it, so it can be
        /// placed in query text. Other names are returned unchanged.
        /// </summary>
        public string SqlName_ForQuery
        {
            get
            {
                if (ReservedWords.IsReserved(SqlName))
                {
                    return "`" + SqlName + "`";
                }
                return SqlName;
            }
        }
    }
}
