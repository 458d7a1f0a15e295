/*
 * Converts between JSON text and plain objects. Deserialize walks the text once with a shared
 * index: ParseValue dispatches on the first character after whitespace and recurses for objects
 * and arrays, and ParseString reads quoted text with escapes. Malformed input throws
 * FormatException or IndexOutOfRangeException inside, and Deserialize turns both into null.
 * Serialize goes the other way through SerializeValue, which checks types in a fixed order and
 * writes strings through SerializeString.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Melsatra.ISOMap.MiniJSON
{
    /// <summary>
    /// Minimal JSON: objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, integers
    /// long, other numbers double. Numbers are written and read with the invariant culture.
    /// </summary>
    public static class Json
    {
        /// <summary>
        /// Returns null when the text is not valid JSON.
        /// </summary>
        public static object Deserialize(string json)
        {
            // A null input gives null, the same as the JSON literal null, so callers cannot tell
            // them apart.
            if (json == null)
            {
                return null;
            }
            // Text that ends early, such as "[1," or an empty string, runs past the end and throws
            // IndexOutOfRangeException, which is caught below.
            try
            {
                int index = 0;
                object value = ParseValue(json, ref index);
                SkipWhiteSpace(json, ref index);
                // Anything left after the value fails the whole parse: "1 2" returns null.
                return index == json.Length ? value : null;
            }
            catch (FormatException)
            {
                return null;
            }
            catch (IndexOutOfRangeException)
            {
                return null;
            }
        }

        public static string Serialize(object obj)
        {
            var builder = new StringBuilder();
            SerializeValue(obj, builder);
            return builder.ToString();
        }

        private static void SkipWhiteSpace(string json, ref int index)
        {
            while (index < json.Length && char.IsWhiteSpace(json[index]))
            {
                index++;
            }
        }

        /// <summary>
        /// Leaves index on the first character after the value.
        /// </summary>
        private static object ParseValue(string json, ref int index)
        {
            SkipWhiteSpace(json, ref index);
            char c = json[index];
            if (c == '{')
            {
                var dict = new Dictionary<string, object>();
                index++;
                SkipWhiteSpace(json, ref index);
                // An empty object "{}" returns at once, before the key loop.
                if (json[index] == '}')
                {
                    index++;
                    return dict;
                }
                while (true)
                {
                    SkipWhiteSpace(json, ref index);
                    if (json[index] != '"')
                    {
                        throw new FormatException();
                    }
                    string key = ParseString(json, ref index);
                    SkipWhiteSpace(json, ref index);
                    // The index++ inside the test consumes the colon.
                    if (json[index++] != ':')
                    {
                        throw new FormatException();
                    }
                    // A repeated key keeps its last value.
                    dict[key] = ParseValue(json, ref index);
                    SkipWhiteSpace(json, ref index);
                    // After each pair, '}' ends the object and ',' continues; a trailing comma as
                    // in {"a":1,} reaches '}' where a key quote is expected and throws.
                    c = json[index++];
                    if (c == '}')
                    {
                        return dict;
                    }
                    if (c != ',')
                    {
                        throw new FormatException();
                    }
                }
            }
            if (c == '[')
            {
                var list = new List<object>();
                index++;
                SkipWhiteSpace(json, ref index);
                if (json[index] == ']')
                {
                    index++;
                    return list;
                }
                while (true)
                {
                    list.Add(ParseValue(json, ref index));
                    SkipWhiteSpace(json, ref index);
                    c = json[index++];
                    if (c == ']')
                    {
                        return list;
                    }
                    if (c != ',')
                    {
                        throw new FormatException();
                    }
                }
            }
            if (c == '"')
            {
                return ParseString(json, ref index);
            }
            // CompareOrdinal compares only the characters that remain, so a cut-off "tru" does not
            // match.
            if (string.CompareOrdinal(json, index, "true", 0, 4) == 0)
            {
                index += 4;
                return true;
            }
            if (string.CompareOrdinal(json, index, "false", 0, 5) == 0)
            {
                index += 5;
                return false;
            }
            if (string.CompareOrdinal(json, index, "null", 0, 4) == 0)
            {
                index += 4;
                return null;
            }
            // Any other character reads as a number from this set; "abc" gives an empty number,
            // whose parse throws FormatException, so Deserialize returns null.
            int start = index;
            while (index < json.Length && "+-0123456789.eE".IndexOf(json[index]) >= 0)
            {
                index++;
            }
            string number = json.Substring(start, index - start);
            // "12" becomes long 12, while "1.5e3" has '.' or 'e' and becomes double 1500.
            if (number.IndexOfAny(new[] { '.', 'e', 'E' }) < 0)
            {
                return long.Parse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
            }
            return double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Expects index on the opening quote and leaves it just after the closing quote.
        /// </summary>
        private static string ParseString(string json, ref int index)
        {
            var builder = new StringBuilder();
            index++;
            while (true)
            {
                char c = json[index++];
                if (c == '"')
                {
                    return builder.ToString();
                }
                if (c != '\\')
                {
                    builder.Append(c);
                    continue;
                }
                c = json[index++];
                switch (c)
                {
                    case 'b': builder.Append('\b'); break;
                    case 'f': builder.Append('\f'); break;
                    case 'n': builder.Append('\n'); break;
                    case 'r': builder.Append('\r'); break;
                    case 't': builder.Append('\t'); break;
                    case 'u':
                        builder.Append((char)int.Parse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        index += 4;
                        break;
                    // Other escapes such as \" and \\ append the character itself.
                    default: builder.Append(c); break;
                }
            }
        }

        /// <summary>
        /// The order of the checks matters: a dictionary is written as an object before the list
        /// check, and float and double are caught before the general IConvertible case.
        /// </summary>
        private static void SerializeValue(object value, StringBuilder builder)
        {
            if (value == null)
            {
                builder.Append("null");
            }
            else if (value is string)
            {
                SerializeString((string)value, builder);
            }
            else if (value is bool)
            {
                builder.Append((bool)value ? "true" : "false");
            }
            else if (value is IDictionary)
            {
                bool first = true;
                builder.Append('{');
                // Keys are written through ToString, so a non-string key such as 3 becomes "3".
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    if (!first)
                    {
                        builder.Append(',');
                    }
                    SerializeString(entry.Key.ToString(), builder);
                    builder.Append(':');
                    SerializeValue(entry.Value, builder);
                    first = false;
                }
                builder.Append('}');
            }
            else if (value is IList)
            {
                bool first = true;
                builder.Append('[');
                foreach (object item in (IList)value)
                {
                    if (!first)
                    {
                        builder.Append(',');
                    }
                    SerializeValue(item, builder);
                    first = false;
                }
                builder.Append(']');
            }
            else if (value is float)
            {
                // "R" gives a round-trip form that Deserialize reads back to the same value.
                builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is double)
            {
                builder.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is IConvertible)
            {
                // Integers and other convertibles use the invariant culture: 42 is written as 42.
                builder.Append(((IConvertible)value).ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                // Any other object is written as its ToString text in quotes.
                SerializeString(value.ToString(), builder);
            }
        }

        private static void SerializeString(string text, StringBuilder builder)
        {
            builder.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\b': builder.Append("\\b"); break;
                    case '\f': builder.Append("\\f"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            builder.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            builder.Append(c);
                        }
                        break;
                }
            }
            builder.Append('"');
        }
    }
}
