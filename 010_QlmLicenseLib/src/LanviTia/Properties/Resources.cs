// Written for the build: the picture of the proxy dialog's header (DorleNor.QlmProxySettingsFrm names
// LanviTia.Properties.Resources.Proxy); the resource file it came from is missing. The picture is drawn: two
// linked boxes, a plain sign for a proxy server.
using System.Drawing;

namespace LanviTia.Properties
{
    internal static partial class Resources
    {
        internal static Bitmap Proxy
        {
            get
            {
                Bitmap bitmap = new Bitmap(45, 33);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                using (Pen pen = new Pen(Color.SteelBlue, 2))
                {
                    graphics.DrawRectangle(pen, 2, 8, 14, 16);
                    graphics.DrawRectangle(pen, 28, 8, 14, 16);
                    graphics.DrawLine(pen, 16, 16, 28, 16);
                }
                return bitmap;
            }
        }
    }
}
