using System;
using System.Linq;

namespace VelvoVex.Data.DataClients.MySqlConnector.BuildStandardDatabaseClass
{
    /// <summary>
    /// Name conversions used when generating C# code from schema lines.
    /// </summary>
    static class Common
    {
        /// <summary>
        /// Convert a string from any SQL or C# convention to a camel case convention, with first character TO UPPER CASE
        /// </summary>
        /// <param name="name">the original name to be converted</param>
        /// <returns>name converted to camel case format</returns>
        public static string CamelCaseUp(string name)
        {
            string rslt = "";
            bool underscorePassed = false;
            foreach (char ch in name)
            {
                string chs = ch.ToString();
                if (rslt.Length == 0)
                {
                    rslt += chs.ToUpper();
                }
                else if (ch == '_')
                {
                    underscorePassed = true;
                }
                else if (underscorePassed)
                {
                    rslt += chs.ToUpper();
                    underscorePassed = false;
                }
                else
                {
                    rslt += chs.ToLower();
                    underscorePassed = false;
                }
            }
            return rslt;
        }

        /// <summary>
        /// Convert a string from any SQL or C# convention to a camel case convention, with first character TO LOWER CASE
        /// </summary>
        /// <param name="name">the original name to be converted</param>
        /// <returns>name converted to camel case format</returns>
        public static string CamelCaseDown(string name)
        {
            string rslt = "";
            bool underscorePassed = false;
            foreach (char ch in name)
            {
                string chs = ch.ToString();
                if (rslt.Length == 0)
                {
                    rslt += chs.ToLower();
                }
                else if (ch == '_')
                {
                    underscorePassed = true;
                }
                else if (underscorePassed)
                {
                    rslt += chs.ToUpper();
                    underscorePassed = false;
                }
                else
                {
                    rslt += chs.ToLower();
                    underscorePassed = false;
                }
            }
            return rslt;
        }

        /// <summary>
        /// Keeps letters and digits. Underscores and spaces are dropped and the next kept character
        /// is upper-cased. '+' becomes "_" and anything else is dropped. E.g. "in use" gives
        /// "inUse" and "c++" gives "c__".
        /// </summary>
        public static string SafeEnum(string enumVal)
        {
            string rslt = "";
            bool lastNonValidChar = false;
            foreach (char ch in enumVal)
            {
                if (char.IsLetter(ch) || char.IsDigit(ch))
                {
                    if (lastNonValidChar)
                    {
                        rslt += ch.ToString().ToUpper();
                    }
                    else
                    {
                        rslt += ch.ToString();
                    }
                    lastNonValidChar = false;
                }
                else if (ch == '_' || ch == ' ')
                {
                    lastNonValidChar = true;
                }
                else if (ch == '+')
                {
                    rslt += "_";
                }
            }
            return rslt;
        }
    }
}
