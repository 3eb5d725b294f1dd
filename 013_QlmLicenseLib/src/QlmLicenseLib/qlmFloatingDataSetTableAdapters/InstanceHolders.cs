// The two helpers that DbInfoTableAdapter.InitConnection calls and no part holds, written from that
// call: the library's settings, and the floating licence database's connection string in them.
namespace QlmLicenseLib.qlmFloatingDataSetTableAdapters
{
    internal static class InstanceHolder365
    {
        internal static global::QlmLicenseLib.Properties.Settings akdd() => global::QlmLicenseLib.Properties.Settings.Default;
    }

    internal static class InstanceHolder366
    {
        internal static string akdf(global::QlmLicenseLib.Properties.Settings settings) => settings.qlmFloatingConnectionString;
    }
}
