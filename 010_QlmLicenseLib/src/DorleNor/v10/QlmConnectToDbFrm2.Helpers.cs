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

    internal static class HoverColorSource { public static Color Get() => HoverColors.GetColor(); }
    internal static class ButtonColorSource { public static Color Get() => ButtonColors.GetColor(); }
    internal static class PanelColorSource { public static Color Get() => PanelColors.GetColor(); }
    internal static class HandCursorProvider { public static Cursor Get() => Cursors.Hand; }
    internal static class IBeamCursorProvider { public static Cursor Get() => Cursors.IBeam; }

    internal static class jqj { public static void apeq(QlmButton b, bool value) => b.Active = value; }
    internal static class jnl { public static void aoyu(QlmButton b, Color value) => b.ActiveBorderColor = value; }
    internal static class ButtonRegionApplier { public static void aoxs(QlmButton b, int value) => b.BorderRadius = value; }
    internal static class jqm { public static void apew(QlmButton b, string value) => b.ButtonText = value; }
    internal static class jqo { public static void apfa(Control c, Cursor value) => c.Cursor = value; }
    internal static class jqp { public static void apfc(QlmButton b, Color value) => b.DisabledColor = value; }
    internal static class jqq { public static void apfe(QlmButton b, Color value) => b.GradientColor = value; }
    internal static class jqr { public static void apfg(QlmButton b, Image value) => b.HoverImage = value; }
    internal static class jqs { public static void apfi(QlmButton b, Image value) => b.HoverBackgroundImage = value; }
    internal static class jqt { public static void apfk(QlmButton b, Image value) => b.PressedImage = value; }
    internal static class jqu { public static void apfm(QlmButton b, Image value) => b.PressedBackgroundImage = value; }
    internal static class jqv { public static void apfo(QlmButton b, int value) => b.BorderWidth = value; }
    internal static class jqw { public static void apfq(QlmButton b, int value) => b.ImageOffset = value; }
    internal static class jqx { public static void apfs(QlmButton b, bool value) => b.ShowImage = value; }
    internal static class jqy { public static void apfu(QlmButton b, double value) => b.GradientAngle = value; }
    internal static class jqz { public static void apfw(QlmButton b, bool value) => b.UseGradient = value; }
    internal static class jra { public static void apfy(QlmButton b, double value) => b.GradientPercent = value; }
    internal static class jre { public static void apgg(QlmButton b, bool value) => b.IsDefault = value; }
    internal static class jnm { public static void aoyw(QlmButton b, Color value) => b.SelectedBorderColor = value; }
    internal static class jno { public static void aoza(QlmButton b, Color value) => b.OnHovercolor = value; }
    internal static class jnp { public static void aozc(QlmButton b, Color value) => b.OnHoverTextColor = value; }
    internal static class jrf { public static void apgi(QlmButton b, bool value) => b.ShowFocus = value; }
    internal static class ContentAlignApplier { public static void aoqo(QlmButton b, ContentAlignment value) => b.TextAlign = value; }
    internal static class ButtonColorSetter { public static void aoyy(QlmButton b, Color value) => b.TextColor = value; }
    internal static class ButtonFontSetter { public static void apgm(QlmButton b, Font value) => b.TextFont = value; }
    internal static class jnr { public static void aozg(QlmButton b, Color value) => b.BorderColor = value; }
    internal static class jaf { public static void anyi(Form f, bool value) => f.ShowInTaskbar = value; }

    internal static class jyt { public static void apvk(CodeTextBox t, Color value) => t.TextBackColor = value; }
    internal static class jro { public static void apha(CodeTextBox t, Color value) => t.HoverColor = value; }
    internal static class BorderColorSetter { public static void aphc(CodeTextBox t, Color value) => t.BorderColor = value; }
    internal static class TextFieldRadiusApplier { public static void apvm(CodeTextBox t, int value) => t.BorderRadius = value; }
    internal static class jrv { public static void apho(CodeTextBox t, HorizontalAlignment value) => t.TextAlign = value; }
}
