/*
 * Raises PropertyChanging through the PropertyChangingEventHandler declared in this same
 * namespace.
 */
using System.ComponentModel;
using Newtonsoft.Json.Linq;

namespace Newtonsoft.Json.ObservableSupport
{
    public interface INotifyPropertyChanging
    {
        event PropertyChangingEventHandler PropertyChanging;
    }

}
