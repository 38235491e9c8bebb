/*
 * System.Text.Json converter for VersionMini. It reads either a dotted version string or an object
 * of _Major, _Minor, _Build and _Revision numbers, and writes only the object form, or JSON null
 * for a null value. Null tokens, unparsable strings and other token kinds give a default
 * VersionMini, and negative parts are clamped to zero.
 */
using System;
using TMClientWPF.Helpers;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace TMClientWPF.Models
{
    public class VersionMiniJsonConverter : JsonConverter<VersionMini>
    {
        /// <summary>
        /// Makes the serializer call Read for a JSON null token, so null becomes a default
        /// VersionMini rather than a null reference.
        /// </summary>
        public override bool HandleNull => true;

        public override VersionMini Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            switch (reader.TokenType)
            {
                case JsonTokenType.String:
                    return ParseVersionString(reader.GetString());
                case JsonTokenType.StartObject:
                    return ReadObject(ref reader);
                case JsonTokenType.Null:
                    return new VersionMini();
                default:
                    // Skip consumes an array whole, leaving the reader on the value's last token
                    // as the serializer requires; numbers and booleans also give a default.
                    reader.Skip();
                    return new VersionMini();
            }
        }

        public override void Write(
            Utf8JsonWriter writer,
            VersionMini value,
            JsonSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteNumber("_Major", value._Major);
            writer.WriteNumber("_Minor", value._Minor);
            writer.WriteNumber("_Build", value._Build);
            writer.WriteNumber("_Revision", value._Revision);
            writer.WriteEndObject();
        }

        private static VersionMini ParseVersionString(string? value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return new VersionMini();
            }

            // Version.TryParse needs at least major and minor, so "3" falls back to default.
            // Missing build and revision come back as -1 and Math.Max turns them into 0, so "2.5"
            // gives 2, 5, 0, 0.
            if (!Version.TryParse(value, out Version? version))
            {
                return new VersionMini();
            }

            return new VersionMini
            {
                _Major = Math.Max(0, version.Major),
                _Minor = Math.Max(0, version.Minor),
                _Build = Math.Max(0, version.Build),
                _Revision = Math.Max(0, version.Revision)
            };
        }

        private static VersionMini ReadObject(ref Utf8JsonReader reader)
        {
            var version = new VersionMini();

            while (reader.Read())
            {
                if (reader.TokenType == JsonTokenType.EndObject)
                {
                    return version;
                }

                if (reader.TokenType != JsonTokenType.PropertyName)
                {
                    continue;
                }

                string? propertyName = reader.GetString();
                reader.Read();

                // Strings, booleans, null and nested values all set the matched field to 0; nested
                // objects and arrays are skipped so the next Read lands on the following property.
                int value = 0;
                if (reader.TokenType == JsonTokenType.Number)
                {
                    // GetInt32 throws for fractional or out-of-range numbers; negatives are
                    // clamped to 0.
                    value = Math.Max(0, reader.GetInt32());
                }
                else if (reader.TokenType == JsonTokenType.StartObject || reader.TokenType == JsonTokenType.StartArray)
                {
                    reader.Skip();
                }

                // Names match case-insensitively; unknown names are ignored and a repeated name
                // keeps its last value.
                if (string.Equals(propertyName, "_Major", StringComparison.OrdinalIgnoreCase))
                {
                    version._Major = value;
                }
                else if (string.Equals(propertyName, "_Minor", StringComparison.OrdinalIgnoreCase))
                {
                    version._Minor = value;
                }
                else if (string.Equals(propertyName, "_Build", StringComparison.OrdinalIgnoreCase))
                {
                    version._Build = value;
                }
                else if (string.Equals(propertyName, "_Revision", StringComparison.OrdinalIgnoreCase))
                {
                    version._Revision = value;
                }
            }

            // Reached only when the input ends before the closing brace.
            return version;
        }
    }
}
