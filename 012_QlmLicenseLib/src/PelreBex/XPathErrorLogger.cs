// Written for the build (no file of the repository declares it): the exception logger that PelreBex.IsRAS
// (RAS.cs) calls in its catch block, written from that caller. It writes the exception to the library's event log
// through IsApp.WriteException, with the event id and the module (method) name the caller passes.
using System;
using IsUtils;

namespace PelreBex
{
	internal static class XPathErrorLogger
	{
		public static void Log(Exception e, int eventID, string module)
		{
			IsApp.WriteException(e, eventID, module);
		}
	}
}
