/*
 * Json.NET converter for long and nullable long members that accepts integers, numeric strings and
 * the strings "true" and "false". Integer tokens pass through unchanged. Other values are parsed
 * as a number where possible, "true" in any letter case becomes 1 and anything else becomes 0.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valtetro.RestLib 

{
    public class BooleanConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Unwraps long? to long, so both long and long? properties use this converter; int and
            // other types do not.
            if ((Nullable.GetUnderlyingType(objectType) ?? objectType) == typeof(Int64))
                return true;
            return false;
        }

        public override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer)
        {
            writer.WriteValue(value);
        }

        public override Object ReadJson(JsonReader reader, Type objectType, Object existingValue, JsonSerializer serializer)
        {
            Boolean isNullable = objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(Nullable<>);

            if (isNullable)
            {
                Type t = Nullable.GetUnderlyingType(objectType);
            }

            // Integer tokens are returned as Json.NET read them, with no parsing.
            if (reader.TokenType == JsonToken.Integer)
            {
                return reader.Value;
            }

            if (reader.Value == null)
                return null;

            String value = reader.Value.ToString();

            // An empty string maps to null only for long?; for a plain long it falls through and
            // ends up as 0.
            if (String.IsNullOrEmpty(value) && isNullable)
                return null;
            Int64 t1 = -1;
           
            // Numeric strings win first: "42" gives 42 and "-1" gives -1.
            if (Int64.TryParse(value, out t1))
                return t1;
            // The comparison ignores case, so "True" gives 1; any other non-numeric text, such as
            // "yes" or "false", gives 0.
            if (value.ToLower() == "true")
            {
                return 1L;
            }
            else
            {
                return 0L;
            }
        }
    }
}
