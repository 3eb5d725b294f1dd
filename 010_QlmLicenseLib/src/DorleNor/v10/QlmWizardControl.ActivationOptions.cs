/*
 * Holds the designer-facing option properties of the wizard control, in groups for license
 * behaviour, user registration, wizard behaviour, update-check images and messages. Most license
 * properties store the value in a field and, when a license object already exists, also pass it on
 * to that object, so a change at run time takes effect at once. Values set while license is null
 * stay only in the field. The two test-only simulation properties read back from the license once
 * it exists. The registration properties only store values, except two trial-key flags that
 * exclude each other and three captions that write straight to controls on the registration page.
 * Attributes decide which properties show in the property grid, which the designer writes to
 * generated code and which go into XML settings.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Serialization;

namespace DorleNor.v10
{
    public partial class QlmWizardControl : UserControl , System.ComponentModel.ISupportInitialize
    {
		/// <summary>
		/// The grid default is EFileCommonData, so the designer leaves this property out of
		/// generated code unless another location is chosen.
		/// </summary>
		[Description("Location where to store the license keys. Keys can be stored in a file on the end user system "
			+ "or in the registry. EFileCommonData stores the keys in the Windows CommonData folder (C:\\ProgramData) "
			+ "where the keys will be accessible to any user on the system.")]
		[Category("5. QLM License Properties")]
		[DefaultValue(typeof(QlmLicenseLib.EStoreKeysTo),"EFileCommonData")]
		public QlmLicenseLib.EStoreKeysTo QlmStoreKeysLocation
		{
			get
			{
				return storeKeysTo;
			}

			set
			{
				// The field is written first and unconditionally, so the chosen location is kept
				// even while license is null; the null check lets the property be assigned before
				// a license object exists.
				storeKeysTo = value;

				if(license != null)
					license.StoreKeysLocation = value;
			}
		}

		/// <summary>
		/// Hidden from the property grid, from designer-generated code and from XML serialization,
		/// so it can only be set from code at run time.
		/// </summary>
		[Description("Set the siumulated date time, for testing purposes")]
		[Category("5. QLM License Properties")]
		[XmlIgnore]
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public DateTime QlmSimulatedDate
		{
			get
			{
				// Once a license object exists, the getter reports the license's value rather than
				// the field, so a date changed directly on the license is what callers see here.
				if(license != null)
					return license.SimulatedDate;

				return simulatedDate;
			}

			set
			{
				// The field is still updated when a license exists, which keeps it in step with
				// the value pushed to the license.
				simulatedDate = value;

				if(license != null)
					license.SimulatedDate = value;
			}
		}

		/// <summary>
		/// Hidden in the same three ways as QlmSimulatedDate, so it never reaches saved settings or
		/// generated code.
		/// </summary>
		[Description("Simulates no internet connectivity, for testing purposes")]
		[Category("5. QLM License Properties")]
		[XmlIgnore]
		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public bool QlmSimulateNoConnectivity
		{
			get
			{
				// As with the simulated date, an existing license is the source for reads; the
				// field is only a fallback while license is null.
				if(license != null)
					return license.SimulateNoConnectivity;

				return simulateNoConnectivity;
			}

			set
			{
				simulateNoConnectivity = value;

				if(license != null)
					license.SimulateNoConnectivity = value;
			}
		}

		[Description("Change the default registry key where QLM stores license key information. This is strictly for permanent licenses and does not affect trial licenses.")]
		[Category("5. QLM License Properties")]
		[DefaultValueAttribute(typeof(string),"")]
		public string QlmOverrideKeyStoreRegistry
		{
			get
			{
				// The empty-string default means the designer writes nothing unless a registry key
				// is entered. The value is passed to the license unchanged, with no check here.
				return overrideKeyStoreRegistry;
			}

			set
			{
				overrideKeyStoreRegistry = value;

				if(license != null)
					license.OverrideKeyStoreRegistry = value;
			}
		}

		[Description("Option to specify whether the keys will be stored per user, per machine or both.")]
		[Category("5. QLM License Properties")]
		[DefaultValueAttribute(typeof(QlmLicenseLib.EStoreKeysOptions), "EStoreKeysPerUser")]
		public QlmLicenseLib.EStoreKeysOptions QlmStoreKeysOptions
		{
			get
			{
				// Unlike the two simulation properties, this getter and those of the later
				// license-backed properties read only their own field. A value changed directly on
				// the license object is therefore not reflected back here.
				return storeKeysOption;
			}

			set
			{
				storeKeysOption = value;

				if(license != null)
					license.StoreKeysOptions = value;
			}
		}

		[Description("Option to specify whether evaluation information will be stored per user or per machine.")]
		[Category("5. QLM License Properties")]
		[DefaultValueAttribute(typeof(bool), "True")]
		public bool QlmEvaluationPerUser
		{
			get
			{
				return evaluationPerUser;
			}

			set
			{
				evaluationPerUser = value;

				if(license != null)
					license.EvaluationPerUser = value;
			}
		}
		
		[Description("If a license key is stored both at the user level and the machine level, set this property to true to favor the key stored at the machine level.")]
		[Category("5. QLM License Properties")]
		[DefaultValueAttribute(typeof(bool), "False")]
		public bool QlmFavorMachineLevelLicenseKey
		{
			get
			{
				return favorMachineLevelLicenseKey;
			}

			set
			{
				favorMachineLevelLicenseKey = value;

				if(license != null)
					license.FavorMachineLevelLicenseKey = value;
			}
		}
		
		[Description("Option to support computer IDs with multibyte strings.")]
		[Category("5. QLM License Properties")]
		[DefaultValueAttribute(typeof(bool), "True")]
		public bool QlmEnableMultiByte
		{
			get
			{
				return enableMultiByte;
			}

			set
			{
				enableMultiByte = value;

				if(license != null)
					license.EnableMultiByte = value;
			}
		}
		
		[Description("Limits the number of instances of your app running on a Terminal Server to the number of floating seats defined in the license key.")]
		[Category("5. QLM License Properties")]
		[DefaultValueAttribute(typeof(bool), "False")]
		public bool QlmLimitTerminalServerInstances
		{
			get
			{
				return limitTerminalServerInstances;
			}

			set
			{
				limitTerminalServerInstances = value;

				if(license != null)
					license.LimitTerminalServerInstances = value;
			}
		}

		[Description("Validate the license on the server to check if it was revoked or if it's an illegal license.")]
		[Category("5. QLM License Properties")]
		[DefaultValueAttribute(typeof(bool), "False")]
		public bool QlmValidateLicenseOnServer
		{
			get
			{
				return validateLicenseOnServer;
			}

			set
			{
				validateLicenseOnServer = value;

				if(license != null)
					license.ValidateOnServer = value;
			}
		}
		
		/// <summary>
		/// The value is in minutes, so the default of 720 allows at most one server-side check
		/// every 12 hours.
		/// </summary>
		[Description("Limit the number of server-side validation requests to once every maxServerSideValidationFrequency minutes.")]
		[Category("5. QLM License Properties")]
		[DefaultValueAttribute(typeof(int), "720")]
		public int QlmMaxServerSideValidationFrequency
		{
			get
			{
				return maxServerSideValidationFrequency;
			}

			set
			{
				maxServerSideValidationFrequency = value;

				// Forwarded as given; this setter applies no lower or upper bound, so zero or
				// negative values reach the license unchanged.
				if(license != null)
					license.MaxServerSideValidationFrequency = value;
			}
		}

		[Description("Option to enable the QLM SOAP Extension.")]
		[Category("5. QLM License Properties")]
		[DefaultValueAttribute(typeof(bool), "True")]
		public bool QlmEnableSoapExtension
		{
			get
			{
				return enableSoapExtension;
			}

			set
			{
				enableSoapExtension = value;

				if(license != null)
					license.EnableSoapExtension = value;
			}
		}

		[Description("Option to enable the detection of the client locale to send it to the server. This will enable the server to respond in the client language.")]
		[Category("5. QLM License Properties")]
		[DefaultValueAttribute(typeof(bool), "True")]
		public bool QlmEnableClientLanguageDetection
		{
			get
			{
				return enableClientLanguageDetection;
			}

			set
			{
				enableClientLanguageDetection = value;

				if(license != null)
					license.EnableClientLanguageDetection = value;
			}
		}

		/// <summary>
		/// Milliseconds. The grid default of -1 is passed straight through to license.Timeout, and
		/// this setter applies no range check.
		/// </summary>
		[Description("The period to wait before timing out a call to the License Server (in milliseconds).")]
		[Category("5. QLM License Properties")]
		[DefaultValueAttribute(typeof(int), "-1")]
		public int QlmTimeout
		{
			get
			{
				return floatingLicenseCount;
			}

			set
			{
				floatingLicenseCount = value;

				if(license != null)
					license.Timeout = value;
			}
		}

		[Description("Allows validation of generic license keys.")]
		[Category("5. QLM License Properties")]
		[DefaultValue(typeof(bool), "False")]
		public bool QlmAllowGenericKeys
		{
			get
			{
				return isOnline;
			}

			set
			{
				isOnline = value;

				if (license != null)
					license.AllowGenericKeys = value;
			}
		}

		/// <summary>
		/// Both offline limits default to -1 and are forwarded as given; nothing in this file gives
		/// negative values a meaning of its own.
		/// </summary>
		[Description("The maximum number of days a user can go without contacting the License Server.")]
		[Category("5. QLM License Properties")]
		[DefaultValueAttribute(typeof(int), "-1")]
		public int QlmMaxDaysOffline
		{
			get
			{
				return maxDaysOffline;
			}

			set
			{
				maxDaysOffline = value;

				if(license != null)
					license.MaxDaysOffline = value;
			}
		}

		[Description("The maximum number of days a user with a trial license can go without contacting the License Server .")]
		[Category("5. QLM License Properties")]
		[DefaultValueAttribute(typeof(int), "-1")]
		public int QlmMaxDaysOfflineDuringTrial
		{
			get
			{
				return maxDaysOfflineDuringTrial;
			}

			set
			{
				maxDaysOfflineDuringTrial = value;

				if(license != null)
					license.MaxDaysOfflineDuringTrial = value;
			}
		}
		
		/// <summary>
		/// The getter returns false whatever was assigned, and the setter discards its value, so
		/// assigning this property has no effect. It is also hidden from the grid and from XML.
		/// </summary>
		[Description("Enable a timer that runs once per day and checks the maxDaysOffline property. If the timer detects that the maxDaysOffline was exceeded, it will throw an exception. You should enable this option only if your code can handle exceptions. If you do not handle the exception, the application will crash.")]
		[Category("5. QLM License Properties")]
		[DefaultValueAttribute(typeof(bool), "false")]
		[Browsable(false), XmlIgnore]
		public bool QlmMaxDaysOfflineTimerEnabled
		{
			get
			{
				return false;
			}

			set
			{
			}
		}
		
		/// <summary>
		/// The default is DoNothing; the chosen action is stored and forwarded to the license like
		/// the other license properties.
		/// </summary>
		[Description("Enable a timer that runs once per day and checks the maxDaysOffline property. If the timer detects that the maxDaysOffline was exceeded, it will trigger the selected action. You should enable the ThrowException option only if your code can handle exceptions. If you do not handle the exception, the application will crash.")]
		[Category("5. QLM License Properties")]
		[DefaultValueAttribute(typeof(QlmLicenseLib.EOfflinePeriodExceededAction), "DoNothing")]
		public QlmLicenseLib.EOfflinePeriodExceededAction QlmOfflinePeriodExceededAction
		{
			get
			{
				return offlinePeriodExceededAction;
			}

			set
			{
				offlinePeriodExceededAction = value;

				if(license != null)
					license.OfflinePeriodExceededAction = value;
			}
		}

		[Description("When evaluating the number of days left for a license, any time that is less than a day can either be rounded up to a day or ignored. The default is to round up to a day.")]
		[Category("5. QLM License Properties")]
		[DefaultValueAttribute(typeof(bool), "true")]
		public bool QlmExpiryDateRoundHoursUp
		{
			get
			{
				return expiryDateRoundHoursUp;
			}

			set
			{
				// Stored and forwarded in the same way as the settings above; this file does not
				// itself round any expiry values.
				expiryDateRoundHoursUp = value;
				if(license != null)
					license.ExpiryDateRoundHoursUp = value;
			}
		}

		[Description("When the user registration page is enabled, the wizard can automatically generate a trial key after the user is successfully registered on the server.")]
		[Category("4. QLM License Wizard - User Registration")]
		[DefaultValueAttribute(typeof(bool), "false")]
		public bool QlmGenerateTrialKeyAfterUserRegistration
		{
			get
			{
				return generateTrialKeyAfterUserRegistration;
			}

			set
			{
				generateTrialKeyAfterUserRegistration = value;
				// The generate and email flags exclude each other. Turning this one on clears the
				// email flag, while turning it off leaves the email flag as it is. Example: email
				// is true, then generate is set to true, giving generate true and email false.
				if(generateTrialKeyAfterUserRegistration)
					emailTrialKeyAfterUserRegistration = false;
			}
		}

		[Description("When the user registration page is enabled, the wizard can automatically send a request to the server to email a trial key after the user is successfully registered on the server.")]
		[Category("4. QLM License Wizard - User Registration")]
		[DefaultValueAttribute(typeof(bool), "false")]
		public bool QlmEmailTrialKeyAfterUserRegistration
		{
			get
			{
				return emailTrialKeyAfterUserRegistration;
			}

			set
			{
				emailTrialKeyAfterUserRegistration = value;
				// This mirrors the rule in QlmGenerateTrialKeyAfterUserRegistration. Both flags
				// may be false, but these two setters never leave both true.
				if(emailTrialKeyAfterUserRegistration)
					generateTrialKeyAfterUserRegistration = false;
			}
		}

		[Description("When the user clicks the Try button, if either QlmGenerateTrialKeyAfterUserRegistration or QlmEmailTrialKeyAfterUserRegistration is true, the wizard will generate a trial key after the user enters his contact information.")]
		[Category("4. QLM License Wizard - User Registration")]
		[DefaultValueAttribute(typeof(bool), "false")]
		public bool QlmUseTryButtonToCreateTrialKey
		{
			get
			{
				return useTryButtonToCreateTrialKey;
			}

			set
			{
				// A plain stored flag with no side effects. No check here ties it to the two
				// trial-key flags above.
				useTryButtonToCreateTrialKey = value;
			}
		}

		[Description("Allow the user to request another trial key even if he/she has already requested and activated a trial key once.")]
		[Category("4. QLM License Wizard - User Registration")]
		[DefaultValueAttribute(typeof(bool), "false")]
		public bool QlmAllowMultipleTrialKeyRequests
		{
			get
			{
				return allowMultipleTrialKeyRequests;
			}

			set
			{
				allowMultipleTrialKeyRequests = value;
			}
		}

		[Description("Select which features are enabled for the automatically generated trial key. "
			+ "Enter a semicolon separated list of feature sets and their corresponding values. Example: 0:1;1:2;2:3;3:7 "
			+ "enables feature 1 in feature set 0, feature 2 in feature set 1, feature  1 + 2(3) in feature set 4 and features 1 + 2 + 4(7) in feature set 3.")]
		[Category("4. QLM License Wizard - User Registration")]
		[DefaultValueAttribute(typeof(string), "")]
		public string QlmTrialKeyFeatures
		{
			get
			{
				return trialKeyFeatures;
			}

			set
			{
				// Stored verbatim. The setter neither parses nor checks the set:value list, so a
				// malformed or null string is kept as given.
				trialKeyFeatures = value;
			}
		}

		[Description("Specify additional custom arguments to send to the server when generating a key on the server. Example: &is_maintplan=true")]
		[Category("4. QLM License Wizard - User Registration")]
		[DefaultValueAttribute(typeof(string), "")]
		public string QlmTrialKeyArgs
		{
			get
			{
				return trialKeyArgs;
			}

			set
			{
				// Kept as raw text, with no encoding or validation in this setter.
				trialKeyArgs = value;
			}
		}

		[Description("Specify the User Group to set when generating a trial license key.")]
		[Category("4. QLM License Wizard - User Registration")]
		[DefaultValueAttribute(typeof(string), "")]
		public string QlmTrialKeyUserGroup
		{
			get
			{
				return trialKeyUserGroup;
			}

			set
			{
				trialKeyUserGroup = value;
			}
		}

		[Description("Specify the User Data to set when generating a trial license key.")]
		[Category("4. QLM License Wizard - User Registration")]
		[DefaultValueAttribute(typeof(string), "")]
		public string QlmTrialKeyUserData
		{
			get
			{
				return trialKeyUserData;
			}

			set
			{
				trialKeyUserData = value;
			}
		}

		[Description("Set the duration of the trial in days. This property controls the duration of the trial when using QlmEmailTrialKeyAfterUserRegistration. When using QlmGenerateTrialKeyAfterUserRegistration, the duration is controlled via the server property trialDuration.")]
		[Category("4. QLM License Wizard - User Registration")]
		[DefaultValueAttribute(typeof(int), "30")]
		public int QlmTrialKeyDuration
		{
			get
			{
				return trialKeyDuration;
			}

			set
			{
				// A number of days; no bound is enforced here, so zero or negative values are
				// stored as given.
				trialKeyDuration = value;
			}
		}

		[Description("Set the email template to use when emailing the trial key to the user")]
		[Category("4. QLM License Wizard - User Registration")]
		[DefaultValueAttribute(typeof(string), "Customer.TrialRequest")]
		public string QlmTrialKeyEmailTemplate
		{
			get
			{
				return trialKeyEmailTemplate;
			}

			set
			{
				trialKeyEmailTemplate = value;
			}
		}

		/// <summary>
		/// The five ...Required flags only store values; nothing in this file reads them or
		/// enforces them on the registration page.
		/// </summary>
		[Description("Specify whether the Fullname is required when registering a user.")]
		[Category("4. QLM License Wizard - User Registration")]
		[DefaultValueAttribute(typeof(bool), "false")]
		public bool QlmUserRegistrationFullNameRequired
		{
			get
			{
				return userRegistrationFullNameRequired;
			}

			set
			{
				userRegistrationFullNameRequired = value;
			}
		}

		[Description("Specify whether the Email is required when registering a user.")]
		[Category("4. QLM License Wizard - User Registration")]
		[DefaultValueAttribute(typeof(bool), "false")]
		public bool QlmUserRegistrationEmailRequired
		{
			get
			{
				return userRegistrationEmailRequired;
			}

			set
			{
				userRegistrationEmailRequired = value;
			}
		}

		[Description("Specify whether the Company is required when registering a user.")]
		[Category("4. QLM License Wizard - User Registration")]
		[DefaultValueAttribute(typeof(bool), "false")]
		public bool QlmUserRegistrationCompanyRequired
		{
			get
			{
				return userRegistrationCompanyRequired;
			}

			set
			{
				userRegistrationCompanyRequired = value;
			}
		}

		[Description("Specify whether the Phone is required when registering a user.")]
		[Category("4. QLM License Wizard - User Registration")]
		[DefaultValueAttribute(typeof(bool), "false")]
		public bool QlmUserRegistrationPhoneRequired
		{
			get
			{
				return userRegistrationPhoneRequired;
			}

			set
			{
				userRegistrationPhoneRequired = value;
			}
		}

		[Description("Specify whether the Country is required when registering a user.")]
		[Category("4. QLM License Wizard - User Registration")]
		[DefaultValueAttribute(typeof(bool), "false")]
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

		[Description("Caption of the User Registration page")]
		[Category("4. QLM License Wizard - User Registration")]
		[DefaultValueAttribute(typeof(string), "Enter your contact information below to register your license.")]
		public string QlmUserRegistrationCaption
		{
			get
			{
				// Reads the label text directly instead of a field, so the caption exists only in
				// the registration page's control. This getter has no try/catch.
				return registerUserPage.descriptionLabel.Text;
			}

			set
			{
				// Any exception raised while assigning the text is caught and ignored, so a failed
				// assignment does not reach the caller or stop designer load.
				try { registerUserPage.descriptionLabel.Text = value; }
				catch(Exception)
				{
					//Unable to set caption
				}
			}
		}
		
		[Description("Title of the User Registration page")]
		[Category("4. QLM License Wizard - User Registration")]
		[DefaultValueAttribute(typeof(string), "User Registration")]
		public string QlmUserRegistrationTitle
		{
			get
			{
				// Like the caption, the title lives only in the page's label and is read from it
				// on every get.
				return registerUserPage.titleLabel.Text;
			}

			set
			{
				try { registerUserPage.titleLabel.Text = value; }
				catch(Exception)
				{
					//Unable to set title
				}
			}
		}

		[Description("Caption of the Register button")]
		[Category("4. QLM License Wizard - User Registration")]
		[DefaultValueAttribute(typeof(string), "&Register")]
		public string QlmRegisterUserCaption
		{
			get
			{
				return registerUserPage.trialButton.Text;
			}
			
			set
			{
				// The text must be set before scaling so ButtonScaler.ScaleToCaption works with
				// the new caption. Unlike the two properties above, this setter has no try/catch,
				// so an exception reaches the caller.
				registerUserPage.trialButton.Text = value;
				ButtonScaler.ScaleToCaption(this, registerUserPage.trialButton, 1.25);
			}
		}

		/// <summary>
		/// XmlAttribute writes this value as an attribute when settings are saved to XML, while the
		/// other two attributes keep it out of the grid and out of designer code.
		/// </summary>
		[Description("Creation date of the settings file")]
		[Category("5. QLM License Properties")]
		[XmlAttribute]
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.DateTime QlmCreationDateUtc
		{
			get
			{
				return lastCheckTime;
			}

			set
			{
				lastCheckTime = value;
			}
		}

		/// <summary>
		/// Treated as a bit set: QlmEnableActivationByAuthorizationCode reads and writes the bit
		/// with value 2 in this same number. With the default of 3 that flag reads true, and
		/// turning it off leaves 1.
		/// </summary>
		[Description("Defines the activation methods that the wizard should allow.")]
		[Category("3. QLM License Wizard - Behavior Properties")]
		[DefaultValue(typeof(int), "3" )]
		public int QlmAllowedActivationMethods
		{
			get
			{
				return maxRetries;
			}
			
			set
			{
				// The comparison only skips a redundant write; no event or dirty flag is raised
				// either way.
				if( maxRetries != value )
				{
					maxRetries = value;
				}
			}
		}

		[Description("Allow offline activation of a trial license. This is only available as of QLM Engine Version 6.0.00.")]
		[Category("3. QLM License Wizard - Behavior Properties")]
		[DefaultValue(typeof(bool), "true" )]
		public bool QlmAllowOfflineActivationOfTrialLicense
		{
			get
			{
				return retryEnabled;
			}
			
			set
			{
				// As above, the inequality test only avoids rewriting an equal value; the property
				// has no other side effect.
				if( retryEnabled != value )
				{
					retryEnabled = value;
				}
			}
		}
		
		/// <summary>
		/// The grid default is given as the string "2", which the designer converts through the
		/// enum's type converter to the member with that numeric value.
		/// </summary>
		[Description("Determines whether the wizard increments the activation count when a user activates a license.")]
		[Category("3. QLM License Wizard - Behavior Properties")]
		[XmlAttribute]
		[DefaultValueAttribute(typeof(QlmLicenseLib.EIncrementActivationCount), "2")]
		public QlmLicenseLib.EIncrementActivationCount QlmIncrementActivationCount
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

		[Description("Automatically close the form when the user clicks the Finish or Cancel button")]
		[Category("3. QLM License Wizard - Behavior Properties")]
		[XmlAttribute]
		[DefaultValue(typeof(bool), "True")]
		public bool QlmCloseFormOnFinish
		{
			get
			{
				return showHelp;
			}
			
			set
			{
				// The flag is stored before the checks run.
				showHelp = value;

				// On every assignment, even one that repeats the current value,
				// DesignModeChecker.RunDesignTimeValidations runs whenever
				// LicenseStateChecker3.Check returns false for this control.
				if(!LicenseStateChecker3.Check(this))
					DesignModeChecker.RunDesignTimeValidations(this);
			}
		}
		
		[Description("Enables online activation with an authorization code. To receive an authorization code, the user must enter his email address instead of the activation key. An email will then be sent to the email address with an authorization code.")]
		[Category("3. QLM License Wizard - Behavior Properties")]
		[XmlIgnore]
		[DefaultValue(typeof(bool), "True" )]
		public bool QlmEnableActivationByAuthorizationCode
		{
			get
			{
				// Shares its storage with QlmAllowedActivationMethods. XmlIgnore keeps it out of
				// XML, so this bit is saved only as part of that number.
				return (maxRetries & 2) == 2;
			}

			set
			{
				// Setting true ORs in 2 and setting false masks it out, leaving other bits alone.
				// Example: 1 becomes 3, and 3 becomes 1.
				if(value)
					maxRetries |= 2;
				else
					maxRetries &= ~2;
			}
		}

		[Description("When deactivating a license, determine whether the wizard should delete the activation key from the local system.")]
		[Category("3. QLM License Wizard - Behavior Properties")]
		[XmlAttribute]
		[DefaultValueAttribute(typeof(bool), "True")]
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

		[Description("If the license was activated by email, display the email address instead of the Activation Key on the Activation Page.")]
		[Category("3. QLM License Wizard - Behavior Properties")]
		[XmlAttribute]
		[DefaultValueAttribute(typeof(bool), "False")]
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

		[Description("Delays the intialization of the QLM Wizard control. You must explicitly call LoadSettings and PostInitialize after the wizard control is created.")]
		[Category("3. QLM License Wizard - Behavior Properties")]
		[XmlAttribute]
		[DefaultValueAttribute(typeof(bool), "False")]
		public bool QlmDelayInitialization
		{
			get
			{
				// Serialized as an XML attribute and returned straight from its field. The setter
				// has no side effect, so assigning it does not itself start or skip any
				// initialization.
				return initialized;
			}
			
			set
			{
				initialized = value;
			}
		}

		[Description("Verify the digital signature of a downloaded application update before installing it. It is strongly recommended to leave this enabled.")]
		[Category("3. QLM License Wizard - Behavior Properties")]
		[DefaultValue(typeof(bool), "True")]
		public bool QlmCheckForUpdatesVerifyTrust
		{
			get
			{
				return checkForUpdatesVerifyTrust;
			}

			set
			{
				// Only a real change marks licenseDefinitionDirty, so assigning the current value
				// again leaves the dirty flag as it was.
				if(checkForUpdatesVerifyTrust != value)
				{
					checkForUpdatesVerifyTrust = value;
					licenseDefinitionDirty = true;
				}
			}
		}

		[Description("When set, a downloaded application update must be signed by a certificate whose subject contains this value. Leave empty to accept any trusted Authenticode signature.")]
		[Category("3. QLM License Wizard - Behavior Properties")]
		[DefaultValue(typeof(string), "")]
		public string QlmCheckForUpdatesPinnedPublisher
		{
			get
			{
				return checkForUpdatesPinnedPublisher;
			}

			set
			{
				// The string != test is ordinal. A change of letter case alone, or a switch
				// between null and the empty string, counts as a change and marks the definition
				// dirty.
				if(checkForUpdatesPinnedPublisher != value)
				{
					checkForUpdatesPinnedPublisher = value;
					licenseDefinitionDirty = true;
				}
			}
		}

		#region images
		[Description("Image displayed on the Download button of the Check For Updates popup (32x32)")]
		[Category("2. QLM License Wizard - Image Properties")]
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
				// Null is never stored. Assigning null loads the image from
				// DefaultDownloadImageProvider instead, so callers can assign null to get the
				// default picture back.
				checkForUpdatesDownloadImage = (value==null)?(DefaultDownloadImageProvider.GetImage()):(value);
			}
		}
	
		[Description("Image displayed on the Install button of the Check For Updates popup (32x32)")]
		[Category("2. QLM License Wizard - Image Properties")]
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
				// Same rule as the download image, with DefaultInstallImageProvider supplying the
				// replacement when null is assigned.
				checkForUpdatesInstallImage = (value==null)?(DefaultInstallImageProvider.GetImage()):(value);
			}
		}
		#endregion images

		#region messages
		[Description("Message displayed when the license is a trial or a subscription license.")]
		[Category("1. QLM License Wizard - GUI Properties")]
		[XmlAttribute]
		[DefaultValue(typeof(string), "")]
		public string QlmMessageTrialOrSubscription
		{
			get
			{
				return messageTrial;
			}

			set
			{
				// The empty-string default is stored as given; no formatting or fallback text is
				// applied here.
				messageTrial = value;
			}
		}

		/// <summary>
		/// An alias with no Description or Category that forwards both ways to
		/// QlmMessageTrialOrSubscription, so both names always read the same value. Visible
		/// serialization makes the designer write it to generated code as well.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string QlmMessageTrial
		{
			get
			{
				return QlmMessageTrialOrSubscription;
			}

			set
			{
				QlmMessageTrialOrSubscription = value;
			}
		}

		[Description("Message displaying the number of remaining days.")]
		[Category("1. QLM License Wizard - GUI Properties")]
		[DefaultValue( typeof(string), "{0} of {1} days remain for your license.")]
		[XmlAttribute]
		public string QlmMessageRemainingDays
		{
			get
			{
				// The default pattern holds placeholders {0} and {1}. This property only stores
				// the string, so a replacement with different placeholders is accepted without any
				// check.
				return messageRemainingDays;
			}

			set
			{
				messageRemainingDays = value;
			}
		}
		
		[Description("Message displaying that a license has expired.")]
		[Category("1. QLM License Wizard - GUI Properties")]
		[DefaultValue(typeof(string), "")]
		[XmlAttribute]
		public string QlmMessageExpired
		{
			get
			{
				// Stored and returned unchanged, with the same empty-string default as the trial
				// message.
				return messageExpired;
			}

			set
			{
				messageExpired = value;
			}
		}
		#endregion messages
	}
}
