// Written for the build: the colours and picture that the customer information form's designer
// (CustomerInformationFrm.Designer.cs) reads and no file of the code base holds: the system colours of a Windows
// form (window-coloured input boxes, a white header, the control colour behind), and no header picture (the code base
// has none).
using System.Drawing;

namespace QlmLicenseLib
{
    internal static class InputColors { public static Color GetBackColor() => SystemColors.Window; }
    internal static class HeaderColors { public static Color GetBackColor() => Color.White; }
    internal static class HeaderImages { public static Image GetCustomerImage() => null; }
    internal static class FormColors { public static Color GetBackColor() => SystemColors.Control; }
}
