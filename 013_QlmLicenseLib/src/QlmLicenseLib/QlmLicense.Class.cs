/*
 * Exposes the license object's settings as public properties, each reading and writing one private
 * field of the same partial class. The accessors hold no logic, so every read returns the last
 * value assigned, with no validation or conversion.
 */
using Microsoft.Win32;
using System;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Principal;
using System.ServiceModel;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Web;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Properties
        public bool DebugMode
        {
            get => debugMode;
            set => debugMode = value;
        }

        /// <summary>
        /// The setter stores the key as given, with no null, empty or length check.
        /// </summary>
        public string EncryptionKey
        {
            get => encryptionKey;
            set => encryptionKey = value;
        }

        public bool VerifyTrust
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Internal, so only code in this assembly can read or swap the web-service helper
        /// instance.
        /// </summary>
        internal QlmWebServiceUtils WebServiceUtils
        {
            get => wsUtils;
            set => wsUtils = value;
        }

        public bool Write32bitRegistryEntries
        {
            get => write32bitRegistryEntries;
            set => write32bitRegistryEntries = value;
        }

        public bool LimitTerminalServerInstances
        {
            get => limitTerminalServerInstances;
            set => limitTerminalServerInstances = value;
        }

        public bool FavorMachineLevelLicenseKey
        {
            set => favorMachineLevelLicenseKey = value;
            get => favorMachineLevelLicenseKey;
        }

        public bool ReadPreviousVersionKeys
        {
            get => readPreviousVersionKeys;
            set => readPreviousVersionKeys = value;
        }

        public bool ReadIsLicensePathFromRegistry
        {
            get => readIsLicensePathFromRegistry;
            set => readIsLicensePathFromRegistry = value;
        }

        #region New in V4
        /// <summary>
        /// C# lets any integer be cast to an enum, and the setter accepts undefined values too.
        /// </summary>
        public EStoreKeysTo StoreKeysLocation
        {
            get => storeKeysTo;
            set => storeKeysTo = value;
        }

        public EStoreKeysOptions StoreKeysOptions
        {
            get => storeKeysOption;
            set => storeKeysOption = value;
        }

        /// <summary>
        /// The string is stored unchecked; it is not validated as a date format here.
        /// </summary>
        public string PingDateFormat
        {
            get => pingDateFormat;
            set => pingDateFormat = value;
        }
        #endregion

        #region New in V8
        public string OverrideKeyStoreRegistry
        {
            get => overrideKeyStoreRegistry;
            set => overrideKeyStoreRegistry = value;
        }

        public QlmEncryptionAlgorigthm EncryptionAlgorithm
        {
            get => encryptionAlgorithm;
            set => encryptionAlgorithm = value;
        }

        /// <summary>
        /// Any int is accepted, including zero or negative values, since the setter does not clamp.
        /// </summary>
        public int ExeWrapperShowWizardBeforeExpiry
        {
            get { return exeWrapperShowWizardBeforeExpiry; }
            set { exeWrapperShowWizardBeforeExpiry = value; }
        }

        /// <summary>
        /// A plain flag; setting it only changes the stored field and triggers nothing immediately.
        /// </summary>
        public bool EnableSoapExtension
        {
            get => enableSoapExtension;
            set => enableSoapExtension = value;
        }

        #endregion

        #endregion
    }
}
