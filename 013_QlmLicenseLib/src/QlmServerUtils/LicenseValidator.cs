using System.Data.SqlClient;
using System.Linq;
using QlmLicenseLib;
using CalneLio;

namespace QlmServerUtils
{
    /// <summary>
    /// Wraps a QlmLicense defined for one product and turns its activation status flags into a
    /// single accept or reject result.
    /// </summary>
    public class LicenseValidator
    {
        // activation status flags
        private const int StatusActivated = 2;
        /// <summary>
        /// Each status value is a distinct power of two, so several can be combined in the status
        /// returned by the license.
        /// </summary>
        private const int StatusTimeLimited = 4;
        private const int StatusInvalid = 8;
        private const int StatusNoMoreLicenses = 16;
        private const int StatusOlderVersion = 32;
        private const int StatusExpired = 64;
        private const int StatusRevoked = 128;
        private const int StatusComputerIDBlocked = 256;
        private const int StatusNeedsActivation = 512;

        private string activationKey;
        private string computerKey;

        public QlmLicenseLib.QlmLicense license = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);


        ///-------------------------------------------------------------------------------------------------
        /// <summary>Initializes a new instance of the LicenseValidator class.</summary>
        ///
        /// <param name="product">          The product.</param>
        /// <param name="allowGenericKeys">   Generic keys.</param>
        ///-------------------------------------------------------------------------------------------------
        public LicenseValidator (QlmLicenseLib.QlmProduct product, bool allowGenericKeys)
        {
            // The field initializer already creates a license; it is replaced here so the product
            // definition is applied to a new object.
            license = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.DefineProduct(product.ProductID, product.ProductName, product.MajorVersion, product.MinorVersion, product.EncryptionKey, product.PersistenceKey);
            license.ActivationMode = product.ActivationMode;
            license.AllowGenericKeys = allowGenericKeys;
            return;
        }



        #region ValidateLicenseAtStartup
        /// <summary>   Validates the license at startup. </summary>
        /// <param name="computerID">       Identifier for the computer. </param>
        /// <param name="needsActivation">  [out] True if needs activation. </param>
        /// <param name="errorMsg">         [out] Message describing the error. </param>
        /// <returns>   True if it succeeds, false if it fails. </returns>
        //
        public bool ValidateLicenseAtStartup (string computerID, ref bool needsActivation, ref string errorMsg)
        {
            errorMsg = string.Empty;

            activationKey = string.Empty;
            computerKey = string.Empty;
            needsActivation = false;
            // Reads the keys stored for this product, then validates them against the given
            // computer ID.
            license.GetActivationProperties (ref activationKey, ref computerKey);
            return ValidateLicense (activationKey, computerKey, computerID, ref needsActivation, ref errorMsg);
        }
        #endregion

        #region ValidateLicense
        public bool ValidateLicense(string activationKey, string computerKey, string computerID, ref bool needsActivation, ref string message)
        {
            int nStatus;
            // Expired time-limited licenses are rejected and older-version licenses are accepted
            // by this overload.
            return ValidateLicense(activationKey, computerKey, computerID, false, false, ref needsActivation, ref message, out nStatus);
        }

        /// <summary>   Validates the license. </summary>
        /// <param name="activationKey">        The activation key. </param>
        /// <param name="computerKey">          The computer key. </param>
        /// <param name="computerID">           Identifier for the computer. </param>
        /// <param name="ignoreExpiredLicense"> True to accept an expired time-limited license. </param>
        /// <param name="blockOlderVersion">    True to reject a license for an older version. </param>
        /// <param name="needsActivation">      [out] True if needs activation. </param>
        /// <param name="message">              [out] The message. </param>
        /// <param name="nStatus">              [out] Status. </param>
        /// <returns>   true if it succeeds, false if it fails. </returns>
        public bool ValidateLicense (string activationKey, string computerKey, string computerID, bool ignoreExpiredLicense, bool blockOlderVersion, ref bool needsActivation, ref string message, out int nStatus)
        {
            string key;
            bool bReturn = false;

            needsActivation = false;

            // validat the license
            key = computerKey;
            // A computer key takes priority; the activation key is used only when no computer key
            // is present.
            if (string.IsNullOrEmpty (computerKey))
            {
                key = activationKey;
            }

            // validate activation state
            // returns a message if a problem is detected. If no message is returned, the activation status can be
            // read from the "nStatus" flags.
            message = license.ValidateLicense (key, computerID, true, true);
            // Status is read after ValidateLicense so it reflects the key just checked.
            nStatus = (int)license.GetActivationStatus ();

            // reject invalid licenses
            if ((IsFlagSet (nStatus, StatusInvalid))
                || (IsFlagSet (nStatus, StatusNoMoreLicenses))
                || (IsFlagSet (nStatus, StatusComputerIDBlocked))
                || (IsFlagSet (nStatus, StatusRevoked))
                || ((IsFlagSet (nStatus, StatusOlderVersion) == true) && (blockOlderVersion == true)))
            {
                bReturn = false;
            }
            // check time-limited licenses
            else if (IsFlagSet (nStatus, StatusTimeLimited))
            {
                // A time-limited license is accepted unless it has expired and expiry is not being
                // ignored.
                if ((ignoreExpiredLicense == false) && (IsFlagSet (nStatus, StatusExpired) == true))
                {
                    bReturn = false;
                }
                else
                {
                    bReturn = true;
                }
            }
            else if ((IsFlagSet (nStatus, StatusActivated) == true)
                || (IsFlagSet (nStatus, StatusNeedsActivation) == true))
            {
                // A license that still needs activation is accepted here; callers use
                // needsActivation or nStatus to tell it apart.
                bReturn = true;
            }
            else
            {
                bReturn = false;
            }

            // done
            return bReturn;
        }
        #endregion
    
        #region IsFlagSet 
        /// <summary>   Query if the flag is set.
        /// 
        /// Determines if the flags of status and flag match, i.e. if one contains all bits of the other.
        /// </summary>
        /// <param name="status">   The status flags. </param>
        /// <param name="flag">     The flag to check. </param>
        /// <returns>   True if flag is set, false if not. </returns>

        private bool IsFlagSet(int status, int flag)
        {
            // True when either value's bits are all contained in the other. Because status is also
            // tested as a subset of flag, a status of 0 matches every flag, and a status of 2
            // matches a flag of 2 or any flag containing bit 2.
            if (((status & flag) == status) || ((status & flag) == flag))
            {
                return true;
            }
            return false;
        }
    }
    #endregion


}
