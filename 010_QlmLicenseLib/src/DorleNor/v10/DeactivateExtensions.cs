/*
 * Gives a TextBox a gray prompt that clears on focus and returns when focus leaves it empty; the
 * fore color tells the handlers whether the prompt or user text is showing.
 */
using System;
using System.Windows.Forms;

namespace DorleNor.v10
{
    public static class DeactivateExtensions
    {
	    public static void Init(this TextBox textBox, string prompt, System.Drawing.Color foreColor)
	    {
		    bool active = true;
		    System.Drawing.Color originalForeColor = foreColor;
		    textBox.Text = prompt;
		    // Set after Text, because TextChanged recolors non-empty text to the original color.
		    textBox.ForeColor = System.Drawing.SystemColors.GrayText;
		    textBox.GotFocus += delegate(object s, EventArgs e)
		    {
			    // The original color means user text is showing, which must not be cleared.
			    if (((TextBox)s).ForeColor == originalForeColor)
			    {
				    return;
			    }
			    if (active)
			    {
				    textBox.Text = "";
				    textBox.ForeColor = originalForeColor;
			    }
		    };
		    textBox.LostFocus += delegate(object s, EventArgs e)
		    {
			    TextBox textBox2 = (TextBox)s;
			    if (textBox2.Text.Length == 0)
			    {
				    textBox2.Text = prompt;
				    textBox2.ForeColor = System.Drawing.SystemColors.GrayText;
			    }
			    else if (!active && string.IsNullOrEmpty(textBox.Text))
			    {
				    active = true;
				    textBox.Text = prompt;
				    textBox.ForeColor = System.Drawing.SystemColors.GrayText;
			    }
		    };
		    textBox.TextChanged += delegate(object s, EventArgs e)
		    {
			    TextBox textBox2 = (TextBox)s;
			    if (textBox2.Text.Length > 0)
			    {
				    // Typed text drops the gray prompt color.
				    textBox.ForeColor = originalForeColor;
			    }
		    };
	    }
    }
}
