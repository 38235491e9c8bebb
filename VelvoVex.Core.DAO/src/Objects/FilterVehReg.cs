/*
 * Canonicalises a raw registration: it uppercases it, trims hyphens and spaces from both ends, and
 * keeps only A–Z, 0–9 and hyphens. Each successful result is stored in a static dictionary under a
 * lock. Null input throws, empty input returns empty, and input with nothing left to keep throws.
 */
using System;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Objects
{
    public static class FilterVehReg
    {
        /// <summary>
        /// Keyed by the exact raw input, so "ab12" and "AB12" are separate entries; entries are
        /// only ever added, and every access happens inside lock (_ht).
        /// </summary>
        private static readonly Dictionary<String, String> _ht = new Dictionary<String, String>();

        private static readonly String _vehRegTrimChars = "- ";

        public static string Filter(string regIn)
        {
            if (null == regIn)
            {
                throw new Exception("null reg passed.");
            }

            if (string.Empty == regIn)
            {
                return string.Empty;
            }

            String s;
            lock (_ht)
            {
                if (_ht.ContainsKey(regIn))
                {
                    s = _ht[regIn];
                } 
                else
                {
                    // Example: " ab-12 c " becomes "AB-12 C" after trimming, and the loop below
                    // then drops the inner space to give "AB-12C"; interior hyphens survive.
                    String upper = regIn.ToUpper().Trim(_vehRegTrimChars.ToCharArray());

                    s = string.Empty;
                    foreach (char c in upper)
                    {
                        if (c >= 'A' && c <= 'Z')
                        {
                            s += c;
                        }
                        else if (c >= '0' && c <= '9')
                        {
                            s += c;
                        }
                        else if (c == '-')
                        {
                            s += c;
                        }
                    }

                    // The throw comes before Add, so rejected inputs such as "--" or "*" are never
                    // cached and are re-checked on every call.
                    if (s == string.Empty)
                    {
                        throw new Exception("Bad reg no: '" + regIn + "'");
                    }

                    _ht.Add(regIn, s);
                }
            }

            return s;
        }
    }
}
