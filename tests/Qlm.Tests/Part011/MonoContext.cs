// Part 011: Windows Forms in the test process is Mono's, loaded with Mono's System.Drawing in the tray's
// load context (GarmeFen.MonoWinForms), as the tray's start loads it; the agent's classes (part 015) find it there too.
using System.Runtime.CompilerServices;

namespace Qlm.Tests.Part011
{
	static class MonoContext
	{
		[ModuleInitializer]
		internal static void Load()
		{
			_ = GarmeFen.MonoWinForms.Context;
		}
	}
}
