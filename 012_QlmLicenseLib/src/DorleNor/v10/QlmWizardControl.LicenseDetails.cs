/*
 * Turns the configured license binding into a hardware identifier, builds a license string for a
 * product, shows a license-details popup, and runs activation through an authentication dialog, an
 * authorization code, basic authentication or a user/password form. GetBindingValue and
 * BuildLicenseString share the lastErrorMessage field: the MAC-address loop in BuildLicenseString
 * can store the MAC it stopped on there, and GetBindingValue then returns that stored value
 * instead of reading the hardware again. Each dialog created here gets the same theme values read
 * from this control before it is shown. ActivateByEmail reports its outcome only through the
 * activationResult and canClose fields.
 */
using System;
using System.Windows.Forms;
using QlmLicenseLib;

namespace DorleNor.v10
{
	public partial class QlmWizardControl : System.Windows.Forms.UserControl, System.ComponentModel.ISupportInitialize
	{
		/// <summary>
		/// Returns the identifier for the binding in effect. That binding is the control-wide
		/// licenseType, or, for PerFeature with a loaded license, the binding LicenseBindingReader
		/// reports for the product. An empty product falls back to the key from
		/// SelfHolder4422.GetActivationKey. The identifier is returned even when a reader produced
		/// an empty string.
		/// </summary>
		internal string GetBindingValue(string product)
		{
			QlmLicenseLib.ELicenseBinding binding = licenseType;
			string username = null, domain = null, domain2 = null, aspUser = null;

			string customharwareid = string.Empty;

			// When license is null, binding stays PerFeature. No case names PerFeature, so the
			// default case reads the computer name.
			if (licenseType == QlmLicenseLib.ELicenseBinding.PerFeature)
			{
				if (license != null)
				{
					if (LicenseKeyValidator.IsEmpty(product))
						product = SelfHolder4422.GetActivationKey(this);
					binding = LicenseBindingReader.GetBinding(license, product);
				}
			}

			switch (binding)
			{
				// UserDefined returns whatever computerID already holds, unchanged.
				case QlmLicenseLib.ELicenseBinding.UserDefined:
					customharwareid = computerID;
					break;
				case QlmLicenseLib.ELicenseBinding.MacAddress:
					// A non-empty lastErrorMessage holds the MAC that BuildLicenseString stored,
					// and it is returned in place of the full reading from MacAddressReader.
					if (LicenseKeyValidator.IsEmpty(lastErrorMessage))
						customharwareid = MacAddressReader.Read(hardware, true);
					else
						customharwareid = lastErrorMessage;
					break;
				case QlmLicenseLib.ELicenseBinding.VolumeSerialNumber:
					// The read is tried with one string-table argument first, and with the second
					// only when the first comes back empty. If both reads are empty, the result is
					// empty.
					customharwareid = VolumeSerialReader.Read(hardware, StringTable.Resolve(100209));
					if (LicenseKeyValidator.IsEmpty(customharwareid))
					{
						customharwareid = VolumeSerialReader.Read(hardware, StringTable.Resolve(98564));
					}
					break;
				case QlmLicenseLib.ELicenseBinding.SystemManagementBiosUuid:
					customharwareid = SmbiosUuidReader.Read(hardware);
					break;

				case QlmLicenseLib.ELicenseBinding.MotherBoardSerialNumber:
					customharwareid = MotherboardSerialReader.Read(hardware);
					break;
				case QlmLicenseLib.ELicenseBinding.QlmUniqueSystemIdentifier1:
					customharwareid = UniqueIdentifier1Reader.Read(hardware);
					break;
				case QlmLicenseLib.ELicenseBinding.QlmUniqueSystemIdentifier2:
					// username is filled by reference. Logging here depends on username rather
					// than on the returned identifier, unlike the cases below.
					customharwareid = UniqueIdentifier2Reader.Read(hardware, ref username);
					if (!LicenseKeyValidator.IsEmpty(username))
						EventLogger.Log(4, 175, StringTable.Resolve(98480), username);
					break;
				case QlmLicenseLib.ELicenseBinding.ActiveDirectoryComputerDomain:
					// From here on, each case logs only when the identifier itself is non-empty,
					// passing the by-reference value or a resolved string as detail.
					customharwareid = DomainNameReader.Read(hardware, ref domain2);
					if (!LicenseKeyValidator.IsEmpty(customharwareid))
					{
						EventLogger.Log(2, 5, StringTable.Resolve(98480), domain2);
					}
					break;
				case QlmLicenseLib.ELicenseBinding.ActiveDirectoryAppDomain:
					customharwareid = AppDomainReader.Read(hardware, ref domain);
					if (!LicenseKeyValidator.IsEmpty(customharwareid))
					{
						EventLogger.Log(2, 10, StringTable.Resolve(98480), domain);
					}
					break;
				case QlmLicenseLib.ELicenseBinding.LoggedInUser:
					customharwareid = LoggedInUserReader.Read(hardware, ref aspUser);
					if (!LicenseKeyValidator.IsEmpty(customharwareid))
					{
						EventLogger.Log(2, 150, StringTable.Resolve(98480), aspUser);
					}
					break;
				case QlmLicenseLib.ELicenseBinding.USBKey:
					customharwareid = UsbKeyReader.Read(hardware);
					if (!LicenseKeyValidator.IsEmpty(customharwareid))
					{
						EventLogger.Log(2, 155, StringTable.Resolve(98480), StringTable.Resolve(98471));
					}
					break;
                case QlmLicenseLib.ELicenseBinding.DockerContainer:
                    customharwareid = DockerIdReader.Read(hardware);
                    if (!LicenseKeyValidator.IsEmpty(customharwareid))
                    {
                        EventLogger.Log(2, 160, StringTable.Resolve(98480), StringTable.Resolve(98512));
                    }
                    break;
				case QlmLicenseLib.ELicenseBinding.ComputerName:
				default:
					// The computer name is also written back into computerID, so that field holds
					// the last name read.
					computerID = customharwareid = SelfHolder516.GetComputerName();
					break;
			}
			return customharwareid;
		}

