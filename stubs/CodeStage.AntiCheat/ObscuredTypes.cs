// Stand-in for CodeStage Anti-Cheat Toolkit (ObscuredTypes): wrappers that hold their value unencrypted, convert both ways and serialize as plain JSON values.
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    [JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>, IComparable<int>, IComparable, IFormattable
    {
        /// <summary>
        /// The toolkit keeps this encrypted under a key, with a decoy copy its cheating detector
        /// checks on reads. Here it is a plain int, so a memory edit goes unnoticed.
        /// </summary>
        private int value;
        private ObscuredInt(int value) { this.value = value; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.value; }
        public static ObscuredInt operator ++(ObscuredInt a) { return new ObscuredInt(a.value + 1); }
        public static bool operator ==(ObscuredInt a, ObscuredInt b) { return a.value == b.value; }
        public static bool operator !=(ObscuredInt a, ObscuredInt b) { return a.value != b.value; }

        /// <summary>
        /// In the toolkit, Equals(object) is false for anything but an ObscuredInt. This stub also
        /// counts a plain int of the same value as equal.
        /// </summary>
        public override bool Equals(object obj) { return obj is ObscuredInt o ? o.value.Equals(value) : obj is int v && v.Equals(value); }
        public bool Equals(ObscuredInt obj) { return obj.value.Equals(value); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public int CompareTo(ObscuredInt other) { return value.CompareTo(other.value); }
        public int CompareTo(int other) { return value.CompareTo(other); }
        public int CompareTo(object obj) { return obj is ObscuredInt o ? value.CompareTo(o.value) : value.CompareTo(obj); }
        public override string ToString() { return value.ToString(); }
        public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
    }

    [Serializable]
    [JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>, IComparable<float>, IComparable, IFormattable
    {
        private float value;
        private ObscuredFloat(float value) { this.value = value; }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.value; }
        public static bool operator ==(ObscuredFloat a, ObscuredFloat b) { return a.value == b.value; }
        public static bool operator !=(ObscuredFloat a, ObscuredFloat b) { return a.value != b.value; }

        public override bool Equals(object obj) { return obj is ObscuredFloat o ? o.value.Equals(value) : obj is float v && v.Equals(value); }
        public bool Equals(ObscuredFloat obj) { return obj.value.Equals(value); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public int CompareTo(ObscuredFloat other) { return value.CompareTo(other.value); }
        public int CompareTo(float other) { return value.CompareTo(other); }
        public int CompareTo(object obj) { return obj is ObscuredFloat o ? value.CompareTo(o.value) : value.CompareTo(obj); }
        public override string ToString() { return value.ToString(); }
        public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
    }

    [Serializable]
    [JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredDouble : IEquatable<ObscuredDouble>, IComparable<ObscuredDouble>, IComparable<double>, IComparable, IFormattable
    {
        private double value;
        private ObscuredDouble(double value) { this.value = value; }

        public static implicit operator ObscuredDouble(double value) { return new ObscuredDouble(value); }
        public static implicit operator double(ObscuredDouble value) { return value.value; }

        public override bool Equals(object obj) { return obj is ObscuredDouble o ? o.value.Equals(value) : obj is double v && v.Equals(value); }
        public bool Equals(ObscuredDouble obj) { return obj.value.Equals(value); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public int CompareTo(ObscuredDouble other) { return value.CompareTo(other.value); }
        public int CompareTo(double other) { return value.CompareTo(other); }
        public int CompareTo(object obj) { return obj is ObscuredDouble o ? value.CompareTo(o.value) : value.CompareTo(obj); }
        public override string ToString() { return value.ToString(); }
        public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
    }

    [Serializable]
    [JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredBool : IEquatable<ObscuredBool>, IComparable<ObscuredBool>, IComparable<bool>, IComparable
    {
        private bool value;
        private ObscuredBool(bool value) { this.value = value; }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.value; }

        public override bool Equals(object obj) { return obj is ObscuredBool o ? o.value == value : obj is bool v && v == value; }
        public bool Equals(ObscuredBool obj) { return obj.value == value; }
        public override int GetHashCode() { return value.GetHashCode(); }
        public int CompareTo(ObscuredBool other) { return value.CompareTo(other.value); }
        public int CompareTo(bool other) { return value.CompareTo(other); }
        public int CompareTo(object obj) { return obj is ObscuredBool o ? value.CompareTo(o.value) : value.CompareTo(obj); }
        public override string ToString() { return value.ToString(); }
    }

    /// <summary>A string holder (a class, like string itself): null converts to null.</summary>
    [Serializable]
    [JsonConverter(typeof(ObscuredJsonConverter))]
    public sealed class ObscuredString : IEquatable<ObscuredString>, IComparable<ObscuredString>, IComparable<string>, IComparable
    {
        private readonly string value;
        private ObscuredString(string value) { this.value = value; }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return ReferenceEquals(value, null) ? null : value.value; }
        public static bool operator ==(ObscuredString a, ObscuredString b) { return (string)a == (string)b; }
        public static bool operator !=(ObscuredString a, ObscuredString b) { return (string)a != (string)b; }

        public override bool Equals(object obj) { return obj is ObscuredString o ? o.value == value : obj is string s && s == value; }
        public bool Equals(ObscuredString obj) { return !ReferenceEquals(obj, null) && obj.value == value; }
        public override int GetHashCode() { return value.GetHashCode(); }
        public int CompareTo(ObscuredString other) { return string.CompareOrdinal(value, other); }
        public int CompareTo(string other) { return string.CompareOrdinal(value, other); }
        public int CompareTo(object obj) { return string.CompareOrdinal(value, obj as string ?? (string)(obj as ObscuredString)); }
        public override string ToString() { return value; }
    }

    /// <summary>
    /// Writes an obscured value as its plain JSON value and reads it back. When the serializer was given another
    /// converter for the type (the game's JsonDotNet.Extras converters), that one does the work.
    /// </summary>
    public class ObscuredJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type t)
        {
            return t == typeof(ObscuredInt) || t == typeof(ObscuredFloat) || t == typeof(ObscuredDouble)
                || t == typeof(ObscuredBool) || t == typeof(ObscuredString);
        }

        private JsonConverter Other(JsonSerializer serializer, Type t)
        {
            foreach (var c in serializer.Converters)
                if (!(c is ObscuredJsonConverter) && c.CanConvert(t)) return c;
            return null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null) { writer.WriteNull(); return; }
            var other = Other(serializer, value.GetType());
            if (other != null && other.CanWrite) { other.WriteJson(writer, value, serializer); return; }
            switch (value)
            {
                case ObscuredInt i: writer.WriteValue((int)i); break;
                case ObscuredFloat f: writer.WriteValue((float)f); break;
                case ObscuredDouble d: writer.WriteValue((double)d); break;
                case ObscuredBool b: writer.WriteValue((bool)b); break;
                case ObscuredString s: writer.WriteValue((string)s); break;
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var other = Other(serializer, objectType);
            if (other != null && other.CanRead) return other.ReadJson(reader, objectType, existingValue, serializer);
            var v = reader.Value;
            var inv = CultureInfo.InvariantCulture;
            if (objectType == typeof(ObscuredString)) return v == null ? null : (ObscuredString)Convert.ToString(v, inv);
            if (v == null) return Activator.CreateInstance(objectType);
            if (objectType == typeof(ObscuredInt)) return (ObscuredInt)Convert.ToInt32(v, inv);
            if (objectType == typeof(ObscuredFloat)) return (ObscuredFloat)Convert.ToSingle(v, inv);
            if (objectType == typeof(ObscuredDouble)) return (ObscuredDouble)Convert.ToDouble(v, inv);
            if (objectType == typeof(ObscuredBool)) return (ObscuredBool)Convert.ToBoolean(v, inv);
            throw new JsonSerializationException("Not an obscured type: " + objectType);
        }
    }
}
