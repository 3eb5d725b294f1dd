/*
 * SOAP protocol versions 1.1 and 1.2. v1_1 is 0, which makes it the default.
 */
using System.Text.Json.Serialization;

namespace SOAP.Model;

public enum SOAPVersion
{
  v1_1,
  v1_2,
}
