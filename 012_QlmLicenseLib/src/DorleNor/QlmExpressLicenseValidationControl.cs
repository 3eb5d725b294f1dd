/*
 * Creates the control and exposes its evaluation-mode and appearance settings as designer
 * properties. Most evaluation values are stored in basePropsUI and also applied straight to the
 * matching child controls, so a change shows at once. QlmEvaluationVisible and
 * QlmEvaluationTrialChecked change radio states, which raises the CheckedChanged handlers that
 * clear the message and redo the layout. The form colours and the Close button flag live only on
 * the child controls.
 */
using System.Windows.Forms;
namespace DorleNor
{
    [System.ComponentModel.ToolboxItem(false)]
    public partial class QlmExpressLicenseValidationControl : QlmBaseControl
    {
        public QlmExpressLicenseValidationControl()
        {
            // This must run first, since every property setter below touches the child controls it
            // creates.
            InitializeComponent();
        }

        [System.ComponentModel.Category("Quick License Manager"),
        System.ComponentModel.Description("Displays a radio button to allow the user to select whether to enter a license key or evaluate the software."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public bool QlmEvaluationVisible
        {
            get
            {
                return this.basePropsUI.ShowEvaluationRadioButton;
            }
            set
            {
                this.basePropsUI.ShowEvaluationRadioButton = value;
                // When shown, the radio states and the key group box follow
                // QlmEvaluationTrialChecked; with it true, the key box is hidden and rbtnTrial is
                // checked.
                if (value)
                {
                    rbtnTrial.Visible = true;
                    rbtnKey.Visible = true;
                    gbControls.Visible = !this.QlmEvaluationTrialChecked;
                    rbtnKey.Checked = !this.QlmEvaluationTrialChecked;
                    rbtnTrial.Checked = this.QlmEvaluationTrialChecked;
                }
                else
                {
                    // Hiding evaluation mode always shows the key box, whatever the trial setting.
                    rbtnTrial.Visible = false;
                    rbtnKey.Visible = false;
                    gbControls.Visible = true;
                }
                // Called in both cases, so the layout and button positions are redone right after
                // the change.
                ArrangeControls();
            }
        }

        [System.ComponentModel.Category("Quick License Manager"),
        System.ComponentModel.Description("Determines if the evaluation option is checked by default."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public bool QlmEvaluationTrialChecked
        {
            get
            {
                return this.basePropsUI.SelectTrialOnLoad;
            }
            set
            {
                this.basePropsUI.SelectTrialOnLoad = value;
                // Both radios are set explicitly. When this changes their checked state, the
                // resulting CheckedChanged events redo the layout and, outside the designer, reset
                // the message and the button caption.
                rbtnTrial.Checked = value;
                rbtnKey.Checked = !value;
            }
        }

        [System.ComponentModel.Category("Quick License Manager"),
        System.ComponentModel.Description("Specifies the license key to use when the evaluation option is selected"),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public string QlmEvaluationLicenseKey
        {
            get
            {
                // Activate uses this key instead of the text box when the trial option is visible
                // and checked.
                return this.basePropsUI.EvaluationLicenseKey;
            }
            set
            {
                this.basePropsUI.EvaluationLicenseKey = value;
            }
        }

        [System.ComponentModel.Category("Quick License Manager"),
        System.ComponentModel.Description("Specifies the text to display for the evaluation option if the user has a license key."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public string QlmEvaluationHaveKeyRadioButtonText
        {
            get
            {
                return this.basePropsUI.EvaluationHaveKeyRadioButtonText;
            }
            set
            {
                this.basePropsUI.EvaluationHaveKeyRadioButtonText = value;
                rbtnKey.Text = value;
            }
        }

        [System.ComponentModel.Category("Quick License Manager"),
        System.ComponentModel.Description("Specifies the text to display for the evaluation option if the user does not have a license key and wants to evaluate."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public string QlmEvaluationTrialRadioButtonText
        {
            get
            {
                return this.basePropsUI.EvaluationTrialRadioButtonText;
            }
            set
            {
                this.basePropsUI.EvaluationTrialRadioButtonText = value;
                rbtnTrial.Text = value;
            }
        }

        [System.ComponentModel.Category("Quick License Manager"),
        System.ComponentModel.Description("Specifies the help text to display for the evaluation option if the user does not have a license key and wants to evaluate."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public string QlmEvaluationTrialHelpText
        {
            get
            {
                return this.basePropsUI.EvaluationTrialHelpText;
            }
            set
            {
                this.basePropsUI.EvaluationTrialHelpText = value;
                // ClearMessage restores this text whenever the trial option is active. The setter
                // also writes it to the label at once, whichever option is selected.
                lblHelpText.Text = value;
            }
        }

        [System.ComponentModel.Category("Quick License Manager Web UI"),
        System.ComponentModel.Description("Background color of the control."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public System.Drawing.Color QlmFormBackColor
        {
            get
            {
                // Maps to the panel's gradient start colour; nothing is kept in basePropsUI.
                return this.pnlControl.StartColor;
            }
            set
            {
                // Any exception from the panel is swallowed, so this setter never throws.
                try
                {
                    this.pnlControl.StartColor = value;
                }
                catch
                {
                }
            }
        }

        [System.ComponentModel.Category("Quick License Manager Web UI"),
        System.ComponentModel.Description("Second Background color to display a gradient color on the form."),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public System.Drawing.Color QlmFormBackColor2
        {
            get
            {
                // Gradient end colour of pnlControl, paired with QlmFormBackColor.
                return this.pnlControl.EndColor;
            }
            set
            {
                try
                {
                    this.pnlControl.EndColor = value;
                }
                catch
                {
                }
            }
        }

        [System.ComponentModel.Category("Quick License Manager Web UI"),
        System.ComponentModel.Description("Show the Close button"),
        System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public bool QlmCloseButtonVisible
        {
            // Read back from the button itself. WinForms reports Visible as false while any parent
            // is hidden, so this can differ from the last value set. ArrangeControls reads it to
            // place btnContinue.
            get { return btnClose.Visible; }
            set
            {
                try
                {
                    // Only the flag changes here; button positions are updated on the next
                    // ArrangeControls call.
                    btnClose.Visible = value;
                }
                catch
                {

                }
            }
        }
    }
}
