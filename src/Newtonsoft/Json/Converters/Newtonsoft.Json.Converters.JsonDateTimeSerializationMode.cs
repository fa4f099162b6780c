/*
 * Four DateTime serialization modes, with Local as the default value 0.
 */
using Newtonsoft.Json.Utilities;

namespace Newtonsoft.Json.Converters
{
    public enum JsonDateTimeSerializationMode
    {
        Local,
        Utc,
        Unspecified,
        RoundtripKind
    }
}
