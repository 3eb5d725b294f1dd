// Written for part 010: what the bundle page (wizardPageBundle.cs) calls and that stands nowhere in the code base: the
// wizard's members it drives per product (SettingsFile, LoadSettings, ClearLicense, SetActivationKey, ComputerKey,
// StoreKeys, ActivateLicense, SetWizardPages/RunWizard) and the theme it hands to the grid and the details dialog
// (one-line forwards to the wizard's Qlm* colours and fonts), the message box and the details dialog's ApplyTheme.
// Written from the calls and the wizard's fields.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QlmLicenseLib;

namespace DorleNor.v10
{
    /// <summary>The page's message box.</summary>
    internal static class QlmMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(text, caption, buttons, icon);
    }

    internal static class QlmBundleProductInfoTheme
    {
        /// <summary>Gives the product details dialog the wizard's colours and fonts.</summary>
        public static void ApplyTheme(this QlmBundleProductInfo dialog, Color pageBackColor, Color pageForeColor, Color headerBackColor, Color headerForeColor,
            Color buttonBackColor, Color buttonForeColor, Color buttonHoverColor, Color gridForeColor, Color gridHeaderBackColor, Color gridHeaderForeColor,
            Color gridSelectionBackColor, Color gridSelectionForeColor, Font titleFont, Font subTitleFont, Font buttonFont, Font gridFont,
            Color linkColor, Color borderColor, Color? accentColor, int? buttonRadius, int? borderSize)
        {
            dialog.FormBackColor = pageBackColor;
            dialog.ForeColorControls = pageForeColor;
            dialog.FormHeaderBackColor = headerBackColor;
            dialog.FormHeaderForeColor = headerForeColor;
            dialog.BackColorButtons = buttonBackColor;
            dialog.ForeColorButtons = buttonForeColor;
            dialog.HoverBackColorButtons = buttonHoverColor;
            dialog.BorderColorButtons = accentColor ?? borderColor;
            dialog.BorderColorText = borderColor;
            dialog.ForeColorResult = linkColor;
            dialog.LabelsFont = subTitleFont;
            dialog.ButtonsFont = buttonFont;
            dialog.headerLabel.Font = titleFont;
            if (buttonRadius.HasValue)
                dialog.ButtonBorderRadius = buttonRadius.Value;
            foreach (DataGridView grid in FindGrids(dialog))
            {
                grid.EnableHeadersVisualStyles = false;
                grid.Font = gridFont;
                grid.BackgroundColor = pageBackColor;
                grid.DefaultCellStyle.BackColor = pageBackColor;
                grid.DefaultCellStyle.ForeColor = gridForeColor;
                grid.ColumnHeadersDefaultCellStyle.BackColor = gridHeaderBackColor;
                grid.ColumnHeadersDefaultCellStyle.ForeColor = gridHeaderForeColor;
                grid.DefaultCellStyle.SelectionBackColor = gridSelectionBackColor;
                grid.DefaultCellStyle.SelectionForeColor = gridSelectionForeColor;
            }
        }

        private static IEnumerable<DataGridView> FindGrids(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is DataGridView grid)
                    yield return grid;
                foreach (DataGridView inner in FindGrids(c))
                    yield return inner;
            }
        }
    }

    public partial class QlmWizardControl
    {
        private List<QlmWizardPage> wizardPagesToSkip;

        // The theme the bundle page and the floating-licence page hand on: the wizard's own colours and fonts.
        internal Color PageBackColor => QlmFormBackColor;
        internal Color PageForeColor => QlmForeColorControls;
        internal Color HeaderBackColor => QlmFormHeaderBackColor;
        internal Color HeaderForeColor => QlmFormHeaderForeColor;
        internal Color ButtonBackColor => QlmBackColorButtons;
        internal Color ButtonForeColor => QlmForeColorButtons;
        internal Color ButtonHoverColor => QlmHoverColorButtons;
        internal Color GridForeColor => QlmForeColorText;
        internal Color GridHeaderBackColor => QlmFormHeaderBackColor;
        internal Color GridHeaderForeColor => QlmFormHeaderForeColor;
        internal Color GridSelectionBackColor => QlmHoverColor;
        internal Color GridSelectionForeColor => QlmHoverForeColor;
        internal Color LinkColor => accentColor;
        internal Color BorderColor => QlmBorderColorButtons;
        internal Color AccentColor => accentColor;
        internal Font TitleFont => QlmTitlesFont;
        internal Font SubTitleFont => QlmFontLabels;
        internal Font ButtonFont => QlmFontButtons;
        internal Font GridFont => QlmFontText;
        internal int ButtonRadius => QlmButtonBorderRadius;
        internal int BorderSize => QlmTextFieldBorderRadius;

        /// <summary>The settings file of the product being handled, which the licence's LoadSettingsFromFile reads.</summary>
        internal string SettingsFile { get { return license.SettingsFile; } set { license.SettingsFile = value; } }

        internal string ComputerKey { get { return computerKey; } set { computerKey = value; } }

        /// <summary>Starts again from a licence made anew from the wizard's settings and no keys (before another product's
        /// settings are loaded).</summary>
        internal void ClearLicense()
        {
            licenseDefinitionDirty = true;
            InitializeLicense();
            ClearLicenseStatus();
        }

        /// <summary>Loads a product's settings (the file, or the XML given) into the licence; validate checks the file first.</summary>
        internal void LoadSettings(string file, string settingsXml, bool validate)
        {
            string error;
            if (validate && !license.ValidateSettingsFile(file, out error))
            {
                MessageDisplayer.Show(this, error, QlmProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            license.SettingsFile = file;
            if (string.IsNullOrEmpty(settingsXml))
                license.LoadSettings(file);
            else
                license.LoadSettingsXml(settingsXml);
        }

        internal void SetActivationKey(string key)
        {
            QlmActivationKey = key;
        }

        /// <summary>Stores the wizard's activation and computer keys with the licence.</summary>
        internal void StoreKeys()
        {
            license.StoreKeys(activationKey, computerKey);
        }

        internal void StoreKeys(string computerKey, string activationKey, string email)
        {
            this.computerKey = computerKey;
            this.activationKey = activationKey;
            license.StoreKeysEx2(activationKey, computerKey, email, out _, out _, out _);
        }

        /// <summary>Activates the key of the online activation page with it (the bundle page's automatic activation).</summary>
        internal bool ActivateLicense()
        {
            return ActivateLicense(EActivationMethod.ActivationKey, string.Empty, string.Empty, null);
        }

        /// <summary>The pages the next RunWizard leaves as they are.</summary>
        internal void SetWizardPages(List<QlmWizardPage> pagesToSkip)
        {
            wizardPagesToSkip = pagesToSkip;
        }

        /// <summary>Reloads every page but the ones set aside, then shows the page at startPageIndex; the welcome page's
        /// index, with that page hidden by the host, goes on past it (as its setter and the start rule do).</summary>
        internal void RunWizard(int startPageIndex)
        {
            foreach (QlmWizardPage page in allPages)
            {
                if (page != null && (wizardPagesToSkip == null || !wizardPagesToSkip.Contains(page)))
                    page.PostInitialize();
            }
            if (startPageIndex == activationAttempts && !showWelcomePage)
                NavigateUserInterface(welcomePage);
            else
                ShowPage(startPageIndex);
        }
    }
}
