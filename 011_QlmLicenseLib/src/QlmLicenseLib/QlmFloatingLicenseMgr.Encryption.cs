#region Using directives

using System;
using System.IO;
using System.Threading;
using System.Xml;

using QlmLicenseLib.ServerMsgQueue;

using QlmServerUtils;

using Bratelor.QlmActivation;

#endregion

namespace QlmLicenseLib;

/// <summary>
/// QlmFloating License Manager handles license entitlement for a floating license.
/// </summary>
public partial class QlmFloatingLicenseMgr : QlmFloatingBase
{
    /// <summary>
    /// (Internal Use Only) Determine if the program is licensed or is still within its trial period.  
    /// The program is licensed if an activation key, computer key and 
    /// a valid database file path are entered.
    /// </summary>
    /// <param name="errorMsg">Error string</param>
    /// <returns></returns>
    private QlmActivationStatus GetActivationStatus(out string errorMsg)
    {
        QlmActivationStatus res = QlmActivationStatus.Undefined;
        errorMsg = string.Empty;

        // get the computer and activation key
        string encCompKey, encActKey;
        if (GetActivationInformation(out encCompKey, out encActKey, ref activationKey, ref computerKey,
            ref computerID, out errorMsg))
        {
            // The comparison ignores case. Only a match with dbPath leads on to the file-existence
            // check.
            if (string.Compare(encCompKey, dbPath, true) == 0)
            {
                if (File.Exists(dbPath))
                {
                    res = QlmActivationStatus.DbValid;
                }
                else
                {
                    errorMsg = string.Format(LicenseLibStrRes.IDS_ERR_FILE_FIND, dbPath);
                    res = QlmActivationStatus.DbNotFound;
                }
            }
            else if (string.IsNullOrEmpty(activationKey))
            {
                res = QlmActivationStatus.DbNoLicense;
                errorMsg = string.Format(LicenseLibStrRes.IDS_ERR_NO_LIC);
            }
            else
            {
                res = QlmActivationStatus.DbPathMismatch;
                errorMsg = string.Format(LicenseLibStrRes.IDS_ERR_MIS_DBFILE, encActKey, dbPath);
            }
        }
        else
        {
            // This appends to the message already set by GetActivationInformation instead of
            // replacing it.
            errorMsg += string.Format(LicenseLibStrRes.IDS_ERR_ACTIVATION_INFO, dbPath);

            // When activation information is incomplete, the result is classified as follows. No
            // encCompKey means DbNotFound. Any missing activation key, computer ID or computer key
            // means DbNoLicense. Anything else is Undefined.
            if (string.IsNullOrEmpty(encCompKey))
            {
                res = QlmActivationStatus.DbNotFound;
            }
            else if (string.IsNullOrEmpty(activationKey) ||
                     string.IsNullOrEmpty(computerID) || string.IsNullOrEmpty(computerKey))
            {
                res = QlmActivationStatus.DbNoLicense;
            }
            else
            {
                res = QlmActivationStatus.Undefined;
            }
        }

        return res;
    }

    /// <summary>
    /// This function is called to validate the license manually. You can call this function 
    /// to immediately validate the license after this component has been activated with a
    /// valid activation key.
    /// </summary>
    /// <param name="totalNumLicenses">Total number of license entitled for this floating license</param>
    /// <param name="numActiveLicenses">Total number of concurrent users</param>
    /// <param name="errorMsg">Error message if licensed user could not be validated</param>
    /// <returns>True if license has been validated, false otherwise</returns>
    public override bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
    {
        // A value of -1 in either count means the counts were never obtained, as on the early
        // return or a failed validation.
        totalNumLicenses = -1;
        numActiveLicenses = -1;
        errorMsg = string.Empty;

        var validated = false;

        var value = false;

        // Validation is skipped only when both keys are empty. If just one is empty, the call
        // still goes through to validation.
        if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
        {
            errorMsg = string.Format(LicenseLibStrRes.IDS_ERR_NO_LIC);
            return false;
        }

        if (
            LicenseValidationManager.GetLicenseValidationImpl(lv, activationKey, computerKey, computerID, out validated,
                out errorMsg))
        {
            // Counts are filled in only when GetLicenseValidationImpl returns true. The returned
            // value reflects that call, not the validated out flag.
            numActiveLicenses = LicenseValidationManager.GetNumUsers(this);
            // The result of ValidLicense is converted to an int and reported as the total number
            // of entitled licenses.
            totalNumLicenses = Convert.ToInt32(LicenseManager.ValidLicense(lv));
            value = true;
        }

        return value;
    }

    /// <summary>
    /// Read the floating database. If the database file could not be opened, this function 
    /// keeps trying for a number of retries.
    /// This is necessary because the file is shared between more than one users with only shared read permission.
    /// </summary>
    /// <returns>
    /// Returns the XML Document object
    /// </returns>
    private XmlDocument LoadXmlDocument()
    {
        XmlDocument xmlDoc = null;
        bool load;

        if (!File.Exists(dbPath)) xmlDoc = LicenseHelper.CreateFloatingXmlTemplate(this);

        // Each failed attempt sleeps DelayManager milliseconds, so the worst case is NumRetries ×
        // DelayManager. For example, 5 retries × 200 ms is about 1 second before the locked
        // fallback.
        for (var i = 0; i < NumRetries; i++)
        {
            try
            {
                xmlDoc = LoadXmlFromFile(dbPath);
                if (xmlDoc != null)
                {
                    load = true;
                }
                else
                {
                    load = false;
                }
            }
            catch
            {
                load = false;
            }

            // Stop at the first attempt that produced a document.
            if (load) break;

            Thread.Sleep(DelayManager);
        }

        // After the unlocked retries fail, one last read is made while holding the FileLock. If
        // that also fails, a fresh template is returned, so this method does not return null.
        if (xmlDoc == null)
        {
            using (var fileLock = new FileLock(connectionKey, _nodeName))
            {
                xmlDoc = LoadXmlFromFile(dbPath);

                if (xmlDoc == null)
                {
                    xmlDoc = LicenseHelper.CreateFloatingXmlTemplate(this);
                }
            }
        }

        return xmlDoc;
    }

