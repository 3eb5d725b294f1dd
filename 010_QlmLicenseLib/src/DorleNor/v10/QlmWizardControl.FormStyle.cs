/*
 * Exposes the wizard control's appearance settings and its evaluation license key as designer
 * properties. Each setter pushes the new value onto the header, footer, left panel and the child
 * page controls, then invalidates the control so it repaints. Several getters read the live value
 * back from a child control rather than from a field. Each setter wraps its work in a catch-all
 * block, so a failure partway through is silently dropped and the pages after it keep their old
 * values.
 */
namespace DorleNor.v10
{
  using System;
  using System.ComponentModel;
  using System.Diagnostics.CodeAnalysis;
  using System.Drawing;
  using System.Windows.Forms;
  using System.Xml.Serialization;
  using QlmLicenseLib;

  public partial class QlmWizardControl : System.Windows.Forms.UserControl, System.ComponentModel.ISupportInitialize
  {
    [Category("5. QLM License Properties")]
    [Description("Specifies the license key to use when the evaluation option is selected")]
    [DefaultValue("")]
    public string QlmEvaluationLicenseKey
    {
      // Returns the stored field, not the text boxes, so it reflects the last assignment even if
      // the text boxes were later edited.
      get { return this.evaluationLicenseKey; }
      set
      {
        // The field is stored before the try block, so the getter returns the new key even if
        // updating the pages throws.
        this.evaluationLicenseKey = value;

        try
        {
          this.SuspendLayout();

          // Null and empty both clear the two boxes, so a null key never reaches the Text
          // properties.
          if (!string.IsNullOrEmpty(value))
          {
            // The same key is written into the online page's box and the offline page's key box,
            // so both activation paths start pre-filled.
            this.onlineActivationPage.emailTextBox.Text = value;
            this.offlineActivationPage.keyTextBox.Text = value;
          }
          else
          {
            this.onlineActivationPage.emailTextBox.Text = string.Empty;
            this.offlineActivationPage.keyTextBox.Text = string.Empty;
          }

          this.ResumeLayout();
        }
        catch
        {
        }
      }
    }

