// Written for part 012: the members of the check-for-updates dialog that the wizard's welcome page (010
// wizardPageWelcome.cs) sets and that stand nowhere in the code base: its animation and automatic-update switches and
// its theme, handed on to the popup base's InitSettings and the dialog's own progress bar.
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor.v10
{
    public partial class QlmCheckForUpdatesFrm
    {
        // The wizard's animation and automatic-update switches: the dialog has no animation and no automatic update
        // of its own; it keeps them for its host.
        public bool DisableAnimations { get; set; }

        public bool ShowAutomaticUpdates { get; set; }

        /// <summary>Applies the wizard's theme. The dialog has no logo or icon picture and draws a one-pixel outline,
        /// so the logo, the icon image and the border width are not used.</summary>
        public void ApplyTheme(Color formBackColor, Color formForeColor, Color headerBackColor, Color headerForeColor, Color buttonBackColor,
                               Color buttonForeColor, Color buttonHoverColor, Color buttonPressedColor, Color buttonBorderColor, Color linkColor,
                               Font titleFont, Font textFont, Font buttonFont, Color progressBarColor, Color progressBarBackColor,
                               Image logoImage, Image iconImage, Icon formIcon, Color borderColor, int borderWidth, int cornerRadius)
        {
            InitSettings(formBackColor, headerBackColor, headerForeColor, headerBackColor, formBackColor, formForeColor, formForeColor, linkColor,
                         buttonBackColor, buttonForeColor, buttonHoverColor, buttonForeColor, buttonPressedColor, formBackColor, borderColor,
                         buttonFont, titleFont, textFont, buttonBorderColor, cornerRadius);
            progressBar1.BarColor = progressBarColor;
            progressBar1.BackColor = progressBarBackColor;
            if (formIcon != null)
                Icon = formIcon;
        }
    }
}
