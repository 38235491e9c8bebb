/*
 * Maps rows of the driver table to objects whose properties can only be set by a constructor, and
 * moves them between code and the database. SqlAtt reads the SqlName attributes on the class and
 * its properties to build the UPDATE and INSERT text. SelectList writes its own SELECT with a
 * fixed column list and passes each row, by position, to the private constructor. Both Select
 * overloads build a WHERE clause with sql.Esc and return the first row SelectList finds, or null.
 * Update and Insert return the SQL text they ran.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("driver", false, true, false, false, false)]
    public class Driver
    {
        /// <summary>
        /// OnlineCode, CompLetter and DriverCode are the only properties whose first SqlName flag
        /// is true, and they are the three columns the three-argument Select filters on.
        /// </summary>
        [SqlName("online_code", true, true, false, false, false)]
        public string OnlineCode { get; private set; }
        [SqlName("comp_letter", true, true, false, false, false)]
        public string CompLetter { get; private set; }
        [SqlName("driver_code", true, true, false, false, false)]
        public string DriverCode { get; private set; }
        [SqlName("name", false, true, false, false, false)]
        public string Name { get; private set; }
        /// <summary>
        /// Nullable because SelectList reads it with GetInt32N; MemCode is read the same way.
        /// </summary>
        [SqlName("credits_available", false, true, false, false, false)]
        public int? CreditsAvailable { get; private set; }
        [SqlName("inception_date", false, true, false, false, false)]
        public DateTime InceptionDate { get; private set; }
        [SqlName("auto_allocate", false, true, false, false, false)]
        public bool AutoAllocate { get; private set; }
        /// <summary>
        /// LastUpdate is the only property here with the fourth SqlName flag set, and the public
        /// constructor takes no value for it, so it stays default(DateTime) unless the object came
        /// from SelectList.
        /// </summary>
        [SqlName("last_update", false, true, false, true, false)]
        public DateTime LastUpdate { get; private set; }
        [SqlName("phone", false, true, false, false, false)]
        public string Phone { get; private set; }
        [SqlName("address", false, true, false, false, false)]
        public string Address { get; private set; }
        [SqlName("comments", false, true, false, false, false)]
        public string Comments { get; private set; }
        [SqlName("credit_valid_until", false, true, false, false, false)]
        public DateTime CreditValidUntil { get; private set; }
        [SqlName("extended_status_hash", false, true, false, false, false)]
        public string ExtendedStatusHash { get; private set; }
        [SqlName("mem_code", false, true, false, false, false)]
        public int? MemCode { get; private set; }
        [SqlName("depot", false, true, false, false, false)]
        public string Depot { get; private set; }
        [SqlName("imei", false, true, false, false, false)]
        public string Imei { get; private set; }
        [SqlName("ni_number", false, true, false, false, false)]
        public string NiNumber { get; private set; }


        /// <summary>
        /// Prints every property except LastUpdate, with the two dates passed through MyDt.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[Driver OnlineCode='{0}' CompLetter='{1}' DriverCode='{2}' Name='{3}' CreditsAvailable='{4}' InceptionDate='{5}' AutoAllocate='{6}' Phone='{7}' Address='{8}' Comments='{9}' CreditValidUntil='{10}' ExtendedStatusHash='{11}' MemCode='{12}' Depot='{13}' Imei='{14}' NiNumber='{15}' ]",
                OnlineCode,
                CompLetter,
                DriverCode,
                Name,
                CreditsAvailable,
                InceptionDate.MyDt(),
                AutoAllocate,
                Phone,
                Address,
                Comments,
                CreditValidUntil.MyDt(),
                ExtendedStatusHash,
                MemCode,
                Depot,
                Imei,
                NiNumber);
        }
        /// <summary>
        /// Builds a new driver from every property except LastUpdate.
        /// </summary>
        public Driver(
string onlineCode,
string compLetter,
string driverCode,
string name,
int? creditsAvailable,
DateTime inceptionDate,
bool autoAllocate,
string phone,
string address,
string comments,
DateTime creditValidUntil,
string extendedStatusHash,
int? memCode,
string depot,
string imei,
string niNumber
)
        {
            OnlineCode = onlineCode;
            CompLetter = compLetter;
            DriverCode = driverCode;
            Name = name;
            CreditsAvailable = creditsAvailable;
            InceptionDate = inceptionDate;
            AutoAllocate = autoAllocate;
            Phone = phone;
            Address = address;
            Comments = comments;
            CreditValidUntil = creditValidUntil;
            ExtendedStatusHash = extendedStatusHash;
            MemCode = memCode;
            Depot = depot;
            Imei = imei;
            NiNumber = niNumber;
        }
        /// <summary>
        /// Used by SelectList; the parameters follow the SELECT column order, with LastUpdate
        /// eighth, between autoAllocate and phone.
        /// </summary>
        private Driver(
string onlineCode,
string compLetter,
string driverCode,
string name,
int? creditsAvailable,
DateTime inceptionDate,
bool autoAllocate,
DateTime lastUpdate,
string phone,
string address,
string comments,
DateTime creditValidUntil,
string extendedStatusHash,
int? memCode,
string depot,
string imei,
string niNumber
)
        {
            OnlineCode = onlineCode;
            CompLetter = compLetter;
            DriverCode = driverCode;
            Name = name;
            CreditsAvailable = creditsAvailable;
            InceptionDate = inceptionDate;
            AutoAllocate = autoAllocate;
            LastUpdate = lastUpdate;
            Phone = phone;
            Address = address;
            Comments = comments;
            CreditValidUntil = creditValidUntil;
            ExtendedStatusHash = extendedStatusHash;
            MemCode = memCode;
            Depot = depot;
            Imei = imei;
            NiNumber = niNumber;     
        }

        /// <summary>
        /// Table: driver
        /// </summary>
        public string Update(ISql sql)
        {
            // All setters are private, so the statement carries the values given at construction
            // or read from the database.
            string sqlStr = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(sqlStr);
            return sqlStr;
        }

        /// <summary>
        /// Table: driver
        /// </summary>
        public string Insert(ISql sql)
        {
            // The false argument sits where BulkInsert in DynafleetCompanyLog passes
            // includePrimaryKey.
            string sqlStr = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.None);
            sql.ExecNon(sqlStr);
            return sqlStr;
        }

        /// <summary>
        /// Table: driver
        /// </summary>
        public static Driver Select(ISql sql, string onlineCode, string compLetter, string driverCode)
        {
            // Each value goes through sql.Esc before concatenation; with no ORDER BY, if several
            // rows match, which one list[0] holds is not fixed.
            string where =
    "online_code = " + sql.Esc(onlineCode) + " AND " +
    "comp_letter = " + sql.Esc(compLetter) + " AND " +
    "driver_code = " + sql.Esc(driverCode);
            List<Driver> list = SelectList(sql, where);
            if (list.Count == 0)
                return null;

            return list[0];
        }


        /// <summary>
        /// Table: driver
        /// </summary>
        public static Driver Select(ISql sql, string memCode)
        {
            // The key arrives as a string and is escaped as one, although the MemCode property is
            // an int?.
            string where =
    "mem_code = " + sql.Esc(memCode);
            List<Driver> list = SelectList(sql, where);
            if (list.Count == 0)
                return null;

            return list[0];
        }


        /// <summary>
        /// Table: driver
        /// </summary>
        public static List<Driver> SelectList(ISql sql, string where = null)
        {
            List<Driver> list = new List<Driver>();
            // These columns are read back by ordinal, so adding or reordering one means changing
            // this list, the private constructor and the reader calls together.
            string query = 
"SELECT " +
"online_code, " +
"comp_letter, " +
"driver_code, " +
"name, " +
"credits_available, " +
"inception_date, " +
"auto_allocate, " +
"last_update, " +
"phone, " +
"address, " +
"comments, " +
"credit_valid_until, " +
"extended_status_hash, " +
"mem_code, " +
"depot, " +
"imei, " +
"ni_number" +
 " FROM driver";
            // The where text is appended as is, so callers must escape any values themselves, as
            // the Select overloads do; null and "" both return the whole table.
            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }

            int i = 0;
            // The using block disposes the reader even if a conversion throws partway through a
            // row.
            using (IRtMySqlDataReader reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    // The ordinal restarts at 0 for each row, so Name is read from column 3 and
                    // LastUpdate from column 7 every time.
                    i = 0;
                    Driver obj = new Driver(
        reader.GetString(i++), //OnlineCode
        reader.GetString(i++), //CompLetter
        reader.GetString(i++), //DriverCode
        reader.GetString(i++), //Name
        reader.GetInt32N(i++), //CreditsAvailable
        reader.GetDateTime(i++), //InceptionDate
        reader.GetBoolean(i++), //AutoAllocate
        reader.GetDateTime(i++), //LastUpdate
        reader.GetString(i++), //Phone
        reader.GetString(i++), //Address
        reader.GetString(i++), //Comments
        reader.GetDateTime(i++), //CreditValidUntil
        reader.GetString(i++), //ExtendedStatusHash
        reader.GetInt32N(i++), //MemCode
        reader.GetString(i++), //Depot
        reader.GetString(i++), //Imei
        reader.GetString(i++) //NiNumber
        );
                    list.Add(obj);
                }
            }
            return list;
        }
    }
}
