/*
 * Drives the license entry panel. Activate and ValidateLicenseKey take a key from the text box, or
 * from the configured evaluation key, pass it through LicenseUtils and the status helpers, and
 * show the result in lblMsg, in the two status icons (picLckIcon and picLicenseKey) and in the
 * tooltip. The Load and VisibleChanged handlers call LoadData to put the stored key into the text
 * box, and on becoming visible they validate it without updating the footer. Editing the key or
 * switching radio buttons calls ClearStatus, and AdjustControl lays the controls out again
 * whenever the evaluation settings or the radio selection change. Methods share state through
 * baseProps, basePropsUI and the activationKey and computerKey fields.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Serialization;
using QlmLicenseLib;

namespace DorleNor
{
    public partial class QlmExpressLicenseValidationControl : QlmBaseControl
    {
        #region Events

        /// <summary>
        /// Activates the license key entered by the user, or the evaluation license key when the evaluation option is selected.
        /// </summary>
        /// <param name="sender"> Sender</param>
        /// <param name="e"> Event args</param>
        public virtual void Activate(object sender, EventArgs e)
        {
            // Both flags start false but are set to true just before the second Activate call,
            // which can change them by ref to report its result.
            bool bIgnoreComputerID = false;
            bool bIgnoreUpgradeFlag = false;
            string sError = string.Empty;

            try
            {
                // ClearLicenses runs on every activation attempt, including one that stops at the
                // empty-key check below.
                LicenseUtils.ClearLicenses(baseProps);

                // The configured evaluation key is used only when radLicense is both visible and
                // checked. When the evaluation options are hidden, the typed text always supplies
                // the key.
                if (radLicense.Visible && radLicense.Checked)
                {
                    this.activationKey = QlmEvaluationLicenseKey;
                }
                else
                {
                    this.activationKey = txtLicenseKey.Text;
                }

                // An empty key, for example a blank text box or an unset QlmEvaluationLicenseKey
                // with evaluation selected, shows the empty-key message and returns before
                // OnQlmActivate, so QlmActivate is not raised in this case.
                if (string.IsNullOrEmpty(this.activationKey))
                {
                    RestoreLicenseActivation(EmptyKeyMessageGetter.GetMessage(), ImageList2.Images[StringResources.GetString(127583)]);
                    return;
                }

                // sTemp receives a message from the first Activate call. On success it replaces
                // the default footer text when it is non-empty; on failure it is appended to the
                // error text.
                string sTemp = string.Empty;
                if (LicenseUtils.Activate(baseProps.license, this.activationKey, string.Empty, LicenseUtils.GetComputerID(baseProps), ref sTemp))
                {
                    if (string.IsNullOrEmpty(sTemp))
                    {
                        lblMsg.Text = DefaultMessageGetter.GetMessage();
                    }
                    else
                    {
                        lblMsg.Text = sTemp;
                    }

                    picLckIcon.Image = ImageList2.Images[StringResources.GetString(126278)];
                    picLicenseKey.Image = ImageList1.Images[StringResources.GetString(126278)];

                    bIgnoreComputerID = true;
                    bIgnoreUpgradeFlag = true;
                    sError = string.Empty;

                    // The error dialog appears only when this call fails and either
                    // bIgnoreComputerID came back false, or bIgnoreUpgradeFlag came back false for
                    // a floating license. Example: the call fails, bIgnoreComputerID stays true,
                    // bIgnoreUpgradeFlag becomes false and the license is not floating, so no
                    // dialog is shown.
                    if (!LicenseUtils.Activate(baseProps.license, this.activationKey, string.Empty, ref bIgnoreComputerID, ref bIgnoreUpgradeFlag, ref sError))
                    {
                        if (!bIgnoreComputerID || (!bIgnoreUpgradeFlag && LicenseUtils.IsFloating(baseProps.license)))
                        {
                            MessageBox.Show(this, sError, StringResources.GetString(126313), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }

                    // The tooltip gets the default message whether or not the second call
                    // succeeded.
                    tt.SetToolTip(picLicenseKey, DefaultMessageGetter.GetMessage());
                }
                else
                {
                    // The failure text is built from the error message, a separator string
                    // resource and the detail returned in sTemp.
                    RestoreLicenseActivation(string.Concat(ErrorMessageGetter.GetMessage(), StringResources.GetString(126232), sTemp), ImageList2.Images[StringResources.GetString(127583)]);
                    tt.SetToolTip(picLicenseKey, ErrorMessageGetter.GetMessage());
                }
            }
            catch (Exception exc)
            {
                // An exception updates only the message and tooltip and leaves the icons as they
                // were. Execution then falls through to OnQlmActivate, so listeners are still
                // notified.
                lblMsg.Text = string.Concat(ErrorMessageGetter.GetMessage(), StringResources.GetString(126232), exc.Message);
                tt.SetToolTip(picLicenseKey, ErrorMessageGetter.GetMessage());
            }

            // This is reached after success, failure or an exception, but not after an empty key.
            // It reports the status read from baseProps.license and the text now in lblMsg.
            OnQlmActivate(sender, e);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Writes the message and image into the footer, makes both visible and copies the message
        /// to the key tooltip. Callers pass an empty string and null to reset the status display.
        /// </summary>
        private void RestoreLicenseActivation(string message, Image image)
        {
            lblMsg.Text = message;
            picLckIcon.Image = image;
            picLckIcon.Visible = true;
            lblMsg.Visible = true;
            tt.SetToolTip(picLicenseKey, message);
        }

        /// <summary>
        /// Checks a key without activating it and returns true when the status counts as usable. In
        /// design mode it returns true at once. A null or empty key returns false with nothing
        /// changed. updateStatus decides whether the footer icon and message show the outcome or
        /// are reset.
        /// </summary>
        public virtual bool ValidateLicenseKey(string licenseKey, bool updateStatus)
        {
            int licenseStatus;
            string msg;

            if (DesignMode)
            {
                return true;
            }

            bool bResult = false;

            if (string.IsNullOrEmpty(licenseKey))
            {
                return false;
            }

            try
            {
                LicenseUtils.ClearLicenses(baseProps);

                // Build fills baseProps.license from the key and the computer ID. The status is
                // then read as an int so it can be tested against several values.
                LicenseMessageBuilder.Build(baseProps.license, licenseKey, LicenseUtils.GetComputerID(baseProps));

                licenseStatus = (int)LicenseStatusReader3.ReadStatus(baseProps.license);
                msg = LicenseMessageFormatter.Format(baseProps.license, licenseKey, licenseStatus);

                tt.SetToolTip(picLicenseKey, msg);

                // The first block returns false when IsTrue holds for any of 8, 16, 32, 256 or
                // 128. Otherwise, when IsTrue holds for 4, the result depends on 64: false when it
                // holds, true when it does not. If none of these hold, bResult stays false.
                if (IsTrue(licenseStatus, 8) || IsTrue(licenseStatus, 16) || IsTrue(licenseStatus, 32) || IsTrue(licenseStatus, 256) || IsTrue(licenseStatus, 128))
                {
                    picLicenseKey.Image = ImageList1.Images[StringResources.GetString(126050)];

                    if (updateStatus)
                    {
                        picLckIcon.Image = ImageList2.Images[StringResources.GetString(126011)];
                    }

                    bResult = false;
                }
                else if (IsTrue(licenseStatus, 4))
                {
                    if (IsTrue(licenseStatus, 64))
                    {
                        picLicenseKey.Image = ImageList1.Images[StringResources.GetString(126011)];

                        if (updateStatus)
                        {
                            picLckIcon.Image = ImageList2.Images[StringResources.GetString(126011)];
                        }

                        bResult = false;
                    }
                    else
                    {
                        picLicenseKey.Image = ImageList1.Images[StringResources.GetString(125986)];

                        if (updateStatus)
                        {
                            picLckIcon.Image = ImageList2.Images[StringResources.GetString(126920)];
                        }

                        bResult = true;
                    }
                }

                // This second block runs after the first and can override it: 512, or else 2,
                // forces true. Example: a status for which IsTrue holds for both 8 and 2 gives
                // false above, then true here, and the message becomes the default one. The 512
                // branch sets picLckIcon even when updateStatus is false.
                if (IsTrue(licenseStatus, 512))
                {
                    picLicenseKey.Image = ImageList1.Images[StringResources.GetString(126971)];
                    picLckIcon.Image = ImageList2.Images[StringResources.GetString(126971)];
                    bResult = true;
                }
                else if (IsTrue(licenseStatus, 2))
                {
                    picLicenseKey.Image = ImageList1.Images[StringResources.GetString(126920)];

                    if (updateStatus)
                    {
                        picLckIcon.Image = ImageList2.Images[StringResources.GetString(126920)];
                    }

                    msg = DefaultMessageGetter.GetMessage();
                    bResult = true;
                }

                // When updateStatus is false, RestoreLicenseActivation empties lblMsg, clears the
                // picLckIcon image set above and replaces the tooltip written earlier with an
                // empty one.
                if (updateStatus)
                {
                    lblMsg.Text = msg;
                }
                else
                {
                    RestoreLicenseActivation(string.Empty, null);
                }
            }
            catch (Exception exc)
            {
                // After the dialog, the method returns bResult as it stood when the exception was
                // thrown, which is false if no branch had run yet.
                MessageBox.Show(exc.Message, StringResources.GetString(126949), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return bResult;
        }

        /// <summary>
        /// Event raised to load the license key and computer ID when the form loads
        /// </summary>
        /// <param name="sender"> Control that triggered the LoadData event.</param>
        /// <param name="e"> Event Args.</param>
        public virtual void LoadData(object sender, EventArgs e)
        {

            // Both fields are reset before ReadKeys fills them by ref. The text box is overwritten
            // only when a stored key is found, so otherwise its current text is kept.
            this.activationKey = string.Empty;
            this.computerKey = string.Empty;

            KeyPathResolver.ReadKeys(baseProps.license, ref this.activationKey, ref this.computerKey);

            // If a license key was found, restore it in the textbox
            if (this.activationKey.Length > 0)
            {
                txtLicenseKey.Text = this.activationKey;
            }
        }

        #region Properties

        [Category("Quick License Manager"), DescriptionAttribute("Displays a radio button to allow the user to select whether to enter a license key or evaluate the software."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool QlmEvaluationVisible
        {
            get { return basePropsUI.layoutShowEval; }
            set
            {
                // When hidden, only the key panel shows. When shown, the radio buttons follow
                // QlmEvaluationTrialChecked: true checks radLicense and hides the key panel.
                // Setting Checked can fire the CheckedChanged handlers before AdjustControl redoes
                // the layout.
                basePropsUI.layoutShowEval = value;
                if (value == false)
                {
                    radLicense.Visible = false;
                    radTrial.Visible = false;
                    pnlTrial.Visible = true;
                }
                else
                {
                    radLicense.Visible = true;
                    radTrial.Visible = true;
                    pnlTrial.Visible = !QlmEvaluationTrialChecked;
                    radTrial.Checked = !QlmEvaluationTrialChecked;
                    radLicense.Checked = QlmEvaluationTrialChecked;
                }

                AdjustControl();
            }
        }

        [Category("Quick License Manager"), DescriptionAttribute("Determines if the evaluation option is checked by default."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool QlmEvaluationTrialChecked
        {
            get { return basePropsUI.layoutTrialChecked; }
            set
            {
                // radLicense takes the value and radTrial its inverse, so true selects the
                // evaluation key path in Activate and ClearStatus.
                basePropsUI.layoutTrialChecked = value;
                radLicense.Checked = value;
                radTrial.Checked = !value;
            }
        }

        [Category("Quick License Manager"), DescriptionAttribute("Specifies the license key to use when the evaluation option is selected")]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        public string QlmEvaluationLicenseKey
        {
            get { return basePropsUI.layoutTrialLicenseKey; }
            set { basePropsUI.layoutTrialLicenseKey = value; }
        }

        [Category("Quick License Manager"), DescriptionAttribute("Specifies the text to display for the evaluation option if the user has a license key.")]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        public string QlmEvaluationHaveKeyRadioButtonText
        {
            get { return basePropsUI.txtEvalHaveKey; }
            set
            {
                // This text goes to radTrial, the option that shows the key entry panel.
                basePropsUI.txtEvalHaveKey = value;
                radTrial.Text = value;
            }
        }

        [Category("Quick License Manager"), DescriptionAttribute("Specifies the text to display for the evaluation option if the user does not have a license key and wants to evaluate.")]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        public string QlmEvaluationTrialRadioButtonText
        {
            get { return basePropsUI.txtEvalTrial; }
            set
            {
                // This text goes to radLicense, the option that makes Activate use
                // QlmEvaluationLicenseKey.
                basePropsUI.txtEvalTrial = value;
                radLicense.Text = value;
            }
        }

        [Category("Quick License Manager"), DescriptionAttribute("Specifies the help text to display for the evaluation option if the user does not have a license key and wants to evaluate.")]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        public string QlmEvaluationTrialHelpText
        {
            get { return basePropsUI.txtEvalTrialHelp; }
            set
            {
                // The help text appears in lblMsg at once, and ClearStatus shows it again whenever
                // the evaluation option is selected.
                basePropsUI.txtEvalTrialHelp = value;
                lblMsg.Text = value;
            }
        }

        [Category("Quick License Manager Web UI"), DescriptionAttribute("Background color of the control."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color QlmFormBackColor
        {
            get
            {
                return panel1.BackColor;
            }
            set
            {
                // Any exception from the panel is discarded, so the previous color stays.
                try
                {
                    panel1.BackColor = value;
                }
                catch
                {
                }
            }
        }

        [Category("Quick License Manager Web UI"), DescriptionAttribute("Second Background color to display a gradient color on the form."), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color QlmFormBackColor2
        {
            get
            {
                return panel1.SecondaryBackColor;
            }
            set
            {
                try
                {
                    panel1.SecondaryBackColor = value;
                }
                catch
                {
                }
            }
        }

        [Category("Quick License Manager Web UI"), DescriptionAttribute("Show the Close button"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool QlmCloseButtonVisible
        {
            // WinForms reports Visible as false while the control or a parent is not shown, so
            // AdjustControl can place the buttons as if Close were hidden before the control is
            // displayed.
            get { return btnClose.Visible; }
            set
            {
                try
                {
                    btnClose.Visible = value;
                }
                catch
                {
                }
            }
        }
        #endregion

        #endregion

        #region Panel events

        private void btnActivate_Click(object sender, EventArgs e)
        {
            // The click is routed through the virtual Activate so a derived control can replace
            // the activation flow.
            Activate(sender, e);
        }

        private void QlmExpressLicenseValidationControl_Load(object sender, EventArgs e)
        {
            // Stored keys are read only at run time, but the layout is also adjusted in the
            // designer.
            if (!DesignMode)
            {
                LoadData(sender, e);
            }

            AdjustControl();
        }

        private void QlmExpressLicenseValidationControl_VisibleChanged(object sender, EventArgs e)
        {
            if (DesignMode) return;

            // Stored keys are reloaded and validated with updateStatus false, so the footer is
            // reset rather than filled. TextChanged is attached only after LoadData sets the text,
            // so loading a key does not trigger ClearStatus.
            if (Visible)
            {
                LoadData(sender, e);
                ValidateLicenseKey(txtLicenseKey.Text, false);
                txtLicenseKey.TextChanged += new EventHandler(txtLicenseKey_TextChanged);
            }
        }

        private void txtLicenseKey_TextChanged(object sender, EventArgs e)
        {
            ClearStatus();
        }

        private void RadTrial_CheckedChanged(object sender, EventArgs e)
        {
            // In the designer, both clearing and the layout pass are skipped for this radio
            // button.
            if (DesignMode) return;

            ClearStatus();
            AdjustControl();
        }

        private void RadLicense_CheckedChanged(object sender, EventArgs e)
        {
            // The layout runs even in the designer. The Activate button text then depends on which
            // option is checked: the trial text when radLicense is checked, the activate text
            // otherwise.
            AdjustControl();

            if (DesignMode) return;

            ClearStatus();

            if (radLicense.Checked == true)
            {
                btnActivate.Text = TrialButtonTextGetter.GetText();
                return;
            }

            btnActivate.Text = ActivateButtonTextGetter.GetText();
        }

        /// <summary>
        /// Clears the status icons and shows the help text when the evaluation option is selected.
        /// </summary>
        private void ClearStatus()
        {
            // Resets the footer and removes the key icon, then shows the evaluation help text only
            // if the evaluation option is visible and selected.
            RestoreLicenseActivation(string.Empty, null);
            picLicenseKey.Image = null;

            if (radLicense.Visible && radLicense.Checked)
            {
                lblMsg.Text = QlmEvaluationTrialHelpText;
                return;
            }

            lblMsg.Text = string.Empty;
        }

        /// <summary>
        /// Positions the controls depending on whether the evaluation option is displayed and selected.
        /// </summary>
        private void AdjustControl()
        {
            // Spacing values are in pixels, and the layout uses panel1's current width as the
            // available width.
            int space = 10;
            int curPos = 0;
            int marginLeft = 10;
            int marginRight = 10;
            int panelWidth = panel1.Width;

            // Show the options where the user can choose to enter a license key or evaluate the software
            if (QlmEvaluationVisible)
            {
                radLicense.Visible = true;
                radTrial.Visible = true;

                // Example: radTrial.Bottom is 40, pnlTrial.Height is 80 and space is 10. Then
                // pnlTrial.Top is 50, radLicense.Top is 140, and the buttons sit at 140 plus
                // radLicense.Height plus 10.
                if (radTrial.Checked)
                {
                    pnlTrial.Visible = true;
                    pnlTrial.Top = radTrial.Bottom + space;
                    curPos = pnlTrial.Top + pnlTrial.Height + space;
                    radLicense.Top = curPos;
                    curPos += radLicense.Height + space;
                    pnlTrial.Left = marginLeft;
                    pnlTrial.Width = this.Width - marginLeft - marginRight;
                    pnlTrial.Width = panelWidth;
                    lblLicenseKeyLabel.Anchor = AnchorStyles.None;
                    txtLicenseKey.Anchor = AnchorStyles.None;
                    lblLicenseKeyLabel.Left = marginLeft;
                    txtLicenseKey.Top = lblLicenseKeyLabel.Bottom + 5;
                    txtLicenseKey.Left = marginLeft;
                    // picLicenseKey.Width is read here before it is set to 28 below. Example:
                    // panelWidth 400 and icon width 28 give 400 - 28 - 80 = 292, so the icon's
                    // Left is 10 + 292 + 10 = 312.
                    txtLicenseKey.Width = panelWidth - picLicenseKey.Width - 8 * space;
                    picLicenseKey.Visible = true;
                    picLicenseKey.Anchor = AnchorStyles.None;
                    picLicenseKey.Left = txtLicenseKey.Right + space;
                    picLicenseKey.Width = 28;
                    picLicenseKey.Height = 28;
                }
                else
                {
                    // With evaluation selected, the key panel is hidden and radLicense is placed
                    // 20 pixels below radTrial.
                    pnlTrial.Visible = false;
                    curPos = radTrial.Bottom + 2 * space;
                    radLicense.Top = curPos;
                    curPos += radLicense.Height + space;
                }

                btnClose.Top = curPos;
                btnActivate.Top = curPos;
            }
            else
            {
                // With the options hidden, the key panel sits at the top and the buttons go
                // directly below it. Anchors are cleared while positions are set, then restored to
                // Top, Left and Right so later resizes stretch the label and text box.
                radLicense.Visible = false;
                radTrial.Visible = false;
                pnlTrial.Visible = true;
                pnlTrial.Top = 0;
                pnlTrial.Left = marginLeft;
                pnlTrial.Width = this.Width - marginLeft - marginRight;
                curPos = pnlTrial.Height + space;
                btnClose.Top = curPos;
                btnActivate.Top = curPos;
                pnlTrial.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                pnlTrial.Width = panelWidth;
                lblLicenseKeyLabel.Anchor = AnchorStyles.None;
                txtLicenseKey.Anchor = AnchorStyles.None;
                lblLicenseKeyLabel.Left = marginLeft;
                txtLicenseKey.Top = lblLicenseKeyLabel.Bottom + 5;
                txtLicenseKey.Left = marginLeft;
                txtLicenseKey.Width = panelWidth - picLicenseKey.Width - 8 * space;
                picLicenseKey.Left = txtLicenseKey.Right + space;
                picLicenseKey.Width = 28;
                picLicenseKey.Height = 28;
                btnClose.Left = txtLicenseKey.Right - btnClose.Width + space;
                btnActivate.Left = btnClose.Left - space;
                lblLicenseKeyLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                txtLicenseKey.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            }

            // Place the Activate button left of the Close button if the Close button is visible
            if (QlmCloseButtonVisible)
            {
                // The Activate button goes 10 pixels left of Close. When Close is hidden, Activate
                // takes Close's horizontal position instead.
                btnActivate.Left = btnClose.Left - 10 - btnActivate.Width;
                return;
            }

            btnActivate.Left = btnClose.Left;
        }
        #endregion

        private void btnClose_Click(object sender, EventArgs e)
        {
            // The Close button only raises QlmClose through OnQlmClose; it does not hide or
            // dispose the control itself.
            OnQlmClose(sender, e);
        }
    }
}
