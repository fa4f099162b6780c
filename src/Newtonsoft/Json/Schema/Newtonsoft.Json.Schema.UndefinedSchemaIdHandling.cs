#if !(NET35 || NET20 || WINDOWS_PHONE || SILVERLIGHT)
using System;
using Newtonsoft.Json.Linq;

namespace Newtonsoft.Json.Schema
{
    public enum UndefinedSchemaIdHandling
    {
        /// <summary>
        /// Do not infer a schema Id.
        /// </summary>
        None = 0,
        /// <summary>
        /// Infer a schema Id from the <see cref="MemberInfo.Name"/> of the schema's <see cref="Type"/>.
        /// </summary>
        UseTypeName = 1,
        /// <summary>
        /// Infer a schema Id from the <see cref="Type.AssemblyQualifiedName"/> of the schema's <see cref="Type"/>.
        /// </summary>
        UseAssemblyQualifiedName = 2
    }
}
#endif
