// Written for part 010: the default pictures of the check-for-updates popup's Download and Install buttons
// (QlmWizardControl.ActivationOptions.cs), which stand nowhere in the code base: blank 32x32 bitmaps (the size the properties name).
using System.Drawing;

namespace DorleNor.v10
{
    internal static class DefaultDownloadImageProvider
    {
        public static Image GetImage() => new Bitmap(32, 32);
    }

    internal static class DefaultInstallImageProvider
    {
        public static Image GetImage() => new Bitmap(32, 32);
    }
}
