// The server installer (QlmServerInstaller, part 006 Program.cs) creates QlmAdminLicense, which the library
// declares internal: the library lets that assembly see it.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("QlmServerInstaller")]
