namespace VelvoVex.Data.DataClients.MySqlConnector;

using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

/// <summary>
/// Extensions on DataTable to convert a table into an object list
/// (or to do whatever other conversion we think conceivable but likely will not do that.)
/// </summary>
public static class DataTableExtension
{
    /// <summary>
    /// Convert a DataTable object into an object list.
    /// The data table must have the same column names as the object's properties.
    /// </summary>
    public static List<T> DataTableToList<T> (this DataTable table) where T : class, new()
    {
        // Only properties whose names match a column are set; the others keep the values new T()
        // gave them.
        List<T> list = new List<T>(table.Rows.Count);
        for (int i = 0; i < table.Rows.Count; i++)
        {
            list.Add (new T());
            DataRow row = table.Rows[i];
            Type type = list[i].GetType();
            foreach (PropertyInfo prop in type.GetProperties())
            {
                // Column lookup by name ignores case, so property and column names may differ in
                // case only.
                if (table.Columns.Contains (prop.Name))
                {
                    PropertyInfo pInfo = type.GetProperty (prop.Name);
                    // The property type must be reachable by Convert.ChangeType from the cell
                    // value, including DBNull cells, or this throws.
                    pInfo.SetValue (list[i], Convert.ChangeType (row[prop.Name], pInfo.PropertyType));
                }
            }
        }
        return list;
    }
}
