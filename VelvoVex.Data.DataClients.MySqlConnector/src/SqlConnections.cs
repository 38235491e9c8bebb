using System;
using System.Data.Common;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;

namespace VelvoVex.Data.DataClients.MySqlConnector {
	/// <summary>
	/// Opens connections to each database host. All settings are static and shared across the
	/// process. Each host must be set before the first Open call that uses it, or its getter
	/// throws.
	/// </summary>
	public static class SqlConnections {
		private static bool _setup;
		public static string MySqlUser;
		public static string MySqlPass;
		static string _hostNdb;
		static string _hostDbmsAna;
		static string _hostDbms05;
		static string _hostDbms04;
		static string _hostDbmsR4R;
		static bool? _sqlThreadPooling;
		static int _defaultCommandTimeout;
		static TimeSpan _sqlThreadPoolingTimeout;

		/// <summary>
		/// The number of times an NDB connection was made
		/// </summary>
		public static int CountNdb { get; private set; }
		/// <summary>
		/// Each Open method increments its counter before building the connection, so an attempt
		/// counts even if the connection is never made.
		/// </summary>
		public static int CountBlob { get; private set; }
		public static int CountMain { get; private set; }
		public static int CountR4R { get; private set; }
		public static int CountPar { get; private set; }
		public static int CountAna{ get; private set; }
		public static int CountRrid { get; private set; }

		
		/// <summary>
		/// DEPRECATED. Use CountAna.
		/// </summary>
		[Obsolete]
		public static int Count06 => CountAna;

		/// <summary>
		/// Defaults: pooling on, 60 s command timeout, one-minute pooling timeout, pool size 100.
		/// Hosts stay null until set.
		/// </summary>
		static SqlConnections() {
			_setup = false;
			MySqlUser = "webservice";
			MySqlPass = "YOUR_MYSQL_PASSWORD";
			_hostNdb = null;
			_hostDbmsAna = null;
			_hostDbms05 = null;
			_hostDbms04 = null;
			_hostDbmsR4R = null;
			_sqlThreadPooling = true;
			_defaultCommandTimeout = 60;
			_sqlThreadPoolingTimeout = TimeSpan.FromMinutes(1);
			SqlBase.ConnectionPoolMaxSize = 100;
			int i = 0;
			CountRrid = i;
			CountAna = i;
			CountPar = i;
			CountR4R = i;
			CountMain = i;
			CountBlob = i;
			CountNdb = i;

		}

		[DebuggerStepThrough]
		private static void DoSetup() {
			if (_setup) { return; }

			SqlBase.ConnectionPooling = SqlThreadPooling;
			SqlBase.ConnectionPoolingTimeout = SqlThreadPoolingTimeout;

			_setup = true;
		}

		#region OpenXXX

		// Connection to the many shards of the new DB containing individual garages. This is the vast majority of activity
		[DebuggerStepThrough]
		public static ISql OpenNdb() {
			DoSetup();
			CountNdb++;
			return new Sql(HostNdb, "ndb", "latin1", MySqlUser, MySqlPass, Sql.DefaultPort, _defaultCommandTimeout);
		}

		[DebuggerStepThrough][Obsolete]
		public static ISql Open06() { return OpenAna(); }

		// Main trends database
		[DebuggerStepThrough]
		public static ISql OpenAna() {
			DoSetup();
			CountAna++;
			return new Sql(HostDbmsAna, "Web_Members", "latin1", MySqlUser, MySqlPass, Sql.DefaultPort, _defaultCommandTimeout);
		}

		[DebuggerStepThrough]
		public static ISql OpenBlob() {
			DoSetup();
			CountBlob++;
			return new Sql(HostDbms05, "analogue_tacho", "latin1", MySqlUser, MySqlPass, Sql.DefaultPort, _defaultCommandTimeout);
		}

		[DebuggerStepThrough]
		public static ISql OpenMain() {
			DoSetup();
			CountMain++;
			return new Sql(HostDbms04, "Web_Members", "latin1", MySqlUser, MySqlPass, Sql.DefaultPort, _defaultCommandTimeout);
		}

		[DebuggerStepThrough]
		public static ISql OpenR4R() {
			DoSetup();
			CountR4R++;
			return new Sql(HostDbmsR4R, "Web_Members", "latin1", MySqlUser, MySqlPass, Sql.DefaultPort, _defaultCommandTimeout);
		}

		/// <summary>
		/// Get a connection to the MySQL host for a given RRID
		/// </summary>
		/// <param name="sqlMain">The main legacy server</param>
		/// <param name="rrid">The RRID</param>
		[DebuggerStepThrough]
		public static ISql OpenRrid(ISql sqlMain, int rrid) {
			// Returns null when no shard is cached or found for the rrid, so callers must check.
			// The counter is incremented even then.
			DoSetup();
			CountRrid++;

			RridShard rs = RridShard.CacheGet(sqlMain, rrid);
			if (rs == null) { return null; }
			return new Sql(rs.DbHost, rs.DbName, "latin1", MySqlUser, MySqlPass, Sql.DefaultPort, _defaultCommandTimeout);
		}

