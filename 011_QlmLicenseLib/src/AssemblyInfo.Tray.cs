// Written for the build: the tray program (GarmeFen) calls the library's internal hidden-string stand-in
// (StringTable.Lookup) and log (Log), as its other programs do.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("GarmeFen")]
