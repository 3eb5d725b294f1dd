/*
 * Builds a borderless, auto-sizing panel that shows a hand-painted check box with a read-only,
 * multiline text area to its right. The constructor creates both children and takes its starting
 * colours from three colour providers. OnResize lays the children out again whenever the panel's
 * size changes. The colour setters store a value and repaint the check box, whose Paint handler
 * draws from those stored fields. Toggling the check box raises ValueChanged.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using QlmLicenseLib;


namespace DorleNor
{
	[ToolboxItem(false)]
	internal class CheckTextPanel: Panel
	{
		private CheckBox checkBox;
		private TextBox textBox;
		private Color shadowColor;
		private Color accentColor;
		private Color borderColor;
		/// <summary>
		/// Raised only when the check box's checked state changes, not when Text changes.
		/// </summary>
		public event EventHandler ValueChanged;
		private const int CheckBoxSize = 18;
		/// <summary>
		/// Set while OnResize moves and sizes the children, so a resize raised during that work is
		/// ignored instead of running the layout again.
		/// </summary>
		private bool isResizing;

		
		public CheckTextPanel()
		{
			this.shadowColor = ActiveColorProvider.GetColor();
			this.accentColor = AccentColorProvider.GetColor();
			this.borderColor = DefaultColorProvider.GetColor();
			// The finally block resumes layout even if a setup step throws, so layout is never
			// left suspended.
			try
			{
				this.SuspendLayout();
				this.AutoSize = true;
				this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
				this.BorderStyle = BorderStyle.None;
				// With AutoSize and GrowAndShrink, starting at 0×0 lets the panel take its size
				// from its children.
				this.Size = new Size(0, 0);
				this.BackgroundImageLayout = ImageLayout.None;
				this.Padding = new Padding(0);
				this.Margin = new Padding(0);
				this.textBox = new TextBox();
				this.checkBox = new CheckBox();
				this.Controls.Add(this.textBox);
				this.Controls.Add(this.checkBox);
				this.checkBox.Location = new Point(0, 0);
				this.checkBox.Size = new Size(16, 16);
				this.checkBox.AutoSize = false;
				this.checkBox.Margin = new Padding(2, 2, 0, 0);
				this.checkBox.Padding = new Padding(2, 2, 0, 0);
				this.checkBox.Text = "";
				this.checkBox.FlatStyle = FlatStyle.Standard;
				this.checkBox.FlatAppearance.BorderSize = 0;
				this.checkBox.Anchor = AnchorStyles.Left;
				// Button appearance means the check box draws no glyph of its own, and
				// OnCheckBoxPaint draws it all.
				this.checkBox.Appearance = Appearance.Button;
				this.checkBox.Paint += new PaintEventHandler(this.OnCheckBoxPaint);
				this.checkBox.CheckedChanged += new EventHandler(this.OnCheckBoxCheckedChanged);
				this.textBox.WordWrap = true;
				this.textBox.Multiline = true;
				this.textBox.BorderStyle = BorderStyle.None;
				this.textBox.ReadOnly = true;
				// Matches the panel's colour at construction; the BackColor setter keeps the two
				// in step after that.
				this.textBox.BackColor = this.BackColor;
				this.textBox.Font = new Font(StringResources.GetString(70300), 12f);
				this.textBox.ForeColor = ActiveColorProvider.GetColor();
				this.textBox.Name = StringResources.GetString(73544);
				this.textBox.Text = "";
				// This is only the starting placement, and OnResize recomputes the sizes once the
				// panel has real dimensions.
				this.textBox.Left = this.checkBox.Right;
				this.textBox.Height = this.Height;
				this.textBox.Width = this.Width - this.checkBox.Width;
				this.textBox.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
				this.textBox.Top = this.checkBox.Top;
			}
			catch
			{
			}
			finally
			{
				this.ResumeLayout(true);
			}
		}

		protected override void OnResize(EventArgs a)
		{
			base.OnResize(a);
			// Setting AutoSize or Size in the constructor can raise OnResize before either child
			// exists, so layout waits until both are created.
			bool flag = this.textBox == null || this.checkBox == null;
			if (!flag)
			{
				bool flag2 = !this.isResizing;
				if (flag2)
				{
					this.isResizing = true;
					// The text area is hidden while it has no text; the check is made on
					// resize and when Text is set.
					this.textBox.Visible = !string.IsNullOrEmpty(this.textBox.Text);
					this.textBox.Top = 0;
					// For example, a panel 40 high with Padding 2 on every side and Margin 0 gives
					// a text area 36 high; with the constructor's zero padding it equals the panel
					// height.
					this.textBox.Height = this.Height - this.Padding.Top - this.Padding.Bottom - this.Margin.Top - this.Margin.Bottom;
					// For example, a 200-wide panel with the 16-wide check box leaves 184 for the
					// text, which keeps the Left set in the constructor.
					this.textBox.Width = this.Width - this.checkBox.Width;
					this.checkBox.Left = 2;
					this.checkBox.Top = 0;
					this.checkBox.Margin = new Padding(2, 2, 0, 0);
					this.checkBox.Padding = new Padding(2, 2, 0, 0);
					this.isResizing = false;
				}
			}
		}

		private void OnCheckBoxCheckedChanged(object a, EventArgs b)
		{
			// Copying the delegate first means a handler removed between the null check and the
			// call cannot cause a null invocation.
			EventHandler eventHandler = this.ValueChanged;
			bool flag = eventHandler == null;
			if (!flag)
			{
				eventHandler(this, EventArgs.Empty);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
				// Transparent is not passed to the children; they take the parent's BackColor
				// instead, or ColorPalette2.GetColor() when there is no parent yet.
				bool flag = value != Color.Transparent;
				if (flag)
				{
					this.textBox.BackColor = value;
					this.checkBox.BackColor = value;
				}
				else
				{
					Color parentColor = (this.Parent != null) ? this.Parent.BackColor : ColorPalette2.GetColor();
					this.textBox.BackColor = parentColor;
					this.checkBox.BackColor = parentColor;
				}
				// Repaint so that OnCheckBoxPaint fills the box with the new colour.
				CheckBox checkBox = this.checkBox;
				bool flag2 = checkBox == null;
				if (!flag2)
				{
					checkBox.Refresh();
				}
			}
		}
		

		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ContentAlignment CheckAlignment
		{
			get
			{
				return this.checkBox.TextAlign;
			}
			set
			{
				this.checkBox.TextAlign = value;
			}
		}

		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color TextColor
		{
			get
			{
				// TextColor reads and writes the text's foreground colour.
				return this.textBox.ForeColor;
			}
			set
			{
				this.textBox.ForeColor = value;
			}
		}

		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color BorderColor
		{
			get
			{
				return this.borderColor;
			}
			set
			{
				// Only OnCheckBoxPaint reads this colour, so the refresh is what makes the change
				// show.
				this.borderColor = value;
				CheckBox checkBox = this.checkBox;
				bool flag = checkBox == null;
				if (!flag)
				{
					checkBox.Refresh();
				}
			}
		}

		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color AccentColor
		{
			get
			{
				return this.accentColor;
			}
			set
			{
				this.accentColor = value;
				CheckBox checkBox = this.checkBox;
				bool flag = checkBox == null;
				if (!flag)
				{
					checkBox.Refresh();
				}
			}
		}

		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color ShadowColor
		{
			get
			{
				return this.shadowColor;
			}
			set
			{
				this.shadowColor = value;
				CheckBox checkBox = this.checkBox;
				bool flag = checkBox == null;
				if (!flag)
				{
					checkBox.Refresh();
				}
			}
		}

		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text
		{
			get
			{
				return this.textBox.Text;
			}
			set
			{
				this.textBox.Text = value;
				// Visibility follows the text, using the same rule as OnResize.
				this.textBox.Visible = !string.IsNullOrEmpty(value);
			}
		}

		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Checked
		{
			get
			{
				return this.checkBox.Checked;
			}
			set
			{
				this.checkBox.Checked = value;
			}
		}

		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ReadOnly
		{
			get
			{
				// ReadOnly is derived from the check box, while the setter disables the whole
				// panel as well.
				return !this.checkBox.Enabled;
			}
			set
			{
				base.Enabled = !value;
				this.checkBox.Enabled = !value;
			}
		}

		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Font TextFont
		{
			get
			{
				return this.textBox.Font;
			}
			set
			{
				this.textBox.Font = value;
			}
		}

		/// <summary>
		/// Draws the whole check box itself: background fill, one-pixel border, and an X in the
		/// accent colour when checked. The square's side comes from the check box's client width, so
		/// a partial repaint still draws at the full size.
		/// </summary>
		private void OnCheckBoxPaint(object a, PaintEventArgs b)
		{
			// With a 16-pixel box, the X runs from (3,3) to (13,13) and from (3,13) to (13,3).
			int inset = 3;
			Rectangle bounds = this.checkBox.ClientRectangle;
			int size = bounds.Width;
			using (SolidBrush brush = new SolidBrush(this.checkBox.BackColor))
			{
				b.Graphics.FillRectangle(brush, 0, 0, size, size);
			}
			using (Pen borderPen = new Pen(this.borderColor))
			{
				// DrawRectangle covers width+1 pixels, so size - 1 keeps a 16-pixel border on
				// pixels 0 to 15.
				b.Graphics.DrawRectangle(borderPen, 0, 0, size - 1, size - 1);
			}
			bool flag = this.Checked;
			if (flag)
			{
				using (Pen markPen = new Pen(this.accentColor, 2f))
				{
					b.Graphics.DrawLine(markPen, inset, inset, size - inset, size - inset);
					b.Graphics.DrawLine(markPen, inset, size - inset, size - inset, inset);
				}
			}
		}
	}
}