    [Category("5. QLM License Properties")]
    [Description("Features Defintion")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string QlmFeaturesDefinition
    {
      // Plain field access with no propagation; hidden from the property grid and from designer
      // code serialization, so it is set only at run time.
      get { return this.featuresDefinition; }
      set { this.featuresDefinition = value; }
    }

    [Category("1. QLM License Wizard - GUI Properties")]
    [Description("Background color of the control.")]
    [DefaultValue(typeof(Color), "255,18,32,62")]
    public Color QlmFormBackColor
    {
      get
      {
        return this.formBackColor;
      }
      set
      {
        try
        {
          // The field is assigned first, so the getter reports the new color even if a page update
          // below throws.
          this.formBackColor = value;

          // The welcome page is the only page null-checked here; every other page is assumed to
          // exist by the time this setter runs.
          if (this.welcomePage != null)
          {
            // The floating-license check box gets the color directly, alongside the welcome page's
            // own FormBackColor.
            this.welcomePage.floatingLicenseCheckBox.BackColor = value;
            this.welcomePage.FormBackColor = value;
          }

          this.activationMethodPage.FormBackColor = value;
          this.onlineActivationPage.FormBackColor = value;
          this.offlineActivationPage.FormBackColor = value;
          this.deactivationPage.FormBackColor = value;
          this.floatingLicensePage.FormBackColor = value;
          this.registerUserPage.FormBackColor = value;
          this.eulaPage.FormBackColor = value;
          this.privacyPolicyPage.FormBackColor = value;
          this.Invalidate();
        }
        catch
        {
        }
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(typeof(Color), "255,18,32,62")]
    public Color QlmFormBackColor2
    {
      get
      {
        return this.formBackColor;
      }
      set
      {
      }
    }

    [Category("1. QLM License Wizard - GUI Properties")]
    [Description("Obsolete property, superseded by QlmFormHeaderBackColor.")]
    [DefaultValue(typeof(Color), "255,9,17,38")]
    [Browsable(false)]
    public Color QlmFormHeaderColor
    {
      get
      {
        // Forwards to QlmFormHeaderBackColor, so both names read and write the same header panel
        // color.
        return this.QlmFormHeaderBackColor;
      }
      set
      {
        try
        {
          this.QlmFormHeaderBackColor = value;
        }
        catch
        {
        }
      }
    }

    [Category("1. QLM License Wizard - GUI Properties")]
    [Description("Background color to display in the header of the wizard.")]
    [DefaultValue(typeof(Color), "255,9,17,38")]
    public Color QlmFormHeaderBackColor
    {
      get
      {
        // No backing field: the value is read straight from the header panel, so it always matches
        // what is drawn.
        return this.headerPanel.BackColor;
      }
      set
      {
        try
        {
          this.headerPanel.BackColor = value;
        }
        catch
        {
        }
      }
    }

    [Category("1. QLM License Wizard - GUI Properties")]
    [Description("Foreground color to display in the header of the wizard.")]
    [DefaultValue(typeof(Color), "255,220,232,245")]
    public Color QlmFormHeaderForeColor
    {
      get
      {
        // The header foreground is carried by the status label alone; reading it back returns that
        // label's color.
        return this.statusLabel.ForeColor;
      }
      set
      {
        try
        {
          this.statusLabel.ForeColor = value;
        }
        catch
        {
        }
      }
    }

    [Category("1. QLM License Wizard - GUI Properties")]
    [Description("Background color to display in the left hand panel of the wizard.")]
    [DefaultValue(typeof(Color), "255,14,25,50")]
    public Color QlmFormLeftPanelColor
    {
      get
      {
        return this.leftPanel.BackColor;
      }
      set
      {
        try
        {
          // The left panel is set first, then each page gets the same color through FormLeftColor
          // so the pages blend with the panel.
          this.leftPanel.BackColor = value;

          if (this.welcomePage != null)
            this.welcomePage.FormLeftColor = value;

          this.activationMethodPage.FormLeftColor = value;
          this.onlineActivationPage.FormLeftColor = value;
          this.offlineActivationPage.FormLeftColor = value;
          this.deactivationPage.FormLeftColor = value;
          this.floatingLicensePage.FormLeftColor = value;
          this.registerUserPage.FormLeftColor = value;
          this.eulaPage.FormLeftColor = value;
          this.privacyPolicyPage.FormLeftColor = value;
          this.Invalidate();
        }
        catch
        {
        }
      }
    }

    [Category("1. QLM License Wizard - GUI Properties")]
    [Description("Background color to display in the footer panel of the wizard.")]
    [DefaultValue(typeof(Color), "255,9,17,38")]
    public Color QlmFormFooterColor
    {
      get
      {
        return this.footerPanel.BackColor;
      }
      set
      {
        try
        {
          this.footerPanel.BackColor = value;
          // Recomputes the button panel color, so it keeps following the footer color.
          this.UpdateButtonPanelColor();
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// Blends the button border color with the footer color and applies the result to the button
    /// panel.
    /// </summary>
    private void UpdateButtonPanelColor()
    {
      try
      {
        if (this.buttonPanel == null)
          return;

        // Weights are 55% border color and 45% footer color per channel, truncated by the int
        // cast. Example: border (100,200,0) and footer (0,0,200) give red 55, green 110, blue 90.
        // A weighted mix of two byte values stays within 0..255, so FromArgb gets a valid range
        // and yields an opaque color.
        Color oldColor = this.borderColorButton;
        Color footerColor = this.footerPanel.BackColor;

        int red = (int)(oldColor.R * .55 + footerColor.R * (1 - .55));
        int green = (int)(oldColor.G * .55 + footerColor.G * (1 - .55));
        int blue = (int)(oldColor.B * .55 + footerColor.B * (1 - .55));
        this.buttonPanel.BackColor = Color.FromArgb(red, green, blue);
      }
      catch
      {
      }
    }

    [Category("1. QLM License Wizard - GUI Properties")]
    [Description("Curvature of the wizard form.")]
    [DefaultValue(typeof(int), "5")]
    [XmlAttribute]
    public int QlmFormCurvature
    {
      get { return 0; }
      set { }
    }

    [Category("1. QLM License Wizard - GUI Properties")]
    [Description("Foreground color of all control fields such as labels and buttons.")]
    [DefaultValue(typeof(Color), "255,220,232,245")]
    public Color QlmForeColorControls
    {
      get
      {
        if (this.welcomePage != null)
          return this.welcomePage.welcomeLabel.ForeColor;

        return Color.White;
      }
      set
      {
        try
        {
          if (this.welcomePage != null)
          {
            this.welcomePage.infoLabel.ForeColor = value;
            this.welcomePage.welcomeLabel.ForeColor = value;
            this.welcomePage.linkLabel.ForeColor = value;
            this.welcomePage.statusLabel.ForeColor = value;
            this.welcomePage.errorLabel.ForeColor = value;
            this.welcomePage.detailLabel.ForeColor = value;
          }

          this.activationMethodPage.descriptionLabel.ForeColor = value;
          this.onlineActivationPage.descriptionLabel.ForeColor = value;
          this.onlineActivationPage.linkLabel.ForeColor = value;
          this.offlineActivationPage.headingLabel.ForeColor = value;
          this.offlineActivationPage.Step3Label.ForeColor = value;
          this.offlineActivationPage.Step1Label.ForeColor = value;
          this.offlineActivationPage.Step2Label.ForeColor = value;
          this.deactivationPage.descriptionLabel.ForeColor = value;
          this.deactivationPage.optionLabel.ForeColor = value;
          this.registerUserPage.descriptionLabel.ForeColor = value;
          this.registerUserPage.nameLabel.ForeColor = value;
          this.registerUserPage.passwordLabel.ForeColor = value;
          this.registerUserPage.phoneLabel.ForeColor = value;
          this.registerUserPage.companyLabel.ForeColor = value;
          this.registerUserPage.countryLabel.ForeColor = value;
          this.floatingLicensePage.descriptionLabel.ForeColor = value;
          this.floatingLicensePage.hintLabel.ForeColor = value;
          this.floatingLicensePage.sourceLabel.ForeColor = value;
          this.floatingLicensePage.dbTypeLabel.ForeColor = value;
          // The two offline-page links take the color through LinkColor rather than ForeColor,
          // since link labels draw their link text with LinkColor.
          this.offlineActivationPage.scanQrLink.LinkColor = value;
          this.offlineActivationPage.helpLink.LinkColor = value;
          this.Invalidate();
        }
        catch
        {
        }
      }
    }

    [Category("1. QLM License Wizard - GUI Properties")]
    [Description("Border radius of all buttons across every wizard page. Buttons have different default/base radii depending on their shape (e.g. circular activation-method buttons vs. rounded action buttons), so the value set here is scaled proportionally to each button's default radius in order to preserve its intended shape.")]
    [DefaultValue(10)]
    public int QlmButtonBorderRadius
    {
      get { return this.buttonBorderRadius; }
      set
      {
        // Stored before the try block, so the getter reports the requested radius even if scaling
        // a button fails.
        this.buttonBorderRadius = value;

        try
        {
          // The third argument is each button's base radius at the default setting of 25. A value
          // of 10 gives 10 for base 25, 24 for base 60 and 6 for base 16, since 10 × 16 / 25 = 6.4
          // rounds to 6.
          SetButtonRadius(this.SecondaryButton, value, 25);
          SetButtonRadius(this.PrimaryButton, value, 25);
          SetButtonRadius(this.backButton, value, 25);
          SetButtonRadius(this.buttonCancel, value, 25);

          if (this.welcomePage != null)
          {
            SetButtonRadius(this.welcomePage.primaryButton, value, 60);
            SetButtonRadius(this.welcomePage.secondaryButton, value, 60);
          }

          SetButtonRadius(this.activationMethodPage.onlineButton, value, 60);
          SetButtonRadius(this.activationMethodPage.offlineButton, value, 60);
          SetButtonRadius(this.onlineActivationPage.actionButton, value, 25);
          SetButtonRadius(this.onlineActivationPage.secondaryButton, value, 25);
          SetButtonRadius(this.offlineActivationPage.activateButton, value, 25);
          SetButtonRadius(this.offlineActivationPage.secondaryButton, value, 16);
          SetButtonRadius(this.floatingLicensePage.browseButton, value, 16);
          SetButtonRadius(this.floatingLicensePage.testConnectionButton, value, 25);
          SetButtonRadius(this.deactivationPage.nextButton, value, 25);
          SetButtonRadius(this.deactivationPage.cancelButton, value, 25);
          SetButtonRadius(this.registerUserPage.cancelButton, value, 25);
          SetButtonRadius(this.registerUserPage.trialButton, value, 25);
          SetButtonRadius(this.privacyPolicyPage.acceptButton, value, 25);
          SetButtonRadius(this.privacyPolicyPage.viewButton, value, 25);
          SetButtonRadius(this.eulaPage.printButton, value, 25);
          this.Invalidate();
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// Scales the requested radius by defaultRadius / 25 so buttons with different base shapes keep
    /// their proportions. A null button is skipped without error.
    /// </summary>
    private static void SetButtonRadius(QlmButton button, int radius, int defaultRadius)
    {
      if (button == null)
        return;

      double scale = defaultRadius / 25d;
      // Math.Round uses the default to-even midpoint rule, so exact halves round to the nearest
      // even integer.
      int scaledRadius = (int)Math.Round(radius * scale);
      // Negative results are clamped to 0, so a negative property value yields square corners
      // rather than a negative radius.
      button.BorderRadius = Math.Max(0, scaledRadius);
    }

    [Category("1. QLM License Wizard - GUI Properties")]
    [Description("Border radius of all text fields across every wizard page (e.g. activation key, computer ID/key, registration fields).")]
    [DefaultValue(10)]
    public int QlmTextFieldBorderRadius
    {
      get { return this.textFieldBorderRadius; }
      set
      {
        // Unlike button radii, the text-field radius is applied unscaled and unclamped to every
        // listed field, so a negative value reaches BorderRadius as is.
        this.textFieldBorderRadius = value;

        try
        {
          // Pages are not null-checked here; a missing page throws, the catch swallows it, and the
          // fields after it keep their previous radius.
          this.registerUserPage.lastNameBox.BorderRadius = value;
          this.registerUserPage.emailBox.BorderRadius = value;
          this.registerUserPage.firstNameBox.BorderRadius = value;
          this.registerUserPage.companyBox.BorderRadius = value;
          this.onlineActivationPage.emailTextBox.BorderRadius = value;
          this.offlineActivationPage.keyTextBox.BorderRadius = value;
          this.deactivationPage.searchBox.BorderRadius = value;
          this.offlineActivationPage.statusBox.BorderRadius = value;
          this.offlineActivationPage.serialTextBox.BorderRadius = value;
          this.floatingLicensePage.PathTextBox.BorderRadius = value;
          this.Invalidate();
        }
        catch
        {
        }
      }
    }
  }
}
