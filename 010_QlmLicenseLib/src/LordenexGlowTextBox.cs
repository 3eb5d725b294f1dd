/*
 * A Panel meant to host one child control that paints a fading rectangular glow just inside its
 * edges when GlowOn is set. Each glow property setter invalidates the panel, so OnPaintBackground
 * redraws with the new values. In design mode with no children, it draws placement hints instead.
 * Adding a child raises ControlAdded, which runs is_control_added; that handler hooks two handlers
 * onto the child, and both pass a flag to EnabledSetter.Set for this panel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DorleNor;

[ToolboxItem(false)]
public class LordenexGlowTextBox : Panel
{
	public LordenexGlowTextBox()
	{
		this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
		this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		// Subscribed here so every child added later, including through the designer, gets its
		// handlers attached.
		this.ControlAdded += this.is_control_added;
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
	[Description("Set the glow size")]
	[DefaultValue(15)]
	public int GlowSize
	{
		get
		{
			return this.glow_size;
		}
		set
		{
			this.glow_size = value;
			this.Invalidate();
		}
	}

	private bool glow_on;

	private Color glow_color = Color.Maroon;

	private int glow_size = 15;

	protected override void OnControlAdded(ControlEventArgs e)
	{
		base.OnControlAdded(e);
		ControlAddedNotifier.Notify(this, this, e);
	}

	protected override void OnPaintBackground(PaintEventArgs e)
	{
		base.OnPaintBackground(e);
		if (this.DesignMode && this.Controls.Count == 0)
		{
			using (Font hintFont = new Font("Arial", 8f, FontStyle.Bold))
			using (Font areaFont = new Font("Arial", 7f, FontStyle.Bold))
			using (SolidBrush areaBrush = new SolidBrush(Color.FromArgb(255, 240, 240, 240)))
			{
				e.Graphics.DrawString("Double-click To add Controls", hintFont, Brushes.Black, new Point(20, 20));
				e.Graphics.DrawString("Client Area", areaFont, areaBrush, new Point(base.Width - 75, base.Height - 17));
			}
			return;
		}
		if (this.glow_on)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			try
			{
				// num is the peak alpha of the innermost stroke, so the glow never exceeds 50 of
				// 255 opacity.
				int num = 50;
				Rectangle rectangle = base.ClientRectangle;
				// Shrinks the path 5 px on every side so the widest pens, which spread half their
				// width each way, still fade out inside the client area.
				rectangle.Inflate(-5, -5);
				graphicsPath.AddRectangle(rectangle);
				// Odd widths only: with glow_size 15, the widths are 1, 3, …, 15 across 8 passes.
				// Alpha is 50 − 50/15·width, so width 1 gets 46 and width 15 gets 0, and wider
				// strokes are fainter. Because width never exceeds glow_size, alpha stays in 0–50.
				// A glow_size of 0 or less skips the loop, so it never divides by zero.
				for (int num2 = 1; num2 <= this.glow_size; num2 += 2)
				{
					Pen pen = new Pen(Color.FromArgb((int)((float)num - (float)num / (float)this.glow_size * (float)num2), this.glow_color), (float)num2);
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
	}

	private void form_Resize(object sender, EventArgs e)
	{
		// Returns early when the panel has no form, or the form is minimized, so the child keeps
		// its last size.
		if (this.FindForm() == null || this.FindForm().WindowState == FormWindowState.Minimized)
		{
			return;
		}
		if (this.Controls.Count > 0)
		{
			// Only the first child is resized, filling the panel less 7 px in each dimension.
			this.Controls[0].Size = new Size(base.Width - 7, base.Height - 7);
		}
	}

	private void is_control_added(object sender, ControlEventArgs e)
	{
		EventBinder.Attach(e.Control, new EventHandler(this.is_child_control));
		EventUnbinder.Attach(e.Control, new EventHandler(this.is_child_control_leave));
	}

	private void is_child_control(object sender, EventArgs e)
	{
		if (this.Controls.Count > 0)
		{
			// Reads a property, named by a resource string, from the first child. A true value
			// passes false, and a false value passes true. A child without that property passes
			// true.
			PropertyInfo property = this.Controls[0].GetType().GetProperty(StringResources.GetString(71683));
			if (property != null)
			{
				EnabledSetter.Set(this, !(bool)property.GetValue(this.Controls[0], null));
				return;
			}
			EnabledSetter.Set(this, true);
		}
	}

	private void is_child_control_leave(object sender, EventArgs e)
	{
		EnabledSetter.Set(this, false);
	}
}
