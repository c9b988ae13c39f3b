/*
 * Reads any JSON value into plain CLR objects by switching on the current token and recursing into
 * arrays and objects. Writing goes back through JsonSerializer with the value's runtime type, so
 * each value is written by that type's own contract rather than as a bare object. On return from
 * Read, the reader sits on the last token of the value it read. That position is what lets the
 * array and object loops continue with the next element.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Evrerel.VxeGrid.Search
{
    /// <summary>
    /// Reads any JSON value into a plain object: string, long, double, bool, null, List&lt;object&gt;
    /// or Dictionary&lt;string, object&gt;.
    /// </summary>
    public class ObjectJsonConverter : JsonConverter<object>
    {
        public override object? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            switch (reader.TokenType)
            {
                case JsonTokenType.String:
                    return reader.GetString();
                case JsonTokenType.Number:
                    // Whole numbers that fit in a long come back as long and all others as double,
                    // so 3 gives 3L while 3.5 or 1e30 give a double.
                    return reader.TryGetInt64(out var whole) ? whole : (object)reader.GetDouble();
                case JsonTokenType.True:
                case JsonTokenType.False:
                    return reader.GetBoolean();
                case JsonTokenType.StartArray:
                    var list = new List<object?>();
                    while (reader.Read() && reader.TokenType != JsonTokenType.EndArray)
                    {
                        list.Add(Read(ref reader, typeToConvert, options));
                    }
                    return list;
                case JsonTokenType.StartObject:
                    var dictionary = new Dictionary<string, object?>();
                    // Each pass starts on a property name; the extra Read moves to its value. A
                    // repeated key keeps its last value.
                    while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
                    {
                        var name = reader.GetString()!;
                        reader.Read();
                        dictionary[name] = Read(ref reader, typeToConvert, options);
                    }
                    return dictionary;
                default:
                    // JSON null, along with any token not matched above, reads as null.
                    return null;
            }
        }

        public override void Write(Utf8JsonWriter writer, object value, JsonSerializerOptions options)
        {
            JsonSerializer.Serialize(writer, value, value.GetType(), options);
        }
    }
}
