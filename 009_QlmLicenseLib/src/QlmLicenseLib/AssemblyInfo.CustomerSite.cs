// The customer site (QlmCustomerSite, part 009 Program.cs) creates LicenseAdminClient, which the library
// declares internal: the library lets that assembly see it.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("QlmCustomerSite")]
