/*
 * Validates USERID and PASSWORD command-line arguments, then asks the license object for a login
 * fingerprint and logs it. The static constructor initializes resources and configuration before
 * Main runs. The instance constructor sets the shared IsApp resource manager, which Execute reads
 * for its messages. Execute returns 0 on every path and reports problems through standard output
 * or the event log.
 */
using IsUtils;
using QlmLicenseLib;
using System;
using System.Diagnostics;
using System.Reflection;

internal partial class LicenseActivator : IsUtils.IsApp
{
	private string[] m_Args;

	static LicenseActivator()
	{
		ResourceSetup.Initialize();
		ConfigSetup.Initialize();
	}

	[STAThread]
	private static int Main(string[] a)
	{
		return CommandRunner2.Run(ArgumentParser.Parse(a));
	}

	public LicenseActivator(string[] a)
	{
		IsApp.m_ResourceMgr = IsUtilIf.GetResource("QlmFingerPrint.Resources.Resource", Assembly.GetExecutingAssembly());
		IsApp.ISGUIDE = ResourceStrings.Get(27801);
		this.m_Args = a;
	}

	private int Execute()
	{
		try
		{
			bool flag = this.m_Args.Length != 0;
			if (flag)
			{
				int num = -1;
				// A return of -1 means the flag is absent. Otherwise num holds the flag's
				// position, so for {"USERID","1","PASSWORD","p"} the value is read at index 1.
				bool flag2 = UtArgs.GetArgValue(this.m_Args, "USERID", ref num) != -1;
				if (!flag2)
				{
					IsApp.StdOut(UtString.GetResourceString(IsApp.m_ResourceMgr, ResourceStrings.Get(27702)));
					return 0;
				}
				// Stops a trailing flag that has no value from indexing past the array.
				if (num + 1 >= this.m_Args.Length)
				{
					IsApp.StdOut(UtString.GetResourceString(IsApp.m_ResourceMgr, "L_ERR_BADARGS"));
					return 0;
				}
				string text = this.m_Args[num + 1];
				bool flag3 = !UtString.StringDatIs1Or0(text);
				if (flag3)
				{
					IsApp.StdOut(string.Format(UtString.GetResourceString(IsApp.m_ResourceMgr, "L_ERR_BADARGS"), text));
					return 0;
				}
				// Reset so the PASSWORD lookup starts without USERID's position.
				num = -1;
				bool flag4 = UtArgs.GetArgValue(this.m_Args, "PASSWORD", ref num) > -1;
				if (!flag4 || num + 1 >= this.m_Args.Length)
				{
					IsApp.StdOut(UtString.GetResourceString(IsApp.m_ResourceMgr, "L_ERR_BADARGS"));
					return 0;
				}
				string text2 = this.m_Args[num + 1];
				uint num2 = 0U;
				try
				{
					QlmLicense m_License = IsApp.GetM_License(false, string.Empty, string.Empty, string.Empty, false);
					IsApp.StdOut(string.Format("Creating Fingerprint for userid {0}", text));
					num2 = m_License.GetFingerprintForLogin(text, text2);
					LogWriter.Write("Success : Fingerprint {0}", num2);
				}
				catch (Exception ex)
				{
					IsApp.m_evtLog.WriteEntry("GetFingerPrintForLogin " + ex.Message, EventLogEntryType.Error, 301);
				}
			}
			else
			{
				IsApp.StdOut(UtString.GetResourceString(IsApp.m_ResourceMgr, ResourceStrings.Get(28605)));
			}
		}
		catch (Exception ex2)
		{
			IsApp.m_evtLog.WriteEntry("Main " + ex2.Message, EventLogEntryType.Error, 301);
		}
		return 0;
	}
}
