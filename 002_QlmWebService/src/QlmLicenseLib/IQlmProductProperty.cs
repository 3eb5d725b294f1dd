/*
 * COM-visible contract for one product property. It holds the property's ID, category and name,
 * its type and help text, a default and a current value, update and expiry timestamps, and
 * operation and enforce settings. It extends IComparable<IQlmProductProperty> so that lists of
 * properties can be sorted.
 */
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace QlmLicenseLib;

[Guid("7bc5b879-a071-4da7-b015-a8c5858c5e81")]
[ComVisible(true)]
public interface IQlmProductProperty : IComparable<IQlmProductProperty>
{

  [ComVisible(true)]
  string ID { get; set; }

  [ComVisible(true)]
  string Name { get; set; }
  [ComVisible(true)]
  string Category { get; set; }

  [ComVisible(true)]
  string Type { get; set; }

  /// <summary>
  /// DefaultValue and PropValue are typed as object, so readers must cast them to the type they
  /// expect.
  /// </summary>
  [ComVisible(true)]
  object DefaultValue { get; set; }

  [ComVisible(true)]
  string Help { get; set; }

  [ComVisible(true)]
  object PropValue { get; set; }

  [ComVisible(true)]
  DateTime LastDefinitionUpdate { get; set; }

  [ComVisible(true)]
  DateTime LastValueUpdate { get; set; }

  [ComVisible(true)]
  DateTime ExpiryDate { get; set; }

  /// <summary>
  /// Expired can only be read, while ExpiryDate can be set.
  /// </summary>
  [ComVisible(true)]
  bool Expired { get; }

  [ComVisible(true)]
  EProductPropertyOperation Operation { get; set; }

  [ComVisible(true)]
  EProductPropertyEnforce Enforce { get; set; }

  [ComVisible(true)]
  bool Select { get; set; }

  bool SerializingInProgress { get; set; }
}
