/*
 * Holds per-company settings from the company_reg table in memory, and falls back to company-wide
 * defaults from CompRegDefault when a company has no row for a key. A shared static dictionary
 * keeps one CompReg per company code, each with its own key-to-NameVal dictionary. An entry older
 * than MaxCompAge is dropped and reloaded from the database on the next read. Set turns a value
 * into text and skips the write when that text equals the current effective value; otherwise it
 * patches the cached entry if the company is loaded and writes the row to the database. The typed
 * Get_ readers all go through Get and convert the stored text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
namespace VelvoVex.Core.DAO.BusinessIntelligence
{
    /// <summary>
    /// Company Regitsry Values enumerated in ram for one company
    /// </summary>
    public class CompReg
    {

        /// <summary>
        /// Holds the registry lock for the whole lookup, including the fallback, so the
        /// CompRegDefault lock is taken inside this one. A key missing from both the company rows
        /// and the defaults ends in the exception thrown by CompRegDefault.Get.
        /// </summary>
        public static NameVal Get(ISql sqlMain, string compCode, string keyName)
        {
            lock (_htCompReg)
            {
                CompReg compReg = GetOrCreateCompReg(sqlMain, compCode);
                if (compReg.Contains(keyName))
                    return compReg.Get(keyName);
                else
                    return CompRegDefault.Get(sqlMain, keyName);

            } // lock
        } // ()

        public static void Set(ISql sqlMain, string compCode, string keyName, object keyValue, int? userMemCode = null)
        {
            // The comparison is with the effective value, default included. If the default is
            // "true" and the company has no row, Set(..., true) yields "true", which equals the
            // old value, so nothing is written. A key unknown to both tables makes Get_s throw, so
            // Set cannot create a key that company_reg_dict lacks.
            string newValue = GetStringValue(keyValue);
            // unchanged => no write
            string oldValue = Get_s(sqlMain, compCode, keyName);
            if (newValue == oldValue)
                return;

            lock (_htCompReg)
            {
                // update CompReg in ram, if it exists there
                if (_htCompReg.ContainsKey(compCode))
                {
                    CompReg compReg = _htCompReg[compCode];
                    if (compReg.Contains(keyName))
                        compReg.Remove(keyName);
                    // Marked as company-specific (fromDefault false), like rows loaded from the
                    // database. A company not yet cached is left alone and picks up the new row on
                    // its first load.
                    compReg.Add(keyName, newValue, fromDefault: false);
                } // if

                // REPLACE INTO is MySQL's insert-or-overwrite statement. The created column is
                // stamped by the database server's NOW(), not by this process's clock.
                string sql = "REPLACE INTO company_reg(comp_code, key_name, value, user_mem_code, created) " + 
                    "VALUES (" + 
                    sqlMain.Esc(compCode) + "," + 
                    sqlMain.Esc(keyName) + "," + 
                    sqlMain.Esc(newValue) + "," + 
                    sqlMain.Esc(userMemCode) + ",NOW())";
                sqlMain.ExecNon(sql);
            } // lock 

        } // ()

        public static void Clear()
        {
            lock (_htCompReg)
            {
                _htCompReg.Clear();
            } // lock
        } // ()

        /// <summary>
        /// Converts a value to the text stored in the value column. Null stays null, a DateTime
        /// goes through MyDt, and a bool becomes lowercase "true" or "false" rather than
        /// bool.ToString's "True"/"False". Anything else uses ToString.
        /// </summary>
        private static string GetStringValue(object keyValue)
        {
            if (keyValue == null)
                return null;
            if (keyValue is DateTime)
                return ((DateTime)keyValue).MyDt();
            if (keyValue is bool)
            {
                if ((bool)keyValue == false)
                    return "false";
                else
                    return "true";
            }
            return keyValue.ToString();
        } // ()
        #region Encoding of Company Reg Reads

        public static string Get_s(ISql sqlMain, string compCode, string keyName)
        {
            return Get(sqlMain, compCode, keyName).Value;
        } // ()
        public static int Get_i(ISql sqlMain, string compCode, string keyName)
        {
            // Convert.ToInt32 returns 0 for a null string and throws FormatException on
            // non-numeric text. The DateTime, decimal and double readers below behave alike, with
            // DateTime.MinValue for null, and they parse with the current culture.
            return Convert.ToInt32(Get(sqlMain, compCode, keyName).Value);
        } // ()
        public static DateTime Get_t(ISql sqlMain, string compCode, string keyName)
        {
            return Convert.ToDateTime(Get(sqlMain, compCode, keyName).Value);
        } // ()
        public static decimal Get_m(ISql sqlMain, string compCode, string keyName)
        {
            return Convert.ToDecimal(Get(sqlMain, compCode, keyName).Value);
        }
        public static double Get_d(ISql sqlMain, string compCode, string keyName)
        {
            return Convert.ToDouble(Get(sqlMain, compCode, keyName).Value);
        }
        public static bool Get_b(ISql sqlMain, string compCode, string keyName)
        {
            // Only the first character decides: "1", "true" and "T" give true, while "0", "false"
            // and "yes" give false. An empty value throws IndexOutOfRangeException at sVal[0], and
            // a null value throws NullReferenceException.
            string sVal = Get(sqlMain, compCode, keyName).Value;
            return sVal[0] == '1' || sVal[0] == 't' || sVal[0] == 'T';
        }
        #endregion // Encoding of Company Reg Reads

        /// <summary>
        /// Reuses a cached registry while it is younger than MaxCompAge; otherwise it drops the
        /// entry and builds a fresh one from the database. With the one-hour default, a registry
        /// loaded at 10:00 UTC is still served at 10:59 and reloaded at 11:00. C# locks are
        /// re-entrant, so calling this from Get while already holding _htCompReg does not block.
        /// </summary>
        private static CompReg GetOrCreateCompReg(ISql sqlMain, string compCode)
        {
            lock (_htCompReg)
            {
                CompReg compReg;
                if (_htCompReg.ContainsKey(compCode))
                {
                    compReg = _htCompReg[compCode];
                    if (compReg.Age < MaxCompAge)
                        // new enough
                        return compReg;
                    else
                        // too old => destroy;
                        _htCompReg.Remove(compCode);
                } // if
                // create from DB
                compReg = new CompReg(compCode);
                // If the load throws, nothing is added to the cache, so the next call tries again.
                compReg.GetCompRegFromDB(sqlMain);
                _htCompReg.Add(compCode, compReg);
                return compReg;
            } // lock
        } // ()

        private readonly Dictionary<string, NameVal> _htReg = new Dictionary<string, NameVal>();
        public DateTime LastRead { get; private set; }
        public string CompCode { get; private set; }
        /// <summary>
        /// Public and static, so changing it alters the expiry of every company's cache from the
        /// next read on.
        /// </summary>
        public static TimeSpan MaxCompAge = TimeSpan.FromHours(1);
        public TimeSpan Age
        {
            get
            {
                return DateTime.UtcNow - LastRead;
            } // get
        } // prop Age

        /// <summary>
        /// Shared by all threads; every access to it in this class happens under a lock on the
        /// dictionary itself.
        /// </summary>
        private static readonly Dictionary<string, CompReg> _htCompReg = new Dictionary<string, CompReg>();

        /// <summary>
        /// Instances are made only by GetOrCreateCompReg, which loads them immediately.
        /// </summary>
        private CompReg(string compCode)
        {
            CompCode = compCode;
            LastRead = DateTime.UtcNow;
        } // cTor

        public override string ToString()
        {
            return $"[CompReg comp='{CompCode}' lastRead='{LastRead.MyDt()}' keyValueCount='{_htReg.Count}']";
        } // ()

        private void GetCompRegFromDB(ISql sqlMain)
        {
            // Rows with a null key_name are skipped. Two rows with the same key_name make
            // Dictionary.Add throw ArgumentException.
            _htReg.Clear();
            string sql = "SELECT key_name, value FROM company_reg WHERE comp_code = " + sqlMain.Esc(CompCode);
            using (IRtMySqlDataReader reader = sqlMain.Exec(sql))
            {
                while (reader.Read())
                {
                    string nam = reader.GetStringN(0);
                    if (nam != null)
                        _htReg.Add(nam, new NameVal(nam, reader.GetStringN(1), fromDefault: false));
                }
            } // using
            // Stamped after the read finishes, so Age counts from the end of the load.
            LastRead = DateTime.UtcNow;
        } // ()

        /// <summary>
        /// Removes first so that Add overwrites an existing key instead of throwing.
        /// </summary>
        private void Add(string keyName, string newValue, bool fromDefault)
        {
            Remove(keyName);
            _htReg.Add(keyName, new NameVal(keyName, newValue, fromDefault));
        } // ()

        private bool Contains(string keyName)
        {
            return _htReg.ContainsKey(keyName);
        } // ()

        private NameVal Get(string keyName)
        {
            return _htReg[keyName];
        } // ()

        private void Remove(string keyName)
        {
            if (_htReg.ContainsKey(keyName))
                _htReg.Remove(keyName);
        } // ()
    } // class
} // ns
