using System.ServiceModel;
using System.ServiceModel.Channels;
using QlmLicenseLib.QlmWebService;
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Xml;
using System.Data;
using System.Xml.Serialization;
using System.Security.Principal;
using System.Management;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{

    }
}
