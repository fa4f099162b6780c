/*
 * Maps a Type to the JsonContract that describes how it is serialized.
 */
using System;
using Newtonsoft.Json.Utilities;

namespace Newtonsoft.Json.Serialization
{
    public interface IContractResolver
    {
        JsonContract ResolveContract(Type type);
    }
}
