/*
 * Maps rows of fl_stream_hits_veh, keyed by the three columns veh_rtid, stream_device and
 * stream_type, to objects and reads and writes them through an ISql connection. SelectList runs
 * the SELECT and feeds each row, by column position, to the private constructor, while Select
 * builds an escaped WHERE for one full key and keeps the first row. New objects come from the
 * public constructor and are stored with Insert or batched with BulkInsert. After construction
 * only TDataLast and Tally can be changed before calling Update.
 */
#pragma warning disable 1591

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("fl_stream_hits_veh")]
	public class FlStreamHitsVeh : IDbCrud
	{
		[SqlName("veh_rtid", true, true)]
		public int VehRtid { get; private set; }
		[SqlName("stream_device", true, true)]
		public int StreamDevice { get; private set; }
		/// <summary>
		/// Text view of StreamType for the stream_type column: reading gives the enum's
		/// description, writing parses the text back into StreamType, so no separate value is
		/// stored.
		/// </summary>
		[SqlName("stream_type", true, true)]
		public string _streamType
		{
			get
			{
				return StreamType.GetEnumDescription();
			}
			set
			{
				this.StreamType = (EFlStreamType) EnumExtension.Parse(typeof(EFlStreamType), value);
			}
		}
		public EFlStreamType StreamType { get; private set; }
		[SqlName("t_data_first", false, true)]
		public DateTime TDataFirst { get; private set; }
		[SqlName("t_data_last", false, true)]
		public DateTime TDataLast { get; set; }
		[SqlName("tally", false, true)]
		public int Tally { get; set; }
		/// <summary>
		/// Filled only when a row is read through the private constructor; the public constructor
		/// leaves it at default(DateTime).
		/// </summary>
		[SqlName("created", false, true, false, true)]
		public DateTime Created { get; private set; }

        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("[FlStreamHitsVeh VehRtid='{0}' StreamDevice='{1}' StreamType='{2}' TDataFirst='{3}' TDataLast='{4}' Tally='{5}' ]",
                VehRtid, StreamDevice, StreamType, TDataFirst.MyDt(), TDataLast.MyDt(), Tally);
        }
        
        [System.Diagnostics.DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return string.Format("[PK VehRtid='{0}' StreamDevice='{1}' StreamType='{2}' ]",
                VehRtid, StreamDevice, StreamType);
        }
        
        [System.Diagnostics.DebuggerStepThrough]
        public FlStreamHitsVeh(int vehRtid, int streamDevice, EFlStreamType streamType, DateTime tDataFirst, DateTime tDataLast, int tally)
        {
            this.VehRtid = vehRtid;
            this.StreamDevice = streamDevice;
            this.StreamType = streamType;
            this.TDataFirst = tDataFirst;
            this.TDataLast = tDataLast;
            this.Tally = tally;
		}
            
        /// <summary>
        /// Called from SelectList with the stream type as raw column text, which the _streamType
        /// setter turns into the enum.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private FlStreamHitsVeh(int vehRtid, int streamDevice, string streamType, DateTime tDataFirst, DateTime tDataLast, int tally, DateTime created)
        {
            this.VehRtid = vehRtid;
            this.StreamDevice = streamDevice;
            this._streamType = streamType;
            this.TDataFirst = tDataFirst;
            this.TDataLast = tDataLast;
            this.Tally = tally;
            this.Created = created;
		}
		
		[System.Diagnostics.DebuggerStepThrough]
		public string Update(ISql sql)
		{
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		[System.Diagnostics.DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			string query = SqlAtt.GetInsertQuery(this, true);
			sql.ExecNon(query);
			
			return query;
		}
        
		[System.Diagnostics.DebuggerStepThrough]
		public static FlStreamHitsVeh Select(ISql sql, int vehRtid, int streamDevice, EFlStreamType streamType)
		{
			// All three key parts go through sql.Esc; the integer parts are escaped too, and
			// stream_type is compared against the enum's description text.
			var where = "veh_rtid = " + sql.Esc(vehRtid) + " AND stream_device = " + sql.Esc(streamDevice) + " AND stream_type = " + sql.Esc(streamType.GetEnumDescription());
			var items = SelectList(sql, where);
			// Returns null when nothing matches; with several matches the first row read is
			// returned, since no ORDER BY is given.
			if (items.Count == 0) return null;
			return items[0];
		}
		
		[System.Diagnostics.DebuggerStepThrough]
		public static List<FlStreamHitsVeh> SelectList(ISql sql, string where = null)
		{
			var items = new List<FlStreamHitsVeh>();
			var query = "SELECT veh_rtid, stream_device, stream_type, t_data_first, t_data_last, tally, created FROM fl_stream_hits_veh";
			// The where text is used verbatim, so any values in it must already be escaped;
			// without it the whole table is read.
			if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;
			int n = 0;
			using (var rs = sql.Exec(query))
			{
				while (rs.Read())
				{
		            // Column index restarts at 0 per row; the seven reads must stay in the same
		            // order as the SELECT list and the private constructor's parameters.
		            n = 0;
		            var item = new FlStreamHitsVeh(
                         rs.GetInt32(n++)
                        ,rs.GetInt32(n++)
                        ,rs.GetString(n++)
                        ,rs.GetDateTime(n++)
                        ,rs.GetDateTime(n++)
                        ,rs.GetInt32(n++)
                        ,rs.GetDateTime(n++)
		            );
		            items.Add(item);
				}
			}
			return items;
		}
		
		[System.Diagnostics.DebuggerStepThrough]
		public static void BulkInsert(ISql sqlPar, IEnumerable<FlStreamHitsVeh> items, bool includePrimaryKey = true)
		{
			// Nothing to send when the sequence is empty.
			if (items.Count() == 0) return;
			
			var sb = new StringBuilder();
			foreach (var item in items)
			{
				// A new statement starts with the header when the builder is empty, and each
				// further row is added after ", ", so two items give header, row1, row2.
				if (sb.Length == 0)
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey));
				else
					sb.Append(", ");
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				
				// Checked after appending, so a batch can exceed 1047552 characters by one row
				// before it is sent; clearing the builder makes the next item start a new
				// statement with its own header.
				if (sb.Length > 1047552)
				{
					sqlPar.ExecNon(sb);
					sb.Length = 0;
				}
			}
			// Flushes whatever remains after the loop.
			if (sb.Length > 0)
			{
					sqlPar.ExecNon(sb);
			}
		}
	}
}
#pragma warning restore 1591
