// Members of LicenseActivator that its own code calls and no file holds, written from those calls: the setup that
// its static constructor runs before any argument is parsed, and Main's parse-then-run.
using IsUtils;

internal partial class LicenseActivator
{
	private static class ResourceSetup
	{
		/// <summary>Names the tool (product name and event-log source) before IsApp reads its settings.</summary>
		public static void Initialize()
		{
			IsApp.PRODUCT_NAME = "QlmFingerPrint";
			IsApp.EVENT_LOG_SOURCE = IsApp.PRODUCT_NAME;
		}
	}

	private static class ConfigSetup
	{
		/// <summary>Opens the event log that Execute reports its failures to, then reads IsApp's settings.</summary>
		public static void Initialize()
		{
			IsApp.m_evtLog = new IsEventLog(string.Empty, IsApp.EVENT_LOG_SOURCE, 0);
			IsApp.Initialize();
		}
	}

	private static class ArgumentParser
	{
		public static LicenseActivator Parse(string[] a)
		{
			return new LicenseActivator(a);
		}
	}

	private static class CommandRunner2
	{
		public static int Run(LicenseActivator activator)
		{
			return activator.Execute();
		}
	}
}
