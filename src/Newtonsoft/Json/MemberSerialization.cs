namespace Newtonsoft.Json
{
    /// <summary>
    /// The default members serialization handling used by when converting objects to and from JSON.
    /// </summary>
    public enum MemberSerialization
    {
        /// <summary>
        /// All public members are serialized by default. Members can be excluded using <see cref="JsonIgnoreAttribute"/> or <see cref="NonSerializedAttribute"/>.
        /// This is the default member serialization mode.
        /// </summary>
        OptOut = 0,

        /// <summary>
        /// Only members must be marked with <see cref="JsonPropertyAttribute"/> or <see cref="DataMemberAttribute"/> are serialized.
        /// This member serialization mode can also be set by marking the class with <see cref="JsonObjectAttribute"/>.
        /// </summary>
        OptIn = 1
    }
}
