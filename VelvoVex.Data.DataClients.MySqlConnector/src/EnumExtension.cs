namespace VelvoVex.Data.DataClients.MySqlConnector;

using System;
using System.ComponentModel;
using System.Reflection;

/// <summary>
/// Enum Extensions for DataClients
/// </summary>
public static class EnumExtension
{
    /// <summary>
    /// Gets a list of the descriptions.
    /// If a value has no description then its entry is null
    /// </summary>
    public static string[] GetDescriptions(Type enumType)
    {
        // Entries follow the order of Enum.GetValues, which sorts by underlying value, so index i
        // matches the i-th value in that order.
        var enumValueList = Enum.GetValues(enumType);
        string[] descList = new string[enumValueList.Length];

        int i = 0;
        foreach (var enumValue in enumValueList)
        {
            descList[i++] = GetEnumDescription((Enum)enumValue);
        }

        return descList;
    }

    /// <summary>
    /// Gets a description for an enum
    /// </summary>
    public static string? GetEnumDescription(this Enum value)
    {
        // The value must be a single named member, since ToString of an undefined or combined
        // value names no field.
        var attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString())!.GetCustomAttributes(typeof(DescriptionAttribute), false);

        return attributes is { Length: > 0 } ? attributes[0].Description : null;
    }

    /// <summary>
    /// Finds the enum value whose name or description equals the supplied value
    /// </summary>
    public static object Parse(this Type enumType, string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            throw new ArgumentException($"No value passed to method.  ENum: '{enumType}' Searching for '{value}'");
        }

        // Every enum type derives directly from System.Enum, so any other type is rejected here.
        if (enumType.BaseType != typeof(Enum))
        {
            throw new ArgumentException($"enumType must be of type System.Enum");
        }

        // Members are checked in value order, name before description, using case-sensitive
        // comparison; the first match wins.
        foreach (Enum e in Enum.GetValues(enumType))
        {
            if (e.ToString() == value)
            {
                return e;
            }

            string? description = GetEnumDescription(e);
            if (description == value)
            {
                return e;
            }
        }

        throw new ArgumentException($"The requested value '{value}' was not found.  ENum: {enumType}");
    }

    /// <summary>
    /// Parse in the value.Parse&lt;EType&gt;() form the table classes use.
    /// </summary>
    public static T Parse<T>(this string value) where T : Enum
    {
        return (T)Parse(typeof(T), value);
    }
}
