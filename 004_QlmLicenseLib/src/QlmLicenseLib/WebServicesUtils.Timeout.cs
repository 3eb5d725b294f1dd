// Written for part 004: the fallback time limit of WebServicesUtils.PingServerFast (WebServicesUtils.Legacy.cs), which no
// copy holds; its summary gives it: "Uses 5s or a non-zero QlmLicense.Timeout".
namespace QlmLicenseLib
{
    public static partial class WebServicesUtils
    {
        private const int ServerPingTimeoutMs = 5000;
    }
}
