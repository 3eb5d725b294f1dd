/*
 * Defines license models as an id with a caption and keeps a list of them for lookup by caption,
 * together with rules about expiry, changing a license's model and choosing an engine version.
 * InitializeStatuses fills the list with a fixed set and FindStatus searches it, so the list must
 * be filled before lookups find anything. The static rules take ELicenseModel values and rely on
 * QlmLicense predicates to class a model as trial, subscription or permanent.
 */
using System;
using System.Collections.Generic;
using QlmLicenseLib;

namespace QlmServerUtils
{
    public class QlmLicenseModel : IComparable<QlmLicenseModel>
    {
        string caption;
        Int32 id;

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
            if (other == null)
            {
                return 1;
            }
            return this.id.CompareTo(other.id);
        }

        /// <summary>
        /// This overload compares captions instead of ids, with the argument's text on the left, so
        /// a positive result means the argument's text sorts after this caption.
        /// </summary>
        public int CompareTo(Object obj)
        {
            return obj.ToString().CompareTo(Caption);
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        public Int32 Id
        {
            get { return id; }
            set { id = value; }
        }
        /// <summary>
        /// The id is compared against ELicenseModel values. Only none, permanent,
        /// permanent_floating and permanent_cloud need no expiry, and every other id needs one.
        /// </summary>
        public bool LicenseModelRequiresExpiryCriteria()
        {
            switch (this.id)
            {
                case (int)ELicenseModel.permanent:
                case (int)ELicenseModel.none:
                case (int)ELicenseModel.permanent_floating:
                case (int)ELicenseModel.permanent_cloud:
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
            get
            {
                return this.licenseModelList;
            }
            set
            {
                this.licenseModelList = value;
            }
        }

        public QlmLicenseModel CurrentLicenseModel
        {
            get
            {
                return currentLicenseModel;
            }
            set
            {
                currentLicenseModel = value;
            }
        }

        public void AddStatus(int id, string caption)
        {
            this.licenseModelList.Add(new QlmLicenseModel(id, caption));
        }

        public void InitializeStatuses()
        {
            InitializeStatuses("");
        }
        /// <summary>
        /// Exactly "5.0.00" selects the older set of five with no floating or cloud models. Any
        /// other string, including the empty one from the parameterless overload, gives all eleven.
        /// Both sets start with id -1 and an empty caption, and list order is not id order:
        /// permanent_cloud (7) precedes permanent_floating (4).
        /// </summary>
        public void InitializeStatuses(string engineVersion)
        {
            // Clearing first makes a repeated call replace the list instead of appending
            // duplicates.
            this.licenseModelList.Clear();
            if (engineVersion == "5.0.00")
            {
                AddStatus(-1, "");
                AddStatus(0, "none");
                AddStatus(1, "permanent");
                AddStatus(2, "trial");
                AddStatus(3, "subscription");
            }
            else
            {
                AddStatus(-1, "");
                AddStatus(0, "none");
                AddStatus(1, "permanent");
                AddStatus(7, "permanent_cloud");
                AddStatus(4, "permanent_floating");
                AddStatus(3, "subscription");
                AddStatus(9, "subscription_cloud");
                AddStatus(6, "subscription_floating");

                AddStatus(2, "trial");
                AddStatus(8, "trial_cloud");
                AddStatus(5, "trial_floating");
            }
        }

        /// <summary>
        /// Matches ignoring case after trimming the argument and returns the first hit or null.
        /// Once the list is filled, " Trial " finds id 2 and a blank caption finds the -1 entry; a
        /// null caption throws.
        /// </summary>
        public QlmLicenseModel FindStatus(string caption)
        {
            caption = caption.Trim();
            foreach (QlmLicenseModel item in this.licenseModelList)
            {
                if (String.Compare(caption, item.Caption, true) == 0)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Enum.Parse here is case-sensitive and also accepts numeric strings, so "permanent"
        /// parses while "Permanent" falls into the catch. Null, empty or unparsable input returns
        /// false.
        /// </summary>
        public bool LicenseModelRequiresExpiryCriteria(string licenseModel)
        {
            if (!string.IsNullOrEmpty(licenseModel))
            {
                try
                {
                    ELicenseModel elicenseModel = (ELicenseModel)Enum.Parse(typeof(ELicenseModel), licenseModel);
                    return LicenseModelRequiresExpiryCriteria(elicenseModel);
                }
                catch
                {
                }
            }
            return false;
        }
        public bool LicenseModelRequiresExpiryCriteria(ELicenseModel licenseModel)
        {
            switch (licenseModel)
            {
                case ELicenseModel.none:
                case ELicenseModel.permanent:
                case ELicenseModel.permanent_floating:
                case ELicenseModel.permanent_cloud:
                    return false;
                default:
                    return true;
            }
        }


        /// <summary>
        /// An unchanged model is always allowed. When QlmLicense classes the old model as trial or
        /// subscription, moving to a permanent model or to none is refused. From a permanent model,
        /// only another permanent model is allowed, and from any other old model every change
        /// passes.
        /// </summary>
        public static bool ValidateLicenseModelConversion(ELicenseModel newLicenseModel, ELicenseModel oldLicenseModel)
        {
            bool isLicenseModelConversionOK = true;

            if (oldLicenseModel != newLicenseModel)
            {
                if (QlmLicense.IsLicenseModelTrialLicense(oldLicenseModel) || QlmLicense.IsLicenseModelSubscriptionLicense(oldLicenseModel))
                {
                    if (QlmLicense.IsLicenseModelPermanentLicense(newLicenseModel) || newLicenseModel == ELicenseModel.none)
                    {
                        isLicenseModelConversionOK = false;
                    }
                }
                else if (QlmLicense.IsLicenseModelPermanentLicense(oldLicenseModel))
                {
                    isLicenseModelConversionOK = QlmLicense.IsLicenseModelPermanentLicense(newLicenseModel) ? true : false;
                }
            }
            return isLicenseModelConversionOK;
        }

        /// <summary>
        /// A default version that QlmLicense counts as 6 or higher is returned as is. Otherwise the
        /// first applicable source wins: a V6 model gives "6.0.00", then a non-empty computer key,
        /// then a non-empty activation key. With neither key, the default stays.
        /// </summary>
        public static string GetMostSuitableEngineVersion(string activationKey, string computerKey, ELicenseModel licenseModel, string defaultVersion)
        {
            string engineVersion = defaultVersion;

            if (!QlmLicense.IsEngineVersion6OrHigher(defaultVersion))
            {
                if (QlmLicense.IsV6LicenseModel(licenseModel))
                {
                    engineVersion = "6.0.00";
                }
                else if (!string.IsNullOrEmpty(computerKey))
                {
                    engineVersion = QlmLicense.GetEngineVersionFromComputerKey(licenseModel, computerKey);
                }
                else if (!string.IsNullOrEmpty(activationKey))
                {
                    engineVersion = QlmLicense.GetEngineVersionFromActivationKey(licenseModel, activationKey);
                }
            }
            return engineVersion;
        }
    }
}
