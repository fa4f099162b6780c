/*
 * Json.NET converter that writes ObscuredDouble values as plain JSON numbers and reads them back
 * into ObscuredDouble.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using System.Globalization;
using UnityEngine;

namespace JsonDotNet.Extras.CustomConverters
{
    public class ObscuredDoubleConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The implicit conversion yields the real double, which is written through
            // invariant-culture conversion.
            double ff = (ObscuredDouble)value;
            writer.WriteValue(((IConvertible)ff).ToDouble(CultureInfo.InvariantCulture));
        }

        public override bool CanConvert(Type objectType)
        {
            // this converter is specific to a particular type
            return objectType == typeof(ObscuredDouble);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null leaves reader.Value null, so ToString throws here.
            var f = reader.Value.ToString();
          
            // Both ToString and Double.Parse use the current culture, so the text and the parse
            // follow the same decimal separator. Example: 1.5 reads back as 1.5.
            var dub = Double.Parse(f);
            
            return (ObscuredDouble)(dub);
        }
    }
}
