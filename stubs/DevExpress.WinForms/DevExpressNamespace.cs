// Stand-in for DevExpress's root namespace, which part 010's wizard names with `using DevExpress;` (no type of it is
// used there); compiled into DorleNor (net48) as well.
namespace DevExpress { }
