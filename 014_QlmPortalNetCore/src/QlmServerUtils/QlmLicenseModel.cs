using System;
using System.Collections.Generic;
using QlmLicenseLib;
using QlmUtils;

namespace QlmServerUtils
{
    public class QlmLicenseModel : IComparable<QlmLicenseModel>
    {

        public QlmLicenseModel(int id, string caption)
        {
            this.id = id;
    		this.caption = caption;
        }

        public override string ToString()
        {
            return Caption;
        }

        public int CompareTo(QlmLicenseModel other)
        {
            if (null == other)
                return 1;

            return id.CompareTo(other.id);
        }

        public int CompareTo(object obj)
        {
            return obj.ToString().CompareTo(this.Caption);
        }

        string caption;
        public string Caption
        {
            get { return this.caption; }
            set { caption = value; }
        }

        int id;
        public int Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        /// <summary>
        /// Determines if the license model requires the expiry criteria (expiry date / times until expiry) to be set.
        /// </summary>
        public bool LicenseModelRequiresExpiryCriteria()
        {
            switch (id)
            {
                case (int)ELicenseModel.Subscription:
                case (int)ELicenseModel.BlockPasswordSharing:
                case (int)ELicenseModel.SimultaneousUse:
                case (int)ELicenseModel.TimeRestricted:
                case (int)ELicenseModel.BlockPasswordSharingNew:
                case (int)ELicenseModel.SimultaneousUseNew:
                case (int)ELicenseModel.TimeRestrictedNew:
                    return true;

                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Manager for license model statuses. 
    /// </summary>
    public class QlmLicenseModelMgr
    {
        List<QlmLicenseModel> licenseModelList = new List<QlmLicenseModel>();
        QlmLicenseModel currentLicenseModel;

        public List<QlmLicenseModel> LicenseModelList
        {
            get { return licenseModelList; }
            set { licenseModelList = value; }
        }

        public QlmLicenseModel CurrentLicenseModel
        {
            get { return this.currentLicenseModel; }
            set { currentLicenseModel = value; }
        }

        /// <summary>
        /// Add a license model id to the set of valid license model ids.
        /// </summary>
        public void AddStatus(int id, string caption)
        {
            QlmLicenseModel licenseModel = new QlmLicenseModel(id, caption);
            licenseModelList.Add(licenseModel);
        }

        /// <summary>
        /// Prepares the manager with an initial set of license model ids.
        /// </summary>
        public void InitializeStatuses()
        {
            InitializeStatuses("");
        }

        /// <summary>
        /// Prepares the manager with an initial set of license model ids.
        /// </summary>
        public void InitializeStatuses(string engineVersion)
        {
            licenseModelList.Clear();

            // If this is not an empty string, we are currently in Administrator.aspx page, so we don't need to include the "Multiple License Models" as an option while creating licenses in the Create button
            if (engineVersion != "")
            {
                AddStatus(-1, ""); // just an empty row while reseting license  

                AddStatus((int)ELicenseModel.Permanent, "Permanent");
                AddStatus((int)ELicenseModel.Subscription, "Subscription");
                AddStatus((int)ELicenseModel.Trial, "Trial");
                AddStatus((int)ELicenseModel.BlockPasswordSharingNew, "Block Password Sharing");
                AddStatus((int)ELicenseModel.FloatingNew, "Floating");
                AddStatus((int)ELicenseModel.UsageBasedNew, "Usage Based");
                AddStatus((int)ELicenseModel.SimultaneousUseNew, "Simultaneous Use");
                AddStatus((int)ELicenseModel.TimeRestrictedNew, "Time Restricted");
                AddStatus((int)ELicenseModel.NetFloating, "NetFloating");
            }
            else
            {
                AddStatus(-1, ""); // just an empty row while reseting license   
 
                AddStatus((int)ELicenseModel.Permanent, "Permanent");
                AddStatus((int)ELicenseModel.Subscription, "Subscription");
                AddStatus((int)ELicenseModel.Trial, "Trial");
                AddStatus((int)ELicenseModel.FloatingNew, "Floating");
            }
        }

        /// <summary>
        /// Retrieves an entry from the set of valid license model ids.
        /// </summary>
        /// <param name="caption">The caption to find</param>
        /// <returns>The license id entry</returns>
        public QlmLicenseModel FindStatus(string caption)
        {
            caption = caption.Trim();

            foreach (QlmLicenseModel status in licenseModelList)
            {
                if (String.Compare(caption, status.Caption, true) == 0)
                    return status;
            }

            return null;
        }

        /// <summary>
        /// Determines if the license model requires the expiry criteria (expiry date / times until expiry) to be set.
        /// </summary>
        public bool LicenseModelRequiresExpiryCriteria(string licenseModel)
        {
            if (!String.IsNullOrEmpty(licenseModel))
            {
                // Convert the substring into the license model.
                try
                {
                    ELicenseModel statusEnum = (ELicenseModel)Enum.Parse(typeof(ELicenseModel), licenseModel);
                    return LicenseModelRequiresExpiryCriteria(statusEnum);
                }
                catch
                {
                }
            }

            // Return the default.
            return false;
        }

        /// <summary>
        /// Determines if the license model requires the expiry criteria (expiry date / times until expiry) to be set.
        /// </summary>
        public bool LicenseModelRequiresExpiryCriteria(ELicenseModel licenseModel)
        {
            switch (licenseModel)
            {
                case ELicenseModel.Subscription:
					case ELicenseModel.BlockPasswordSharingOld:
					case ELicenseModel.CommuterOld:
                    case ELicenseModel.PeriodRestrictedOld:
                    case ELicenseModel.BlockPasswordSharingNew:
					case ELicenseModel.SimultaneousUseNew:
                    case ELicenseModel.TimeRestrictedNew:
                    case ELicenseModel.FloatingNew:
					case ELicenseModel.FloatingOld:
					case ELicenseModel.CommuterNew:
					case ELicenseModel.UsageBasedNew:
					case ELicenseModel.PeriodRestricted:						
						return true;

                default:
                    return false;
            }
        }


        public static bool ValidateLicenseModelConversion(ELicenseModel newLicenseModel, ELicenseModel oldLicenseModel)
        {
            bool result = true;

            if (oldLicenseModel != newLicenseModel)
            {
                // Trial can be changed to Subscription though if required.
                if (QlmLicense.IsLicenseModelTrialLicense(oldLicenseModel) ||
					QlmLicense.IsLicenseModelSubscriptionLicense(oldLicenseModel))
                {
                    if (QlmLicense.IsLicenseModelPermanentLicense(newLicenseModel) ||
                        ELicenseModel.Trial == newLicenseModel)
                    {
                        // Not allowed.
                    }
                    else
                    {
                        // Allowed.
                        return result;
                    }
                }
                else if (QlmLicense.IsLicenseModelPermanentLicense(oldLicenseModel))
                {
                    result = (QlmLicense.IsLicenseModelPermanentLicense(newLicenseModel));
                }
                else
                {
                    // Allowed.
                    return result;
                }

                // Not allowed.
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Gets the most suitable engine version that should be used.
        /// </summary>
        /// <param name="activationKey">Activation key.</param>
        /// <param name="computerKey">Computer key.</param>
        /// <param name="licenseModel">License model.</param>
        /// <param name="defaultVersion">Default version.</param>
        /// <returns>Engine Version</returns>
        public static string GetMostSuitableEngineVersion(string activationKey, string computerKey, ELicenseModel licenseModel, string defaultVersion)
        {
            string version = defaultVersion;

            if (QlmLicense.IsEngineVersion6OrHigher(defaultVersion))
            {
                if (QlmLicense.IsV6LicenseModel(licenseModel))
                {
                    version = "v6.00";
                }
                else
                {
                    // This is either a computer key or an activation key.
                    if (!String.IsNullOrEmpty(computerKey))
                    {
                        version = QlmLicense.GetEngineVersionFromComputerKey(licenseModel, computerKey);
                    }
                    else
                    {
                        if (!String.IsNullOrEmpty(activationKey))
                        {
                            version = QlmLicense.GetEngineVersionFromActivationKey(licenseModel, activationKey);
                        }
                    }
                }
            }

            return version;
        }
    }
}
