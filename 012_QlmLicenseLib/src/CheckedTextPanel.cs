/*
 * A borderless panel that holds a CheckBox it paints itself and a read-only multiline TextBox
 * placed beside it, and exposes their text, checked state, font, colours and read-only state as
 * panel properties. The constructor builds and positions both children while layout is suspended,
 * and OnResize lays them out again. A change on the CheckBox is raised again as ValueChanged with
 * the panel as sender. The frame and shadow colour fields feed PaintCheckBox, which draws the box
 * and, when checked, a cross.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

[ToolboxItem(false)]
class CheckedTextPanel : Panel
{
	CheckBox checkBox;
	TextBox textBox;
	/// <summary>
	/// Backing delegate for ValueChanged. The accessors write it only through compare-exchange, and
	/// OnCheckBoxChanged reads it once into a local.
	/// </summary>
	EventHandler ? valueChanged;
	const int BoxSize = 18;
	bool resizing;
	public event EventHandler ValueChanged
	{
		add
		{
			// Lock-free subscribe: it combines from a snapshot and publishes only if the field
			// still holds that snapshot. Otherwise it retries with the value CompareExchange
			// returned, so concurrent subscribers are not lost.
			EventHandler? combined = default;
			var current = valueChanged;
			EventHandler? expected;
			do
			{
				expected = current;
				combined = (EventHandler)(object)SelfHolder543.uzj(expected, value);
				current = System.Threading.Interlocked.CompareExchange(ref valueChanged, combined, expected);
			}
			while((object)current != (object)expected);
		}
		remove
		{
			// Same retry loop as add, but it takes value out of the snapshot instead of combining
			// it in.
			EventHandler? remaining = default;
			var current = valueChanged;
			EventHandler? expected;
			do
			{
				expected = current;
				remaining = (EventHandler)(object)SelfHolder544.uzl(expected, value);
				current = System.Threading.Interlocked.CompareExchange(ref valueChanged, remaining, expected);
			}
			while((object)current != (object)expected);
		}
	}
	Color textColor = BackColorProvider.tdo();
	Color shadowColor = ButtonColorProvider.GetControlColor();
	Color frameColor = ColorProvider2.tfw();
	public CheckedTextPanel()
	{
		// Any exception stops the remaining setup steps, and the finally still resumes layout, so
		// the panel never stays suspended.
		try
		{
OwnLayoutSuspender.Suspend(this);
AutoSizeSetter.Set(this, true);
axr.vvd(this, AutoSizeMode.GrowAndShrink);
BorderStyleSetter.vvf(this, BorderStyle.None);
axt.vvh(this, new Size(0, 0));
ImageLayoutSetter.Set(this, ImageLayout.None);
PaddingSetter.vvl(this, new Padding(0));
axw.vvn(this, new Padding(0));
// The children are created only here, after several panel properties are set. Code that runs
// earlier, such as OnResize, sees textBox and checkBox as null.
textBox = TextBoxFactory.tdc();
checkBox = CheckBoxFactory.tde();
ChildControlAdder.Add(OwnControlsGetter.Get(this), textBox);
ChildControlAdder.Add(OwnControlsGetter.Get(this), checkBox);
LocationSetter.Set(checkBox, new Point(0, 0));
SizeSetter.Set(checkBox, new Size(16, 16));
AutoSizeSetter.Set(checkBox, false);
axx.vvp(checkBox, new Padding(2, 2, 0, 0));
ControlPaddingSetter.Set(checkBox, new Padding(2, 2, 0, 0));
TextSetter.szf(checkBox, "");
FlatStyleSetter.Set(checkBox, FlatStyle.Standard);
FlatBorderSizeSetter.Set(FlatAppearanceGetter.Get(checkBox), 0);
AnchorSetter.Set(checkBox, AnchorStyles.Left);
axy.vvr(checkBox, Appearance.Button);
axz.vvt(checkBox, new PaintEventHandler(PaintCheckBox));
avi.vql(checkBox, new EventHandler(OnCheckBoxChanged));
aya.vvv(textBox, true);
ReadOnlySetter2.tgs(textBox, true);
BorderSetter.tgm(textBox, BorderStyle.None);
MultilineSetter.tgq(textBox, true);
BackColorSetter.tdq(textBox, ColorConverter.vvx(this));
FontSetter.Set(textBox, FontFactory.Create(StringTable.Resolve(33728), 12f));
ForeColorSetter.tey(textBox, BackColorProvider.tdo());
ControlNameSetter.Set(textBox, StringTable.Resolve(33336));
TextSetter.szf(textBox, "");
ControlLeftSetter.Set(textBox, aur.vpd(checkBox));
WidthSetter.vpf(textBox, OwnHeightGetter.Get(this));
auq.vpb(textBox, OwnWidthGetter.Get(this) - ControlWidthGetter.Get(checkBox));
AnchorSetter.Set(textBox, AnchorStyles.Left | AnchorStyles.Right);
apu.vfn(textBox, aup.voz(checkBox));
		}
		catch {}
		finally
		{
OwnLayoutResumer.Resume(this, true);
		}
	}
	protected override void OnResize(EventArgs e)
	{
		ayc.vvz(this, e);
		// OnResize can run before the constructor has created the children, so nothing is laid out
		// until both exist.
		if(textBox == null || checkBox == null) return;
		// Setting child widths and positions below can raise another resize. The flag turns that
		// nested call into a no-op until this pass finishes.
		if(resizing) return;
		resizing = true;
// The text box is visible only when StringHelper.tcg returns false for its current text.
ControlVisibleSetter.Set(textBox, !StringHelper.tcg(TextReader3.szj(textBox)));
apu.vfn(textBox, 0);
Padding padding = ayd.vwb(this);
// Two values are subtracted from each of two paddings read from the panel. Each padding is read
// again before every call, so each ref call starts from a fresh copy.
int width = OwnHeightGetter.Get(this) - aye.vwd(ref padding);
padding = ayd.vwb(this);
width -= ayf.vwf(ref padding);
padding = ayg.vwh(this);
width -= aye.vwd(ref padding);
padding = ayg.vwh(this);
WidthSetter.vpf(textBox, width - ayf.vwf(ref padding));
auq.vpb(textBox, OwnWidthGetter.Get(this) - ControlWidthGetter.Get(checkBox));
// The check box goes back to left 2 and the same 2,2,0,0 padding the constructor gave it, after
// each resize.
ControlLeftSetter.Set(checkBox, 2);
apu.vfn(checkBox, 0);
axx.vvp(checkBox, new Padding(2, 2, 0, 0));
ControlPaddingSetter.Set(checkBox, new Padding(2, 2, 0, 0));
		resizing = false;
	}
	void OnCheckBoxChanged(object sender, EventArgs e)
	{
		// A local copy keeps a concurrent unsubscribe between the null check and the call from
		// leaving a null handler.
		var handler = valueChanged;
		if(handler == null) return;
		EventRaiser.vwj(handler, this, EventArgs.Empty);
	}
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override Color BackColor
	{
		get
		{
			return ayi.vwl(this);
		}
		set
		{
			SelfHolder455.usp(this, value);
			// When the value matches the colour from PopupTransparentColorProvider, both children
			// take the parent's colour instead, or ColorFactory.tew() when there is no parent.
			if(ayj.vwn(value, PopupTransparentColorProvider.Get()))
			{
				var color = ControlHost.vwp(this) != null ? ColorConverter.vvx(ControlHost.vwp(this)) : ColorFactory.tew();
				BackColorSetter.tdq(textBox, color);
				BackColorSetter.tdq(checkBox, color);
			}
			else
			{
				BackColorSetter.tdq(textBox, value);
				BackColorSetter.tdq(checkBox, value);
			}
			var box = this.checkBox;
			// BackColor can be set before the check box exists, so the repaint step is skipped
			// then.
			if(box == null) return;
			SelfHolder393.unu(box);
		}
	}
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public ContentAlignment CheckAlign
	{
		get
		{
			return ayl.vwr(checkBox);
		}
		set
		{
			aym.vwt(checkBox, value);
		}
	}
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Color PanelColor
	{
		get
		{
			return ColorConverter.vvx(this);
		}
		set
		{
			BackColorSetter.tdq(this, value);
		}
	}
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Color FrameColorProperty
	{
		get
		{
			return frameColor;
		}
		set
		{
			// PaintCheckBox reads frameColor for the outline, so the check box is passed to
			// SelfHolder393.unu after every change. The shadow and text colour setters follow the
			// same steps.
			frameColor = value;
			var box = this.checkBox;
			if(box == null) return;
			SelfHolder393.unu(box);
		}
	}
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Color ShadowColorProperty
	{
		get
		{
			return shadowColor;
		}
		set
		{
			shadowColor = value;
			var box = this.checkBox;
			if(box == null) return;
			SelfHolder393.unu(box);
		}
	}
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Color TextColorProperty
	{
		get
		{
			return textColor;
		}
		set
		{
			textColor = value;
			var box = this.checkBox;
			if(box == null) return;
			SelfHolder393.unu(box);
		}
	}
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override string Text
	{
		get
		{
			return TextReader3.szj(textBox);
		}
		set
		{
			TextSetter.szf(textBox, value);
		}
	}
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool Checked
	{
		get
		{
			return CheckedReader.szn(checkBox);
		}
		set
		{
			CheckBoxBinder.syr(checkBox, value);
		}
	}
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool ReadOnly
	{
		get
		{
			// The getter negates ayn.vwv on the check box, and the setter stores !value on the
			// check box's enabled state.
			return !ayn.vwv(checkBox);
		}
		set
		{
			ayo.vwx(this, !value);
			ControlEnabledSetter.Set(checkBox, !value);
		}
	}
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public Font TextFont
	{
		get
		{
			return FontGetter.vjb(textBox);
		}
		set
		{
			FontSetter.Set(textBox, value);
		}
	}
	/// <summary>
	/// It draws a square of side size, taken from the clip bounds, at the origin. The outline stops
	/// at size - 1 so its right and bottom edges stay inside the square.
	/// </summary>
	void PaintCheckBox(object sender, PaintEventArgs e){
		int inset = 3;
		var bounds = ayp.vwz(e);
		int size = SelfHolder440.urk(ref bounds);
		using(var fill = SelfHolder444.urt(ColorConverter.vvx(checkBox)))
		{
			ayq.vxb(SelfHolder402.uom(e), fill, 0, 0, size, size);
		}
		using(var frame = BrushFactory.vxd(frameColor))
		{
			GraphicsPainter.vxf(SelfHolder402.uom(e), frame, 0, 0, size - 1, size - 1);
		}
		// With size 16 and inset 3, the two strokes run from (3,3) to (13,13) and from (3,13) to
		// (13,3), making a cross.
		if(ayt.vxh(this))
		{
			using(var mark = SelfHolder414.upk(shadowColor, 2f))
			{
				SelfHolder471.utv(SelfHolder402.uom(e), mark, inset, inset, size - inset, size - inset);
				SelfHolder471.utv(SelfHolder402.uom(e), mark, inset, size - inset, size - inset, inset);
			}
		}
	}
}
