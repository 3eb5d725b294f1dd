// Written for part 010: what LanviTia.LicenseFrm's designer names and no file holds under any name.
// The two colour providers of its wizard's title (system colours, as the other forms' colour providers give), and the
// wizard settings the designer sets that the wizard holds under no name: plain values the form hands the wizard,
// which no wizard page reads. QlmCompanyName, QlmFinishText and QlmShowHelp carry the wizard's Qlm prefix because
// the designer's names stand on it as other members (Control.CompanyName, the static FinishText, the ShowHelp() method).
using System;
using System.Drawing;

namespace LanviTia
{
    internal static class ThemeColors { public static Color GetColor() => SystemColors.HighlightText; }

    internal static class AccentColors { public static Color GetColor() => SystemColors.Highlight; }
}

namespace DorleNor.v10
{
    public partial class QlmWizardControl
    {
        public string QlmCompanyName { get; set; }
        public string CustomerName { get; set; }
        public bool IsEvaluation { get; set; }
        public System.Net.IWebProxy Proxy { get; set; }
        public Color TitleBackColor { get; set; }
        public string QlmFinishText { get; set; }
        public string FinishTitle { get; set; }
        public DateTime ReleaseDate { get; set; }
        public string SupportEmail { get; set; }
        public string SupportUrl { get; set; }
        public decimal DefaultQuantity { get; set; }
        public bool QlmShowHelp { get; set; }
    }
}
