/*
 * Turns a server reply in XML form into values on an ILicenseInfo and a readable message, and
 * returns whether the reply counts as a success. The method first resets a few "new value" fields
 * and the status on licenseInfo, strips any byte order mark, loads the XML, and then reads each
 * known child of the HttpResponse root one by one in a fixed order. The order matters: later
 * elements can overwrite earlier results, as with the two activation key elements and the status
 * set by Error, ServerErrorCode and SuccessCode. The message is built by assigning and appending
 * as elements are met, so its final text depends on which elements were present. Most numeric and
 * date values are converted inside their own empty catch, so a malformed value leaves the field as
 * it was and parsing goes on.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Globalization;

namespace QlmLicenseLib
{
    /// <summary>The QlmLicense class allows one to activate online for a license for a product, as well as check whether a license key is valid offline.</summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns false for empty input, for a reply with an Error element, for a ServerErrorCode
        /// other than NoError, or when an exception reaches the outer catch; otherwise true. Most
        /// element handlers check licenseInfo for null before writing to it, and message is rebuilt
        /// from scratch on each call.
        /// </summary>
        public bool ParseResults(string results, ref ILicenseInfo licenseInfo, ref string message)
        {
            // Starts as true and is only turned false by the empty-input check, the Error element,
            // a nonzero server error code, or the outer catch.
            bool bReturn = true;

            // Cleared before the empty check, so even an early return hands back an empty message
            // rather than the caller's earlier text.
            message = String.Empty;

            try
            {
                // Returns before the reset below, so on null or empty input licenseInfo keeps
                // every value it had.
                if (String.IsNullOrEmpty(results))
                {
                    bReturn = false;
                    return bReturn;
                }

                // These sentinels stay in place when the reply lacks NewExp, NewFloatSeats,
                // NewFeatures or LicenseModel, or when their text fails to convert; fields not
                // reset here keep whatever the object held before the call.
                if (licenseInfo != null)
                {
                    licenseInfo.Status = ReturnStatus.Success;
                    licenseInfo.NewExpiryDate = DateTime.MinValue;
                    licenseInfo.NewFloatingSeats = -1;
                    licenseInfo.NewFeatures = String.Empty;
                    licenseInfo.LicenseModel = ELicenseModel.none;
                }

	            // With XmlResolver set to null, LoadXml does not fetch external resources such as
	            // external DTDs or entities named in the reply.
	            XmlDocument xd = new XmlDocument() { XmlResolver = null };

                Encoding bomEncoding;
                // Only the presence of a byte order mark matters here; the encoding it reports is
                // not used further.
                if (QlmXmlUtils.HasBOM(results, out bomEncoding))
                {
                    results = QlmXmlUtils.RemoveBOM(results);
                }
                // Malformed XML makes LoadXml throw, which lands in the outer catch and makes the
                // method return false.
                xd.LoadXml(results);

                // Matches a root element named HttpResponse; if the reply has a different root,
                // nothing else is read and the method returns true with licenseInfo only reset.
                XmlNode xnResponse = xd.SelectSingleNode(@"HttpResponse");
                if (xnResponse != null)
                {
                    // Message is still empty at this point, so the Info text becomes the start of
                    // the message that later steps append to.
                    XmlNode xnInfo = xnResponse.SelectSingleNode(@"Info");
                    if (xnInfo != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.InfoMessage = xnInfo.InnerText;
                        }
                        message = xnInfo.InnerText;
                    }
                    // when status=warning, we assume that the download link is expired, but that the activation went okay
                    XmlNode xnWarning = xnResponse.SelectSingleNode(@"Warning");
                    // Since status was just reset to Success and no Error handling has run yet, a
                    // Warning element sets status to Warning here; it does not change the return
                    // value, and later error elements can still override it.
                    if (xnWarning != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.WarningMessage = xnWarning.InnerText;
                            if (licenseInfo.Status != ReturnStatus.Error)
                            {
                                licenseInfo.Status = ReturnStatus.Warning;
                            }
                        }
                    }

                    // LatestVersion, Features, EligibleVersion, LatestVersionUrl and
                    // LatestVersionNotes are all copied as plain text with no conversion.
                    XmlNode xnLatestVersion = xnResponse.SelectSingleNode(@"LatestVersion");
                    if (xnLatestVersion != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.LatestVersion = xnLatestVersion.InnerText;
                        }
                    }

                    XmlNode xnFeatures = xnResponse.SelectSingleNode(@"Features");
                    if (xnFeatures != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.Features = xnFeatures.InnerText;
                        }
                    }

                    XmlNode xnEligibleVersion = xnResponse.SelectSingleNode(@"EligibleVersion");
                    if (xnEligibleVersion != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.EligibleVersion = xnEligibleVersion.InnerText;
                        }
                    }

                    XmlNode xnLatestVersionUrl = xnResponse.SelectSingleNode(@"LatestVersionUrl");
                    if (xnLatestVersionUrl != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.LatestVersionUrl = xnLatestVersionUrl.InnerText;
                        }
                    }

                    XmlNode xnLatestVersionNotes = xnResponse.SelectSingleNode(@"LatestVersionNotes");
                    if (xnLatestVersionNotes != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.LatestVersionNotes = xnLatestVersionNotes.InnerText;
                        }
                    }

                    XmlNode xnError = xnResponse.SelectSingleNode(@"Error");
                    // The error text is appended after any Info text, with the resource prefix
                    // between them, so Info "A" with Error "B" yields "A" followed by the prefix
                    // and "B".
                    if (xnError != null)
                    {
                        message += Resources.Res_Error;
                        message += xnError.InnerText;
                        bReturn = false;
                        if (licenseInfo != null)
                        {
                            licenseInfo.ErrorMessage = xnError.InnerText;
                            licenseInfo.Status = ReturnStatus.Error;
                        }
                    }

                    XmlNode xnServerError = xnResponse.SelectSingleNode(@"ServerErrorCode");
                    // When this element is present, status becomes Error whatever its value; the
                    // return value turns false only when the parsed code is not NoError. Text that
                    // is not an integer is swallowed by the empty catch and leaves ServerErrorCode
                    // as it was.
                    if (xnServerError != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.ServerErrorCode = (EServerErrorCode)Convert.ToInt32(xnServerError.InnerText);
                            }
                            catch
                            {
                            }
                            licenseInfo.Status = ReturnStatus.Error;
                            if (licenseInfo.ServerErrorCode != EServerErrorCode.NoError)
                            {
                                licenseInfo.Status = ReturnStatus.Error;
                                bReturn = false;
                            }
                        }
                    }
                    else
                    {
                        // SuccessCode is consulted only when ServerErrorCode is absent. An integer
                        // is stored as the server code and unparseable text falls back to NoError;
                        // status is then set to Success, replacing any Warning or Error status set
                        // above, while bReturn keeps its value.
                        XmlNode xnSuccessCode = xnResponse.SelectSingleNode(@"SuccessCode");
                        if (xnSuccessCode != null && licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.ServerErrorCode = (EServerErrorCode)Convert.ToInt32(xnSuccessCode.InnerText);
                            }
                            catch
                            {
                                licenseInfo.ServerErrorCode = EServerErrorCode.NoError;
                            }
                            licenseInfo.Status = ReturnStatus.Success;
                        }
                    }

                    // KeysIssued fills the message through Res_KeysIssued only when no Info or
                    // Error text has been written yet.
                    XmlNode xnActivationKey = xnResponse.SelectSingleNode(@"KeysIssued");
                    if (xnActivationKey != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.ActivationKey = xnActivationKey.InnerText;
                        }
                        if (String.IsNullOrEmpty(message))
                        {
                            message = String.Format(Resources.Res_KeysIssued, xnActivationKey.InnerText);
                        }
                    }
                    // Read after KeysIssued, so when a reply carries both elements the
                    // ActivationKey value is the one kept.
                    xnActivationKey = xnResponse.SelectSingleNode(@"ActivationKey");
                    if (xnActivationKey != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.ActivationKey = xnActivationKey.InnerText;
                        }
                    }

                    XmlNode xnVendorInfo = xnResponse.SelectSingleNode(@"VendorInfo");
                    if (xnVendorInfo != null)
                    {
                        if (licenseInfo != null)
                        {
                            // InnerXml rather than InnerText, so any child markup inside
                            // VendorInfo is kept as text.
                            licenseInfo.VendorID = xnVendorInfo.InnerXml;
                        }
                    }

                    XmlNode xnUsesEncryption = xnResponse.SelectSingleNode(@"UsesEncryption");
                    if (xnUsesEncryption != null)
                    {
                        if (licenseInfo != null)
                        {
                            // Empty text counts as true. Other text goes through
                            // Convert.ToBoolean, which accepts "True" or "False" in any case;
                            // anything else, such as "1", throws and also yields true.
                            var isEncrypted = xnUsesEncryption.InnerXml;
                            if (!string.IsNullOrEmpty(isEncrypted))
                            {
                                try
                                {
                                    licenseInfo.UsesAdminEncryption = Convert.ToBoolean(isEncrypted);
                                }
                                catch
                                {
                                    licenseInfo.UsesAdminEncryption = true;
                                }
                            }
                            else
                            {
                                licenseInfo.UsesAdminEncryption = true;
                            }
                        }
                    }

                    // Set when any of CompanyName, OrganizationName or FullName is non-empty, or
                    // when Email is non-empty and differs from the fixed address below; it decides
                    // whether the ComputerKey step appends an activation summary.
                    bool bActivated = false;

                    XmlNode xnCompany = xnResponse.SelectSingleNode(@"CompanyName");
                    if (xnCompany != null)
                    {
                        licenseInfo.Company = xnCompany.InnerText;
                        if (!String.IsNullOrEmpty(licenseInfo.Company))
                        {
                            bActivated = true;
                        }
                    }

                    XmlNode xnOrgName = xnResponse.SelectSingleNode(@"OrganizationName");
                    if (xnOrgName != null)
                    {
                        licenseInfo.OrganizationName = xnOrgName.InnerText;
                        if (!String.IsNullOrEmpty(licenseInfo.OrganizationName))
                        {
                            bActivated = true;
                        }
                    }

                    XmlNode xnOrgID = xnResponse.SelectSingleNode(@"OrganizationID");
                    if (xnOrgID != null)
                    {
                        // Unlike the numeric fields further down, this conversion has no catch of
                        // its own, so non-integer text throws to the outer catch, which skips
                        // every element after this one and returns false.
                        licenseInfo.OrganizationID = Convert.ToInt32(xnOrgID.InnerText);
                    }

                    XmlNode xnFullName = xnResponse.SelectSingleNode(@"FullName");
                    if (xnFullName != null)
                    {
                        licenseInfo.FullName = xnFullName.InnerText;
                        if (!String.IsNullOrEmpty(licenseInfo.FullName))
                        {
                            bActivated = true;
                        }
                    }

                    XmlNode xnEmail = xnResponse.SelectSingleNode(@"Email");
                    if (xnEmail != null)
                    {
                        licenseInfo.Email = xnEmail.InnerText;
                        if (!String.IsNullOrEmpty(licenseInfo.Email))
                        {
                            // The third argument makes the comparison ignore case, so this address
                            // in any capitalisation does not mark the reply as activated.
                            if (String.Compare(licenseInfo.Email, @"noemail@xyz.com", true) != 0)
                            {
                                bActivated = true;
                            }
                        }
                    }
                    
                    XmlNode xnComputerKey = xnResponse.SelectSingleNode(@"ComputerKey");
                    if (xnComputerKey != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.ComputerKey = xnComputerKey.InnerText;
                            // The summary is added only when a ComputerKey element is present; it
                            // uses the organization name, or the company when the organization
                            // name is empty, plus the activation key, full name, email and
                            // computer key already stored above.
                            if (bActivated)
                            {
                                message += String.Format(Resources.Res_KeyActivatedForUser, licenseInfo.ActivationKey, licenseInfo.FullName, (String.IsNullOrEmpty(licenseInfo.OrganizationName))? licenseInfo.Company: licenseInfo.OrganizationName, licenseInfo.Email, licenseInfo.ComputerKey);
                            }
                        }
                    }

                    // SalesOrderID and ReceiptID are copied as text into OrderID and ReceiptID.
                    XmlNode xnSalesOrderID = xnResponse.SelectSingleNode(@"SalesOrderID");
                    if (xnSalesOrderID != null)
                    {
                        licenseInfo.OrderID = xnSalesOrderID.InnerText;
                    }

                    XmlNode xnReceiptID = xnResponse.SelectSingleNode(@"ReceiptID");
                    if (xnReceiptID != null)
                    {
                        licenseInfo.ReceiptID = xnReceiptID.InnerText;
                    }

                    XmlNode xnLicenseModel = xnResponse.SelectSingleNode(@"LicenseModel");
                    if (xnLicenseModel != null)
                    {
                        try
                        {
                            // Enum.Parse here is case-sensitive and also accepts a numeric string;
                            // a failure leaves the none value set by the reset.
                            licenseInfo.LicenseModel = (ELicenseModel)Enum.Parse(typeof(ELicenseModel), xnLicenseModel.InnerText);
                        }
                        catch
                        {
                        }
                    }

                    XmlNode xnServer = xnResponse.SelectSingleNode(@"Server0");
                    if (xnServer != null)
                    {
                        if (licenseInfo != null)
                        {
                            var serverDate = string.Empty;

                            try
                            {
                                // The server date comes from a "date" attribute when there is one,
                                // otherwise from the element's text.
                                var attribute = xnServer.Attributes[@"date"];
                                {
                                    if (attribute == null)
                                    {
                                        serverDate = xnServer.InnerText;
                                    }
                                    else
                                    {
                                        serverDate = attribute.Value.ToString();
                                    }
                                
                                }

                                // A new DateTimeFormatInfo is culture-independent, so only the
                                // ShortDatePattern taken from PingDateFormat and invariant
                                // conventions guide DateTime.Parse.
                                var dtFormatInfo = new DateTimeFormatInfo();
                                {
                                    dtFormatInfo.ShortDatePattern = PingDateFormat;
                                    licenseInfo.ServerDate = DateTime.Parse(serverDate, dtFormatInfo);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A bad server date only adds a diagnostic line to the message; it
                                // changes neither status nor the return value.
                                message += String.Format(@"ServerDate parse error. Value = {0}. Exception {1}", serverDate, ex.Message);                                
                            }
                        }
                    }

                    // The longer element name is preferred; Key is read only when Serial is
                    // absent, and the value goes into RegisteredComputerName.
                    XmlNode xnSerial = xnResponse.SelectSingleNode(@"Serial");
                    if (xnSerial == null)
                    {
                        xnSerial = xnResponse.SelectSingleNode(@"Key");
                    }
                    if (xnSerial != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.RegisteredComputerName = xnSerial.InnerText;
                        } 
                    }

                    // Same fallback rule: UnlockCode wins over Unlock, and the value is stored as
                    // RegisteredComputerKey.
                    XmlNode xnUnlockCode = xnResponse.SelectSingleNode(@"UnlockCode");
                    if (xnUnlockCode == null)
                    {
                        xnUnlockCode = xnResponse.SelectSingleNode(@"Unlock");
                    }
                    if (xnUnlockCode != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.RegisteredComputerKey = xnUnlockCode.InnerText;
                        } 
                    }

                    // ComputerID wins over CID, and the value is stored as RegisteredComputerID.
                    XmlNode xnComputerID = xnResponse.SelectSingleNode(@"ComputerID");
                    if (xnComputerID == null)
                    {
                        xnComputerID = xnResponse.SelectSingleNode(@"CID");
                    }
                    if (xnComputerID != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.RegisteredComputerID = xnComputerID.InnerText;
                        } 
                    }

                    // this is in months, not to be confused with ExpiryDate
                    // Duration is in months
                    XmlNode xnDuration = xnResponse.SelectSingleNode(@"Dur");
                    // A non-integer or empty duration throws inside the try and leaves Duration as
                    // it was.
                    if (xnDuration != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.Duration = Convert.ToInt32(xnDuration.InnerText);
                            }
                            catch
                            {
                            }
                        }
                    }

                    // Exp must be exactly eight digits in year, month, day order; text with
                    // separators, such as dashes, fails ParseExact and leaves ExpiryDate as it
                    // was.
                    XmlNode xnExpiryDate = xnResponse.SelectSingleNode(@"Exp");
                    if (xnExpiryDate != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                var strExp = xnExpiryDate.InnerText;

                                licenseInfo.ExpiryDate = DateTime.ParseExact(strExp, @"yyyyMMdd", CultureInfo.InvariantCulture);
                            }
                            catch
                            {
                            }
                        }
                    }

                    // Same eight-digit format as Exp; on failure NewExpiryDate stays at
                    // DateTime.MinValue from the reset.
                    XmlNode xnNewExpiryDate = xnResponse.SelectSingleNode(@"NewExp");
                    if (xnNewExpiryDate != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                string strExpNew = xnNewExpiryDate.InnerText;
                                licenseInfo.NewExpiryDate = DateTime.ParseExact(strExpNew, @"yyyyMMdd", CultureInfo.InvariantCulture);
                            }
                            catch
                            {
                            }
                        }
                    }

                    // ActDate uses the same eight-digit invariant format and fills ActivationDate.
                    XmlNode xnActivationDate = xnResponse.SelectSingleNode(@"ActDate");
                    if (xnActivationDate != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                var strActivationDate = xnActivationDate.InnerText;
                                licenseInfo.ActivationDate = DateTime.ParseExact(strActivationDate, @"yyyyMMdd", CultureInfo.InvariantCulture);
                            }
                            catch
                            {
                            }
                        }
                    }

                    // RnwDate uses the same format and fills MaintenanceRenewalDate.
                    XmlNode xnMaintenanceRenewalDate = xnResponse.SelectSingleNode(@"RnwDate");
                    if (xnMaintenanceRenewalDate != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                string strMaintenanceRenewalDate = xnMaintenanceRenewalDate.InnerText;
                                licenseInfo.MaintenanceRenewalDate = DateTime.ParseExact(strMaintenanceRenewalDate, @"yyyyMMdd", CultureInfo.InvariantCulture);
                            }
                            catch
                            {
                            }
                        }
                    }

                    // FloatLoc is copied as text into FloatingLicenseLocation.
                    XmlNode xnFloatingLicenseLocation = xnResponse.SelectSingleNode(@"FloatLoc");
                    if (xnFloatingLicenseLocation != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.FloatingLicenseLocation = xnFloatingLicenseLocation.InnerText;
                            }
                            catch
                            {
                            }
                        }
                    }

                    // Pid, MajorVer, MinorVer and ActCount follow one pattern: Convert.ToInt32
                    // throws on empty, non-numeric or out-of-range text, and the empty catch then
                    // keeps the field's earlier value.
                    XmlNode xnProductID = xnResponse.SelectSingleNode(@"Pid");
                    if (xnProductID != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.ProductID = Convert.ToInt32(xnProductID.InnerText);
                            }
                            catch
                            {
                            }
                        }
                    }

                    XmlNode xnMajorVersion = xnResponse.SelectSingleNode(@"MajorVer");
                    if (xnMajorVersion != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.MajorVersion = Convert.ToInt32(xnMajorVersion.InnerText);
                            }
                            catch
                            {
                            }
                        }
                    }

                    XmlNode xnMinorVersion = xnResponse.SelectSingleNode(@"MinorVer");
                    if (xnMinorVersion != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.MinorVersion = Convert.ToInt32(xnMinorVersion.InnerText);
                            }
                            catch
                            {
                            }
                        }
                    }

                    XmlNode xnActivationCount = xnResponse.SelectSingleNode(@"ActCount");
                    if (xnActivationCount != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.ActivationCount = Convert.ToInt32(xnActivationCount.InnerText);
                            }
                            catch
                            {
                            }
                        }
                    }

                    // The NumLeft element feeds the NumLicenses property.
                    XmlNode xnNumLicenses = xnResponse.SelectSingleNode(@"NumLeft");
                    if (xnNumLicenses != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.NumLicenses = Convert.ToInt32(xnNumLicenses.InnerText);
                            }
                            catch
                            {
                            }
                        }
                    }

                    // The AvblLic element feeds AvailableLicenses, with the same rules for failed
                    // conversion.
                    XmlNode xnAvailableLicenses = xnResponse.SelectSingleNode(@"AvblLic");
                    if (xnAvailableLicenses != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.AvailableLicenses = Convert.ToInt32(xnAvailableLicenses.InnerText);
                            }
                            catch
                            {
                            }
                        }
                    }

                    XmlNode xnAuthCode = xnResponse.SelectSingleNode(@"AuthCode");
                    if (xnAuthCode != null)
                    {
                        if (licenseInfo != null)
                        {
                            // InnerXml keeps any markup inside AuthCode, as with VendorInfo.
                            licenseInfo.AuthorizationCode = xnAuthCode.InnerXml;
                        } 
                    }

                    // FloatSeats fills FloatingSeats; a failed conversion keeps the earlier value,
                    // which is not reset by this method.
                    XmlNode xnFloatingSeats = xnResponse.SelectSingleNode("FloatSeats");
                    if (xnFloatingSeats != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.FloatingSeats = Convert.ToInt32(xnFloatingSeats.InnerText);
                            }
                            catch
                            {
                            }
                        }
                    }

                    // On missing or unparseable text NewFloatingSeats stays at -1 from the reset.
                    XmlNode xnNewFloatingSeats = xnResponse.SelectSingleNode("NewFloatSeats");
                    if (xnNewFloatingSeats != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.NewFloatingSeats = Convert.ToInt32(xnNewFloatingSeats.InnerText);
                            }
                            catch
                            {
                            }
                        }
                    }

                    // Replaces the empty string set by the reset only when the element exists.
                    XmlNode xnNewFeatures = xnResponse.SelectSingleNode("NewFeatures");
                    if (xnNewFeatures != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.NewFeatures = xnNewFeatures.InnerText;
                            }
                            catch
                            {
                            }
                        }
                    }

                    // UserAccountPwd is copied as text.
                    XmlNode xnUserAccountPwd = xnResponse.SelectSingleNode("UserAccountPwd");
                    if (xnUserAccountPwd != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.UserAccountPwd = xnUserAccountPwd.InnerText;
                            }
                            catch
                            {
                            }
                        }
                    }

                    // NonInstalledOrdersCount and RemainingDeactivations follow the integer
                    // pattern; a failed conversion leaves each field as it was.
                    XmlNode xnNonInstalledOrdersCount = xnResponse.SelectSingleNode("NonInstalledOrdersCount");
                    if (xnNonInstalledOrdersCount != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.NonInstalledOrdersCount = Convert.ToInt32(xnNonInstalledOrdersCount.InnerText);
                            }
                            catch
                            {
                            }
                        }
                    }

                    XmlNode xnRemainingDeactivations = xnResponse.SelectSingleNode("RemainingDeactivations");
                    if (xnRemainingDeactivations != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.RemainingDeactivations = Convert.ToInt32(xnRemainingDeactivations.InnerText);
                            }
                            catch
                            {
                            }
                        }
                    }

                    // ExtraData text is stored on the UserData property.
                    XmlNode xnExtraData = xnResponse.SelectSingleNode("ExtraData");
                    if (xnExtraData != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.UserData = xnExtraData.InnerText;
                            }
                            catch
                            {
                            }
                        } 
                    }
                    
                }
            }
            catch (Exception ex)
            {
                // The error text includes the exception message and the full reply. Fields written
                // before the exception stay set, and status changes to Error only when it is still
                // Success, so a Warning or Error status is kept.
                message += String.Format(Resources.Res_ErrorParsingResponse, ex.Message, results);
                if (licenseInfo != null)
                {
                    if (licenseInfo.Status == ReturnStatus.Success)
                    {
                        licenseInfo.Status = ReturnStatus.Error;
                    }
                }
                bReturn = false;
            }
            // False here means the reply was empty, reported an error, or could not be fully
            // parsed; licenseInfo and message still hold whatever was gathered before that point.
            return bReturn;
        }
    }
}
