/*
 * Json.NET converter that writes ObscuredFloat values as plain JSON numbers and reads them back
 * into ObscuredFloat.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using System.Globalization;
using UnityEngine;

namespace JsonDotNet.Extras.CustomConverters
{
    public class ObscuredFloatConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The float is widened to double before writing, so the JSON holds the double value of
            // the stored float.
            double ff = (ObscuredFloat)value;
            writer.WriteValue(((IConvertible)ff).ToDouble(CultureInfo.InvariantCulture));
        }

        public override bool CanConvert(Type objectType)
        {
            // this converter is specific to a particular type
            return objectType == typeof(ObscuredFloat);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var f = reader.Value.ToString();
            // The text is parsed as a double and then narrowed to float, so digits beyond float
            // precision are dropped. Example: 0.1 becomes the nearest float to 0.1.
            var ff = Double.Parse(f);
            return (ObscuredFloat)((float)ff);
        }
    }
}
