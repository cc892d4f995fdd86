// Small working replacement for MiniJSON's Json.Serialize/Deserialize, written from src's calls.
// Serialize writes the text exactly as MiniJSON does (no white space, its escaping and number forms), because
// CryptoHelper signs that text. Deserialize hands the parsing on to System.Text.Json and returns MiniJSON's shapes:
// Dictionary<string, object>, List<object>, string, long, double, bool or null (null also for text that is not JSON).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                // System.Text.Json is stricter than MiniJSON here. Text after the first value, or
                // nesting deeper than its default limit of 64, throws and gives null. MiniJSON
                // parses the first value and ignores whatever follows.
                using (JsonDocument document = JsonDocument.Parse(json))
                {
                    return ToObject(document.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static string Serialize(object obj)
        {
            StringBuilder builder = new StringBuilder();
            WriteValue(builder, obj);
            return builder.ToString();
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> table = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        table[property.Name] = ToObject(property.Value);
                    }
                    return table;
                case JsonValueKind.Array:
                    List<object> array = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        array.Add(ToObject(item));
                    }
                    return array;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    string text = element.GetRawText();
                    long whole;
                    // A number with an exponent, or a whole number too big for long, comes back as
                    // double here. MiniJSON reads any number without a point as long and gives 0
                    // when that parse fails. For example, 1e5 gives 100000.0 here but 0 in
                    // MiniJSON.
                    if (text.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && long.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out whole))
                    {
                        return whole;
                    }
                    return double.Parse(text, NumberStyles.Any, CultureInfo.InvariantCulture);
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        private static void WriteValue(StringBuilder builder, object value)
        {
            string text = value as string;
            IList list = value as IList;
            IDictionary table = value as IDictionary;
            if (value == null)
            {
                builder.Append("null");
            }
            else if (text != null)
            {
                WriteString(builder, text);
            }
            else if (value is bool)
            {
                builder.Append((bool)value ? "true" : "false");
            }
            else if (list != null)
            {
                builder.Append('[');
                bool first = true;
                foreach (object item in list)
                {
                    if (!first)
                    {
                        builder.Append(',');
                    }
                    WriteValue(builder, item);
                    first = false;
                }
                builder.Append(']');
            }
            else if (table != null)
            {
                builder.Append('{');
                bool first = true;
                foreach (object key in table.Keys)
                {
                    if (!first)
                    {
                        builder.Append(',');
                    }
                    WriteString(builder, key.ToString());
                    builder.Append(':');
                    WriteValue(builder, table[key]);
                    first = false;
                }
                builder.Append('}');
            }
            else if (value is char)
            {
                WriteString(builder, new string((char)value, 1));
            }
            else
            {
                WriteOther(builder, value);
            }
        }

        private static void WriteString(StringBuilder builder, string text)
        {
            builder.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"':
                        builder.Append("\\\"");
                        break;
                    case '\\':
                        builder.Append("\\\\");
                        break;
                    case '\b':
                        builder.Append("\\b");
                        break;
                    case '\f':
                        builder.Append("\\f");
                        break;
                    case '\n':
                        builder.Append("\\n");
                        break;
                    case '\r':
                        builder.Append("\\r");
                        break;
                    case '\t':
                        builder.Append("\\t");
                        break;
                    default:
                        int code = c;
                        if (code >= 32 && code <= 126)
                        {
                            builder.Append(c);
                        }
                        else
                        {
                            builder.Append("\\u").Append(code.ToString("x4"));
                        }
                        break;
                }
            }
            builder.Append('"');
        }

        private static void WriteOther(StringBuilder builder, object value)
        {
            if (value is float)
            {
                builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is int || value is uint || value is long || value is sbyte
                || value is byte || value is short || value is ushort || value is ulong)
            {
                builder.Append(value);
            }
            else if (value is double || value is decimal)
            {
                builder.Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
            }
            else
            {
                WriteString(builder, value.ToString());
            }
        }
    }
}
