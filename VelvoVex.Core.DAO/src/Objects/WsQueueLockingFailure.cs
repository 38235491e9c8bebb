/*
 * Maps rows of ws_queue_locking_failure to WsQueueLockingFailure objects. Each object holds a
 * queue id and type, a locked queue id and type, a sleep time in seconds, two lock keys and a
 * server name. All properties have private setters, so values come only from the public
 * constructor or from rows read in SelectList through the private constructor. Insert, Update and
 * BulkInsert pass the object to SqlAtt to build SQL, which runs on the given ISql. There is no
 * cache, and Select is a single-id filter over SelectList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlNameAttribute("ws_queue_locking_failure", false, true, false, false, false)]
	public class WsQueueLockingFailure: IDbCrud
	{

#region Fields

		#region Id 

		/// <summary>
		/// Set only from a row read in SelectList or by Insert.
		/// </summary>
		[SqlNameAttribute("id", true, true, false, false, true)]
		public ulong Id { get; private set; }

		#endregion

		#region T 

		/// <summary>
		/// Read back from the t column; the public constructor leaves it at the default DateTime,
		/// and ToString omits it.
		/// </summary>
		[SqlNameAttribute("t", false, true, false, true, false)]
		public DateTime T { get; private set; }

		#endregion

		#region QueueId 

		[SqlNameAttribute("queue_id", false, true, false, false, false)]
		public ulong QueueId { get; private set; }

		#endregion

		#region QueueType 

		[SqlNameAttribute("queue_type", false, true, false, false, false)]
		public string QueueType { get; private set; }

		#endregion

		#region QueueIdLocked 

		[SqlNameAttribute("queue_id_locked", false, true, false, false, false)]
		public ulong QueueIdLocked { get; private set; }

		#endregion

		#region QueueTypeLocked 

		[SqlNameAttribute("queue_type_locked", false, true, false, false, false)]
		public string QueueTypeLocked { get; private set; }

		#endregion

		#region SleepTimeSecs 

		[SqlNameAttribute("sleep_time_secs", false, true, false, false, false)]
		public int SleepTimeSecs { get; private set; }

		#endregion

		#region LockKey 

		[SqlNameAttribute("lock_key", false, true, false, false, false)]
		public string LockKey { get; private set; }

		#endregion

		#region LockKeyParent 

		[SqlNameAttribute("lock_key_parent", false, true, false, false, false)]
		public string LockKeyParent { get; private set; }

		#endregion

		#region ServerName 

		[SqlNameAttribute("server_name", false, true, false, false, false)]
		public string ServerName { get; private set; }

		#endregion
#endregion

#region Constructor for Primary Key

		/// <summary>
		/// Formats the key alone, as "[PK Id='n' ]".
		/// </summary>
		public string ToString_PrimaryKey()
		{
			return string.Format("[PK Id='{0}' ]", Id);
		}

#endregion

#region Public ToString based on all fields inc Primary Key

		public override string ToString()
		{
			return string.Format("[WsQueueLockingFailure Id='{0}' QueueId='{1}' QueueType='{2}' QueueIdLocked='{3}' QueueTypeLocked='{4}' SleepTimeSecs='{5}' LockKey='{6}' LockKeyParent='{7}' ServerName='{8}' ]", Id, QueueId, QueueType, QueueIdLocked, QueueTypeLocked, SleepTimeSecs, LockKey, LockKeyParent, ServerName);
		}

#endregion

#region Public constructor

		/// <summary>
		/// Leaves Id at 0 and T at its default until the record is inserted or read back.
		/// </summary>
		public WsQueueLockingFailure(ulong queueId, string queueType, ulong queueIdLocked, string queueTypeLocked, int sleepTimeSecs, string lockKey, string lockKeyParent, string serverName)
		{
			QueueId = queueId;
			QueueType = queueType;
			QueueIdLocked = queueIdLocked;
			QueueTypeLocked = queueTypeLocked;
			SleepTimeSecs = sleepTimeSecs;
			LockKey = lockKey;
			LockKeyParent = lockKeyParent;
			ServerName = serverName;
		}

		/// <summary>
		/// Used when retrieving data from db from within this class only.
		/// </summary>
		private WsQueueLockingFailure(ulong id, DateTime t, ulong queueId, string queueType, ulong queueIdLocked, string queueTypeLocked, int sleepTimeSecs, string lockKey, string lockKeyParent, string serverName)
		{
			Id = id;
			T = t;
			QueueId = queueId;
			QueueType = queueType;
			QueueIdLocked = queueIdLocked;
			QueueTypeLocked = queueTypeLocked;
			SleepTimeSecs = sleepTimeSecs;
			LockKey = lockKey;
			LockKeyParent = lockKeyParent;
			ServerName = serverName;
		}

#endregion

#region Update

		/// <summary>
		///	Updates existing database record with non-primary key fields. Returns sql for debugging purposes.
		/// </summary>
		public string Update(ISql sql)
		{
			// SqlAtt builds the UPDATE from the attributed properties of this instance, and the
			// text is returned after it runs.
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

#endregion

#region Insert

		/// <summary>
		/// All fields are inserted into new database record. Primary Key field is updated. Returns sql for debugging purposes.
		/// </summary>
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.Normal);
		}

		/// <summary>
		/// All fields are inserted into new database record using the specified option. Primary Key field is updated. Returns sql for debugging purposes.
		/// </summary>
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			// LastInsertID from the same ISql becomes the new Id.
			Id = (ulong)(sql.LastInsertID);
			return query;
		}

#endregion

#region SELECT methods

		public static WsQueueLockingFailure Select(ISql sql, ulong id)
		{
			// Builds an escaped id filter and returns the first match, or null when SelectList
			// finds no row.
			string where = $"id = {sql.Esc(id)}";
			List<WsQueueLockingFailure> list = SelectList(sql, where);
			if (list.Count == 0) return null;
			return list[0];
		}

		public static List<WsQueueLockingFailure> SelectList(ISql sql, string where = null)
		{
			var items = new List<WsQueueLockingFailure>();
			// Columns here are unqualified, so a where clause can name them bare; their order must
			// match the reads below.
			string query = "SELECT id, t, queue_id, queue_type, queue_id_locked, queue_type_locked, sleep_time_secs, lock_key, lock_key_parent, server_name FROM ws_queue_locking_failure";
			if (!string.IsNullOrEmpty(where))
			{
				// where is appended exactly as given, so it must already be valid, escaped SQL.
				query += " WHERE " + where;
			}
			int index = 0;
			using (var r = sql.Exec(query))
			{
				while (r.Read())
				{
					// Reset for each row so its reads start at column 0; C# evaluates the
					// arguments left to right, which gives ordinals 0 to 9 in constructor order.
					index = 0;
					WsQueueLockingFailure item = new WsQueueLockingFailure(r.GetUInt64(index++), r.GetDateTime(index++), r.GetUInt64(index++), r.GetString(index++), r.GetUInt64(index++), r.GetString(index++), r.GetInt32(index++), r.GetString(index++), r.GetString(index++), r.GetString(index++));
					items.Add(item);
				}
			}
			return items;
		}

#endregion

#region BulkInsert

		/// <summary>
		/// Bulk insert records. Only fields that are non-autoincrement and non primary key are included. Use a connection that uses CLIENT_MULTI_STATEMENTS when inserting large number of records.
		/// </summary>
		public static void BulkInsert(ISql sql, IEnumerable<WsQueueLockingFailure> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
		{
			// Null or empty input returns without touching the database.
			if (items == null || items.Count() == 0) return;

			StringBuilder query = new StringBuilder();
			foreach (WsQueueLockingFailure rec in items)
			{
				// A new batch starts with the INSERT header, and later rows are joined with a
				// comma.
				if (query.Length == 0)
				{
					query.Append(SqlAtt.GetInsertHeader(rec, includePrimaryKey, insertOption));
				}
				else
				{
					query.Append(", ");
				}
				query.Append(SqlAtt.GetInsertRow(rec, includePrimaryKey));

				// A batch longer than 1,047,552 characters is run and the builder is cleared, so
				// the next record starts a fresh statement with its own header.
				if (query.Length > 1047552)
				{
					sql.ExecNon(query);
					query.Length = 0;
				}
			}

			// Sends the rows left over after the last full batch.
			if (query.Length > 0)
			{
				sql.ExecNon(query);
			}
		}

#endregion

	}
}
