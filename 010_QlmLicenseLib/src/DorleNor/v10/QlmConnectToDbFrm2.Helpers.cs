// Written for the build: the one-line helpers that the database connection dialog (DorleNor.v10.QlmConnectToDbFrm2)
// calls and that no file of the code base holds. Its designer sets its buttons in the order of the plain designer of
// the deactivation dialog (010's QlmDeactivateFrm): every helper here sets the one setting that stands at its place
// there (Active, ActiveBorderColor, CornerRadius, Caption, Cursor, DisabledColor...), under the name the built
// QlmButton gives it (BorderRadius, ButtonText, OnHovercolor...); its overrides (BackColorButtons, HoverBackColorButtons,
// BorderColorButtons...) set the same settings as the deactivation dialog's. The text field helpers set the
// CodeTextBox setting the override names (BackColorText: the box's background, HoverColor, BorderColorText: its border).
// The colours are the deactivation dialog's (QlmDeactivateFrm.Helpers.cs); the texts are plain English, as the
// designer's own (German) texts read.
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor.v10
{
    internal static class DatabaseDialogHeaderText { public static string Get() => "Configure the database server."; }
    internal static class DatabaseDialogTitleText { public static string Get() => "The server and the database to use."; }
    internal static class DatabaseServerLabelText { public static string Get() => "SQL Server connection:"; }
    internal static class DatabaseNameLabelText { public static string Get() => "Database:"; }

    internal static class PaletteHoverColorSource { public static Color Get() => HoverColors.GetColor(); }
    internal static class ButtonColorSource { public static Color Get() => ButtonColors.GetColor(); }
    internal static class PanelColorSource { public static Color Get() => PanelColors.GetColor(); }
    internal static class HandCursorProvider { public static Cursor Get() => Cursors.Hand; }
    internal static class IBeamCursorProvider { public static Cursor Get() => Cursors.IBeam; }

    internal static class ButtonActiveSetter { public static void Set(QlmButton b, bool value) => b.Active = value; }
    internal static class ButtonActiveBorderColorSetter { public static void Set(QlmButton b, Color value) => b.ActiveBorderColor = value; }
    internal static class ButtonBorderRadiusSetter { public static void Set(QlmButton b, int value) => b.BorderRadius = value; }
    internal static class ButtonCaptionSetter { public static void Set(QlmButton b, string value) => b.ButtonText = value; }
    internal static class ControlCursorSetter { public static void Set(Control c, Cursor value) => c.Cursor = value; }
    internal static class ButtonDisabledColorSetter { public static void Set(QlmButton b, Color value) => b.DisabledColor = value; }
    internal static class ButtonGradientColorSetter { public static void Set(QlmButton b, Color value) => b.GradientColor = value; }
    internal static class ButtonHoverImageSetter { public static void Set(QlmButton b, Image value) => b.HoverImage = value; }
    internal static class ButtonHoverBackgroundImageSetter { public static void Set(QlmButton b, Image value) => b.HoverBackgroundImage = value; }
    internal static class ButtonPressedImageSetter { public static void Set(QlmButton b, Image value) => b.PressedImage = value; }
    internal static class ButtonPressedBackgroundImageSetter { public static void Set(QlmButton b, Image value) => b.PressedBackgroundImage = value; }
    internal static class ButtonBorderWidthSetter { public static void Set(QlmButton b, int value) => b.BorderWidth = value; }
    internal static class ButtonImageOffsetSetter { public static void Set(QlmButton b, int value) => b.ImageOffset = value; }
    internal static class ButtonShowImageSetter { public static void Set(QlmButton b, bool value) => b.ShowImage = value; }
    internal static class ButtonGradientAngleSetter { public static void Set(QlmButton b, double value) => b.GradientAngle = value; }
    internal static class ButtonUseGradientSetter { public static void Set(QlmButton b, bool value) => b.UseGradient = value; }
    internal static class ButtonGradientPercentSetter { public static void Set(QlmButton b, double value) => b.GradientPercent = value; }
    internal static class ButtonIsDefaultSetter { public static void Set(QlmButton b, bool value) => b.IsDefault = value; }
    internal static class ButtonSelectedBorderColorSetter { public static void Set(QlmButton b, Color value) => b.SelectedBorderColor = value; }
    internal static class ButtonHoverColorSetter { public static void Set(QlmButton b, Color value) => b.OnHovercolor = value; }
    internal static class ButtonHoverTextColorSetter { public static void Set(QlmButton b, Color value) => b.OnHoverTextColor = value; }
    internal static class ButtonShowFocusSetter { public static void Set(QlmButton b, bool value) => b.ShowFocus = value; }
    internal static class ContentAlignApplier { public static void Apply(QlmButton b, ContentAlignment value) => b.TextAlign = value; }
    internal static class ButtonTextColorSetter { public static void Set(QlmButton b, Color value) => b.TextColor = value; }
    internal static class ButtonFontSetter { public static void Set(QlmButton b, Font value) => b.TextFont = value; }
    internal static class ButtonBorderColorWriter { public static void Set(QlmButton b, Color value) => b.BorderColor = value; }
    internal static class ShowInTaskbarSetter { public static void Set(Form f, bool value) => f.ShowInTaskbar = value; }

    internal static class TextBoxBackColorSetter { public static void Set(CodeTextBox t, Color value) => t.TextBackColor = value; }
    internal static class TextBoxHoverColorSetter { public static void Set(CodeTextBox t, Color value) => t.HoverColor = value; }
    internal static class BorderColorSetter { public static void Set(CodeTextBox t, Color value) => t.BorderColor = value; }
    internal static class TextFieldRadiusApplier { public static void Apply(CodeTextBox t, int value) => t.BorderRadius = value; }
    internal static class TextBoxTextAlignSetter { public static void Set(CodeTextBox t, HorizontalAlignment value) => t.TextAlign = value; }
}
