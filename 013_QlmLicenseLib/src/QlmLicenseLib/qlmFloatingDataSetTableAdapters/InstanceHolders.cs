// The two helpers that DbInfoTableAdapter.InitConnection calls and no part holds, written from that
// call: the library's settings, and the floating licence database's connection string in them.
namespace QlmLicenseLib.qlmFloatingDataSetTableAdapters
{
    internal static class LibrarySettingsProvider
    {
        internal static global::QlmLicenseLib.Properties.Settings GetSettings() => global::QlmLicenseLib.Properties.Settings.Default;
    }

    internal static class FloatingConnectionStringReader
    {
        internal static string GetConnectionString(global::QlmLicenseLib.Properties.Settings settings) => settings.qlmFloatingConnectionString;
    }
}
