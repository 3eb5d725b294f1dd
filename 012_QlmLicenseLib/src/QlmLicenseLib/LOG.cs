// Written for the build (no file of the repository declares it): the exception logger that IsUtils.IsUrl
// (part 012's copy) calls when an address does not parse, written from that caller. It writes the exception to the
// library's event log through IsApp.WriteException, with the event id and the module name the caller passes.
using System;
using IsUtils;

namespace QlmLicenseLib
{
	internal static class LOG
	{
		public static void AR(Exception e, int eventID, string module)
		{
			IsApp.WriteException(e, eventID, module);
		}
	}
}
