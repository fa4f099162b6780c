/*
 * Callback signature for a property-changing event: the sender plus a PropertyChangingEventArgs.
 */
using System.ComponentModel;
using Newtonsoft.Json.Linq;

namespace Newtonsoft.Json.ObservableSupport
{
    public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);
}
