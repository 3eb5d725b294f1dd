// Written for part 010: the one-line helpers the deactivation page of the wizard (010 wizardPageDeactivation.cs) calls
// and that stand nowhere in the code base (those that stand, e.g. LocationSetter.Set, are named at the call). Each
// stands for one member access of a control or of the wizard (012's copy of the page names the wizard's members:
// the deactivation runs, the flag it sets, the finish button, the themed icons). The three designer images are
// drawn plainly (the page's resource file is missing).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor.v10
{
    internal static class TextSetter
    {
        public static void SetText(Control c, string value) => c.Text = value;
        public static void Set(Control c, string value) => c.Text = value;
    }

    internal static class ImageUpdater
    {
        public static void SetImage(PictureBox p, Image value) => p.Image = value;
        public static void Update(PictureBox p, Image value) => p.Image = value;
        public static void Set(PictureBox p, Image value) => p.Image = value;
    }

    /// <summary>A control's CausesValidation (012's plain designer of the page sets it at this slot of the same three pictures).</summary>
    internal static class CausesValidationSetter { public static void Set(Control c, bool value) => c.CausesValidation = value; }
    /// <summary>A text of the page's resource file; the file (wizardPageDeactivation.resx) is missing, so none then.</summary>
    internal static class ResourceTextReader
    {
        public static string ReadOrNull(System.ComponentModel.ComponentResourceManager resources, string name)
        {
            try
            {
                return resources.GetString(name);
            }
            catch (System.Resources.MissingManifestResourceException)
            {
                return null;
            }
        }
    }
    internal static class PictureImageGetter { public static Image Get(PictureBox p) => p.Image; }
    internal static class PictureBoxFactory { public static PictureBox Create() => new PictureBox(); }
    internal static class CodeTextBoxFactory { public static CodeTextBox Create() => new CodeTextBox(); }
    internal static class TableLayoutPanelFactory { public static TableLayoutPanel Create() => new TableLayoutPanel(); }
    internal static class SizeModeSetter { public static void Set(PictureBox p, PictureBoxSizeMode value) => p.SizeMode = value; }
    internal static class ControlTabStopSetter { public static void Set(Control c, bool value) => c.TabStop = value; }
    internal static class MaximumSizeSetter { public static void Set(Control c, Size value) => c.MaximumSize = value; }
    internal static class ControlLayoutResumer { public static void Resume(Control c, bool value) => c.ResumeLayout(value); }
    internal static class LoadEventBinder { public static void Bind(UserControl c, EventHandler handler) => c.Load += handler; }
    internal static class VisibleChangedBinder { public static void Bind(Control c, EventHandler handler) => c.VisibleChanged += handler; }

    // The search box (a CodeTextBox).
    internal static class BorderFocusColorSetter { public static void Set(CodeTextBox t, Color value) => t.BorderFocusColor = value; }
    internal static class BorderSizeSetter { public static void Set(CodeTextBox t, int value) => t.BorderSize = value; }
    internal static class CodeTextBoxMultilineSetter { public static void Set(CodeTextBox t, bool value) => t.Multiline = value; }
    internal static class IsPasswordSetter { public static void Set(CodeTextBox t, bool value) => t.IsPassword = value; }
    internal static class MaskSetter { public static void Set(CodeTextBox t, string value) => t.Mask = value; }
    internal static class ReadOnlySetter { public static void Set(CodeTextBox t, bool value) => t.ReadOnly = value; }
    internal static class TextBoxHeightSetter { public static void Set(CodeTextBox t, int value) => t.TextBoxHeight = value; }
    internal static class TextBoxSizeSetter { public static void Set(CodeTextBox t, Size value) => t.TextBoxSize = value; }
    internal static class TextBorderStyleSetter { public static void Set(CodeTextBox t, BorderStyle value) => t.TextBorderStyle = value; }
    internal static class TextChangedBinder { public static void Bind(CodeTextBox t, EventHandler handler) => t.TextChanged += handler; }
    internal static class WindowColor { public static Color Get() => SystemColors.Window; }

    // The table layout.
    internal static class ColumnStylesGetter { public static TableLayoutColumnStyleCollection Get(TableLayoutPanel p) => p.ColumnStyles; }
    internal static class ColumnStyleFactory { public static ColumnStyle Create(SizeType type, float width) => new ColumnStyle(type, width); }
    internal static class ColumnStyleAdder { public static int Add(TableLayoutColumnStyleCollection c, ColumnStyle style) => c.Add(style); }
    internal static class TableControlsGetter { public static TableLayoutControlCollection Get(TableLayoutPanel p) => p.Controls; }
    internal static class TableControlAdder { public static void Add(TableLayoutControlCollection c, Control control, int column, int row) => c.Add(control, column, row); }
    internal static class RowStylesGetter { public static TableLayoutRowStyleCollection Get(TableLayoutPanel p) => p.RowStyles; }
    internal static class RowStyleFactory { public static RowStyle Create(SizeType type, float height) => new RowStyle(type, height); }
    internal static class RowStyleAdder { public static int Add(TableLayoutRowStyleCollection c, RowStyle style) => c.Add(style); }
    internal static class DefaultRowStyleFactory { public static RowStyle Create() => new RowStyle(); }

    // The page's texts (012's copy: Resources.DeactivationDetailText, CancelButtonText, DeactivationTitleText;
    // FinishButtonText and CloseButtonText for the wizard's finish button).
    internal static class DeactivationPromptText { public static string Get() => "Enter the activation key to release from this computer:"; }
    internal static class DeactivationCancelText { public static string Get() => Properties.Resources.Cancel; }
    internal static class DeactivationHeadingText { public static string Get() => "Deactivate License"; }
    internal static class WizardFinishText { public static string Get() => QlmWizardControl.FinishText; }
    internal static class DeactivationCloseText { public static string Get() => Properties.Resources.CloseButtonText; }

    // The wizard, as the page reaches it.
    internal static class ParentWizardGetter { public static QlmWizardControl Get(QlmWizardPage page) => page.ParentWizard; }
    internal static class DeactivatePageCaptionGetter { public static string Get(QlmWizardControl w) => w.QlmDeactivatePageCaption; }
    internal static class ThemedImageGetter { public static Image Get(QlmWizardControl w, Image image) => w.GetThemedImage(image); }
    internal static class WizardDeactivator { public static void Deactivate(QlmWizardControl w, object sender, EventArgs e) => w.Deactivate(sender, e); }
    internal static class NextButtonSetter { public static void Set(QlmWizardControl w, QlmWizardPage page, string text, bool show) => w.SetNextButton(page, text, show); }
    /// <summary>Sets the action only: the page's SetFinishButton calls this, so it must not call SetFinishButton again.</summary>
    internal static class FinishButtonActionSetter { public static void Set(QlmWizardPage page, QlmWizardPage.EFinishButtonAction action) => page.FinishButtonAction = action; }
    /// <summary>The page's Cancel: the user goes on with the trial (012: UsingTrial), the wizard's Try event.</summary>
    internal static class TryEventRaiser { public static void Raise(QlmWizardControl w) => w.OnQlmTry(w, EventArgs.Empty); }

    /// <summary>Lays the page out again (its text or the wizard's settings changed).</summary>
    internal static class DeactivationPageRefresher
    {
        public static void Refresh(QlmWizardPage page)
        {
            page.PositionControls();
            page.PerformLayout();
            page.Invalidate(true);
        }

        public static void RefreshPage(QlmWizardPage page) => Refresh(page);
    }

    // The designer's images: the logo (32 px), the warning (24 px) and the status thumbnail (45 px).
    internal static class DeactivationLogoImage { public static Image Get() => PlainIcon.Draw(32, SystemColors.Highlight); }
    internal static class DeactivationWarningImage { public static Image Get() => PlainIcon.Draw(24, Color.Orange); }
    internal static class DeactivationThumbnailImage { public static Image Get() => PlainIcon.Draw(45, SystemColors.ControlDark); }

    /// <summary>A plain round icon of the given size and colour.</summary>
    internal static class PlainIcon
    {
        public static Image Draw(int size, Color color)
        {
            Bitmap bitmap = new Bitmap(size, size);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Brush brush = new SolidBrush(color))
            {
                g.Clear(Color.Transparent);
                g.FillEllipse(brush, 1, 1, size - 2, size - 2);
            }
            return bitmap;
        }
    }
}
