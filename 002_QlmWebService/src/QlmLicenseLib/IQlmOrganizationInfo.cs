/*
 * Describes an organization record: its ID, name and notes, the IDs of a primary and a secondary
 * contact, a domains string, and a flag for whether its users may acquire licenses.
 */
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace QlmLicenseLib;

[Guid("535C267C-13DC-416D-8D5E-82F0680AC5B9")]
[ComVisible(true)]
public interface IQlmOrganizationInfo
{
  int OrganizationID { get; set; }
  string OrganizationName { get; set; }
  string OrganizationNotes { get; set; }
  int PrimaryContactID { get; set; }
  int SecondaryContactID { get; set; }
  /// <summary>
  /// UserGroupID is the only nullable member, so callers must handle a missing group.
  /// </summary>
  string? UserGroupID { get; set; }
  string Domains { get; set; }
  bool AllowOrganizationUsersToAcquireLicenses { get; set; }
}