		/// <summary>
		/// Returns an empty string when license is null. Otherwise it reads the product's
		/// activation key with binding None. For MacAddress binding with no MAC stored yet, it
		/// re-reads the key once per listed MAC while a reset is still pending.
		/// </summary>
		private string BuildLicenseString(QlmLicenseLib.QlmLicense license, string product, bool encryptLicenseKey, bool tamperProofLicenseKey)
		{
			int reset;
			char[] splitChar;
			string[] restrictedMacs; 
			int count;
			string mac;

			string customKey = string.Empty;
			if (license != null)
			{
				customKey = ActivationKeyReader.Read(license, product, ProductSettingsReader.Read(this, product), QlmLicenseLib.ELicenseBinding.None, encryptLicenseKey, tamperProofLicenseKey, true);

				// The reset count is re-read after every key read and passed to ResetChecker,
				// which decides whether the loop continues.
				reset = (int)SelfHolder502.GetResetCount(license);

				if (licenseType == QlmLicenseLib.ELicenseBinding.MacAddress)
				{
					if (LicenseKeyValidator.IsEmpty(lastErrorMessage))
                    {
                        // The list is semicolon-separated, and RemoveEmptyEntries drops blanks.
                        // For example, "a;;b;" yields two entries.
                        string macs = HardwareMacReader.Read(hardware, true);
                        splitChar = new char[] { ';' };

                        restrictedMacs = SelfHolder537.Split(macs, splitChar, StringSplitOptions.RemoveEmptyEntries);

                        mac = string.Empty;

                        // The loop runs while ResetChecker reports pending and MACs remain. With
                        // three MACs and pending never cleared, it runs three times and leaves mac
                        // as the third entry.
                        for (count = 0; ResetChecker.IsResetPending(this, reset) && count < restrictedMacs.Length; count++)
                        {
                            mac = restrictedMacs[count];

                            customKey = SelfHolder524.ReadKey(license, product, ProductSettingsReader.Read(this, product));
                            reset = (int)SelfHolder502.GetResetCount(license);
                        }

                        // The last MAC tried is stored in lastErrorMessage only when the pending
                        // state has cleared and the product is not reported released.
                        // GetBindingValue then returns it for MacAddress binding. With an empty
                        // list, mac stays empty and an empty string is stored.
                        if (!ResetChecker.IsResetPending(this, reset))
                        {
                            if (!SelfHolder511.IsProductReleased(license, SelfHolder510.GetProductName(license)))
                                lastErrorMessage = mac;
                        }
                    }
				}
			}

			return customKey;
		}

		/// <summary>
		/// The two checks are joined by OR, so the second call runs only when the first returns
		/// false.
		/// </summary>
		private bool IsFeatureEnabled(int releaseFlags)
		{
			return (cUtilities.isImpliedReleaseFlagSet(this, releaseFlags, 256) || cUtilities.isImpliedReleaseFlagSet(this, releaseFlags, 8));
		}

