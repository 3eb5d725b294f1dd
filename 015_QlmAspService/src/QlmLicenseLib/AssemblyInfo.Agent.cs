// Written for the build: the agent (QlmAgentSvc, part 015) asks the licence server for a table's fields
// through the library's internal GetSchemaForTable extension: the library lets that assembly see it.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("QlmAgentSvc")]