		/// <summary>
		/// Get a connection to the MySQL host for a given RRID. Considerably slower than
		/// if you already have an open connection to the main legacy server.
		/// </summary>
		/// <param name="rrid">The RRID</param>
		[DebuggerStepThrough]
		public static ISql OpenRrid(int rrid) {
			DoSetup();
			CountRrid++;
			// The main connection is used only for the shard lookup and is disposed on return. The
			// shard connection returned belongs to the caller to dispose.
			using (ISql sqlMain = OpenMain()) {
				RridShard rs = RridShard.CacheGet(sqlMain, rrid);
				if (rs == null) { return null; }
				return new Sql(rs.DbHost, rs.DbName, "latin1", MySqlUser, MySqlPass, Sql.DefaultPort, _defaultCommandTimeout);
			}
		}

		[DebuggerStepThrough]
		public static ISql OpenPar(string compCode) {
			using (ISql sqlMain = OpenMain()) {
				new ServerParams(sqlMain, compCode);
				return OpenPar(sqlMain, compCode);
			}
		}

		[DebuggerStepThrough]
		public static ISql OpenPar(ISql sqlMain, string compCode) {
			DoSetup();
			CountPar++;
			ServerParams d = new ServerParams(sqlMain, compCode);
			return new Sql(d.DBHost, d.DBName, "latin1", MySqlUser, MySqlPass, Sql.DefaultPort, _defaultCommandTimeout);
		}

		[DebuggerStepThrough]
		public static ISql OpenPar(int memCode) {
			using (ISql sqlMain = OpenMain()) {
				new ServerParams(sqlMain, memCode);
				return OpenPar(sqlMain, memCode);
			}
		}

		[DebuggerStepThrough]
		public static ISql OpenPar(ISql sqlMain, int memCode) {
			DoSetup();
			CountPar++;
			ServerParams d = new ServerParams(sqlMain, memCode);
			return new Sql(d.DBHost, d.DBName, "latin1", MySqlUser, MySqlPass, Sql.DefaultPort, _defaultCommandTimeout);
		}


		#endregion OpenXXX

		#region Properties

		/// <summary>
		/// Host of the NDB environment
		/// </summary>
		public static string HostNdb {
			get {
				// Null and empty both count as unset.
				if (String.IsNullOrEmpty(_hostNdb)) {
					throw new Exception("Please set value for VelvoVex.Foundation.DateClients.MySql.SqlConnections.HostNdb");
				}
				return _hostNdb;
			}
			set {
				_hostNdb = value;
			}
		}

		/// <summary>
		/// Hostname or IP of the Trend DB
		/// </summary>
		public static string HostDbmsAna {
			get {
				if (String.IsNullOrEmpty(_hostDbmsAna)) {
					throw new Exception("Please set value for VelvoVex.Foundation.DateClients.MySql.SqlConnections.Host06");
				}
				return _hostDbmsAna;
			}
			set {
				_hostDbmsAna = value;
			}
		}

		/// <summary>
		/// DEPRECATED. Use HostDbmsAna.
		/// </summary>
		[Obsolete]
		public static string HostDbms06 {
			get {
				if (String.IsNullOrEmpty(_hostDbmsAna)) {
					throw new Exception("Please set value for VelvoVex.Foundation.DateClients.MySql.SqlConnections.Host06");
				}
				return _hostDbmsAna;
			}
			set {
				_hostDbmsAna = value;
			}
		}

		public static string HostDbms05 {
			get {
				if (String.IsNullOrEmpty(_hostDbms05)) {
					throw new Exception("Please set value for VelvoVex.Foundation.DateClients.MySql.SqlConnections.HostDbms05");
				}
				return _hostDbms05;
			}
			set {
				_hostDbms05 = value;
			}
		}

		/// <summary>
		/// Hostname or IP of DBMS04
		/// </summary>
		public static string HostDbms04 {
			get {
				if (String.IsNullOrEmpty(_hostDbms04)) {
					throw new Exception("Please set value for VelvoVex.Foundation.DateClients.MySql.SqlConnections.HostDbms04");
				}
				return _hostDbms04;
			}
			set {
				_hostDbms04 = value;
			}
		}

		/// <summary>
		/// Hostname or IP of DBMS4R
		/// </summary>
		public static string HostDbmsR4R {
			get {
				if (String.IsNullOrEmpty(_hostDbmsR4R)) {
					throw new Exception("Please set value for VelvoVex.Foundation.DateClients.MySql.SqlConnections.HostDbmsR4R");
				}
				return _hostDbmsR4R;
			}
			set {
				_hostDbmsR4R = value;
			}
		}

		/// <summary>
		/// Use Thread pooling on SQL connections
		/// </summary>
		public static bool SqlThreadPooling {
			get {
				if (!_sqlThreadPooling.HasValue) {
					throw new Exception("Please set value for VelvoVex.Foundation.DateClients.MySql.SqlConnections.SqlThreadPooling");
				}
				return _sqlThreadPooling.Value;
			}
			set {
				// Also updates SqlBase at once, so the change applies even after DoSetup has
				// already run.
				_sqlThreadPooling = value;
				SqlBase.ConnectionPooling = value;
			}
		}

		/// <summary>
		/// The default timeout for SQL commands. Even if the DBMS is really busy, 60 seconds is generous.
		/// </summary>
		public static int DefaultCommandTimeout {
			// Read on each Open call, so a change applies only to connections opened afterwards.
			get {
				return _defaultCommandTimeout;
			}
			set {
				_defaultCommandTimeout = value;
			}
		}


		public static TimeSpan SqlThreadPoolingTimeout {
			get {
				return _sqlThreadPoolingTimeout;
			}
			set {
				_sqlThreadPoolingTimeout = value;
				SqlBase.ConnectionPoolingTimeout = value;
			}
		}

		#endregion Properties



	}
}
