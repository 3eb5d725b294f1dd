/*
 * Manages this wizard control's page history and button handlers, and loads, checks and activates
 * a floating license stored in a database or license file. NavigateToPage keeps currentPage and
 * navigationStack in step and sets Back visibility from the stack depth. TryLoadFloatingLicense
 * first runs TryValidateKey on the path, then opens or creates the floatingLicense object, loads
 * its slots, and activates it. It records the outcome in isActivated, isFloatingActive,
 * activationKey and lastError. GetActivationStatus dereferences floatingLicense without a check,
 * so it needs one of the load or validate methods to have set it first.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DorleNor.v10
{
	public partial class QlmWizardControl : UserControl, ISupportInitialize
	{
		/// <summary>
		/// Removes only the first entry that is the same object as control, not the entries after
		/// it. Breaking right after Remove keeps the foreach from touching the changed list, and
		/// any exception is swallowed, so a missing page leaves the stack unchanged.
		/// </summary>
		private void TrimHistoryAfter(QlmWizardPage control)
		{
			try
			{
				foreach (QlmWizardPage pg in navigationStack)
				{
					if (ReferenceEquals(pg, control))
					{
						navigationStack.Remove(pg);
						break;
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Called by the active page to find and display a different page.
		/// </summary>
		/// <param name="idx">Index of the page we want to render</param>
		/// <returns>The QlmWizardPanel containing the page</returns>
		internal QlmWizardPage NavigateToPage(int idx)
		{
			if (currentPageIndex2 != idx)
			{
				currentPageIndex2 = idx;
			}
			// pageList[idx] is not range-checked, so an index outside pageList throws here. The
			// stored entry may still be null, which the null check below allows for.
			currentPage = pageList[idx];

			// The page is pushed only when it differs from the top entry, so returning to the page
			// already shown adds no duplicate. For example, stack [A] then B gives [A, B]; B again
			// still gives [A, B].
			if (navigationStack.Count == 0)
				navigationStack.Add(pageList[idx]);
			else if (navigationStack[navigationStack.Count - 1] != pageList[idx])
				navigationStack.Add(pageList[idx]);

			// With [A, B] the count is 2, so Back shows; a single entry hides it.
			BackButtonVisible = navigationStack.Count > 1;

			if (currentPage != null)
			{
				currentPage.OnUpdatePage();
				currentPage.Enabled = true;
				currentPage.InvalidateDisplay();
			}
			return currentPage;
		}

		#region Internal Events

		/// <summary>
		/// Changes the page back to something previously selected.
		/// </summary>
		/// <param name="sender">button</param>
		/// <param name="e">args</param>
		private void OnCancelClick(object sender, EventArgs e)
		{
			BackPage();
		}

		private void OnPageShown(object sender, EventArgs e)
		{
		}

		private void OnPageHidden(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Cancels the wizard
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnParentFormLoad(object sender, EventArgs e)
		{
			// Nothing happens at design time. At run time a registered closeHandler takes priority
			// over closing the parent form, and that form is closed only when CanCloseParentForm
			// allows it.
			if (DesignMode)
				return;

			if (null != closeHandler)
				closeHandler();
			else if (CanCloseParentForm)
			{
				try
				{
					((Form)GetForm(this)).Close();
				}
				catch
				{
				}
			}
		}

		private void OnMinimizeForm(object sender, EventArgs e)
		{
			try
			{
				((Form)GetForm(this)).WindowState = FormWindowState.Minimized;
			}
			catch
			{
			}
		}

		private void OnNextClick(object sender, EventArgs e)
		{
			if (null != currentPage)
			{
				// A page with HelpTopicID 0 shows its own help and returns. Any other topic ID, or
				// no current page, falls through to the shared Utility help.
				if (currentPage.HelpTopicID == 0)
				{
					currentPage.ShowHelp();
					return;
				}
			}
			Utility.ShowHelp(this, sender, e);
		}
		#endregion

		#region Helper Functions
		/// <summary>
		/// Returns true without doing anything when floating licensing is off or no floatingLicense
		/// has been loaded. Otherwise Activate runs only until it first succeeds.
		/// </summary>
		private bool EnsureActivated()
		{
			if (!IsFloatingLicenseEnabled)
				return true;
			if (floatingLicense != null)
			{
				if (!isActivated)
					isActivated = floatingLicense.Activate(activationKey, computerKey, Utility.GetComputerKey(this, computerKey));
				// Save runs on every call, whether or not activation succeeded.
				floatingLicense.Save(license.PrivateKey, activationKey, floatingLicenseDbPath);
				return isActivated;
			}
			return true;
		}

		/// <summary>
		/// errorMessage is filled only for an empty path. The other failures set lastError and show
		/// or clear UI errors instead, leaving errorMessage empty. Paths that
		/// Utility.IsDatabaseFile rejects skip every check and return true.
		/// </summary>
		private bool TryValidateKey(string floatingLicenseDbPath, out string errorMessage)
		{
			errorMessage = string.Empty;
			bool result = true;

			if (string.IsNullOrEmpty(floatingLicenseDbPath))
			{
				errorMessage = CommonStrings.EnterFloatingLicenseDbPath;
				return false;
			}
			// The expanded path stays local to this method; the caller keeps its own unexpanded
			// string.
			floatingLicenseDbPath = Environment.ExpandEnvironmentVariables(floatingLicenseDbPath);

			if (Utility.IsDatabaseFile(this, floatingLicenseDbPath))
			{
				if (!floatingLicenseDbPath.StartsWith(StringTable.Resolve(121947)))
				{
					string lastPath = string.Empty;

					try
					{
						// A stored setting keyed by this path replaces it for the file check
						// below. If the lookup throws or returns nothing, the user is asked
						// instead.
						lastPath = Settings.GetString(this, floatingLicenseDbPath);
					}
					catch
					{
					}

					if (string.IsNullOrEmpty(lastPath))
					{
						// Answering No fails the check. Answering Yes continues with the path as
						// entered.
						if (MessageBox.Show(this, CommonStrings.UseLastFloatingDbPath, CommonStrings.ErrorCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
						{
							lastError = CommonStrings.UseLastFloatingDbPath;
							Utility.SetError(this, null, null);
							return false;
						}
					}
					else
						floatingLicenseDbPath = lastPath;
				}

				if (!File.Exists(floatingLicenseDbPath))
				{
					string message = string.Format(CommonStrings.DbFileNotFoundText, floatingLicenseDbPath);
					lastError = message;
					Utility.SetError(this, null, null);
					Message.Q_MessageBox(this, message, CommonStrings.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
					return false;
				}
			}

			return result;
		}

		/// <summary>
		/// Resets isFloatingActive before any checks, so every early return leaves it false.
		/// </summary>
		internal bool TryLoadFloatingLicense(string floatingLicenseDbPath, out string errorMessage)
		{
			bool result = false;

			isFloatingActive = false;
			QlmLicenseLib.QlmLogger.WriteLog(4, 180, StringTable.Resolve(121756), string.Format(StringTable.Resolve(120116), floatingLicenseDbPath));
			errorMessage = string.Empty;

			if (!TryValidateKey(floatingLicenseDbPath, out errorMessage))
				return false;

			// A selected database gets an access-backed license built with its password and
			// database type. Anything else is treated as a file, which is created from
			// Utility.FloatingLicenseTemplate if it does not exist yet.
			if (Utility.IsFloatingLicenseDatabaseSelected(this, floatingLicenseDbPath))
			{
				floatingLicense = QlmLicenseLib.QlmUtility.CreateOrGetAccessFloatingLicense(floatingLicenseDbPath, floatingDbPassword, Utility.GetDatabaseType(this, floatingLicenseDbPath), license, computerID);
			}
			else
			{
				if (!File.Exists(floatingLicenseDbPath))
				{
					try
					{
						QlmLicenseLib.QlmFloatingBase.CreateFloatingLicense(Utility.FloatingLicenseTemplate, floatingLicenseDbPath);
						QlmLicenseLib.QlmLogger.WriteLog(4, 185, StringTable.Resolve(121756), string.Format(StringTable.Resolve(120077), floatingLicenseDbPath));
					}
					catch (Exception ex)
					{
						errorMessage = ex.Message;
						MessageBox.Show(this, ex.Message, Utility.GetCaption(this), MessageBoxButtons.OK, MessageBoxIcon.Error);
						return false;
					}
				}

				floatingLicense = QlmLicenseLib.QlmFloatingBase.CreateOrGetAccessFloatingLicense(computerID, floatingLicenseDbPath, "", license);
			}

			// Only after slots load is the path stored on the control, so a failed open leaves the
			// previous floatingLicenseDbPath in place.
			floatingLicense.LoadFloatingComputerSlots(false);
			this.floatingLicenseDbPath = floatingLicenseDbPath;
			String errorText = string.Empty;

			try
			{
				// registerDatabase starts from the admin check and is forced true below when the
				// license has no features schema.
				bool registerDatabase = IsRunAsAdmin(this);
				string featuresSchema, licenseID, productName, licenseKey, userData, productVersion;
				if (Utility.GetFloatingLicenseInfo(floatingLicense, out featuresSchema, out licenseID, out productName, out licenseKey, out userData, out productVersion))
				{
					// Both a product name and a license key are needed to mark the license
					// activated. Otherwise Reset is set.
					if (!string.IsNullOrEmpty(productName) && !string.IsNullOrEmpty(licenseKey))
					{
						isActivated = true;
						QlmLicenseLib.QlmLogger.WriteLog(4, 190, StringTable.Resolve(121756), string.Format(StringTable.Resolve(120162), productName, licenseID));
					}
					else
					{
						QlmLicenseLib.QlmLogger.WriteLog(4, 190, StringTable.Resolve(121756), string.Format(StringTable.Resolve(119864), licenseID));
						Reset = true;
					}

					if (!string.IsNullOrEmpty(featuresSchema))
					{
						isFloatingActive = true;
					}
					else
						registerDatabase = true;
				}

				if (isActivated && isFloatingActive)
					IsRunAsAdmin(this);

				bool activated;
				// On success the activation key is read only when the call reports it activated.
				// Registration happens only when running as admin.
				if (Utility.ActivateFloatingLicense2(floatingLicense, floatingLicenseDbPath, floatingDbPassword, registerDatabase, out activated, out errorText))
				{
					if (activated)
						activationKey = Utility.GetActivationKey(floatingLicense);
					if (IsRunAsAdmin(this))
						Utility.RegisterDatabase(this);
					result = true;

					errorMessage = CommonStrings.ActivationSuccessful;
					lastError = errorMessage;
					isFloatingActive = result;
					Utility.SetError(this, null, null);
				}
				else
				{
					errorMessage = CommonStrings.DbCommunicationError + errorText;
					lastError = errorMessage;
					Utility.SetError(this, null, null);
				}
			}
			catch (Exception ex)
			{
				lastError = ex.Message;
				Utility.SetError(this, null, null);
				Message.Q_MessageBox(this, ex.Message, CommonStrings.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
				errorMessage = ex.Message;
			}

			// Whatever the earlier branches set, the final value of isFloatingActive is this
			// method's return value.
			isFloatingActive = result;
			return result;
		}

		/// <summary>
		/// Opens floatingLicense the same way as TryLoadFloatingLicense but never creates a file
		/// and never registers the database. It returns true only when activation succeeds and
		/// Utility.CanActivateToday also agrees.
		/// </summary>
		internal bool TryValidateFloatingLicense(string floatingLicenseDbPath, out string testResult)
		{
			try
			{
				testResult = string.Empty;

				if (string.IsNullOrEmpty(floatingLicenseDbPath))
					return false;

				floatingLicenseDbPath = Environment.ExpandEnvironmentVariables(floatingLicenseDbPath);

				if (Utility.IsFloatingLicenseDatabaseSelected(this, floatingLicenseDbPath))
				{
					floatingLicense = QlmLicenseLib.QlmUtility.CreateOrGetAccessFloatingLicense(floatingLicenseDbPath, floatingDbPassword, Utility.GetDatabaseType(this, floatingLicenseDbPath), license, computerID);
				}
				else
				{
					floatingLicense = QlmLicenseLib.QlmLicense.CreateOrGetLicenseFileFloatingLicense(computerID, license);
				}

				bool activated;
				if (Utility.ActivateFloatingLicense2(floatingLicense, floatingLicenseDbPath, floatingDbPassword, false, out activated, out testResult))
				{
					return Utility.CanActivateToday(floatingLicense);
				}
			}
			catch (Exception ex)
			{
				lastError = ex.Message;
				Utility.SetError(this, null, null);
				Message.Q_MessageBox(this, ex.Message, CommonStrings.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
				testResult = ex.Message;
			}

			return false;
		}

		private QlmLicenseLib.QlmActivationStatus GetActivationStatus(out string message)
		{
			message = string.Empty;
			return floatingLicense.GetStatus(computerID, out message);
		}

		/// <summary>
		/// Matches the converted, lowercased server string against two resolved prefixes. Any
		/// exception during conversion yields false.
		/// </summary>
		private bool IsProxyAddress(string server)
		{
			try
			{
				server = QlmLicenseLib.QlmLicenseSettings.DeobfuscatePassword(server).ToLower();
				if (server.StartsWith(StringTable.Resolve(120661))
					|| server.StartsWith(StringTable.Resolve(120647)))
					return true;
			}
			catch
			{
			}
			return false;
		}

		private bool IsFloatingServer(string server)
		{
			// Unlike the neighbouring checks this has no try block, so a conversion failure
			// propagates to the caller.
			if (QlmLicenseLib.QlmLicenseSettings.DeobfuscatePassword(server).ToLower().StartsWith(StringTable.Resolve(120760)))
				return true;
			return false;
		}

		private bool IsLocalAddress(string server)
		{
			try
			{
				string address = QlmLicenseLib.QlmLicenseSettings.DeobfuscatePassword(server).ToLower();
				// The first two prefixes are tested on the converted string, but the third on the
				// raw server string lowercased.
				if (address.StartsWith(StringTable.Resolve(120755))
					|| address.StartsWith(StringTable.Resolve(120758))
					|| server.ToLower().StartsWith(StringTable.Resolve(120751)))
					return true;
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Picks one of three resolved strings. Database paths are split by process bitness:
		/// IntPtr.Size 8 gives 8 * 8 = 64 and the first string, while size 4 gives 32 and the
		/// second.
		/// </summary>
		private string GetPlatformName(string floatingLicenseDbPath)
		{
			string result = string.Empty;

			if (Utility.IsDatabaseFile(this, floatingLicenseDbPath))
			{
				if (IntPtr.Size * 8 == 64)
				{
					result = StringTable.Resolve(120710);
				}
				else
					result = StringTable.Resolve(120813);
			}
			else
				result = StringTable.Resolve(120771);

			return result;
		}

		private string ReadNativeString(string name)
		{
			int hr = 0;
			string result = null;
			nint bufferOut = IntPtr.Zero;
			try
			{
				int size = 0;
				// The first call passes only IntPtr.Size as the buffer, expecting the size query
				// to return 234 and report the needed size in size.
				hr = QlmEncryption.ProtectMemoryMachineScope(name, 1, IntPtr.Size, out size);
				// 234 = ERROR_MORE_DATA
				if (hr != 234)
				{
					throw QlmError.Create(hr);
				}

				// One pointer-size more than the reported size, so the read of size bytes from
				// bufferOut + IntPtr.Size below stays inside the buffer.
				bufferOut = Marshal.AllocHGlobal(size + IntPtr.Size);
				// The second call fills the buffer. Only 0 counts as success here.
				hr = QlmEncryption.ProtectMemoryMachineScope(name, 1, bufferOut, out size);

				if (hr != 0)
				{
					throw QlmError.Create(hr);
				}
				// The first IntPtr.Size bytes of the buffer are skipped. For example, with size 40
				// on a 64-bit process the buffer is 48 bytes and the text is read from offset 8
				// for 40 bytes.
				result = Marshal.PtrToStringAnsi(new nint(bufferOut.ToInt64() + IntPtr.Size), size);

				// Cuts the text at the first null character, dropping any padding after it.
				result = result.Substring(0, result.IndexOf('\0'));
			}
			finally
			{
				// Also runs when the first call throws before allocation; freeing IntPtr.Zero does
				// nothing.
				Marshal.FreeHGlobal(bufferOut);
			}
			return result;
		}

		#endregion

		#region Control Events
		private void OnHelpClick(object sender, EventArgs e)
		{
			RefreshLayout();
		}

		/// <summary>
		/// When both buttons are visible each is sized to its caption. Only a lone Back button is
		/// also anchored top-left and set to AutoSize.
		/// </summary>
		private void UpdateNavigationButtons()
		{
			if (buyNowButton.Visible && backButton3.Visible)
			{
				Utility.ResizeButtonToCaption(this, buyNowButton, 1d);
				Utility.ResizeButtonToCaption(this, backButton3, 1d);
				return;
			}

			if (buyNowButton.Visible)
			{
				Utility.ResizeButtonToCaption(this, buyNowButton, 1d);
				return;
			}

			if (backButton3.Visible)
			{
				Utility.ResizeButtonToCaption(this, backButton3, 1d);
				backButton3.Anchor = AnchorStyles.Top | AnchorStyles.Left;
				backButton3.AutoSize = true;
			}
		}
		#endregion
	}
}
