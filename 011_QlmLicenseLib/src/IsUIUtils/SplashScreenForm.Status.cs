// Written for the build: what SplashScreenForm names and no part holds. TypeOfMessage: the kinds of status
// line the form shows (UdpateStatusTextWithStatus); IsUIUtils.Properties.Resources: the status icons it puts beside
// the line (the product's own images are not in the first commit: the system's error, warning and information icons).
using System.Drawing;

namespace IsUIUtils
{
    public enum TypeOfMessage
    {
        Success,
        Warning,
        Error
    }
}

namespace IsUIUtils.Properties
{
    internal static class Resources
    {
        internal static Bitmap Success => SystemIcons.Information.ToBitmap();
        internal static Bitmap Warning => SystemIcons.Warning.ToBitmap();
        internal static Bitmap Error => SystemIcons.Error.ToBitmap();
    }
}
