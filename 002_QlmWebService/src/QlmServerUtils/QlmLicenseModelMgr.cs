/*
 * Builds the list of license models offered for an engine version and answers rules about them.
 * Those rules are lookup by caption, whether a model needs expiry data, which model changes are
 * allowed, and which engine version suits the given keys. FindStatus searches only the list, so it
 * finds nothing until InitializeStatuses runs or a list is assigned. CurrentLicenseModel is only
 * stored here.
 */
using QlmLicenseLib;
using System;
using System.Collections.Generic;

namespace QlmServerUtils
{
    public class QlmLicenseModelMgr
    {
        private QlmLicenseModel currentLicenseModel;

        /// <summary>
        /// Starts empty.
        /// </summary>
        private List<QlmLicenseModel> licenseModelList = new List<QlmLicenseModel>();

        public QlmLicenseModelMgr()
        {
        }

        public List<QlmLicenseModel> LicenseModelList
        {
            get { return licenseModelList; }
            set { licenseModelList = value; }
        }

        public QlmLicenseModel CurrentLicenseModel
        {
            get { return currentLicenseModel; }
            set { currentLicenseModel = value; }
        }

        public void AddStatus(int id, string caption)
        {
            licenseModelList.Add(new QlmLicenseModel(id, caption));
        }

        public void InitializeStatuses()
        {
            InitializeStatuses("");
        }

        /// <summary>
        /// The list is cleared before refilling, so repeated calls do not duplicate entries. "6"
        /// yields five entries. Any other value, including "" from the parameterless overload,
        /// yields eleven, with the ids grouped by caption rather than sorted.
        /// </summary>
        public void InitializeStatuses(string engineVersion)
        {
            licenseModelList.Clear();

            if (engineVersion == "6")
            {
                // A blank first entry with id -1. FindStatus("  ") trims to "" and returns it.
                AddStatus(-1, "");
                AddStatus(0, "Permanent V7");
                AddStatus(1, "Permanent hybrid");
                AddStatus(2, "Trial hybrid");
                AddStatus(3, "Subscription hybrid");
            }
            else
            {
                AddStatus(-1, "");
                AddStatus(0, "Permanent V7");
                AddStatus(1, "Permanent hybrid");
                AddStatus(7, "Permanent cloud");
                AddStatus(4, "Permanent floating");
                AddStatus(3, "Subscription hybrid");
                AddStatus(9, "Subscription cloud");
                AddStatus(6, "Subscription floating");
                AddStatus(2, "Trial hybrid");
                AddStatus(8, "Trial cloud");
                AddStatus(5, "Trial floating");
            }
        }

        public QlmLicenseModel FindStatus(string caption)
        {
            caption = caption.Trim();
            foreach (QlmLicenseModel status in licenseModelList)
            {
                // The match ignores case, and the first match in list order wins.
                if (string.Compare(caption, status.Caption, true) == 0)
                    return status;
            }
            return null;
        }

        public bool LicenseModelRequiresExpiryCriteria(string licenseModel)
        {
            // The text must name an ELicenseModel member exactly, or be a number. Anything else
            // throws, is swallowed, and gives false. So an unparsable string counts as needing no
            // expiry, while the enum overload returns true for non-permanent models.
            if (!string.IsNullOrEmpty(licenseModel))
                try
                {
                    ELicenseModel eLicenseModel = (ELicenseModel)Enum.Parse(typeof(ELicenseModel), licenseModel);
                    return LicenseModelRequiresExpiryCriteria(eLicenseModel);
                }
                catch { }
            return false;
        }

        public bool LicenseModelRequiresExpiryCriteria(ELicenseModel licenseModel)
        {
            switch (licenseModel)
            {
                case ELicenseModel.permanent_cloud:
                case ELicenseModel.permanent_floating:
                case ELicenseModel.permanent_hybrid:
                case ELicenseModel.permanent_v7:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Keeping the same model is always allowed. Moving from a trial or subscription model to
        /// any permanent model, with permanent_v7 checked separately, is refused. Moving from a
        /// permanent model is allowed only to another permanent model. For example, a subscription
        /// old model with a new model of permanent_v7 gives false. An old model in none of these
        /// groups may change freely.
        /// </summary>
        public static bool ValidateLicenseModelConversion(ELicenseModel newLicenseModel, ELicenseModel oldLicenseModel)
        {
            bool result = true;
            if (oldLicenseModel != newLicenseModel)
            {
                if (QlmLicenseLib.QlmLicense.IsLicenseModelTrialLicense(oldLicenseModel)
                    || QlmLicenseLib.QlmLicense.IsLicenseModelSubscriptionLicense(oldLicenseModel))
                {
                    if (QlmLicenseLib.QlmLicense.IsLicenseModelPermanentLicense(newLicenseModel)
                        || newLicenseModel == ELicenseModel.permanent_v7
                        )
                        result = false;
                }
                else if (QlmLicenseLib.QlmLicense.IsLicenseModelPermanentLicense(oldLicenseModel))
                {
                    result = QlmLicenseLib.QlmLicense.IsLicenseModelPermanentLicense( newLicenseModel);
                }
            }
            return result;
        }

        /// <summary>
        /// Only when the default is below 6 is a better version looked for: V6 models force "6.0.00",
        /// otherwise the computer key is preferred over the activation key. Example: default "5",
        /// no V6 model, empty computer key, non-empty activation key, so the version comes from the
        /// activation key.
        /// </summary>
        public static string GetMostSuitableEngineVersion(string activationKey, string computerKey, ELicenseModel licenseModel, string defaultVersion)
        {
            string result = defaultVersion;
            if (!QlmLicenseLib.QlmLicense.IsEngineVersion6OrHigher(defaultVersion))
            {
                if (QlmLicenseLib.QlmLicense.IsV6LicenseModel(licenseModel))
                    result = "6.0.00";
                else if (!string.IsNullOrEmpty(computerKey))
                    result = QlmLicenseLib.QlmLicense.GetEngineVersionFromComputerKey(licenseModel, computerKey);
                else if (!string.IsNullOrEmpty(activationKey))
                    result = QlmLicenseLib.QlmLicense.GetEngineVersionFromActivationKey(licenseModel, activationKey);
            }

            return result;
        }
    }
}
