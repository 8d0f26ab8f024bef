// Stand-in for LitJson: JsonData and JsonMapper with the overloads the scripts call, including
// ToObject<T>(string, bool) that the served LitJson 0.19.0 lacks. Parsing is System.Text.Json's.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace LitJson
{
    public class JsonException : Exception
    {
        public JsonException(string message) : base(message) { }
    }

    public class JsonData
    {
        readonly JsonNode node;

        internal JsonData(JsonNode node) { this.node = node; }

        public int Count
        {
            get
            {
                if (node is JsonArray array) return array.Count;
                if (node is JsonObject obj) return obj.Count;
                throw new InvalidOperationException("no count: " + node.ToJsonString());
            }
        }

        public JsonData this[int index]
        {
            get
            {
                if (!(node is JsonArray array)) throw new InvalidOperationException("not an array: " + node.ToJsonString());
                return Wrap(array[index]);
            }
        }

        public JsonData this[string prop_name]
        {
            get
            {
                if (!(node is JsonObject obj)) throw new InvalidOperationException("not an object: " + node.ToJsonString());
                if (!obj.TryGetPropertyValue(prop_name, out JsonNode value)) throw new KeyNotFoundException("no " + prop_name + " in " + node.ToJsonString());
                return Wrap(value);
            }
        }

        internal static JsonData Wrap(JsonNode value) { return value == null ? null : new JsonData(value); }

        public string ToJson() { return node.ToJsonString(); }

        public override string ToString()
        {
            if (node is JsonValue value && value.GetValueKind() == JsonValueKind.String) return value.GetValue<string>();
            // For an object or array this stub returns the JSON text, unlike LitJson, whose
            // ToString gives the fixed words JsonData object or JsonData array.
            return node.ToJsonString();
        }
    }

    public class JsonMapper
    {
        public static JsonData ToObject(string json) { return JsonData.Wrap(Parse(json)); }

        public static T ToObject<T>(string json, bool ignored) { return (T)Convert(Parse(json), typeof(T)); }

        static JsonNode Parse(string json)
        {
            try { return JsonNode.Parse(json); }
            catch (System.Text.Json.JsonException e) { throw new JsonException("not JSON: " + e.Message); }
        }

        static object Convert(JsonNode node, Type type)
        {
            if (type == typeof(JsonData)) return JsonData.Wrap(node);
            if (node == null)
            {
                if (type.IsValueType) throw new JsonException("null for a " + type);
                return null;
            }
            if (node is JsonValue value)
            {
                JsonElement e = value.GetValue<JsonElement>();
                if (type == typeof(string))
                {
                    if (e.ValueKind != JsonValueKind.String) throw new JsonException(e + " for a string");
                    return e.GetString();
                }
                if (e.ValueKind == JsonValueKind.Number && (type == typeof(int) || type == typeof(short) || type == typeof(long)))
                {
                    if (!e.TryGetInt64(out long l)) throw new JsonException(e + " for a " + type);
                    return System.Convert.ChangeType(l, type, CultureInfo.InvariantCulture);
                }
                if (e.ValueKind == JsonValueKind.Number && (type == typeof(double) || type == typeof(float)))
                {
                    return System.Convert.ChangeType(e.GetDouble(), type, CultureInfo.InvariantCulture);
                }
                if ((e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False) && type == typeof(bool)) return e.GetBoolean();
                throw new JsonException(e + " for a " + type);
            }
            if (node is JsonObject obj && !type.IsValueType && type != typeof(string))
            {
                object result = Activator.CreateInstance(type);
                foreach (KeyValuePair<string, JsonNode> pair in obj)
                {
                    PropertyInfo p = type.GetProperty(pair.Key, BindingFlags.Public | BindingFlags.Instance);
                    if (p != null && p.CanWrite)
                    {
                        p.SetValue(result, Convert(pair.Value, p.PropertyType));
                        continue;
                    }
                    FieldInfo f = type.GetField(pair.Key, BindingFlags.Public | BindingFlags.Instance);
                    if (f != null) f.SetValue(result, Convert(pair.Value, f.FieldType));
                }
                return result;
            }
            throw new JsonException(node.ToJsonString() + " for a " + type);
        }
    }
}
