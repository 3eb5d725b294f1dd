// Written for the build: the QlmButton settings the dialogs of DorleNor.v10 set (their designers) and that the
// built copy (010 QlmButton.cs) lacks; like its other settings they only store the values.
using System.Drawing;

namespace DorleNor
{
    public partial class QlmButton
    {
        public Color ActiveBackColor { get; set; }
        public Color GlowColor { get; set; }
        public Color NormalBackColor { get; set; }
        public Color OnHoverBackColor { get; set; }
        public Color OnHoverForeColor { get; set; }
        public Color TextColor { get; set; }
        public Image ButtonImage { get; set; }
        public Image HoverImage { get; set; }
        public Image IconDisabled { get; set; }
        public Image IconHover { get; set; }
        public Image IconNormal { get; set; }
        public int IconPadding { get; set; }
        public int IconSize { get; set; }
        public double IdleOpacity { get; set; }
        public bool IdleShadow { get; set; }
        public double IdleTransparency { get; set; }
        public bool IsToggle { get; set; }
        public bool ShowFocus { get; set; }

        // The settings the wizard's popup dialogs (QlmMsgBox, QlmUserPwdFrm, QlmAddBundleProduct...) set in their designers.
        public Color FocusColor { get; set; }
        public Color GradientColor { get; set; }
        public double GradientAngle { get; set; }
        public Image PressedImage { get; set; }
        public int ImagePadding { get; set; }
        public bool RoundedCorners { get; set; }
        public bool DrawBorder { get; set; }
        public double HoverTransparency { get; set; }
        public int TextOffset { get; set; }

        // The settings the bundle product information dialog (QlmBundleProductInfo) sets in its designer.
        public Color DefaultColor { get; set; }
        public Color HoverBorderColor { get; set; }
        public int IconTop { get; set; }
        public bool IdleEnabled { get; set; }

        // The settings the deactivation dialog (QlmDeactivateFrm) sets in its designer; IsDefault is the button's own
        // (ButtonBase.IsDefault, which Windows Forms keeps protected), made settable as the designer sets it.
        public Color ActiveBorderColor { get; set; }
        public Color SelectedBorderColor { get; set; }
        public Image HoverBackgroundImage { get; set; }
        public Image PressedBackgroundImage { get; set; }
        public int BorderWidth { get; set; }
        public int ImageOffset { get; set; }
        public bool ShowImage { get; set; }
        public bool UseGradient { get; set; }
        public double GradientPercent { get; set; }
        public int Value { get; set; }
        public new bool IsDefault { get => base.IsDefault; set => base.IsDefault = value; }
    }
}
