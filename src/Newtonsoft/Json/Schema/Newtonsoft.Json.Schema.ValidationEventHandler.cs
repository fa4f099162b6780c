#if !(NET35 || NET20 || WINDOWS_PHONE || SILVERLIGHT)
using Newtonsoft.Json.Schema;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Utilities;

namespace Newtonsoft.Json.Schema
{
    /// <summary>
    /// Represents the callback method that will handle JSON schema validation events and the <see cref="JsonValidatingReader.ValidationEventHandler"/>.
    /// </summary>
    public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);
}
#endif
