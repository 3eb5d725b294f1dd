namespace QlmLicenseLib.Properties
{
    using System.CodeDom.Compiler;
    using System.Configuration;
    using System.Diagnostics;

    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.7.0.0")]
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings) SettingsBase.Synchronized(new Settings()));

        public static Settings Default =>
            defaultInstance;

        [ApplicationScopedSetting, SpecialSetting(SpecialSetting.ConnectionString), DefaultSettingValue("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=C:\\dev\\Vso\\Development\\QuickLicenseMgr\\qlmFloating.mdb"), DebuggerNonUserCode]
        public string qlmFloatingConnectionString
        {
            get
            {
                return (string) this[StringResourceLookup.kol(82380)];
            }
        }

        [DebuggerNonUserCode, ApplicationScopedSetting, SpecialSetting(SpecialSetting.WebServiceUrl), DefaultSettingValue("http://localhost/QlmLicenseServerNetCore/api/v1/QlmApi")]
        public string QlmLicenseLib_QlmAspService_QlmService
        {
            get
            {
                return (string) this[StringResourceLookup.kol(82326)];
            }
        }
    }
}