		/// <summary>
		/// The BundleProduct is filled only when an activation key is present. Without one, the
		/// freshly created details object is still passed to the popup.
		/// </summary>
		public virtual void DisplayLicenseDetails()
		{
			QlmLicenseLib.QlmLicense lic;
            BundleProduct details = BundleProductFactory.Create();

			if (!LicenseKeyValidator.IsEmpty(SelfHolder4422.GetActivationKey(this)))
			{
				details.activationKey = SelfHolder4422.GetActivationKey(this);
				details.expiryDate = LicenseExpiryDateReader.Read(license);

				string owner;
				// Without a stored user email, the owner text is formatted from the license owner
				// and date. With one, the email is used as it stands.
				if (LicenseKeyValidator.IsEmpty(UserEmailReader.Read(this)))
					owner = MessageFormatter2.Format(StringTable.Resolve(105166), LicenseOwnerReader.Read(license), LicenseDateReader.Read(license));
				else
					owner = UserEmailReader.Read(this);

				details.name = MessageFormatter2.Format(StringTable.Resolve(105158), LicenseeReader.Read(license), owner);
			
				// A count above 1 is taken from the current license. For 0 or 1, a new context is
				// created from license and loaded with the activation key, and that context's
				// count is used instead.
				if (ComputerKeyFormatter.GetLicenseCount(license) > 1)
				{
					details.numLicenses = ComputerKeyFormatter.GetLicenseCount(license);
				}
				else
				{
					lic = LicenseContextFactory.Create(license);
					LicenseLoader.Load(this, lic, SelfHolder4422.GetActivationKey(this), true, true);
					details.numLicenses = ComputerKeyFormatter.GetLicenseCount(lic);
				}

				BundleDetailsWriter.Fill(details, license, WizardSettingsReader.Read(this));
			}

			// The info object is styled with this control's theme before
			// BundleProductInfoViewer.Show displays it.
			QlmBundleProductInfo v = BundleProductInfoFactory.Create(details, true);
			PopupFormThemeApplier.ApplyStyle(v,
				BackColorReader.Read(this), ForeColorReader.Read(this), TextBackColorReader.Read(this), TextForeColorReader.Read(this),
				ButtonBackColorReader.Read(this), ButtonForeColorReader.Read(this), PanelBackColorReader.Read(this), PanelForeColorReader.Read(this),
				GridBackColorReader.Read(this), GridForeColorReader.Read(this), HoverColorReader.Read(this), HeaderColorReader.Read(this),
				HoverBackColorReader.Read(this), BorderColorReader.Read(this), LinkColorReader.Read(this),
				TitleFontReader.Read(this), BodyFontReader.Read(this), ButtonFontReader.Read(this),
				AccentColorReader.Read(this), ButtonHeightReader.Read(this), CornerRadiusReader.Read(this));
			BundleProductInfoViewer.Show(v);
		}

