// Written for part 010: the QlmButton settings the wizard (DorleNor.v10.QlmWizardControl) and its pages set, which
// stand nowhere in the code base. Where the built button holds the same setting under another name (Activecolor,
// Normalcolor, OnHovercolor, OnHoverTextColor, Iconcolor, selected, BorderColor, OnHoverBackColor, HoverBorderColor)
// the name forwards to it; the others only store the value, like the button's other settings.
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor
{
    public partial class QlmButton
    {
        // The wizard's colour properties (QlmWizardControl.ButtonColors.cs): hover glow, hover text, border and back colour.
        public Color QlmHighlightColor { get { return OnHovercolor; } set { OnHovercolor = value; Invalidate(); } }
        public Color QlmHighlightForeColor { get { return OnHoverTextColor; } set { OnHoverTextColor = value; } }
        public Color QlmBorderColor { get { return BorderColor; } set { BorderColor = value; Invalidate(); } }
        public Color QlmBackColor { get { return Normalcolor; } set { Normalcolor = value; } }

        // The pages' designers: the same settings under the names they use.
        public Color ActiveColor { get { return Activecolor; } set { Activecolor = value; } }
        public Color NormalColor { get { return Normalcolor; } set { Normalcolor = value; } }
        public Color HoverColor { get { return OnHovercolor; } set { OnHovercolor = value; } }
        public Color HoverForeColor { get { return OnHoverTextColor; } set { OnHoverTextColor = value; } }
        public Color HoverBackColor { get { return OnHoverBackColor; } set { OnHoverBackColor = value; } }
        public Color OnHoverButtonColor { get { return OnHovercolor; } set { OnHovercolor = value; } }
        public Color OnHoverBorderColor { get { return HoverBorderColor; } set { HoverBorderColor = value; } }
        public Color IconColor { get { return Iconcolor; } set { Iconcolor = value; } }
        public bool IsSelected { get { return selected; } set { selected = value; } }

        // Settings the pages' designers set that the button only stores.
        public Color AccentColor { get; set; }
        public Color AnimationColor { get; set; }
        public Color ClickedColor { get; set; }
        public Color DisabledBackColor { get; set; }
        public Color DisabledBorderColor { get; set; }
        public Color GHoverColor { get; set; }
        public Color GProgressOutlineColor { get; set; }
        public Color HoveringColor { get; set; }
        public Color NormalBorderColor { get; set; }
        public Color NormalForeColor { get; set; }
        public Color OnPressedColor { get; set; }
        public Color OuterColor { get; set; }
        public Color OutlineColor { get; set; }
        public Color PressedBackColor { get; set; }
        public Color PressedColor { get; set; }
        public Color PressedForeColor { get; set; }
        public Color? GIndeterProgressColor1 { get; set; }
        public Color? GIndeterProgressColor2 { get; set; }
        public Color? GIndeterProgressMoveDownColor { get; set; }
        public Color? GIndeterProgressMoveUpColor { get; set; }
        public Color? GProgressTextColor { get; set; }
        public bool Activated { get; set; }
        public bool AllowAnimations { get; set; }
        public bool AllowFocus { get; set; }
        public bool AnimateHover { get; set; }
        public bool FocusRectangleEnabled { get; set; }
        public bool GIsIndeterProgress { get; set; }
        public bool GProgressEnabled { get; set; }
        public bool IconRotate { get; set; }
        public bool IconScale { get; set; }
        public bool IconStretch { get; set; }
        public bool IconZoomEnabled { get; set; }
        public bool IconsVisible { get; set; }
        public bool IdleGradient { get; set; }
        public bool ImageAutoSize { get; set; }
        public bool ImageScaleEnabled { get; set; }
        public bool ImageVisible { get; set; }
        public bool ImageZoomEnabled { get; set; }
        public bool IndicateFocus { get; set; }
        public bool IsRound { get; set; }
        public bool PaintOuterBorder { get; set; }
        public bool ShowBorder { get; set; }
        public bool ShowFocusRectangle { get; set; }
        public bool ShowShadow { get; set; }
        public bool ShowText { get; set; }
        public bool ThisClassIsQlmButton { get; set; }
        public bool UseImageLeftPercent { get; set; }
        public bool UseImageSizePercent { get; set; }
        public int GIndeterProgressValue { get; set; }
        public int GIndeterProgressWidth { get; set; }
        public int IconLeftPadding { get; set; }
        public int IconPaddingX { get; set; }
        public int IconPaddingY { get; set; }
        public int IconRightPadding { get; set; }
        public int ImageOffsetX { get; set; }
        public int ImageOffsetY { get; set; }
        public int Variant { get; set; }
        public int VertFlag { get; set; }
        public int VerticalOffset { get; set; }
        public int XOffset { get; set; }
        public double GProgress { get; set; }
        public double GProgressOffset { get; set; }
        public double IconRotateAngle { get; set; }
        public double IconRotation { get; set; }
        public double IconScalePercent { get; set; }
        public double IconZoomPercent { get; set; }
        public double IdleBorderThickness { get; set; }
        public double ImageLeftPercent { get; set; }
        public double ImageOpacity { get; set; }
        public double ImageScale { get; set; }
        public double ImageSizePercent { get; set; }
        public double ImageZoom { get; set; }
        public double ShadowDepth { get; set; }
        public Image CheckedImage { get; set; }
        public Image DisabledImage { get; set; }
        public Image Icon { get; set; }
        public Image IconActive { get; set; }
        public Image IconChecked { get; set; }
        public Image IconLeft { get; set; }
        public Image IconRight { get; set; }
        public Image IdleIconLeft { get; set; }
        public Image IdleIconRight { get; set; }
        public Image ImageClicked { get; set; }
        public Image ImageDisabled { get; set; }
        public Image ImageHover { get; set; }
        public Image ImageNormal { get; set; }
        public Image ImagePressed { get; set; }
        public Image NormalImage { get; set; }
        public string IconTooltip { get; set; }
        public ImageLayout ImageLayout { get; set; }
        public PictureBoxSizeMode ImageSizeMode { get; set; }
    }
}
