// Written for the build: part 010 ships its Windows Forms controls (DorleNor, LanviTia) in the licence library
// itself; here they are the DorleNor library (net48), which reaches the library's internal helpers as they did.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("DorleNor")]
