// Written for the build: the one-line helpers that the wizard's popup dialogs (part 012's QlmMsgBox, QlmUserPwdFrm, 010's
// QlmAddBundleProduct and the wizard's other dialogs) call and that no file of the code base holds. Their designers are those of
// QlmAddBundleProduct (part 010), whose plain copy names each setting: every helper here sets the one QlmButton (or
// control) setting that stands at its place there (AllowToggle, PressedColor, BorderRadius, ButtonText...), under the
// name the built QlmButton gives it (IsToggle, Activecolor...); the colour helpers give that designer's colours.
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor.v10
{
    internal static class PopupButtonToggleSetter { public static void Set(QlmButton b, bool value) => b.IsToggle = value; }
    internal static class PopupButtonActiveColorSetter { public static void Set(QlmButton b, Color value) => b.Activecolor = value; }
    internal static class PopupButtonNormalColorSetter { public static void Set(QlmButton b, Color value) => b.Normalcolor = value; }
    internal static class ButtonForeColorSetter { public static void Set(QlmButton b, Color value) => b.ForeColor = value; }
    internal static class ButtonHoverBackColorSetter { public static void Set(QlmButton b, Color value) => b.OnHovercolor = value; }
    internal static class ButtonHoverForeColorSetter { public static void Set(QlmButton b, Color value) => b.OnHoverTextColor = value; }
    internal static class ButtonBorderSetter { public static void Set(QlmButton b, Color value) => b.BorderColor = value; }
    internal static class PopupButtonBorderRadiusSetter { public static void Set(QlmButton b, int value) => b.BorderRadius = value; }
    internal static class PopupButtonCaptionSetter { public static void Set(QlmButton b, string value) => b.ButtonText = value; }
    internal static class PopupDisabledColorOrCursorSetter
    {
        public static void Set(QlmButton b, Color value) => b.DisabledColor = value;
        public static void Set(Control c, Cursor value) => c.Cursor = value;
    }
    internal static class PopupButtonFocusColorSetter { public static void Set(QlmButton b, Color value) => b.FocusColor = value; }
    internal static class PopupButtonTextAlignSetter { public static void Set(QlmButton b, ContentAlignment value) => b.TextAlign = value; }
    internal static class ImageLayoutSetter { public static void Set(Control c, ImageLayout value) => c.BackgroundImageLayout = value; }
    internal static class PopupShowInTaskbarSetter { public static void Set(Form f, bool value) => f.ShowInTaskbar = value; }
    internal static class PopupButtonGradientColorSetter { public static void Set(QlmButton b, Color value) => b.GradientColor = value; }
    internal static class PopupButtonImageSetter { public static void Set(QlmButton b, Image value) => b.Image = value; }
    internal static class PopupButtonHoverImageSetter { public static void Set(QlmButton b, Image value) => b.HoverImage = value; }
    internal static class PopupButtonPressedImageSetter { public static void Set(QlmButton b, Image value) => b.PressedImage = value; }
    internal static class PopupButtonImageListSetter { public static void Set(QlmButton b, ImageList value) => b.ImageList = value; }
    internal static class PopupButtonImageIndexSetter { public static void Set(QlmButton b, int value) => b.ImageIndex = value; }
    internal static class PopupButtonImagePaddingSetter { public static void Set(QlmButton b, int value) => b.ImagePadding = value; }
    internal static class PopupButtonRoundedCornersSetter { public static void Set(QlmButton b, bool value) => b.RoundedCorners = value; }
    internal static class PopupButtonGradientAngleSetter { public static void Set(QlmButton b, double value) => b.GradientAngle = value; }
    internal static class PopupButtonDrawBorderSetter { public static void Set(QlmButton b, bool value) => b.DrawBorder = value; }
    internal static class PopupButtonHoverTransparencySetter { public static void Set(QlmButton b, double value) => b.HoverTransparency = value; }
    internal static class PopupButtonIconImageSetter { public static void Set(QlmButton b, Image value) => b.Iconimage = value; }
    internal static class PopupButtonImageAlignSetter { public static void Set(QlmButton b, ContentAlignment value) => b.ImageAlign = value; }
    internal static class PopupControlCausesValidationSetter { public static void Set(Control c, bool value) => c.CausesValidation = value; }
    internal static class PopupButtonShowFocusSetter { public static void Set(QlmButton b, bool value) => b.ShowFocus = value; }
    internal static class PopupButtonSizeModeSetter { public static void Set(QlmButton b, PictureBoxSizeMode value) => b.SizeMode = value; }
    internal static class PopupButtonTextFontSetter { public static void Set(QlmButton b, Font value) => b.TextFont = value; }
    internal static class PopupTextImageRelationSetter { public static void Set(ButtonBase b, TextImageRelation value) => b.TextImageRelation = value; }
    internal static class PopupButtonTextOffsetSetter { public static void Set(QlmButton b, int value) => b.TextOffset = value; }
    internal static class FlatStyleSetter { public static void Set(ButtonBase b, FlatStyle value) => b.FlatStyle = value; }
    // TabStop: the slot after TabIndex, where the plain designers (QlmProxySettingsFrm2, QlmAuthenticationFrm) set their close button's.
    internal static class PopupButtonTabStopSetter { public static void Set(ButtonBase b, bool value) => b.TabStop = value; }
    internal static class PopupControlBackgroundImageSetter { public static void Set(Control c, Image value) => c.BackgroundImage = value; }
    // The radius scaled to the button's default against a base of 25, as the popup base's SetButtonBorderRadius.
    internal static class PopupScaledBorderRadiusSetter { public static void Set(QlmButton b, int radius, int defaultRadius) => b.BorderRadius = System.Math.Max(0, (int)System.Math.Round(radius * defaultRadius / 25d)); }

    // The text fields of the dialogs (TextField): the settings part 012's wizard pages set by name, in the same order.
    internal static class PopupTextFieldBorderColorSetter { public static void Set(TextField t, Color value) => t.BorderColor = value; }
    internal static class PopupTextFieldBorderFocusColorSetter { public static void Set(TextField t, Color value) => t.BorderFocusColor = value; }
    internal static class PopupTextFieldBorderHoverColorSetter { public static void Set(TextField t, Color value) => t.BorderHoverColor = value; }
    internal static class PopupTextFieldBorderSizeSetter { public static void Set(TextField t, int value) => t.BorderSize = value; }
    internal static class PopupTextFieldPasswordSetter { public static void Set(TextField t, bool value) => t.IsPassword = value; }
    internal static class PopupTextFieldTextAlignSetter { public static void Set(TextField t, HorizontalAlignment value) => t.TextAlign = value; }
    internal static class PopupTextFieldMultilineSetter { public static void Set(TextField t, bool value) => t.IsMultiline = value; }
    internal static class PopupTextFieldMaskSetter { public static void Set(TextField t, string value) => t.Mask = value; }
    internal static class PopupTextFieldReadOnlySetter { public static void Set(TextField t, bool value) => t.ReadOnly = value; }
    internal static class PopupTextFieldTextBoxHeightSetter { public static void Set(TextField t, int value) => t.TextBoxHeight = value; }
    internal static class PopupTextFieldTextBoxSizeSetter { public static void Set(TextField t, Size value) => t.TextBoxSize = value; }
    internal static class PopupTextFieldTextBoxBackColorSetter { public static void Set(TextField t, Color value) => t.TextBoxBackColor = value; }
    internal static class PopupTextFieldBorderRadiusSetter { public static void Set(TextField t, int value) => t.BorderRadius = value; }
    internal static class PopupTextFieldUnderlineSetter { public static void Set(TextField t, bool value) => t.IsUnderlined = value; }
    internal static class PopupTextFieldTextBoxBorderStyleSetter { public static void Set(TextField t, BorderStyle value) => t.TextBoxBorderStyle = value; }

    // Controls and forms.
    internal static class LabelTextWriter { public static void SetText(Control c, string value) => c.Text = value; }
    internal static class LabelForeColorWriter { public static void SetColor(Control c, Color value) => c.ForeColor = value; }
    internal static class FontSetter { public static void Set(Control c, Font value) => c.Font = value; }
    internal static class PopupControlBackColorSetter { public static void Set(Control c, Color value) => c.BackColor = value; }
    internal static class PopupDialogResultSetter { public static void Set(Form f, DialogResult value) => f.DialogResult = value; }
    internal static class FormCloser { public static void Close(Form f) => f.Close(); }
    internal static class PopupAcceptButtonSetter { public static void Set(Form f, IButtonControl value) => f.AcceptButton = value; }
    internal static class PopupCancelButtonSetter { public static void Set(Form f, IButtonControl value) => f.CancelButton = value; }
    internal static class PopupControlNameWriter { public static void Set(Control c, string value) => c.Name = value; }
    internal static class PopupInitializationStarter { public static void BeginInit(System.ComponentModel.ISupportInitialize c) => c.BeginInit(); }
    internal static class PopupInitializationFinisher { public static void EndInit(System.ComponentModel.ISupportInitialize c) => c.EndInit(); }
    internal static class StreamDisposer { public static void Dispose(System.IDisposable d) => d.Dispose(); }
    internal static class PopupTableColumnSpanSetter { public static void Set(TableLayoutPanel p, Control c, int value) => p.SetColumnSpan(c, value); }
    internal static class PopupTableColumnCountSetter { public static void Set(TableLayoutPanel p, int value) => p.ColumnCount = value; }
    internal static class PopupTableRowCountSetter { public static void Set(TableLayoutPanel p, int value) => p.RowCount = value; }
    internal static class PopupPasswordProtector { public static System.Security.SecureString Protect(string value) => IsUtils.Strings.toSecureString(value); }

    // The dialogs' texts (plain).
    internal static class PopupMessageBoxOkText { public static string Get() => "OK"; }
    internal static class PopupMessageBoxCancelText { public static string Get() => "Cancel"; }
    internal static class PopupOkText { public static string Get() => "OK"; }
    internal static class PopupCancelText { public static string Get() => "Cancel"; }
    internal static class PopupSignInText { public static string Get() => "Sign in"; }
    internal static class PopupSignInPromptText { public static string Get() => "Enter your user name and password."; }
    internal static class PopupUserNameLabelText { public static string Get() => "User name:"; }
    internal static class PopupPasswordLabelText { public static string Get() => "Password:"; }

    // The colours of that designer: button and panel blue, white texts, the highlight as focus colour.
    internal static class PopupTransparentColorProvider { public static Color Get() => Color.Transparent; }
    internal static class PopupDisabledColorProvider { public static Color Get() => SystemColors.ControlDark; }
    internal static partial class ButtonColorProvider { public static Color GetControlColor() => SystemColors.Control; }
    internal static partial class SystemColorProvider { public static Color GetAccentColor() => Color.LightSkyBlue; }
    internal static class PopupWindowColorProvider { public static Color Get() => SystemColors.Window; }
    internal static class TextBoxCursorProvider { public static Cursor Get() => Cursors.IBeam; }
    internal static class PopupCloseImageProvider { public static Image Get() => DorleNor.Properties.Resources.close; }
}

namespace DorleNor.v10
{
    /// <summary>The bundle dialog's message box (QlmAddBundleProduct): caption before text.</summary>
    internal static class DialogUtils
    {
        public static DialogResult ShowMessage(IWin32Window owner, string caption, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
            => MessageBox.Show(owner, text, caption, buttons, icon);
    }
}

namespace QlmLicenseLib.v10.Resources.v16
{
    /// <summary>The bundle dialog's texts (its resource file is missing): plain texts.</summary>
    internal static class Strings
    {
        public static string Message => "Message";
        public static string AllRegistered => "All the products of the bundle are registered.";
    }
}
