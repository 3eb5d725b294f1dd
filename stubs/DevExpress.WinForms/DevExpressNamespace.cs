// Stand-in (session 6): the root namespace that part 010's wizard names with `using DevExpress;` (no type of it is
// used there); compiled into DorleNor (net48) as well.
namespace DevExpress { }
