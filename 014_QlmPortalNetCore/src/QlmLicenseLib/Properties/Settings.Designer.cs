using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace QlmLicenseLib.Properties
{
	[CompilerGenerated]
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.7.0.0")]
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)Synchronized(new Settings());

		public static Settings Default
		{
			get
			{
				return defaultInstance;
			}
		}

		[ApplicationScopedSetting]
		[DebuggerNonUserCode]
		[SpecialSetting(SpecialSetting.ConnectionString)]
		[DefaultSettingValue("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=C:\\dev\\Vso\\Development\\QuickLicenseMgr\\qlmFloating.mdb")]
		public string qlmFloatingConnectionString
		{
			get
			{
				return (string)this[ResourceStrings.GetString(184092)];
			}
		}

		[ApplicationScopedSetting]
		[DebuggerNonUserCode]
		[SpecialSetting(SpecialSetting.WebServiceUrl)]
		[DefaultSettingValue("http://localhost/QlmLicenseServerNetCore/api/v1/QlmApi")]
		public string QlmLicenseLib_QlmAspService_QlmService
		{
			get
			{
				return (string)this[ResourceStrings.GetString(184184)];
			}
		}
	}
}
