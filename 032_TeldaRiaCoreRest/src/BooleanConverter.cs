/*
 * Json.NET converter claimed for long and nullable long members. It reads integer tokens, numeric
 * strings and true/false text as long values, and it writes values unchanged.
 */
using System;
using Newtonsoft.Json;

namespace TeldaRia.Core.Rest
{
    /// <summary>
    /// 布尔型转换器
    /// </summary>
    public class BooleanConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // GetUnderlyingType gives null for non-nullable types, which is why the fallback
            // compares the type itself; both long and long? match.
            if((Nullable.GetUnderlyingType(objectType) ?? objectType) == typeof(long))
            {
                return true;
            }

            return false;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            bool bIsNullable = objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(Nullable<>);
            if (bIsNullable)
            {
                Nullable.GetUnderlyingType(objectType);
            }
            if (reader.TokenType == JsonToken.Integer)
            {
                return reader.Value;
            }
            if (reader.Value == null)
            {
                return null;
            }

            // Any other token is read through its text. For example, "42" parses to 42L. A JSON
            // boolean true becomes "True", lowercases to "true" and yields 1L. Anything else
            // yields 0L, including an empty string on a non-nullable member.
            string strValue = reader.Value.ToString();
            if(string.IsNullOrEmpty(strValue) && bIsNullable)
            {
                return null;
            }

            long lValue = -1;
            if(long.TryParse(strValue, out lValue))
            {
                return lValue;
            }

            if(strValue.ToLower() == "true")
            {
                return 1L;
            }

            return 0L;
        }
    }
}
