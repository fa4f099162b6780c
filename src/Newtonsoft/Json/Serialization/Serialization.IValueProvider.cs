/*
 * IValueProvider reads and writes one value on a target object. ObjectConstructor creates an
 * object from a params argument array.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Utilities;

namespace Newtonsoft.Json.Serialization
{
    public delegate object ObjectConstructor<T>(params object[] args);

    public interface IValueProvider
    {
        void SetValue(object target, object value);
        object GetValue(object target);
    }
}
