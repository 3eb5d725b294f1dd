// Written for the build: the proxy dialog's texts (DorleNor.v10.QlmProxySettingsFrm2); the resource file they
// came from is missing. The close picture is drawn: a plain cross.
using System.Drawing;

namespace DorleNor.Properties
{
    internal static partial class Resources
    {
        internal static string ProxySettingsTitle => "Proxy Settings";
        internal static string ProxySettingsDescription => "Enter the proxy server settings used to reach the licence server.";
        internal static string ProxyAuthentication => "The proxy requires authentication";
        internal static string ProxyUsername => "User name:";
        internal static string ProxyDomain => "Domain:";
        internal static string ProxyPassword => "Password:";
        internal static string ProxyUseHost => "Use this proxy server";
        internal static string ProxyAddress => "Address:";
        internal static string ProxyPort => "Port:";
        internal static string OK => "OK";
        internal static string Cancel => "Cancel";

        internal static Bitmap close
        {
            get
            {
                Bitmap bitmap = new Bitmap(16, 16);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                using (Pen pen = new Pen(Color.White, 2))
                {
                    graphics.DrawLine(pen, 3, 3, 12, 12);
                    graphics.DrawLine(pen, 12, 3, 3, 12);
                }
                return bitmap;
            }
        }
    }
}
