// Written for the build: the small helpers that DorleNor's controls (CheckTextPanel, LordenexGlowTextBox, the
// express validation control's designer) call and that no file of the code base holds. The colour providers give
// the controls' default colours (system colours: the text, the accent of a check mark, a border, a panel's
// back colour); the others hand on to the control they are given.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor
{
    internal static class ActiveColorProvider
    {
        public static Color GetColor() => SystemColors.ControlText;
        // The wizard pages' designers (the deactivation page, the database dialog) set it where the online page's plain
        // designer sets Color.Transparent: a label's and a text box's colours the wizard's colour settings replace, the
        // borders and disabled colour of buttons. Not the text colour above: a text box drawn with it is black.
        public static Color antm() => Color.Transparent;
    }

    internal static class AccentColorProvider
    {
        public static Color GetColor() => SystemColors.Highlight;
    }

    internal static class DefaultColorProvider
    {
        public static Color GetColor() => SystemColors.ControlDark;
        public static Color vgo() => GetColor();
    }

    internal static class ColorPalette2
    {
        public static Color GetColor() => SystemColors.Control;
        public static Color anto() => GetColor();
    }

    /// <summary>Hooks a child control's focus (Enter) to the handler.</summary>
    internal static class EventBinder
    {
        public static void Attach(Control control, EventHandler handler) => control.Enter += handler;
    }

    /// <summary>Hooks a child control's loss of focus (Leave) to the handler.</summary>
    internal static class EventUnbinder
    {
        public static void Attach(Control control, EventHandler handler) => control.Leave += handler;
    }

    /// <summary>Turns the glow of the glow box on or off (it repaints itself).</summary>
    internal static class EnabledSetter
    {
        public static void Set(LordenexGlowTextBox box, bool glow) => box.GlowOn = glow;
        /// <summary>The popup dialogs' buttons: their own back colour, not the visual style's.</summary>
        public static void tfc(ButtonBase button, bool value) => button.UseVisualStyleBackColor = value;
    }

    /// <summary>Sizes the first child added to the glow box as its resize handler does: the box less the glow's
    /// 7-pixel margin.</summary>
    internal static class ControlAddedNotifier
    {
        public static void Notify(LordenexGlowTextBox box, object sender, ControlEventArgs e)
        {
            if (box.Controls.Count > 0 && box.Controls[0] == e.Control)
                e.Control.Size = new Size(box.Width - 7, box.Height - 7);
        }
    }
}

namespace DorleNor
{
    // The default colours of the web activation control (system colours: the panels and the form, the header, the
    // texts) and, under their other names (tgk, tgg, tdo, tew, tfw), those of the wizard's popup dialogs (the colours of
    // QlmAddBundleProduct's designer, see v10/PopupDialogHelpers.cs).
    internal static class ColorProvider3
    {
        public static Color GetColor() => SystemColors.Window;
        public static Color tgk() => Color.LightSkyBlue;
    }

    internal static class PanelBackColorProvider
    {
        public static Color GetColor() => SystemColors.Control;
    }

    internal static class FormColorProvider
    {
        public static Color GetColor() => SystemColors.Control;
        public static Color tgg() => Color.AliceBlue;
    }

    internal static class BackColorProvider
    {
        public static Color GetColor() => SystemColors.Control;
        public static Color tdo() => SystemColors.Highlight;
    }

    internal static class ColorFactory
    {
        public static Color GetColor() => SystemColors.ControlText;
        public static Color tew() => Color.White;
    }

    internal static class ColorProvider2
    {
        public static Color GetColor() => SystemColors.GrayText;
        public static Color tfw() => Color.White;
    }
}
