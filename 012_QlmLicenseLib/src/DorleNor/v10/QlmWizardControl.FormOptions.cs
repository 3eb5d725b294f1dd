/*
 * Exposes the wizard control's designer settings as properties, grouped into GUI, image, behavior,
 * user-registration and license categories by their Category attributes. Many properties keep
 * their value in a private field shared with the rest of the class. Others have no field and read
 * and write a child control directly, such as the page labels and the header, left and footer
 * panels. Some properties share state: two message properties use the same messageTrial field, and
 * the authorization-code switch reads and writes one bit of allowedActivationMethodFlags. Color
 * setters push the new value to each wizard page and then update the layout, and most setters that
 * touch the UI swallow exceptions so they do not reach the caller.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using DorleNor;
using QlmLicenseLib;

namespace DorleNor.v10;

public partial class QlmWizardControl : UserControl, ISupportInitialize
{
	[Category("4. QLM License Wizard - User Registration")]
	[Description("Specify whether the Country is required when registering a user.")]
	[DefaultValue(typeof(bool), "false")]
	public bool QlmUserRegistrationCountryRequired
	{
		get
		{
			return userRegistrationCountryRequired;
		}
		set
		{
			userRegistrationCountryRequired = value;
		}
	}

	/// <summary>
	/// No backing field: the getter reads the header label on registerUserPage through
	/// LabelTextReader, so the value is whatever text that label currently shows.
	/// </summary>
	[Category("4. QLM License Wizard - User Registration")]
	[Description("Caption of the User Registration page")]
	[DefaultValue(typeof(string), "Enter your contact information below to register your license.")]
	public string QlmUserRegistrationCaption
	{
		get
		{
			return LabelTextReader.GetText(registerUserPage.headerLabel);
		}
		set
		{
			// Any exception from the write is swallowed, which leaves the label's previous text in
			// place and the getter still returning it.
			try
			{
				LabelTextWriter.SetText(registerUserPage.headerLabel, value);
			}
			catch
			{
			}
		}
	}

	[Category("4. QLM License Wizard - User Registration")]
	[Description("Title of the User Registration page")]
	[DefaultValue(typeof(string), "User Registration")]
	public string QlmUserRegistrationTitle
	{
		get
		{
			return LabelTextReader.GetText(registerUserPage.titleLabel);
		}
		set
		{
			try
			{
				LabelTextWriter.SetText(registerUserPage.titleLabel, value);
			}
			catch
			{
			}
		}
	}

	[Category("4. QLM License Wizard - User Registration")]
	[Description("Caption of the Register button")]
	[DefaultValue(typeof(string), "&Register")]
	public string QlmRegisterUserCaption
	{
		get
		{
			return LabelTextReader.GetText(registerUserPage.checkButton);
		}
		set
		{
			// The text is written before ResizeToFit runs with factor 1.25. This setter has no
			// try/catch, so an exception from either call reaches whoever assigned the property,
			// unlike the caption and title setters above.
			LabelTextWriter.SetText(registerUserPage.checkButton, value);
			ControlRefresher.ResizeToFit(this, registerUserPage.checkButton, 1.25);
		}
	}

	/// <summary>
	/// Hidden from the property grid and from designer code generation, while XmlAttribute makes
	/// XmlSerializer write it as an XML attribute rather than a child element.
	/// </summary>
	[Category("5. QLM License Properties")]
	[Description("Creation date of the settings file")]
	[XmlAttribute]
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public DateTime QlmCreationDateUtc
	{
		get
		{
			return creationDateUtc;
		}
		set
		{
			creationDateUtc = value;
		}
	}

	[Category("3. QLM License Wizard - Behavior Properties")]
	[Description("Defines the activation methods that the wizard should allow.")]
	[DefaultValue(typeof(int), "3")]
	public int QlmAllowedActivationMethods
	{
		get
		{
			return allowedActivationMethodFlags;
		}
		// Any int is stored without a range check. This field also backs
		// QlmEnableActivationByAuthorizationCode, so changing it here changes that property's
		// result.
		set
		{
			if (allowedActivationMethodFlags != value)
			{
				allowedActivationMethodFlags = value;
			}
		}
	}

	[Category("3. QLM License Wizard - Behavior Properties")]
	[Description("Allow offline activation of a trial license. This is only available as of QLM Engine Version 6.0.00.")]
	[DefaultValue(typeof(bool), "true")]
	public bool QlmAllowOfflineActivationOfTrialLicense
	{
		get
		{
			return allowOfflineTrialActivation;
		}
		set
		{
			if (allowOfflineTrialActivation != value)
			{
				allowOfflineTrialActivation = value;
			}
		}
	}

	[Category("3. QLM License Wizard - Behavior Properties")]
	[Description("Determines whether the wizard increments the activation count when a user activates a license.")]
	[XmlAttribute]
	[DefaultValue(typeof(EIncrementActivationCount), "2")]
	public EIncrementActivationCount QlmIncrementActivationCount
	{
		get
		{
			return incrementActivationCount;
		}
		set
		{
			incrementActivationCount = value;
		}
	}

	[Category("3. QLM License Wizard - Behavior Properties")]
	[Description("Automatically close the form when the user clicks the Finish or Cancel button")]
	[XmlAttribute]
	[DefaultValue(typeof(bool), "True")]
	public bool QlmCloseFormOnFinish
	{
		get
		{
			return closeFormOnFinish;
		}
		set
		{
			closeFormOnFinish = value;
			// In the designer only the field is updated. At run time FormCloser.Apply is also
			// called with this control, after the field already holds the new value.
			if (!DesignModeChecker.IsDesignMode(this))
			{
				FormCloser.Apply(this);
			}
		}
	}

	/// <summary>
	/// XmlIgnore keeps this derived view out of XML output, because its state already lives in
	/// allowedActivationMethodFlags, which QlmAllowedActivationMethods exposes.
	/// </summary>
	[Category("3. QLM License Wizard - Behavior Properties")]
	[Description("Enables online activation with an authorization code. To receive an authorization code, the user must enter his email address instead of the activation key. An email will then be sent to the email address with an authorization code.")]
	[XmlIgnore]
	[DefaultValue(typeof(bool), "True")]
	public bool QlmEnableActivationByAuthorizationCode
	{
		get
		{
			// The getter passes mask 2 and the current flags to FlagTester and reads no other
			// state.
			return FlagTester.HasFlag(2, allowedActivationMethodFlags);
		}
		set
		{
			// Only the bit with value 2 is touched and all other bits are kept. Example: flags 3
			// set to false gives 3 & ~2 = 1, and setting true again gives 1 | 2 = 3.
			if (value)
			{
				allowedActivationMethodFlags |= 2;
			}
			else
			{
				allowedActivationMethodFlags &= ~2;
			}
		}
	}

	[Category("3. QLM License Wizard - Behavior Properties")]
	[Description("When deactivating a license, determine whether the wizard should delete the activation key from the local system.")]
	[XmlAttribute]
	[DefaultValue(typeof(bool), "True")]
	public bool QlmDeleteActivationKeyWhenDeactivating
	{
		get
		{
			return deleteActivationKeyWhenDeactivating;
		}
		set
		{
			deleteActivationKeyWhenDeactivating = value;
		}
	}

	[Category("3. QLM License Wizard - Behavior Properties")]
	[Description("If the license was activated by email, display the email address instead of the Activation Key on the Activation Page.")]
	[XmlAttribute]
	[DefaultValue(typeof(bool), "False")]
	public bool QlmShowCustomerEmailInsteadOfActivationKey
	{
		get
		{
			return showCustomerEmailInsteadOfActivationKey;
		}
		set
		{
			showCustomerEmailInsteadOfActivationKey = value;
		}
	}

	[Category("3. QLM License Wizard - Behavior Properties")]
	[Description("Delays the intialization of the QLM Wizard control. You must explicitly call LoadSettings and PostInitialize after the wizard control is created.")]
	[XmlAttribute]
	[DefaultValue(typeof(bool), "False")]
	public bool QlmDelayInitialization
	{
		get
		{
			return delayInitialization;
		}
		set
		{
			delayInitialization = value;
		}
	}

	[Category("3. QLM License Wizard - Behavior Properties")]
	[Description("Verify the digital signature of a downloaded application update before installing it. It is strongly recommended to leave this enabled.")]
	[DefaultValue(typeof(bool), "True")]
	public bool QlmCheckForUpdatesVerifyTrust
	{
		get
		{
			return checkForUpdatesVerifyTrust;
		}
		set
		{
			// licenseDefinitionDirty is raised only on a real change, so assigning the current
			// value again leaves the flag as it was.
			if (checkForUpdatesVerifyTrust != value)
			{
				checkForUpdatesVerifyTrust = value;
				licenseDefinitionDirty = true;
			}
		}
	}

	[Category("3. QLM License Wizard - Behavior Properties")]
	[Description("When set, a downloaded application update must be signed by a certificate whose subject contains this value. Leave empty to accept any trusted Authenticode signature.")]
	[DefaultValue(typeof(string), "")]
	public string QlmCheckForUpdatesPinnedPublisher
	{
		get
		{
			return checkForUpdatesPinnedPublisher;
		}
		set
		{
			// The comparison goes through StringEqualityChecker. Only a reported difference stores
			// the value and raises licenseDefinitionDirty, the same rule as the verify-trust
			// setter.
			if (StringEqualityChecker.AreDifferent(checkForUpdatesPinnedPublisher, value))
			{
				checkForUpdatesPinnedPublisher = value;
				licenseDefinitionDirty = true;
			}
		}
	}

	[Category("2. QLM License Wizard - Image Properties")]
	[Description("Image displayed on the Download button of the Check For Updates popup (32x32)")]
	[XmlIgnore]
	[DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.deactivate_32x32_blue")]
	public Image QlmCheckForUpdatesDownloadImage
	{
		get
		{
			return checkForUpdatesDownloadImage;
		}
		set
		{
			Image image = value;
			// A null assignment is replaced with the image from DownloadImageProvider, so the
			// stored field takes that image instead of null.
			if (image == null)
			{
				image = DownloadImageProvider.GetImage();
			}
			checkForUpdatesDownloadImage = image;
		}
	}

	[Category("2. QLM License Wizard - Image Properties")]
	[Description("Image displayed on the Install button of the Check For Updates popup (32x32)")]
	[XmlIgnore]
	[DefaultValue(typeof(Image), "DorleNor.QlmControlResourceBitmaps.install_monitor_blue")]
	public Image QlmCheckForUpdatesInstallImage
	{
		get
		{
			return checkForUpdatesInstallImage;
		}
		set
		{
			Image image = value;
			// Uses the same null fallback as the download image, drawing on InstallImageProvider.
			if (image == null)
			{
				image = InstallImageProvider.GetImage();
			}
			checkForUpdatesInstallImage = image;
		}
	}

	[Category("1. QLM License Wizard - GUI Properties")]
	[Description("Message displayed when the license is a trial or a subscription license.")]
	[XmlAttribute]
	[DefaultValue(typeof(string), "")]
	public string QlmMessageTrialOrSubscription
	{
		// Shares messageTrial with QlmMessageTrial below, so setting either property changes what
		// both return.
		get
		{
			return messageTrial;
		}
		set
		{
			messageTrial = value;
		}
	}

	/// <summary>
	/// A second name for the same messageTrial field, with no category or description, and marked
	/// Visible for designer-generated code.
	/// </summary>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public string QlmMessageTrial
	{
		get
		{
			return messageTrial;
		}
		set
		{
			messageTrial = value;
		}
	}

	[Category("1. QLM License Wizard - GUI Properties")]
	[Description("Message displaying the number of remaining days.")]
	[DefaultValue(typeof(string), "{0} of {1} days remain for your license.")]
	[XmlAttribute]
	public string QlmMessageRemainingDays
	{
		get
		{
			return messageRemainingDays;
		}
		set
		{
			messageRemainingDays = value;
		}
	}

	[Category("1. QLM License Wizard - GUI Properties")]
	[Description("Message displaying that a license has expired.")]
	[DefaultValue(typeof(string), "")]
	[XmlAttribute]
	public string QlmMessageExpired
	{
		get
		{
			return messageExpired;
		}
		set
		{
			messageExpired = value;
		}
	}

	[Category("5. QLM License Properties")]
	[Description("Specifies the license key to use when the evaluation option is selected")]
	[DefaultValue(typeof(string), "")]
	public string QlmEvaluationLicenseKey
	{
		get
		{
			return evaluationLicenseKey;
		}
		set
		{
			// The key is stored before the try block, so it is kept even if loading or updating
			// the pages below throws and the exception is swallowed.
			evaluationLicenseKey = value;
			try
			{
				// WizardStateLoader.Load runs before the text boxes are written, and
				// WizardRefresher.Refresh runs last, after both boxes hold their new text.
				WizardStateLoader.Load(this);
				// When LicenseKeyValidator treats the value as empty, both boxes get string.Empty
				// instead of the raw value, so a null key never reaches them. Otherwise the same
				// key goes into both the online email box and the offline key box.
				if (LicenseKeyValidator.IsEmpty(value))
				{
					LabelTextWriter.SetText(onlineActivationPage.emailBox, string.Empty);
					LabelTextWriter.SetText(offlineActivationPage.KeyTextBox, string.Empty);
				}
				else
				{
					LabelTextWriter.SetText(onlineActivationPage.emailBox, value);
					LabelTextWriter.SetText(offlineActivationPage.KeyTextBox, value);
				}
				WizardRefresher.Refresh(this);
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
		get
		{
			return featuresDefinition;
		}
		set
		{
			featuresDefinition = value;
		}
	}

	[Category("1. QLM License Wizard - GUI Properties")]
	[Description("Background color of the control.")]
	[DefaultValue(typeof(Color), "255,18,32,62")]
	public Color QlmFormBackColor
	{
		get
		{
			return formBackColor;
		}
		set
		{
			try
			{
				// The field is set first, so the getter returns the new color even if a later page
				// update throws.
				formBackColor = value;
				// Only welcomePage is null-checked. An exception from any later call ends the try,
				// which skips the remaining pages and the layout update.
				if (welcomePage != null)
				{
					// On the welcome page the floating-license checkbox is also passed the color
					// through ForeColorSetter, before the page itself is colored.
					ForeColorSetter.SetColor(welcomePage.checkBoxFloatingLicense, value);
					PageBackColorSetter.SetColor(welcomePage, value);
				}
				PageBackColorSetter.SetColor(activationMethodPage, value);
				PageBackColorSetter.SetColor(onlineActivationPage, value);
				PageBackColorSetter.SetColor(offlineActivationPage, value);
				PageBackColorSetter.SetColor(deactivationPage, value);
				PageBackColorSetter.SetColor(floatingLicensePage, value);
				PageBackColorSetter.SetColor(registerUserPage, value);
				PageBackColorSetter.SetColor(eulaPage, value);
				PageBackColorSetter.SetColor(privacyPolicyPage, value);
				FormLayoutUpdater.Update(this);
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
			return formBackColor;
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
		// Reads and writes through HeaderColorReader and HeaderColorWriter with this control.
		// These are separate from the HeaderPanel helpers used by QlmFormHeaderBackColor.
		get
		{
			return HeaderColorReader.GetColor(this);
		}
		set
		{
			try
			{
				HeaderColorWriter.SetColor(this, value);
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
			// No backing field: the color lives on HeaderPanel itself, so the getter reflects any
			// direct change made to that panel.
			return PanelBackColorReader.GetColor(HeaderPanel);
		}
		set
		{
			try
			{
				PanelBackColorWriter.SetColor(HeaderPanel, value);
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
			// The header foreground is taken from statusLabel, so this property reads and sets
			// only that label's color.
			return LabelForeColorReader.GetColor(statusLabel);
		}
		set
		{
			try
			{
				LabelForeColorWriter.SetColor(statusLabel, value);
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
			// Reads LeftPanel directly. The setter paints LeftPanel first, then each page's own
			// left panel, and then updates the layout.
			return PanelBackColorReader.GetColor(LeftPanel);
		}
		set
		{
			try
			{
				PanelBackColorWriter.SetColor(LeftPanel, value);
				// As with the background color, only welcomePage is null-checked, and an exception
				// part-way through leaves the later pages unchanged.
				if (welcomePage != null)
				{
					PageLeftPanelColorSetter.SetColor(welcomePage, value);
				}
				PageLeftPanelColorSetter.SetColor(activationMethodPage, value);
				PageLeftPanelColorSetter.SetColor(onlineActivationPage, value);
				PageLeftPanelColorSetter.SetColor(offlineActivationPage, value);
				PageLeftPanelColorSetter.SetColor(deactivationPage, value);
				PageLeftPanelColorSetter.SetColor(floatingLicensePage, value);
				PageLeftPanelColorSetter.SetColor(registerUserPage, value);
				PageLeftPanelColorSetter.SetColor(eulaPage, value);
				PageLeftPanelColorSetter.SetColor(privacyPolicyPage, value);
				FormLayoutUpdater.Update(this);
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
			return PanelBackColorReader.GetColor(FooterPanel);
		}
		set
		{
			try
			{
				// After FooterPanel is painted, the form is asked to repaint. The ButtonPanel
				// blend computed by ApplyButtonBorderColor is not recomputed here, even though it
				// depends on the footer color.
				PanelBackColorWriter.SetColor(FooterPanel, value);
				FormRepaintInvoker.Invoke(this);
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Tints ButtonPanel with a per-channel mix of 55 percent borderColorButton and 45 percent
	/// FooterPanel's current back color. It returns early while ButtonPanel is null and swallows
	/// any exception.
	/// </summary>
	private void ApplyButtonBorderColor()
	{
		const double weight = 0.55;
		try
		{
			if (ButtonPanel == null)
			{
				return;
			}
			Color borderColor = borderColorButton;
			Color footerColor = PanelBackColorReader.GetColor(FooterPanel);
			// Each channel is a weighted average of two values from 0 to 255, so the result stays
			// within 0 to 255 and the cast truncates it. Example: border R 200 and footer R 9 give
			// 110 + 4.05 = 114.05, stored as 114. FromArgb with three components yields an opaque
			// color.
			int component1 = (int)(borderColor.R * weight + footerColor.R * (1 - weight));
			int component2 = (int)(borderColor.G * weight + footerColor.G * (1 - weight));
			int component3 = (int)(borderColor.B * weight + footerColor.B * (1 - weight));
			PanelBackColorWriter.SetColor(ButtonPanel, Color.FromArgb(component1, component2, component3));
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
		get
		{
			return 0;
		}
		set
		{
		}
	}
}
