/*
 * Holds a list of license models, each an integer id paired with a display caption, fills it with
 * one of two caption sets chosen by engine version, and finds entries by caption. It also decides
 * whether a model needs expiry criteria, by id on a model or by enum value in the manager. Static
 * helpers check whether an existing key may change from one license model to another, and choose
 * an engine version when no default is given.
 */
using System;
using System.Collections.Generic;
using QlmLicenseLib;
namespace QlmServerUtils
{
	public class QlmLicenseModel : IComparable<QlmLicenseModel>
	{
		private string caption;
		private int id;

		public QlmLicenseModel(int id, string caption)
		{
			this.id = id;
			this.caption = caption;
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		public override string ToString()
		{
			return Caption;
		}
	
		/// <summary>
		/// Orders by Id; any instance sorts after null.
		/// </summary>
		public int CompareTo(QlmLicenseModel other)
		{
			if (other == null)
			{
				return 1;
			}
			
			return (Id.CompareTo(other.Id));
		}
	
		/// <summary>
		/// The text of obj is the first argument, so a positive result means obj sorts after
		/// Caption, not the other way round.
		/// </summary>
		public int CompareTo(object obj)
		{
			return string.Compare(Convert.ToString(obj), Caption);
		}

		public string Caption
		{
			get { return caption; }
			set { caption = value; }
		}

		public int Id
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>
		/// Ids 0, 1, 4 and 7 need no expiry; every other id returns true, including -1, the id
		/// given to the blank entry.
		/// </summary>
		public bool LicenseModelRequiresExpiryCriteria()
		{
			switch (id)
			{
				case 0:
				case 1:
				case 4:
				case 7:
					return false;
				default:
					return true;
			}
		}
	}

	public class QlmLicenseModelMgr
	{
		private List<QlmLicenseModel> licenseModelList = new List<QlmLicenseModel>();
		private QlmLicenseModel currentLicenseModel;

		public QlmLicenseModelMgr()
		{
		}

		public List<QlmLicenseModel> LicenseModelList
		{
			set { licenseModelList = value; }
			get { return licenseModelList; }
		}

		public QlmLicenseModel CurrentLicenseModel
		{
			set { currentLicenseModel = value; }
			get { return currentLicenseModel; }
		}

		public void AddStatus(int id, string caption)
		{
			licenseModelList.Add(new QlmLicenseModel(id, caption));
		}
		
		
		public void InitializeStatuses()
		{
			InitializeStatuses("");
		}

		public void InitializeStatuses(string engineVersion)
		{
			// Clearing first makes repeated calls replace the list, since AddStatus only appends.
			licenseModelList.Clear();
			// A match on this one version gives a set of five entries; any other version gives the
			// full set of eleven.
			if (string.Equals(engineVersion, ResourceStrings.GetMessage(418)))
			{
				AddStatus(-1, "");
				AddStatus(0, ResourceStrings.GetMessage(563));
				AddStatus(1, ResourceStrings.GetMessage(437));
				AddStatus(2, ResourceStrings.GetMessage(2430));
				AddStatus(3, ResourceStrings.GetMessage(603));
				return;
			}
			// Entries are added in this order, not by id, so the list order differs from CompareTo
			// order unless it is sorted.
			AddStatus(-1, "");
			AddStatus(0, ResourceStrings.GetMessage(563));
			AddStatus(1, ResourceStrings.GetMessage(437));
			AddStatus(7, ResourceStrings.GetMessage(2774));
			AddStatus(4, ResourceStrings.GetMessage(2449));
			AddStatus(3, ResourceStrings.GetMessage(603));
			AddStatus(9, ResourceStrings.GetMessage(2643));
			AddStatus(6, ResourceStrings.GetMessage(2662));
			AddStatus(2, ResourceStrings.GetMessage(2430));
			AddStatus(8, ResourceStrings.GetMessage(2484));
			AddStatus(5, ResourceStrings.GetMessage(13386));
        }

