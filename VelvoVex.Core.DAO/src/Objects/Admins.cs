/*
 * Maps one row of the admins table to an object, with attribute-driven Update, Insert and Select
 * plus a positional SelectList. Every data property has a private setter, so values arrive through
 * the constructors or the database helpers. The status column is stored as text and is exposed as
 * the EStatus enum through the _status bridge property. ToString masks the password fields.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects
{
    //----------------------------------------------------------------------  
    [SqlName("admins")]
    public class Admins
    {
        /// <summary>
        /// Member names must match the stored status text exactly, because _status parses it
        /// case-sensitively.
        /// </summary>
        public enum EStatus
        {
            open,
            closed,
        }

        #region Sql attributes

        [SqlName("admin_id", true)]
        public int AdminId { get; private set; }

        [SqlName("name")]
        public string Name { get; private set; }

        [SqlName("ldap_uname")]
        public string LdapUname { get; private set; }

        [SqlName("email")]
        public string Email { get; private set; }

        [SqlName("position")]
        public string Position { get; private set; }

        [SqlName("password_salt")]
        public string PasswordSalt { get; private set; }

        [SqlName("password_hash")]
        public string PasswordHash { get; private set; }

        /// <summary>
        /// Only _status carries the SqlName, so the status column is read and written as text. The
        /// getter returns "open" or "closed". The setter uses Enum.Parse, which throws
        /// ArgumentException for "Open" or any unknown text and ArgumentNullException for null.
        /// </summary>
        [SqlName("status")]
        public string _status { get { return this.Status.ToString(); } set { this.Status = (EStatus)Enum.Parse(typeof(EStatus), value); } }
        /// <summary>
        /// This property has no attribute. It stays at open, the enum's zero value, until _status
        /// is assigned.
        /// </summary>
        public EStatus Status { get; private set; }

        [SqlName("password_legacy")]
        public string PasswordLegacy { get; private set; }

        #endregion
	
	
	    public override string ToString()
	    {
		    // Salt, hash and legacy password are printed as *** so their values never reach log
		    // output from ToString.
		    return string.Format(@"[Admins AdminId='{0}' Name='{1}' LdapUname='{2}' Email='{3}' Position='{4}' PasswordSalt='***' PasswordHash='***' Status='{5}' PasswordLegacy='***' ]", 
                                                            this.AdminId, this.Name, this.LdapUname, this.Email, this.Position, this.Status);
	    }


        //default constructor
        public Admins()
        {

        }


        /// <summary>
        /// Constructor for Selects using PK
        /// </summary>
        public Admins(int adminId) 
        {
            this.AdminId = adminId;
        }


        //constructor for all fields
        public Admins(int adminId, string name, string ldapUname, string email, string position, string passwordSalt, string passwordHash, string status, string passwordLegacy)
        {
            this.AdminId = adminId;
            this.Name = name;
            this.LdapUname = ldapUname;
            this.Email = email;
            this.Position = position;
            this.PasswordSalt = passwordSalt;
            this.PasswordHash = passwordHash;
            // Assigning through _status parses the text right here. An unparsable status makes
            // this constructor throw, and so does SelectList for such a row.
            this._status = status;
            this.PasswordLegacy = passwordLegacy;
        }


        //Update one existing record
        public void Update(ISql sql)
        {
            string sqlUpdate = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(sqlUpdate);
        }


        //Insert new record
        public void Insert(ISql sql)
        {
            string sqlUpdate = SqlAtt.GetInsertQuery(this);
            sql.ExecNon(sqlUpdate);
            // The new key is read right after the insert on the same connection and cast to int.
            this.AdminId = (int)sql.LastInsertID;
        }


        //Select one record by PK
        public static Admins Select(ISql sql, int id)
        {
            // Only the key is set, so the select built from this object targets that id.
            // PopulateSingle fills the rest in place.
            Admins obj = new Admins(id);

            string sqlSel = SqlAtt.GetSelectQuery(obj);

            using (IRtMySqlDataReader dr = sql.Exec(sqlSel))
            {
                // When PopulateSingle reports no row, the method returns null instead of the
                // key-only object.
                if (SqlAtt.PopulateSingle(obj, dr))
                    return obj;
            }
            //no object found
            return null;
        }


        //Select all records
        public static List<Admins> SelectList(ISql sql, string where=null)
        {
            List<Admins> ret = new List<Admins>();
            // The column order must match the positional reads and constructor arguments below:
            // index 7 is status and index 8 is password_legacy.
            string sqlSel = @"SELECT admin_id, name, ldap_uname, email, position, password_salt, password_hash, status, password_legacy FROM admins";

            // The where text is appended verbatim after WHERE. A null or empty value returns all
            // admins.
            if(!string.IsNullOrEmpty(where))
                sqlSel += " WHERE " + where;

            using (IRtMySqlDataReader dr = sql.Exec(sqlSel))
            {
                while (dr.Read())
                {
                    // Position and password_legacy, at columns 4 and 8, are read with GetStringN.
                    // All other columns use GetString or GetInt32.
                    Admins obj = new Admins(dr.GetInt32(0), dr.GetString(1), dr.GetString(2), dr.GetString(3), dr.GetStringN(4), dr.GetString(5), dr.GetString(6), dr.GetString(7), dr.GetStringN(8)                                                          );
                    ret.Add(obj);
                }
            }
            return ret;
        }
    }
}
