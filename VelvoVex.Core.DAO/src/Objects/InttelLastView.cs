/*
 * Stores one integer id for each pair of LDAP user and company code in the inttel_last_view table,
 * using the same attribute-mapped pattern as the other DAO objects. Callers build a record with
 * the public constructor, write it with Insert or Update, and read it back either with Select on
 * both key columns or with SelectList and raw WHERE text. Rows coming back from the database go
 * through a private constructor that also restores the created and updated timestamps.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// for LDAPUser1 in Comp_Code2, the  highest(last) ID he saw is X
    /// </summary>    
    [SqlName("inttel_last_view")]
    public class InttelLastView
    {
        /// <summary>
        /// PK. <see cref="VelvoVex.Core.DAO.Objects.InttelLdapUser.ldapuser"/>
        /// </summary>
        [SqlName("ldap_user", PrimaryKey: true)]
        public string LdapUser { get; private set; }

        /// <summary>
        /// Both key parts have private setters, so after construction only Id can change before an
        /// Update.
        /// </summary>
        [SqlName("comp_code", PrimaryKey: true)]
        public string CompCode { get; private set; }

        [SqlName("id")]
        public int Id { get; set; } // int(10) unsigned NULL DEFAULT '0'

        [SqlName("created", ReadOnly: true, CreatedTimeStamp: true)]
        public DateTime Created { get; private set; } // CREATED NOT NULL

        [SqlName("updated", ReadOnly: true)]
        public DateTime Updated { get; private set; } // UPDATED NOT NULL

        [DebuggerStepThrough]
        public override string ToString()
        {
            return $"[" +
$"{nameof(InttelLastView)} " +
$"{nameof(LdapUser)}='{LdapUser}' " +
$"{nameof(CompCode)}='{CompCode}' " +
$"{nameof(Id)}='{Id}' " +
$"]";
        }




        /// <summary>
        /// Leaves Created and Updated at default(DateTime); only objects read through SelectList
        /// carry the stored timestamps.
        /// </summary>
        public InttelLastView(string ldapUser, string compCode, int id)
        {
            LdapUser = ldapUser;
            CompCode = compCode;
            Id = id;
        }

        private InttelLastView(
                    string ldapUser,
                    string compCode,
                    int id,
                    DateTime created,
                    DateTime updated
        )
        {
                this.LdapUser	=	ldapUser;
                this.CompCode	=	compCode;
                this.Id	=	id;
                this.Created	=	created;
                this.Updated	=	updated;
        }

        public string Update(ISql sql)
        {
            string sReturn = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(sReturn);
            return sReturn;
        }

        public string Insert(ISql sql)
        {
            // Unlike InttelDevice.Insert, no duplicate-key option is passed here.
            string sReturn = SqlAtt.GetInsertQuery(this, true);
            sql.ExecNon(sReturn);
            return sReturn;
        }

        public static InttelLastView Select(ISql sql, string ldapUser, string compCode)
        {
            // Both key values are escaped and the two conditions are joined with AND. Select
            // returns null when no row matches and the first row otherwise.
            string sWhere = "ldap_user = " + sql.Esc(ldapUser) + " AND comp_code = " + sql.Esc(compCode);
            List<InttelLastView> list = SelectList(sql, sWhere);
            if(list.Count==0) { return null; }
            return list[0];
        }

        public static List<InttelLastView> SelectList(ISql sql, string where = null)
        {
            List<InttelLastView> listReturn = new List<InttelLastView>();
            string sql_query = "SELECT" +
			" ldap_user," +
			" comp_code," +
			" id," +
			" created," +
			" updated" +
			$" FROM {SQL_TABLE.inttel_last_view}";

            if (!string.IsNullOrEmpty(where))
            {
                sql_query += " WHERE " + where;
            }

            int i = 0;
            using (IRtMySqlDataReader sdr = sql.Exec(sql_query))
            {
                                                
		        while (sdr.Read())
		        {
                    i = 0;    

                    // Reads columns 0 to 4 in the order of the SELECT list above; this private
                    // constructor is the only way Created and Updated receive stored values.
                    InttelLastView Item = new InttelLastView(
                            ldapUser : sdr.GetString(i++),
                            compCode : sdr.GetString(i++),
                            id : sdr.GetInt32(i++),
                            created : sdr.GetDateTime(i++),
                            updated : sdr.GetDateTime(i++)
                        );

                        listReturn.Add(Item);
		        }
            }

            return listReturn;
        }
    }
}
