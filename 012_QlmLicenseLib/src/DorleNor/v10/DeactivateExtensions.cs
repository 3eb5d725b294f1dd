/*
 * Gives a TextBox placeholder text that shows in gray while the box is empty and unfocused, with
 * typed input drawn in the given color. Init keeps the prompt, color and box in one PromptState
 * per box and hooks its three handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor.v10;

public static class DeactivateExtensions
{
    public static void Init(this TextBox textBox, string prompt, Color foreColor)
    {
        PromptState state = new PromptState();
        state.PromptColor = foreColor;
        state.PromptTextBox = textBox;
        state.PromptText = prompt;
        textBox.Text = prompt;
        state.IsPromptShown = true;
        // Gray marks the prompt, and TextChanged is not hooked yet, so nothing overrides it.
        textBox.ForeColor = Color.FromArgb(0x80, 0x80, 0x80);
        textBox.Enter += new EventHandler(state.HandleEnter);
        textBox.Leave += new EventHandler(state.HandleLeave);
        textBox.TextChanged += new EventHandler(state.HandleTextChanged);
    }

    internal sealed class PromptState
    {
        public Color PromptColor;
        public bool IsPromptShown;
        public TextBox PromptTextBox;
        public string PromptText;

        internal void HandleEnter(object sender, EventArgs e)
        {
            // The input color means the box holds typed text, so entering leaves it alone.
            if (((TextBox)sender).ForeColor == PromptColor)
            {
                return;
            }
            if (IsPromptShown)
            {
                PromptTextBox.Text = "";
                // Clearing fires TextChanged with empty text, which changes no color, so it is set
                // here.
                PromptTextBox.ForeColor = PromptColor;
            }
        }

        internal void HandleLeave(object sender, EventArgs e)
        {
            TextBox box = (TextBox)sender;
            if (box.Text.Length == 0)
            {
                box.Text = PromptText;
                // Gray comes after Text because assigning the prompt fires TextChanged, which
                // switches to the input color.
                box.ForeColor = Color.FromArgb(0x80, 0x80, 0x80);
                return;
            }
            if (!IsPromptShown && string.IsNullOrWhiteSpace(PromptTextBox.Text))
            {
                IsPromptShown = true;
                PromptTextBox.Text = PromptText;
                PromptTextBox.ForeColor = Color.FromArgb(0x80, 0x80, 0x80);
            }
        }

        internal void HandleTextChanged(object sender, EventArgs e)
        {
            if (((TextBox)sender).Text.Length > 0)
            {
                PromptTextBox.ForeColor = PromptColor;
            }
        }
    }
}
