using System.Collections.Concurrent;
using System.Security.Permissions;
using System.Reflection.Emit;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {

    }
}
