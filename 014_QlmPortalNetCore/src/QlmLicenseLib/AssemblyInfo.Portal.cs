// The admin portal (QlmPortalNetCore, part 014) creates LicenseAdminClient, which the library declares internal
// (the portal's QlmPortalApp names it AdminLicenseClient): the library lets that assembly see it.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("QlmPortalNetCore")]
