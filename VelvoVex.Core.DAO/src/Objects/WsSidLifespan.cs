/*
 * Maps ws_sid_lifespan rows, each tying a sid to a login code and an IP address, plus a created
 * time that only loaded rows carry. Unlike the other mapped classes here, the caller supplies Sid
 * up front, and Insert reads back no generated key. Besides lookup by sid, Select can find the
 * highest sid recorded for a pair of login code and address.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Objects;

[SqlName("ws_sid_lifespan")]
public class WsSidLifespan
{
    #region Properties
    [SqlName("sid", PrimaryKey: true)]
    public ulong Sid { get; private set; }

    [SqlName("login_code")]
    public string LoginCode { get; private set; }

    [SqlName("ip_addr")]
    public string IpAddr { get; private set; }

    /// <summary>
    /// Not set by the public constructor, so it holds default(DateTime) until the row is loaded.
    /// </summary>
    [SqlName("created", ReadOnly: true)]
    public DateTime Created { get; private set; }

    #endregion

    #region ToString
    /// <summary>
    /// Prints only Sid and IpAddr.
    /// </summary>
    public override string ToString()
		=> $"[{nameof(WsSidLifespan)} " +
			$"Sid='{Sid}' " +
			$"ipAddr='{IpAddr}']";

    #endregion

    #region Constructors

    public WsSidLifespan(ulong sid, string loginCode, string ipAddr)
    {
        Sid = sid;
        LoginCode = loginCode;
        IpAddr = ipAddr;
    }
	private WsSidLifespan(ulong sid, string loginCode, string ipAddr, DateTime created)
	{
		Sid = sid;
		LoginCode = loginCode;
		IpAddr = ipAddr;
		Created = created;
	}
	#endregion

	#region Methods and Functions

	#region Update and Insert
	public string Update(ISql sql)
    {
        string qry = SqlAtt.GetUpdateQuery(this);
        sql.ExecNon(qry);

        return qry;
    }

    /// <summary>
    /// Passes true as the extra argument to GetInsertQuery and leaves Sid as the caller gave it.
    /// </summary>
    public string Insert(ISql sql)
    {
        // Insert.
        string qry = SqlAtt.GetInsertQuery(this, true);
        sql.ExecNon(qry);

        return qry;
    }

    #endregion

    #region Select
    public static WsSidLifespan? Select(ISql sql, string loginCode, string ipAddr)
    {
        // The where text carries its own ORDER BY sid DESC LIMIT 1, giving '... WHERE login_code =
        // ... AND ip_addr = ... ORDER BY sid DESC LIMIT 1'; with sids 7 and 9 stored for the same
        // pair, 9 is returned.
        string where = "login_code = " + sql.Esc(loginCode) + " AND ip_addr = " + sql.Esc(ipAddr)+ " ORDER BY sid DESC LIMIT 1";

        List<WsSidLifespan> lifespanList = SelectList(sql, where);
        if (lifespanList.Count == 0)
        {
            return null;
        }

        return lifespanList[0];
    }

    public static WsSidLifespan? Select(ISql sql, ulong sid)
    {
        string where = $"sid = {sid}";

        List<WsSidLifespan> lifespanList = SelectList(sql, where);
        if (lifespanList.Count == 0)
        {
            return null;
        }

        return lifespanList[0];
    }

    public static List<WsSidLifespan> SelectList(ISql sql, string? @where = null)
    {
        List<WsSidLifespan> lifespanList = new List<WsSidLifespan>();

        string qry = @"SELECT sid, login_code, ip_addr, created FROM ws_sid_lifespan";

        if (!string.IsNullOrEmpty(@where))
        {
            qry += " WHERE " + @where;
        }

        int column = 0;

        using (IRtMySqlDataReader rdr = sql.Exec(qry))
        {
            while (rdr.Read())
            {
                column = 0;

                // Columns 0 to 3 follow the SELECT order and feed the private constructor, which
                // is the only path that sets Created.
                WsSidLifespan lifespan = new WsSidLifespan(/*sid*/ rdr.GetUInt64(column++), /*login_code*/ rdr.GetString(column++), /*ip_addr*/ rdr.GetString(column++), /*created*/ rdr.GetDateTime(column++));

                lifespanList.Add(lifespan);
            }
        }

        return lifespanList;
    }

    #endregion

    #endregion
}
