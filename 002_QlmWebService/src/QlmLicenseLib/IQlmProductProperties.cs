/*
 * COM-visible contract for a collection of product properties. The collection round-trips through
 * XML with Serialize and Deserialize, and it can check an XML value's signature against a public
 * key. Callers can look up, add, remove, clear and merge properties. Properties and GetSortedList
 * are marked ComVisible(false), so COM clients reach the items only through GetProperties,
 * GetProperty and GetPropertyByID.
 */
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace QlmLicenseLib;

[Guid("f907b4d7-8a5d-44c0-a834-adbab4f71cb2")]
[ComVisible(true)]
public interface IQlmProductProperties
{
  [ComVisible(true)]
  void Deserialize(string xmlContent);

  [ComVisible(true)]
  string Serialize();

  [ComVisible(true)]
  bool ValidateSignature(string xmlValue,
                         string publicKey,
                         out string errorMessage);

  [ComVisible(true)]
  IQlmProductProperty[] GetProperties();

  [ComVisible(true)]
  int Count { get; }

  [ComVisible(true)]
  string ActivationKey { get; }

  [ComVisible(true)]
  DateTime LastDefinitionUpdate { get; }

  [ComVisible(true)]
  DateTime LastValueUpdate { get; }

  [ComVisible(true)]
  string XmlValue { get; }

  /// <summary>
  /// BindingList raises list-changed notifications when items are added or removed, which is what
  /// data binding listens for.
  /// </summary>
  [ComVisible(false)]
  BindingList<IQlmProductProperty> Properties { get; set; }

  [ComVisible(false)]
  IQlmProductProperty[] GetSortedList();

  /// <summary>
  /// A lookup needs both a category and a name, so two properties can share a name if their
  /// categories differ.
  /// </summary>
  [ComVisible(true)]
  IQlmProductProperty GetProperty(string category, string name);

  [ComVisible(true)]
  IQlmProductProperty AddProductProperty(string guid,
                                         string category,
                                         string name,
                                         string type,
                                         string help,
                                         string val);

  /// <summary>
  /// Takes the same arguments as AddProductProperty, plus an enforce setting for the new property.
  /// </summary>
  [ComVisible(true)]
  IQlmProductProperty AddProductPropertyEx1(string guid,
                                            string category,
                                            string name,
                                            string type,
                                            string help,
                                            string val,
                                            EProductPropertyEnforce enforce);

  [ComVisible(true)]
  void RemoveProductProperty(IQlmProductProperty pp);

  [ComVisible(true)]
  void ClearProductProperties();

  [ComVisible(true)]
  void MergeProperties(IQlmProductProperties mergeProperties, bool alwaysMergeValues);

  [ComVisible(true)]
  IQlmProductProperty GetPropertyByID(string id);
}
