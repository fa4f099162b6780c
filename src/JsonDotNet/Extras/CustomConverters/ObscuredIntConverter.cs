/*
 * Json.NET converter that writes ObscuredInt values as plain JSON integers and reads them back
 * into ObscuredInt.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using System.Globalization;
using UnityEngine;

namespace JsonDotNet.Extras.CustomConverters
{
    public class ObscuredIntConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            int ff = (ObscuredInt)value;
            writer.WriteValue(((IConvertible)ff).ToInt32(CultureInfo.InvariantCulture));
        }

        public override bool CanConvert(Type objectType)
        {
            // this converter is specific to a particular type
            return objectType == typeof(ObscuredInt);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var f = reader.Value.ToString();
            // Int32.Parse of the token text does no rounding. Example: 42 reads back as
            // ObscuredInt 42, 3.5 throws FormatException, and a value past Int32 range throws
            // OverflowException.
            var ff = Int32.Parse(f);
            return (ObscuredInt)(ff);
        }
    }
}