		/// <summary>
		/// Picks one route from the AuthProviderFlagsReader bits, checked in this order: 8 with
		/// stored settings, then 2 and 4 together, then 2 alone, then 4 alone. The first match
		/// wins. A successful route that yields a token leads to authorization-code activation.
		/// Basic authentication with no token sets canClose without activating.
		/// </summary>
		public virtual void ActivateByEmail(string email)
		{
			string customTitle;
			string challenge = null;
			bool success;
			QlmLicenseLib.EAuthProvider authProvider;
			string message;
			string username;
			string domain;
			System.Security.SecureString password;
			string tenant;
			System.Security.SecureString secret;
			string redirectUrl;
			QlmAuthenticationFrm d;

			// Cleared first, so a cancelled or failed route leaves no token from an earlier call.
			activationResult = string.Empty;
			customTitle = AuthTitleReader.Read(this);
			success = false;
			authProvider = QlmLicenseLib.EAuthProvider.Qlm;
			message = string.Empty;

			// All six settings come from the same section, and all pass the same challenge
			// variable by reference.
			username = SelfHolder165.GetSetting(license, string.Empty, StringTable.Resolve(103847), StringTable.Resolve(103930), ref challenge);
			domain = SelfHolder165.GetSetting(license, string.Empty, StringTable.Resolve(103847), StringTable.Resolve(103411), ref challenge);
			password = SecureStringConverter.Convert(SelfHolder165.GetSetting(license, string.Empty, StringTable.Resolve(103847), StringTable.Resolve(103917), ref challenge));
			tenant = SelfHolder165.GetSetting(license, string.Empty, StringTable.Resolve(103847), StringTable.Resolve(103460), ref challenge);
			secret = SecureStringConverter.Convert(SelfHolder165.GetSetting(license, string.Empty, StringTable.Resolve(103847), StringTable.Resolve(103893), ref challenge));
			redirectUrl = SelfHolder165.GetSetting(license, string.Empty, StringTable.Resolve(103847), StringTable.Resolve(103384), ref challenge);

            // Bit 8 applies only when at least one of username, domain or tenant is stored. With
            // all three empty, the later checks are tried.
            if (FlagTester.IsSet(AuthProviderFlagsReader.Read(this), 8)
                && !(LicenseKeyValidator.IsEmpty(username) && LicenseKeyValidator.IsEmpty(domain) && LicenseKeyValidator.IsEmpty(tenant)))
            {
                d = AuthenticationFormFactory.Create(this, license, TimeoutReader.Read(this), email, customTitle);

                PopupFormThemeApplier.ApplyStyle(d,
                    BackColorReader.Read(this), ForeColorReader.Read(this), TextBackColorReader.Read(this), TextForeColorReader.Read(this),
                    ButtonBackColorReader.Read(this), ButtonForeColorReader.Read(this), PanelBackColorReader.Read(this), PanelForeColorReader.Read(this),
                    GridBackColorReader.Read(this), GridForeColorReader.Read(this), HoverColorReader.Read(this), HeaderColorReader.Read(this),
                    HoverBackColorReader.Read(this), BorderColorReader.Read(this), LinkColorReader.Read(this),
                    TitleFontReader.Read(this), BodyFontReader.Read(this), ButtonFontReader.Read(this),
                    AccentColorReader.Read(this), ButtonHeightReader.Read(this), CornerRadiusReader.Read(this));

                // Only this route prefills the dialog with the stored settings and the two fixed
                // scope and resource strings.
                AuthFormUserSetter.Set(d, username);
                AuthFormScopeSetter.Set(d, StringTable.Resolve(108596));
                AuthFormDomainSetter.Set(d, domain);
                AuthFormPasswordSetter.Set(d, password);
                AuthFormResourceSetter.Set(d, StringTable.Resolve(108660));
                AuthFormTenantSetter.Set(d, tenant);
                AuthFormSecretSetter.Set(d, secret);
                AuthFormRedirectSetter.Set(d, redirectUrl);

                // Cancel returns before the form is disposed, with canClose unchanged and
                // activationResult still empty.
                if (DialogResultChecker.ShowDialog(d, this) == System.Windows.Forms.DialogResult.Cancel)
                {
                    // User cancelled
                    return;
                }

                success = AuthFormResultReader.IsSuccess(d);
                authProvider = AuthFormProviderReader.Read(d);
                activationResult = AuthFormTokenReader.Read(d);
                FormDisposer.Dispose(d);
            }
            else if (FlagTester.IsSet(AuthProviderFlagsReader.Read(this), 2) && FlagTester.IsSet(AuthProviderFlagsReader.Read(this), 4))
            {
                // With bits 2 and 4 both set, the same dialog opens without prefilled settings and
                // with null passed in place of the accent color.
                d = AuthenticationFormFactory.Create(this, license, TimeoutReader.Read(this), email, customTitle);

                PopupFormThemeApplier.ApplyStyle(d,
                    BackColorReader.Read(this), ForeColorReader.Read(this), TextBackColorReader.Read(this), TextForeColorReader.Read(this),
                    ButtonBackColorReader.Read(this), ButtonForeColorReader.Read(this), PanelBackColorReader.Read(this), PanelForeColorReader.Read(this),
                    GridBackColorReader.Read(this), GridForeColorReader.Read(this), HoverColorReader.Read(this), HeaderColorReader.Read(this),
                    HoverBackColorReader.Read(this), BorderColorReader.Read(this), LinkColorReader.Read(this),
                    TitleFontReader.Read(this), BodyFontReader.Read(this), ButtonFontReader.Read(this),
                    null, ButtonHeightReader.Read(this), CornerRadiusReader.Read(this));

                if (DialogResultChecker.ShowDialog(d, this) == System.Windows.Forms.DialogResult.Cancel)
                {
                    // User cancelled
                    return;
                }

                success = AuthFormResultReader.IsSuccess(d);
                authProvider = AuthFormProviderReader.Read(d);
                activationResult = AuthFormTokenReader.Read(d);
                FormDisposer.Dispose(d);
            }
            else if (FlagTester.IsSet(AuthProviderFlagsReader.Read(this), 2))
            {
                // Bit 2 alone: a challenge is requested for the email and then validated. The
                // message filled by KeyValidator is shown either in the authorization-code form or
                // in an error box.
                SelfHolder2502.RequestChallenge(license, TimeoutReader.Read(this), email, "", customTitle, ref challenge);
                QlmLicenseLib.ILicenseInfo licenseInfo = LicenseInfoFactory.Create();

                if (KeyValidator.Validate(license, challenge, ref licenseInfo, ref message))
                {
                    QlmAuthorizationCodeFrm authFrm = SelfHolder2512.CreateForm(message);

                    PopupFormThemeApplier.ApplyStyle(authFrm,
                        BackColorReader.Read(this), ForeColorReader.Read(this), TextBackColorReader.Read(this), TextForeColorReader.Read(this),
                        ButtonBackColorReader.Read(this), ButtonForeColorReader.Read(this), PanelBackColorReader.Read(this), PanelForeColorReader.Read(this),
                        GridBackColorReader.Read(this), GridForeColorReader.Read(this), HoverColorReader.Read(this), HeaderColorReader.Read(this),
                        HoverBackColorReader.Read(this), BorderColorReader.Read(this), LinkColorReader.Read(this),
                        TitleFontReader.Read(this), BodyFontReader.Read(this), ButtonFontReader.Read(this),
                        AccentColorReader.Read(this), ButtonHeightReader.Read(this), CornerRadiusReader.Read(this));

                    if (DialogResultChecker.ShowDialog(authFrm, this) == System.Windows.Forms.DialogResult.OK)
                    {
                        activationResult = SelfHolder2742.GetAuthorizationCode(authFrm);
                        // Success here depends only on a non-empty code. authProvider stays Qlm,
                        // so activation below uses the authorization-code path.
                        success = !LicenseKeyValidator.IsEmpty(activationResult);
                    }
                }
                else
                {
                    SelfHolder482.ShowMessage(this, message, SelfHolder2242.GetTitle(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else if (FlagTester.IsSet(AuthProviderFlagsReader.Read(this), 4))
            {
                // Bit 4 alone: activationResult stays empty, so a successful login reaches the
                // basic-authentication branch below.
                success = BasicAuthenticator.Authenticate(this, email, customTitle);
                authProvider = QlmLicenseLib.EAuthProvider.QlmBasicAuthentication;
            }

			// If no flag matched, success is still false and the method ends without changes.
			if (success)
			{
				if (!LicenseKeyValidator.IsEmpty(activationResult))
				{
					// When activation fails, canClose keeps its value and the method simply
					// returns.
					if (ActivationRunner.Activate(this, QlmLicenseLib.EActivationMethod.AuthorizationCode, email, string.Empty, null))
					{
						canClose = true;
						return;
					}
				}
				else if (authProvider == QlmLicenseLib.EAuthProvider.QlmBasicAuthentication)
				{
					canClose = true;
				}
			}
		}

		/// <summary>
		/// Shows the user/password form prefilled with username. Only an OK result runs
		/// basic-authentication activation with the user and password read back from the form. Any
		/// other result returns false.
		/// </summary>
		internal bool ActivateWithCredentials(string username, string product)
		{
			QlmUserPwdFrm d = default(QlmUserPwdFrm);

			bool success;

            success = false;

            d = UserPasswordFormFactory.Create(username);

            PopupFormThemeApplier.ApplyStyle(d,
                BackColorReader.Read(this), ForeColorReader.Read(this), TextBackColorReader.Read(this), TextForeColorReader.Read(this),
                ButtonBackColorReader.Read(this), ButtonForeColorReader.Read(this), PanelBackColorReader.Read(this), PanelForeColorReader.Read(this),
                GridBackColorReader.Read(this), GridForeColorReader.Read(this), HoverColorReader.Read(this), HeaderColorReader.Read(this),
                HoverBackColorReader.Read(this), BorderColorReader.Read(this), LinkColorReader.Read(this),
                TitleFontReader.Read(this), BodyFontReader.Read(this), ButtonFontReader.Read(this),
                AccentColorReader.Read(this), ButtonHeightReader.Read(this), CornerRadiusReader.Read(this));

            if (DialogResultChecker.ShowDialog(d, this) == System.Windows.Forms.DialogResult.OK)
			{
				success = ActivationRunner.Activate(this, QlmLicenseLib.EActivationMethod.BasicAuthentication, username, UserPasswordFormUserReader.Read(d), UserPasswordFormPasswordReader.Read(d));
			}
			return success;
		}

		/// <summary>
		/// The page is activated first, then the Next button caption is set, the button is resized
		/// with factor 1, and its visibility is set last.
		/// </summary>
		internal virtual void ShowPage(QlmWizardPage page, string buttonText, bool showButton)
		{
			PageActivator.Activate(this, page);

			LabelTextWriter.SetText(NextButton, buttonText);
			ControlRefresher.Resize(this, NextButton, 1d);
			ButtonVisibilitySetter.Set(NextButton, showButton);
		}

        public void AdjustButtonWidth(QlmButton button, double factor)
        {
            
        }
	}
}