    private XmlDocument LoadXmlFromFile(string filePath)
    {
        byte[] data;
        int numBytes, readPos, readin;
        XmlDocument xmlDoc = null;

        try
        {
            // The file is opened with FileShare.ReadWrite so the read can succeed while another
            // user of the shared license file holds it open for writing.
            using var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            data = new byte[fs.Length];
            numBytes = (int)fs.Length;

            readPos = 0;

            // A single Read may return fewer bytes than asked for, so reading repeats until the
            // whole length is in. A zero return ends the loop early and leaves the rest of the
            // buffer zeroed.
            while (numBytes > 0)
            {
                readin = fs.Read(data, readPos, numBytes);
                if (readin == 0)
                {
                    break;
                }

                readPos += readin;
                numBytes -= readin;
            }

            using var s = new MemoryStream(data);
            xmlDoc = new XmlDocument();
            xmlDoc.Load(s);
        }
        catch (Exception ex)
        {
            xmlDoc = null;
            // Any open, read or parse failure is logged and turned into a null result, which the
            // caller treats as "retry".
            QSysMessageLog.AddMessage(1, 25, StringRes.GetString(LicenseLibStrRes.IDS_ERR_OPEN_DB), ex.ToString());
        }

        return xmlDoc;
    }

    /// <summary>
    /// Add an attribute with the given value to an xml node.
    /// </summary>
    private void SetXmlAttribute(XmlDocument xmlDoc, XmlNode parentNd, string attributeName, string newValue)
    {
        try
        {
            var attribute = xmlDoc.CreateAttribute(attributeName);
            attribute.Value = newValue;
            parentNd.Attributes.Append(attribute);
        }
        catch (Exception ex)
        {
            QSysMessageLog.AddMessage(1, 30, StringRes.GetString(LicenseLibStrRes.IDS_INSERT_NODE_FAILED),
                ex.ToString());
        }
    }

    /// <summary>
    /// Decrypt the input string when the AES encryption algorithm is in use
    /// </summary>
    /// <param name="instr">The input string</param>
    /// <returns>The decrypted string</returns>
    private string DecryptKey(string instr)
    {
        string retVal = string.Empty;
        try
        {
            // Trimming happens inside the try, so a failure here is logged as well.
            instr = EncryptionAlgorithm.TrimString(instr);

            // Decoding happens only under AES. With any other method the trimmed input is returned
            // unchanged.
            if (LicenseValidationManager.GetEncryptionMethod(lv) == QlmEncryptionAlgorigthm.Aes)
            {
                retVal = EncryptionAlgorithm.CryptDecode(instr,
                    instr + EncryptionAlgorithm.KeyToString(EncryptionAlgorithm.GetKey()), Constants.Salt);
            }
            else
            {
                retVal = instr;
            }
        }
        catch (Exception ex)
        {
            // On failure the error is logged and an empty string is returned, not the input.
            QSysMessageLog.AddMessage(1, 35, StringRes.GetString(LicenseLibStrRes.IDS_ENCRYPT_FAILED), ex.ToString());
        }

        return retVal;
    }

    /// <summary>
    /// Encrypt the input string with the given key when the AES encryption algorithm is in use
    /// </summary>
    /// <param name="instr">The input string</param>
    /// <param name="key">The key</param>
    /// <returns>The encrypted string</returns>
    private string EncryptKey(string instr, string key)
    {
        string retVal;
        // The key is trimmed outside the try, so an exception from trimming reaches the caller.
        key = EncryptionAlgorithm.TrimString(key);
        try
        {
            if (LicenseValidationManager.GetEncryptionMethod(lv) == QlmEncryptionAlgorigthm.Aes)
            {
                retVal = EncryptionAlgorithm.CryptEncode(instr,
                    key + EncryptionAlgorithm.KeyToString(EncryptionAlgorithm.GetKey()), Constants.Salt);
            }
            else
            {
                retVal = instr;
            }
        }
        catch
        {
            retVal = instr;
        }

        return retVal;
    }

    /// <summary>
    /// Decrypt the input string when the AES encryption algorithm is in use
    /// </summary>
    /// <param name="instr">The input string</param>
    /// <returns>The decrypted string</returns>
    private string DecryptValue2(string instr)
    {
        // There is no try here, so decode exceptions reach the caller. Unlike DecryptKey, the key
        // is built from the stored key alone, with no input-based prefix.
        if (LicenseValidationManager.GetEncryptionMethod(lv) == QlmEncryptionAlgorigthm.Aes)
        {
            return EncryptionAlgorithm.CryptDecode(instr,
                EncryptionAlgorithm.KeyToString(EncryptionAlgorithm.GetKey()), Constants.Salt);
        }

        return instr;
    }

    /// <summary>
    /// Encrypt the input string when the AES encryption algorithm is in use
    /// </summary>
    /// <param name="instr">The input string</param>
    /// <returns>The encrypted string</returns>
    private string EncryptValue2(string instr)
    {
        // Under AES the value is encoded with the stored key alone. With any other method the
        // input is returned as is.
        if (LicenseValidationManager.GetEncryptionMethod(lv) == QlmEncryptionAlgorigthm.Aes)
        {
            return EncryptionAlgorithm.CryptEncode(instr,
                EncryptionAlgorithm.KeyToString(EncryptionAlgorithm.GetKey()), Constants.Salt);
        }

        return instr;
    }
}
