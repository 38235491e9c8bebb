/*
 * Converts hex text to bytes and builds SQL IN-list text from id lists. All three ListToIn
 * overloads work the same way: the first appended id opens the parenthesis, and a list that adds
 * no id gives "(NULL)".
 */
using VelvoVex.Core.DAO.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace VelvoVex.Core.DAO.BI;

public static class RtConvert
{

    #region Hex conversion

    [DebuggerStepThrough]
    public static byte[] HexToBytes(string s)
    {
        // Odd-length input throws. Empty input gives an empty array.
        if (s.Length % 2 == 1)
            throw new Exception("The binary key cannot have an odd number of digits");

        // Two characters make each byte, so "1F" (length 2) gives a one-byte array.
        var bytes = new byte[s.Length >> 1];

        for (int i = 0; i < s.Length; i += 2)
            bytes[i >> 1] = (byte)((GetHexValue(s[i]) << 4) + (GetHexValue(s[i + 1])));

        return bytes;
    }

    [DebuggerStepThrough]
    private static int GetHexValue(char hex)
    {
        // Characters below ':' (the digits) subtract '0'. Others subtract '7', so 'A' (65) becomes
        // 10 and 'F' becomes 15. Only digits and uppercase A–F give values 0–15.
        return hex - (hex < ':' ? '0' : '7');
    }

    #endregion

    #region IN Lists, Int

    /// <summary>
    /// Builds an SQL IN list, so [3, 7, 9] becomes "(3,7,9)".
    /// </summary>
    [DebuggerStepThrough]
    public static string ListToIn(List<int> lInt)
    {
        var sb = new StringBuilder();
        foreach (var id in lInt)
        {
            // An empty builder means no id has been written yet, so a comma goes before every id
            // except the first.
            if (sb.Length == 0)
            {
                sb.Append("(");
            }
            else
            {
                sb.Append(",");
            }
            sb.Append(id);
        }
        if (sb.Length == 0)
        {
            // With no ids the result is "(NULL)". This keeps the SQL valid, and since a comparison
            // with NULL is never true, the IN matches no row.
            sb.Append("(NULL");
        }
        sb.Append(")");

        return sb.ToString();
    }

    [DebuggerStepThrough]
    public static string ListToIn(List<WaciProcedureAuditLedgerLnk> lIgnore)
    {
        var sb = new StringBuilder();
        foreach (var link in lIgnore)
        {
            // Links with a null Id are skipped, so a list made only of such links also gives
            // "(NULL)".
            if (link.Id != null)
            {
                if (sb.Length == 0)
                {
                    sb.Append("(");
                }
                else
                {
                    sb.Append(",");
                }
                sb.Append(link.Id!);
            }
        }
        if (sb.Length == 0)
        {
            sb.Append("(NULL");
        }
        sb.Append(")");

        return sb.ToString();
    }

    [DebuggerStepThrough]
    public static string ListToIn(List<TgInfringe> lInfringe)
    {
        var sb = new StringBuilder();
        foreach (var id in lInfringe)
        {
            if (sb.Length == 0)
            {
                sb.Append("(");
            }
            else
            {
                sb.Append(",");
            }
            // Each infringement adds its RecId, and no entry is skipped.
            sb.Append(id.RecId);
        }
        if (sb.Length == 0)
        {
            sb.Append("(NULL");
        }
        sb.Append(")");

        return sb.ToString();
    }
    #endregion
}
