using System;
using System.Collections.Generic;

namespace QlmServerUtils
{
	/// <summary>
	/// Manager class for handling license models
	/// </summary>
	public class QlmLicenseModelMgr
	{
		private List<QlmLicenseModel> _licenseModelList = new List<QlmLicenseModel>();
		private QlmLicenseModel _currentLicenseModel;

		/// <summary>
		/// Initializes a new instance of the QlmLicenseModelMgr class
		/// </summary>
		public QlmLicenseModelMgr()
		{
		}

		/// <summary>
		/// Gets or sets the list of license models
		/// </summary>
		public List<QlmLicenseModel> LicenseModelList
		{
			get { return _licenseModelList; }
			set { _licenseModelList = value; }
		}

		/// <summary>
		/// Gets or sets the current license model
		/// </summary>
		public QlmLicenseModel CurrentLicenseModel
		{
			get { return _currentLicenseModel; }
			set { _currentLicenseModel = value; }
		}

		/// <summary>
		/// Adds a license model status to the list
		/// </summary>
		/// <param name="id">The license model ID</param>
		/// <param name="caption">The license model caption</param>
		public void AddStatus(int id, string caption)
		{
			this._licenseModelList.Add(new QlmLicenseModel(id, caption));
		}

		/// <summary>
		/// Initializes the license models without an engine version
		/// </summary>
		public void InitializeStatuses()
		{
			// The empty string never contains a non-empty marker, so this builds the full list.
			InitializeStatuses("");
		}

		/// <summary>
		/// Initializes the license models based on the engine version
		/// </summary>
		/// <param name="engineVersion">The engine version</param>
		public void InitializeStatuses(string engineVersion)
		{
			// Clearing first makes repeated calls rebuild the list rather than append duplicates.
			this._licenseModelList.Clear();

			// The engine version is matched by substring. The shorter list holds only models 0 to
			// 3. A null version throws here.
			if (engineVersion.Contains(QlmLicenseLib.QlmLicense.MID_ENGINE_VERSION))
			{
				// Id -1 with an empty caption is a blank first entry, so FindStatus("") or
				// FindStatus of whitespace returns it.
				this.AddStatus(-1, "");
				this.AddStatus(0, "Node Locked");
				this.AddStatus(1, "Floating");
				this.AddStatus(2, "Reserved");
				this.AddStatus(3, "Server");
			}
			else
			{
				this.AddStatus(-1, "");
				this.AddStatus(0, "Node Locked");
				this.AddStatus(1, "Floating");
				// Entries are in display order, not id order. Sort the list to get id order.
				this.AddStatus(7, "Permanent Cloud");
				this.AddStatus(4, "Permanent Floating");
				this.AddStatus(3, "Server");
				this.AddStatus(9, "Bundle");
				this.AddStatus(6, "Site");
				this.AddStatus(2, "Reserved");
				this.AddStatus(8, "Network");
				this.AddStatus(5, "Roaming");
			}
		}

		/// <summary>
		/// Finds a license model by caption
		/// </summary>
		/// <param name="caption">The caption to search for</param>
		/// <returns>The license model if found, null otherwise</returns>
		public QlmLicenseModel FindStatus(string caption)
		{
			// Matching trims the input and ignores case; the first match in list order wins. A
			// null caption throws.
			caption = caption.Trim();
			foreach (QlmLicenseModel status in this._licenseModelList)
			{
				if (string.Compare(caption, status.Caption, true) == 0)
					return status;
			}

			return null;
		}

		/// <summary>
		/// Checks if a license model requires expiry criteria by model name
		/// </summary>
		/// <param name="licenseModel">The license model name</param>
		/// <returns>True if expiry criteria is required</returns>
		public bool LicenseModelRequiresExpiryCriteria(string licenseModel)
		{
			if (!Kmgen.Helpers.KUtil.IsNullOrEmpty(licenseModel))
			{
				try
				{
					// Enum.Parse is case-sensitive here, so the text must match an ELicenseModel
					// name or a number. Parse failures fall through to false, unlike an
					// unrecognised enum value, which returns true.
					QlmLicenseLib.ELicenseModel license = (QlmLicenseLib.ELicenseModel)Enum.Parse(typeof(QlmLicenseLib.ELicenseModel), licenseModel);
					return LicenseModelRequiresExpiryCriteria(license);
				}
				catch { }
			}
			return false;
		}

