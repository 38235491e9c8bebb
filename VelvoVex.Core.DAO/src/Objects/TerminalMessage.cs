using System;
using System.Collections.Generic;

using System.ComponentModel;

namespace VelvoVex.Core.DAO.Objects;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

/// <summary>
/// Auto generated mysql database access class for "terminal_message" table.
/// </summary>
[SqlName("terminal_message", false)]
public class TerminalMessage
{
	#region Class Fields

	[SqlName("id", true)]
	public Int32 Id { get; private set; }

	[SqlName("terminal_id", false)]
	public string TerminalId { get; private set; }

	/// <summary>
	/// No constructor but the private one sets T, so it has a value only on records read from the
	/// database.
	/// </summary>
	[SqlName("t",false,true,false,true)]
	public DateTime T { get; private set; }

	/// <summary>
	/// This is the mapped column. It stores the enum's Description text and parses it back into
	/// MessType.
	/// </summary>
	[SqlName("mess_type", false)]
	public string _messType 
	{ 
		get 
		{
			return MessType.GetEnumDescription();
		} 
		set
		{
			MessType = (EMessType)EnumExtension.Parse(typeof(EMessType), value);
		}
	}
	
	/// <summary>
	/// This property has no column of its own and is persisted through _messType.
	/// </summary>
	public EMessType MessType { get; private set; }

	[SqlName("system", false)]
	public string System { get; private set; }

	[SqlName("server", false)]
	public string Server { get; private set; }

	[SqlName("mess", false)]
	public string Mess { get; private set; }

	[SqlName("admin_mem_code", false)]
	public Int32? AdminMemCode { get; private set; }

	[SqlName("admin_user", false)]
	public string AdminUser { get; private set; }

	#endregion

	public enum EMessType
	{
		[Description("info")] 
		info,
		[Description("warn")] 
		warn,
		[Description("error")] 
		error
	}

    public override string ToString()
    {
        return $"[TerminalMessage Id='{Id}' TerminalId='{TerminalId}' MessType='{MessType}' System='{System}' Server='{Server}' Mess='{Mess}' AdminMemCode='{AdminMemCode}' AdminUser='{AdminUser}' ]";
    }

    #region Class Construction

	public TerminalMessage(
			string terminalId,
			EMessType messType,
			string system,
			string server,
			string mess,
			int? adminMemCode,
			string adminUser
		)
		{
            TerminalId = terminalId;
            MessType = messType;
			System = system;
			Server = server;
			Mess = mess;
			AdminMemCode = adminMemCode;
			AdminUser = adminUser;
		}

		private TerminalMessage(
				int id,
				string terminalId,
				DateTime t,
				string messType,
				string system,
				string server,
				string mess,
				int? adminMemCode,
				string adminUser
			)
		{
            Id = id;
            TerminalId = terminalId;
			T = t;
			// Assigning through the property runs the setter, which parses the text into MessType.
			_messType = messType; // parsed in the set 
			System = system;
			Server = server;
			Mess = mess;
			AdminMemCode = adminMemCode;
			AdminUser = adminUser;
		}

	#endregion

	#region Class Public Methods

	/// <summary>
	/// Update the database to match the changed values in this object
	/// </summary>
	/// <returns>Update query generated</returns>
	/// <param name="sql">Access the database through this object</param>
	public String Update(ISql sql)
	{
        string q = SqlAtt.GetUpdateQuery(this);
        
        sql.ExecNon(q);

		return q;
	}


	/// <summary>
	/// Insert a new row in the database containing the values in this object
	/// </summary>
	/// <returns>Insert query generated</returns>
	/// <param name="sql">The connection object to the database</param>
	public string Insert(ISql sql)
	{
        string q = SqlAtt.GetInsertQuery(this, false);
        
		sql.ExecNon(q);

        // Reads the generated id straight after the insert on the same connection, so it belongs
        // to this row.
        Id = (int)sql.LastInsertID;

		return q;
	}

	public static TerminalMessage Select(
		
		ISql sql,
		int id)
	{
		// Goes through SelectList and returns the first row, or null when there is none.
		string whereClause = "id = " + id;
		
		var recs = SelectList(sql, whereClause);

		if(recs.Count == 0) return null;
		
		return recs[0];
	}

	/// <summary>
	/// Select multiple records from the database using an optional where clause.
	/// </summary>
	/// <returns>The select list.</returns>
	/// <param name="sql">The connection object to the database</param>
	/// <param name="where">Valid SQL to go after the WHERE in a SELECT statement</param>
	public static List<TerminalMessage> SelectList(

		ISql sql,
		string where = null)
	{
		List<TerminalMessage> oList = new List<TerminalMessage>();

		// The column order must match the ordinal reads in the loop below.
		string q = "SELECT id, terminal_id, t, mess_type, system, server, mess, admin_mem_code, admin_user FROM terminal_message";

		if(!string.IsNullOrEmpty(where)) q += " WHERE " + where;

		using (IRtMySqlDataReader r = sql.Exec(q))
		{
			int i = 0;
			while (r.Read())
			{
				// Resets to 0 for each row. C# evaluates arguments left to right, so the i++ reads
				// take columns 0 to 8 in order.
				i = 0;

				TerminalMessage tmpItem = new TerminalMessage( 
					r.GetInt32(i++),
					r.GetString(i++),
					r.GetDateTime(i++),
					r.GetString(i++),
					r.GetString(i++),
					r.GetString(i++),
					r.GetString(i++),
					r.GetInt32N(i++),
					r.GetStringN(i++)
				);
				
				oList.Add(tmpItem);
			}
		}
		return oList;
	}
	
	#endregion
} // class
