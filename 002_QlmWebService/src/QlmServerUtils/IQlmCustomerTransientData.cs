/*
 * COM-visible contract that pairs a provider name with a string-to-string dictionary of transient
 * properties.
 */
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;

namespace QlmServerUtils;

[ComVisible(true)]
[Guid("6E4ED18B-F6D5-4000-8052-B10D2C19EAEA")]
public interface IQlmCustomerTransientData
{
  string Provider { get; set; }
  Dictionary<string, string> TransientProperties { get; set; }
}
