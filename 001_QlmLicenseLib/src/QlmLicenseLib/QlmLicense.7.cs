using System;
using System.Net;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {


    }
}
