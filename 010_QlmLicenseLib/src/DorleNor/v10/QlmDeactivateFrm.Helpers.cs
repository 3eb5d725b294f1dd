// Written for the build: what the deactivation dialog (DorleNor.v10.QlmDeactivateFrm) calls and no file of the code
// base holds: its texts (QlmResources, plain English: the library ships no resource file holding them), the colours its
// designer reads (those of the wizard's bundle dialog QlmAddBundleProduct, whose designer is plain: light sky blue
// panels and buttons, the control colour when hovered) and the text of an activation's expiry date.
using System;
using System.Drawing;

namespace DorleNor.v10
{
    internal static class QlmResources
    {
        public static string DeactivateCaption => "Deactivate Product";
        public static string DeactivateTitle => "Select the licence to deactivate on this computer.";
        public static string NoActivatedLicenses => "No licence is activated on this computer.";
        public static string SearchPrompt => "Search";
    }

    internal static class PanelColors { public static Color GetColor() => Color.LightSkyBlue; }
    internal static class ButtonColors { public static Color GetColor() => Color.LightSkyBlue; }
    internal static class HoverColors { public static Color GetColor() => SystemColors.Control; }

    internal static class LicenseDataEncoder
    {
        public static string GetString(ref DateTime date) => date.ToShortDateString();
    }
}
