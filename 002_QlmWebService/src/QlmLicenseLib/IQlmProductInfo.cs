/*
 * Describes a product: its name and ID, major and minor version, release date and features. It
 * also carries the name, URL and notes of the latest version, plus a ProductData string.
 */
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace QlmLicenseLib;

[Guid("2d317d24-2b77-4515-9960-40109d4725e8")]
[ComVisible(true)]
public interface IQlmProductInfo
{
  string ProductName { get; set; }
  int ProductID { get; set; }
  /// <summary>
  /// MajorVersion and MinorVersion are kept as separate integers.
  /// </summary>
  int MajorVersion { get; set; }
  int MinorVersion { get; set; }
  DateTime ReleaseDate { get; set; }
  string Features { get; set; }
  string LatestVersion { get; set; }
  string LatestVersionUrl { get; set; }
  string LatestVersionNotes { get; set; }
  string ProductData { get; set; }
}
