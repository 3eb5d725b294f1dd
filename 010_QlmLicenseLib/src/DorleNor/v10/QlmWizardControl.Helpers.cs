// Written for part 010: the images that 010 QlmWizardControl.cs gives the wizard's fields and that stand nowhere in
// the code base (the control's resource file is missing): the pages' icons, drawn plainly (a round icon in the accent
// colour, PlainIcon of wizardPageDeactivation.Helpers.cs), and no page background or banner image.
using System.Drawing;

namespace DorleNor.v10
{
    internal static class WelcomeIcons { public static Image aqgq() => PlainIcon.Draw(48, AccentColorProvider.GetColor()); }
    internal static class BundleIcons { public static Image aqgs() => PlainIcon.Draw(48, AccentColorProvider.GetColor()); }
    internal static class ActivationIcons { public static Image aqgu() => PlainIcon.Draw(48, AccentColorProvider.GetColor()); }
    internal static class RegisterIcons { public static Image aqgw() => PlainIcon.Draw(48, AccentColorProvider.GetColor()); }
    internal static class OnlineIcons { public static Image aqgy() => PlainIcon.Draw(48, AccentColorProvider.GetColor()); }
    internal static class FloatingIcons { public static Image aqha() => PlainIcon.Draw(48, AccentColorProvider.GetColor()); }
    internal static class PageBackgroundImages { public static Image aqai() => null; }
    internal static class PageBannerImages { public static Image aqaq() => null; }
}
