/*
 * Maps one row of the ws_session_2 table to an object and back. New sessions are built with the
 * public constructor, which takes no sid or last_accessed value, and Insert then runs the insert
 * and copies the generated key into Sid. Loaded sessions come from SelectList, which runs a fixed
 * column list and feeds each row positionally into the private constructor; Select narrows that to
 * a single sid. Update and Insert both return the query text they ran.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Collections.Generic;
using System;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("ws_session_2")]
	public class WsSession2
	{
		#region Properties
		/// <summary>
		/// Marked as the primary key; it is zero on objects built with the public constructor until
		/// Insert sets it from LastInsertID.
		/// </summary>
		[SqlName("sid", PrimaryKey: true)]
		public ulong Sid { get; private set; }

		[SqlName("hash")]
		public string Hash { get; private set; }

		[SqlName("comp_code")]
		public string CompCode { get; private set; }

		[SqlName("mem_code_soap")]
		public int MemCodeSoap { get; private set; }

		/// <summary>
		/// Nullable, like ClientId; SelectList reads it with GetInt32N into the int? constructor
		/// parameter.
		/// </summary>
		[SqlName("mem_code_user")]
		public int? MemCodeUser { get; private set; }

		[SqlName("client_id")]
		public int? ClientId { get; private set; }

		[SqlName("client_version")]
		public string ClientVersion { get; private set; }

		[SqlName("os_name")]
		public string OsName { get; private set; }

		[SqlName("os_version")]
		public string OsVersion { get; private set; }

		[SqlName("ip_address")]
		public string IpAddress { get; private set; }

		[SqlName("pc_name")]
		public string PcName { get; private set; }

		[SqlName("descript")]
		public string Descript { get; private set; }

		[SqlName("tally")]
		public int Tally { get; private set; }

		[SqlName("sync_pass")]
		public int SyncPass { get; private set; }

		[SqlName("sync_fail")]
		public int SyncFail { get; private set; }

		[SqlName("login_code")]
		public string LoginCode { get; private set; }

		[SqlName("created")]
		public DateTime Created { get; private set; }

		/// <summary>
		/// Only the private constructor sets this, from the selected row, so objects from the
		/// public constructor hold default(DateTime) here.
		/// </summary>
		[SqlName("last_accessed", ReadOnly: true)]
		public DateTime LastAccessed { get; private set; }

		[SqlName("on_stop")]
		public bool OnStop { get; private set; }

		[SqlName("salt")]
		public string Salt { get; private set; }

		[SqlName("hash_input")]
		public string HashInput { get; private set; }

		[SqlName("server")]
		public string Server { get; private set; }

		#endregion

		#region ToString
		/// <summary>
		/// Includes every property except LastAccessed; Created is formatted through the MyDt
		/// extension.
		/// </summary>
		public override string ToString()
			=> $"[WsSession2 Sid='{Sid}' Hash='{Hash}' CompCode='{CompCode}' MemCodeSoap='{MemCodeSoap}' MemCodeUser='{MemCodeUser}' ClientId='{ClientId}' ClientVersion='{ClientVersion}' OsName='{OsName}' OsVersion='{OsVersion}' IpAddress='{IpAddress}' PcName='{PcName}' Descript='{Descript}' Tally='{Tally}' SyncPass='{SyncPass}' SyncFail='{SyncFail}' LoginCode='{LoginCode}' Created='{Created.MyDt()}' OnStop='{OnStop}' Salt='{Salt}' HashInput='{HashInput}' Server='{Server}' ]";

		#endregion


		#region Constructors

		/// <summary>
		/// Used for sessions not yet stored: Sid stays 0 and LastAccessed stays default until
		/// Insert and a later Select.
		/// </summary>
		public WsSession2(string hash, string compCode, int memCodeSoap, int? memCodeUser, int? clientId, string clientVersion, string osName, string osVersion, string ipAddress, string pcName, string descript, int tally, int syncPass, int syncFail, string loginCode, DateTime created, bool onStop, string salt, string hashInput, string server)
		{
			this.Hash = hash;
			this.CompCode = compCode;
			this.MemCodeSoap = memCodeSoap;
			this.MemCodeUser = memCodeUser;
			this.ClientId = clientId;
			this.ClientVersion = clientVersion;
			this.OsName = osName;
			this.OsVersion = osVersion;
			this.IpAddress = ipAddress;
			this.PcName = pcName;
			this.Descript = descript;
			this.Tally = tally;
			this.SyncPass = syncPass;
			this.SyncFail = syncFail;
			this.LoginCode = loginCode;
			this.Created = created;
			this.OnStop = onStop;
			this.Salt = salt;
			this.HashInput = hashInput;
			this.Server = server;
		}

		/// <summary>
		/// Only SelectList calls this, and its parameter order matches the SELECT column order, so
		/// reordering either side silently swaps values of the same type.
		/// </summary>
		private WsSession2(ulong sid, string hash, string compCode, int memCodeSoap, int? memCodeUser, int? clientId, string clientVersion, string osName, string osVersion, string ipAddress, string pcName, string descript, int tally, int syncPass, int syncFail, string loginCode, DateTime created, DateTime lastAccessed, bool onStop, string salt, string hashInput, string server)
		{
			this.Sid = sid;
			this.Hash = hash;
			this.CompCode = compCode;
			this.MemCodeSoap = memCodeSoap;
			this.MemCodeUser = memCodeUser;
			this.ClientId = clientId;
			this.ClientVersion = clientVersion;
			this.OsName = osName;
			this.OsVersion = osVersion;
			this.IpAddress = ipAddress;
			this.PcName = pcName;
			this.Descript = descript;
			this.Tally = tally;
			this.SyncPass = syncPass;
			this.SyncFail = syncFail;
			this.LoginCode = loginCode;
			this.Created = created;
			this.LastAccessed = lastAccessed;
			this.OnStop = onStop;
			this.Salt = salt;
			this.HashInput = hashInput;
			this.Server = server;
		}

		#endregion

		#region Methods and Functions

		#region Update and Insert
		/// <summary>
		/// Runs the statement SqlAtt builds from this object's current property values and hands
		/// the same text back to the caller.
		/// </summary>
		public string Update(ISql sql)
		{
			string qry = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(qry);

			return qry;
		}

		public string Insert(ISql sql)
		{
			// Insert.
			string qry = SqlAtt.GetInsertQuery(this);
			sql.ExecNon(qry);

			// Read right after ExecNon on the same ISql and cast to ulong to match Sid.
			this.Sid = (ulong)sql.LastInsertID;

			return qry;
		}

		#endregion

		#region Select
		/// <summary>
		/// Builds a condition such as 'sid = 42', so the query ends in '... FROM ws_session_2 WHERE
		/// sid = 42'; the first row found is returned, or null when none matches.
		/// </summary>
		public static WsSession2? Select(ISql sql, ulong sid)
		{
			string where = $"sid = {sid}";

			List<WsSession2> items = SelectList(sql, where);
			if (items.Count == 0)
			{
				return null;
			}

			return items[0];
		}

		/// <summary>
		/// A null or empty where returns every row; otherwise the text is appended after WHERE
		/// unchanged, so it may also carry clauses after the condition.
		/// </summary>
		public static List<WsSession2> SelectList(ISql sql, string? @where = null)
		{
			List<WsSession2> items = new List<WsSession2>();

			string qry = @"SELECT sid, hash, comp_code, mem_code_soap, mem_code_user, client_id, client_version, os_name, os_version, ip_address, pc_name, descript, tally, sync_pass, sync_fail, login_code, created, last_accessed, on_stop, salt, hash_input, server FROM ws_session_2";

			if (!string.IsNullOrEmpty(@where))
			{
				qry += " WHERE " + @where;
			}

			int column = 0;

			using (IRtMySqlDataReader rdr = sql.Exec(qry))
			{
				while (rdr.Read())
				{
					// Reset for each row so reading starts at index 0 (sid) and ends at 21
					// (server), matching the 22 names in the SELECT list.
					column = 0;

					// Each getter must match both the column type and the constructor parameter:
					// the N-suffixed getters feed the nullable mem_code_user and client_id and the
					// login_code and salt strings.
					WsSession2 item = new WsSession2(/*sid*/ rdr.GetUInt64(column++), /*hash*/ rdr.GetString(column++), /*comp_code*/ rdr.GetString(column++), /*mem_code_soap*/ rdr.GetInt32(column++), /*mem_code_user*/ rdr.GetInt32N(column++), /*client_id*/ rdr.GetInt32N(column++), /*client_version*/ rdr.GetString(column++), /*os_name*/ rdr.GetString(column++), /*os_version*/ rdr.GetString(column++), /*ip_address*/ rdr.GetString(column++), /*pc_name*/ rdr.GetString(column++), /*descript*/ rdr.GetString(column++), /*tally*/ rdr.GetInt32(column++), /*sync_pass*/ rdr.GetInt32(column++), /*sync_fail*/ rdr.GetInt32(column++), /*login_code*/ rdr.GetStringN(column++), /*created*/ rdr.GetDateTime(column++), /*last_accessed*/ rdr.GetDateTime(column++), /*on_stop*/ rdr.GetBoolean(column++), /*salt*/ rdr.GetStringN(column++), /*hash_input*/ rdr.GetString(column++), /*server*/ rdr.GetString(column++));

					items.Add(item);
				}
			}

			return items;
		}

		#endregion

		#endregion
	}

}
