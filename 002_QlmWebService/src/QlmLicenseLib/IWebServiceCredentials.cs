/*
 * COM-visible contract that carries a user name, a password and a domain as settable strings.
 */
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace QlmLicenseLib;

[Guid("3c3e79c3-485b-410e-9834-7ffca158122e")]
[ComVisible(true)]
public interface IWebServiceCredentials
{
  [ComVisible(true)]
  string User { get; set; }
  
  [ComVisible(true)]
  string Password { get; set; }

  [ComVisible(true)]
  string Domain { get; set; }
}