		public QlmLicenseModel FindStatus(string caption)
		{
			// Trims the input and compares without regard to case; the first match is returned,
			// and null is returned when nothing matches.
			caption = caption?.Trim();
			foreach (QlmLicenseModel licenseModel in licenseModelList)
			{
				if (string.Compare(caption, licenseModel.Caption, true) == 0)
				{
					return licenseModel;
				}
			}
			return null;
		}

		public bool LicenseModelRequiresExpiryCriteria(string licenseModel)
		{
			// Null or empty text, or text that Enum.Parse rejects, returns false instead of
			// throwing; the parse is case-sensitive.
			if (!string.IsNullOrEmpty(licenseModel))
			{
				try
				{
					QlmLicenseLib.ELicenseModel value = (QlmLicenseLib.ELicenseModel)
						Enum.Parse(typeof(QlmLicenseLib.ELicenseModel), licenseModel);
					return LicenseModelRequiresExpiryCriteria(value);
				}
				catch
				{
					// Do nothing
				}
			}
			return false;
		}

		public bool LicenseModelRequiresExpiryCriteria(QlmLicenseLib.ELicenseModel licenseModel)
		{
			// The five permanent models and bundle need no expiry; any other value returns true.
			switch (licenseModel)
			{
				case QlmLicenseLib.ELicenseModel.permanent_standard:
				case QlmLicenseLib.ELicenseModel.permanent_pool:
				case QlmLicenseLib.ELicenseModel.permanent_local:
				case QlmLicenseLib.ELicenseModel.permanent_cloud:
				case QlmLicenseLib.ELicenseModel.permanent_floating:
				case QlmLicenseLib.ELicenseModel.bundle:
					return false;
			}
			return true;
		}

		// This function helps validate if a license model conversion of an existing
		// Activation key is possible (valid) 
		public static bool ValidateLicenseModelConversion(QlmLicenseLib.ELicenseModel newLicenseModel, QlmLicenseLib.ELicenseModel oldLicenseModel)
		{
			// Starts as true, so an unchanged model, or an old model that is none of trial,
			// subscription or permanent, is accepted.
			bool bResult = true;
			if (oldLicenseModel != newLicenseModel)
			{
				if (LicenseModelTrialChecker.IsTrial(oldLicenseModel) ||
					LicenseModelSubscriptionChecker.IsSubscription(oldLicenseModel))
				{
					// A trial or subscription key may not become permanent or the enum's default
					// value; any other target is allowed.
					if (LicenseModelPermanentChecker.IsPermanent(newLicenseModel) ||
						newLicenseModel == default(QlmLicenseLib.ELicenseModel))
					{
						bResult = false;
					}
				}
				else if (LicenseModelPermanentChecker.IsPermanent(oldLicenseModel))
				{
					// A permanent key may only move to another permanent model.
					bResult = LicenseModelPermanentChecker.IsPermanent(newLicenseModel);
				}
			}
			return bResult;
		}

		// This function helps find the most suitable engine version to use in anew service instance
		public static string GetMostSuitableEngineVersion(string activationKey, string computerKey, 
			QlmLicenseLib.ELicenseModel licenseModel, string defaultVersion)
		{
			string engineVersion = defaultVersion;
			// A non-empty default is returned unchanged. Otherwise a floating model gets a fixed
			// version, then the computer key is tried before the activation key, so a floating
			// model with a computer key still gets the fixed version. With neither key, the
			// default is returned as given.
			if (string.IsNullOrEmpty(defaultVersion))
			{
				if (licenseModel == QlmLicenseLib.ELicenseModel.permanent_floating) 
				{
					engineVersion = ResourceStrings.GetMessage(13771);
				}
				else if (!string.IsNullOrEmpty(computerKey))
				{
					engineVersion = ClientUtils.CuteFishEngine(licenseModel, computerKey);
				}
				else if (!string.IsNullOrEmpty(activationKey))
				{
					engineVersion = ClientUtils.SmallWhiteFishEngine(licenseModel, activationKey);
				}
			}
			return engineVersion;
		}
	
	}
		
}