		/// <summary>
		/// Checks if a license model requires expiry criteria by enum
		/// </summary>
		/// <param name="licenseModel">The license model</param>
		/// <returns>True if expiry criteria is required</returns>
		public bool LicenseModelRequiresExpiryCriteria(QlmLicenseLib.ELicenseModel licenseModel)
		{
			switch (licenseModel)
			{
				// These models have no expiry. Every other enum value, including ones added later,
				// requires expiry criteria.
				case QlmLicenseLib.ELicenseModel.permanent_floating: return false;
				case QlmLicenseLib.ELicenseModel.permanent_cloud: return false;
				case QlmLicenseLib.ELicenseModel.concurrent_floating: return false;
				case QlmLicenseLib.ELicenseModel.floating: return false;
				case QlmLicenseLib.ELicenseModel.node_locked: return false;
				default: return true;
			}
		}

		/// <summary>
		/// Validates if a license model can be converted to another
		/// </summary>
		/// <param name="newLicenseModel">The new license model</param>
		/// <param name="oldLicenseModel">The old license model</param>
		/// <returns>True if conversion is valid</returns>
		public static bool ValidateLicenseModelConversion(QlmLicenseLib.ELicenseModel newLicenseModel, QlmLicenseLib.ELicenseModel oldLicenseModel)
		{
			bool isValid = true;

			// Converting to the same model is always allowed, and so is any old model that is
			// neither floating, cloud nor permanent.
			if (oldLicenseModel != newLicenseModel)
			{
				if (QlmLicenseLib.LLicenseUtil.IsFloatingLicenseModel(oldLicenseModel)
					|| QlmLicenseLib.LLicenseUtil.IsCloudLicenseModel(oldLicenseModel))
				{
					if (QlmLicenseLib.LLicenseUtil.IsPermanentLicenseModel(newLicenseModel))
					{
						isValid = false;
					}
					else if (newLicenseModel == 0)
					{
						isValid = false;
					}
				}
				else if (QlmLicenseLib.LLicenseUtil.IsPermanentLicenseModel(oldLicenseModel))
				{
					// Permanent licenses may only move to another permanent model.
					isValid = QlmLicenseLib.LLicenseUtil.IsPermanentLicenseModel(newLicenseModel);
				}
			}

			return isValid;
		}

		/// <summary>
		/// Gets the most suitable engine version based on license model
		/// </summary>
		/// <param name="activationKey">The activation key</param>
		/// <param name="computerKey">The computer key</param>
		/// <param name="licenseModel">The license model</param>
		/// <param name="defaultVersion">The default engine version</param>
		/// <returns>The most suitable engine version</returns>
		public static string GetMostSuitableEngineVersion(string activationKey, string computerKey, QlmLicenseLib.ELicenseModel licenseModel, string defaultVersion)
		{
			string engineVersion = defaultVersion;

			// With an empty default, the default is returned unchanged and the keys are not
			// examined.
			if (!string.IsNullOrEmpty(defaultVersion))
			{
				// Models that require version 6 always get the latest engine, ignoring the keys.
				// Otherwise the computer key takes precedence over the activation key.
				if (QlmLicenseLib.LLicenseUtil.GetLicenseModelRequiresVersion6(licenseModel))
				{
					engineVersion = QlmLicenseLib.QlmLicense.LATEST_ENGINE_VERSION;
				}
				else if (!Kmgen.Helpers.KUtil.IsNullOrEmpty(computerKey))
				{
					engineVersion = QlmLicenseLib.LLicenseUtil.GetServerKeyVersion(licenseModel, computerKey);
				}
				else if (!Kmgen.Helpers.KUtil.IsNullOrEmpty(activationKey))
				{
					engineVersion = QlmLicenseLib.LLicenseUtil.GetActivationKeyVersion(licenseModel, activationKey);
				}
			}

			return engineVersion;
		}
	}
}
