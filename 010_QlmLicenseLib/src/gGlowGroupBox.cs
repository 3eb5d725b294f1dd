/*
 * A Panel that, when GlowOn is set, paints an effect in its background behind each visible child:
 * either a fading outline around the child's bounds or an offset drop shadow. The choice comes
 * from EffectType. Each property setter invalidates the panel so OnPaintBackground repaints. In
 * design mode with no children, it shows hint text instead. Because the effects are background
 * paint, children cover whatever falls inside their bounds.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[ToolboxBitmap(typeof(LordenexGlowTextBox), "LordenexGlowTextBox.gGlowGroupBox.bmp")]
[DebuggerStepThrough]
[ToolboxItem(true)]
public class gGlowGroupBox : Panel
{
	public gGlowGroupBox()
	{
		this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
		this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
	}

	[DefaultValue(typeof(Color), "Maroon")]
	[Category("LordenexGlowTextBox")]
	[Description("Get or Set the color of the Glow")]
	public Color GlowColor
	{
		get
		{
			return this.glow_color;
		}
		set
		{
			this.glow_color = value;
			this.Invalidate();
		}
	}

	[DefaultValue(false)]
	[Category("LordenexGlowTextBox")]
	[Description("Turn the Glow effect on or off")]
	public bool GlowOn
	{
		get
		{
			return this.glow_on;
		}
		set
		{
			this.glow_on = value;
			this.Invalidate();
		}
	}

	[Category("LordenexGlowTextBox")]
	[DefaultValue(gGlowGroupBox.eEffectType.Glow)]
	[Description("Choose Glow or Shadow")]
	public gGlowGroupBox.eEffectType EffectType
	{
		get
		{
			return this.effect_type;
		}
		set
		{
			this.effect_type = value;
			this.Invalidate();
		}
	}

	protected override void OnPaintBackground(PaintEventArgs e)
	{
		base.OnPaintBackground(e);
		// Antialiasing smooths the rounded joins and the faint wide strokes of both effects.
		e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
		if (this.DesignMode && this.Controls.Count == 0)
		{
			using (Font font = new Font("Arial", 8f, FontStyle.Bold))
			using (Font font2 = new Font("Arial", 7f, FontStyle.Bold))
			using (SolidBrush solidBrush = new SolidBrush(Color.FromArgb(255, 240, 240, 240)))
			{
				e.Graphics.DrawString("You can add one or more controls", font, Brushes.Black, new Point(20, 20));
				e.Graphics.DrawString("to'Group Box' Controls", font2, solidBrush, new Point(base.Width - 75, base.Height - 17));
			}
			return;
		}
		if (this.glow_on)
		{
			foreach (object obj in base.Controls)
			{
				Control control = (Control)obj;
				if (control.Visible)
				{
					bool flag = true;
					// GetProperty with only a name searches public properties, and
					// Control.DoubleBuffered is protected. So for most controls this is null, flag
					// stays true, and the effect is drawn. Only a child with a public
					// DoubleBuffered that is true is skipped.
					PropertyInfo property = control.GetType().GetProperty("DoubleBuffered");
					if (property != null)
					{
						flag = !(bool)property.GetValue(control, null);
					}
					if (flag)
					{
						// Zero is eGlowEffectType.Glow, the first enum member and the default.
						if (this.effect_type == 0)
						{
							GraphicsPath graphicsPath = new GraphicsPath();
							try
							{
								int num = 20;
								int num2 = 1;
								int num7 = 50;
								// Shrinking width and height by 1 and then inflating by −1 puts
								// the outline 1 px inside the child's left and top and 2 px inside
								// its right and bottom, in panel coordinates.
								Rectangle bounds = new Rectangle(control.Bounds.X, control.Bounds.Y, control.Bounds.Width - 1, control.Bounds.Height - 1);
								bounds.Inflate(-1, -1);
								graphicsPath.AddRectangle(bounds);
								// num2 runs 1, 3, …, 19, which is 10 passes; 21 exceeds 20 and
								// breaks. Alpha is 50 − 2.5·num2, so width 1 gets 47 and width 19
								// gets 2. The halo therefore fades as it widens to about 9 px past
								// the rectangle.
								for (;;)
								{
									Pen pen = new Pen(Color.FromArgb((int)((float)num7 - (float)num7 / (float)num * (float)num2), this.glow_color), (float)num2);
									try
									{
										pen.LineJoin = LineJoin.Round;
										e.Graphics.DrawPath(pen, graphicsPath);
									}
									finally
									{
										if (pen != null)
										{
											pen.Dispose();
										}
									}
									num2 += 2;
									if (num2 > num)
									{
										break;
									}
								}
							}
							finally
							{
								if (graphicsPath != null)
								{
									graphicsPath.Dispose();
								}
							}
						}
						else
						{
							GraphicsPath graphicsPath2 = new GraphicsPath();
							try
							{
								Point point = new Point(3, 3);
								int num3 = 6;
								int num4 = 100;
								int num5 = 2;
								Color color = this.glow_color;
								// The shadow rectangle starts 7 px right of and below the child's
								// corner and ends 1 px inside its right and bottom edges. Only the
								// wider strokes spill out past the child, so the shadow appears
								// offset down and right.
								Rectangle rectangle = new Rectangle(control.Bounds.X + 4 + point.X, control.Bounds.Y + 4 + point.Y, control.Bounds.Width - 8, control.Bounds.Height - 8);
								graphicsPath2.AddRectangle(rectangle);
								int num6 = 1;
								// Six passes with width num6·2, which is 2 to 12 px. Alpha is 100
								// − 100/6·num6, so pass 1 gets 83 and pass 6 gets 0.
								for (;;)
								{
									Pen pen2 = new Pen(Color.FromArgb((int)((float)num4 - (float)num4 / (float)num3 * (float)num6), color), (float)(num6 * num5));
									try
									{
										pen2.LineJoin = LineJoin.Round;
										e.Graphics.DrawPath(pen2, graphicsPath2);
									}
									finally
									{
										if (pen2 != null)
										{
											pen2.Dispose();
										}
									}
									num6++;
									if (num6 > num3)
									{
										break;
									}
								}
								// The fill comes after the strokes, so the rectangle's interior is
								// a solid layer in the glow colour's own alpha.
								using (SolidBrush solidBrush2 = new SolidBrush(color))
								{
									e.Graphics.FillPath(solidBrush2, graphicsPath2);
								}
							}
							finally
							{
								if (graphicsPath2 != null)
								{
									graphicsPath2.Dispose();
								}
							}
						}
					}
				}
			}
		}
	}

	private bool glow_on;

	private gGlowGroupBox.eEffectType effect_type;

	private Color glow_color = Color.Maroon;

	public enum eEffectType
	{
		Glow,
		Shadow
	}
}
