/*
 * Parses XML replies whose root element is ZenvoTor. ParseResults copies the first element of each
 * known name into an ILicenseInfo and builds one message, reporting success as a bool.
 * ParseAllResults walks every child of the root in document order and turns info, warning and
 * error children into ResultDataMgr items, optionally closing with a summary line built from the
 * user and key children. Both load the text into an XmlDocument with XmlResolver cleared and catch
 * any exception, so a bad reply becomes an error message or error item instead of an exception.
 * ReadElementValue reads one child value of an XElement with a fallback, and ReadDataSet returns
 * the rows of the first table of a DataSet built from XML, or null.
 */
using System;
using System.Data;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    /// <summary>
    /// QlmLicense Software Licensing SDK
    /// </summary>
    [Guid("767AB2C7-C527-42C4-9874-8FCABD40B755")]
    [ProgId("Bratelor.QlmLicense")]
    [ComVisible(true)]
    [Serializable]
	[System.ComponentModel.ToolboxItem(false)]
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Parse xml results

        /// <summary>
        /// Fills licenseInfo from a reply whose root element is ZenvoTor and returns
        /// false when the reply is null or empty, holds an error element, carries a nonzero
        /// errorCode, or cannot be parsed. licenseInfo may be null; the message is then still
        /// built. Each child is read with SelectSingleNode, so only the first element of each name
        /// counts.
        /// </summary>
        public bool ParseResults(string results, ref ILicenseInfo licenseInfo, ref string message)
        {
            // Starts as true and is cleared only by an error element, an errorCode other than
            // NoError, or an exception caught below.
            bool success = true;
            // Cleared before the empty check, so an empty reply yields false with an empty message
            // and licenseInfo left untouched.
            message = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(results))
                {
                    success = false;
                    return success;
                }

                // Only these five fields are reset. Every other field keeps its earlier value when
                // its element is absent or cannot be converted. NewFloatingSeats of -1 and
                // NewExpiryDate of DateTime.MinValue therefore mean the reply gave no new value.
                if (licenseInfo != null)
                {
                    licenseInfo.Status = ReturnStatus.Success;
                    licenseInfo.NewFeatures = string.Empty;
                    licenseInfo.NewExpiryDate = DateTime.MinValue;
                    licenseInfo.NewFloatingSeats = -1;
                    licenseInfo.LicenseModel = ELicenseModel.none;
                }

                XmlDocument doc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities named in the
                // reply.
                doc.XmlResolver = null;
                
                // A leading byte order mark is removed so the string passed to LoadXml begins with
                // the markup itself.
                if(QlmXmlUtils.HasBOM(results, out Encoding detectedEncoding))
                {
                    results = QlmXmlUtils.RemoveBOM(results);
                }

                // Malformed XML throws here and is handled by the outer catch, which returns
                // false.
                doc.LoadXml(results);

                // Without a ZenvoTor root, nothing below runs and the method returns
                // true with an empty message.
                XmlNode resultsNode = doc.SelectSingleNode("ZenvoTor");
                if (resultsNode != null)
                {
                    // The result text becomes the start of message. Later steps append the error
                    // text, the registration summary or a date-parse note to it.
                    XmlNode resultNode = resultsNode.SelectSingleNode("result");
                    if (resultNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.InfoMessage = resultNode.InnerText;
                        }

                        message = resultNode.InnerText;
                    }

                    // Warning only raises the status when it is not already Error. Because the
                    // error element is read later, a reply with both a warning and an error still
                    // ends with Status Error.
                    XmlNode warningNode = resultsNode.SelectSingleNode("warning");
                    if (warningNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.WarningMessage = warningNode.InnerText;
                            if (licenseInfo.Status != ReturnStatus.Error)
                            {
                                licenseInfo.Status = ReturnStatus.Warning;
                            }
                        }
                    }

                    XmlNode latestVersionNode = resultsNode.SelectSingleNode("latestVersion");
                    if (latestVersionNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.LatestVersion = latestVersionNode.InnerText;
                        }
                    }

                    XmlNode featuresNode = resultsNode.SelectSingleNode("features");
                    if (featuresNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.Features = featuresNode.InnerText;
                        }
                    }

                    XmlNode eligibleVersionNode = resultsNode.SelectSingleNode("eligibleVersion");
                    if (eligibleVersionNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.EligibleVersion = eligibleVersionNode.InnerText;
                        }
                    }

                    XmlNode latestVersionUrlNode = resultsNode.SelectSingleNode("latestVersionUrl");
                    if (latestVersionUrlNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.LatestVersionUrl = latestVersionUrlNode.InnerText;
                        }
                    }

                    XmlNode latestVersionNotesNode = resultsNode.SelectSingleNode("latestVersionNotes");
                    if (latestVersionNotesNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.LatestVersionNotes = latestVersionNotesNode.InnerText;
                        }
                    }

                    // The error text is appended after a space. For a result of "Done" and an
                    // error of "Bad", message becomes "Done Bad"; with no result element it
                    // becomes " Bad".
                    XmlNode error = resultsNode.SelectSingleNode("error");
                    if (error != null)
                    {
                        message += " ";
                        message += error.InnerText;
                        success = false;
                        if (licenseInfo != null)
                        {
                            licenseInfo.ErrorMessage = error.InnerText;
                            licenseInfo.Status = ReturnStatus.Error;
                        }
                    }

                    // The code is read as an integer and cast to EServerErrorCode. Text that does
                    // not convert leaves ServerErrorCode at its earlier value. success is cleared
                    // only when the resulting code differs from NoError.
                    XmlNode errorCode = resultsNode.SelectSingleNode("errorCode");
                    if (errorCode != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.ServerErrorCode = (EServerErrorCode)Convert.ToInt32(errorCode.InnerText);
                            }
                            catch { }
                            licenseInfo.Status = ReturnStatus.Error;
                            if (licenseInfo.ServerErrorCode != EServerErrorCode.NoError)
                            {
                                licenseInfo.Status = ReturnStatus.Error;
                                success = false;
                            }
                        }
                    }
                    else
                    {
                        // resultCode is consulted only when there is no errorCode element. Text
                        // that does not convert is recorded as NoError.
                        XmlNode resultCode = resultsNode.SelectSingleNode("resultCode");
                        if (resultCode != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    licenseInfo.ServerErrorCode = (EServerErrorCode)Convert.ToInt32(resultCode.InnerText);
                                }
                                catch
                                {
                                    licenseInfo.ServerErrorCode = EServerErrorCode.NoError;
                                }
                                licenseInfo.Status = ReturnStatus.Success;
                            }
                        }
                    }

                    // ActivationKey is filled from keys. The key-based default message is used
                    // only when neither a result nor an error has already put text into message.
                    XmlNode keyNode = resultsNode.SelectSingleNode("keys");
                    if (keyNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.ActivationKey = keyNode.InnerText;
                        }

                        if (string.IsNullOrEmpty(message))
                        {
                            message = string.Format(Resources.LocalizedString60, keyNode.InnerText);
                        }
                    }

                    // When both keys and avkey are present, avkey is read second and its value
                    // replaces ActivationKey. It does not change message.
                    keyNode = resultsNode.SelectSingleNode("avkey");
                    if (keyNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.ActivationKey = keyNode.InnerText;
                        }
                    }

                    XmlNode vendorID = resultsNode.SelectSingleNode("vendorID");
                    if (vendorID != null)
                    {
                        if (licenseInfo != null)
                        {
                            // InnerXml keeps markup and escaped characters as written, so an
                            // ampersand arrives as "&amp;". The InnerText reads elsewhere unescape
                            // it.
                            licenseInfo.VendorID = vendorID.InnerXml;
                        }
                    }

                    // Convert.ToBoolean accepts only "true" or "false", ignoring case. Empty text,
                    // or any other text such as "1", sets the flag to true.
                    XmlNode usesAdminEncryption = resultsNode.SelectSingleNode("usesAdminEncryption");
                    if (usesAdminEncryption != null)
                    {
                        if (licenseInfo != null)
                        {
                            string value = usesAdminEncryption.InnerXml;
                            if (!string.IsNullOrEmpty(value))
                            {
                                try
                                {
                                    licenseInfo.UsesAdminEncryption = Convert.ToBoolean(value);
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

                    // Set when company, organization name, full name or an email other than "None"
                    // is non-empty. It decides whether the pckey step appends the registration
                    // summary.
                    bool hasUserInfo = false;

                    XmlNode userCompany = resultsNode.SelectSingleNode("userCompany");
                    if (userCompany != null && licenseInfo != null)
                    {
                        licenseInfo.Company = userCompany.InnerText;
                        if (!string.IsNullOrEmpty(licenseInfo.Company))
                        {
                            hasUserInfo = true;
                        }
                    }

                    XmlNode userOrganizationName = resultsNode.SelectSingleNode("userOrganizationName");
                    if (userOrganizationName != null && licenseInfo != null)
                    {
                        licenseInfo.OrganizationName = userOrganizationName.InnerText;
                        if (!string.IsNullOrEmpty(licenseInfo.OrganizationName))
                        {
                            hasUserInfo = true;
                        }
                    }

                    XmlNode OrganizationID = resultsNode.SelectSingleNode("OrganizationID");
                    if (OrganizationID != null && licenseInfo != null)
                    {
                        // Unlike the numeric reads further down, this conversion has no inner try.
                        // Non-numeric text goes to the outer catch, and the elements after it are
                        // not read.
                        licenseInfo.OrganizationID = Convert.ToInt32(OrganizationID.InnerText);
                    }

                    XmlNode userFullName = resultsNode.SelectSingleNode("userFullName");
                    if (userFullName != null && licenseInfo != null)
                    {
                        licenseInfo.FullName = userFullName.InnerText;
                        if (!string.IsNullOrEmpty(licenseInfo.FullName))
                        {
                            hasUserInfo = true;

                        }
                    }

                    XmlNode userEmail = resultsNode.SelectSingleNode("userEmail");
                    if (userEmail != null && licenseInfo != null)
                    {
                        licenseInfo.Email = userEmail.InnerText;
                        if (!string.IsNullOrEmpty(licenseInfo.Email) && !string.Equals(licenseInfo.Email, "None", StringComparison.InvariantCultureIgnoreCase))
                        {
                            hasUserInfo = true;
                        }
                    }

                    // The summary uses ActivationKey from the keys or avkey step and the user
                    // fields read above, so those reads must stay ahead of this one. The
                    // organization name is preferred over the company when both are present.
                    XmlNode pckeyNode = resultsNode.SelectSingleNode("pckey");
                    if (pckeyNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.ComputerKey = pckeyNode.InnerText;
                            if (hasUserInfo)
                            {
                                message += string.Format(Resources.LocalizedString59, licenseInfo.ActivationKey, licenseInfo.FullName, string.IsNullOrEmpty(licenseInfo.OrganizationName) ? licenseInfo.Company : licenseInfo.OrganizationName, licenseInfo.Email, licenseInfo.ComputerKey);
                            }
                        }
                    }

                    XmlNode orderNode = resultsNode.SelectSingleNode("orderID");
                    if (orderNode != null && licenseInfo != null)
                    {
                        licenseInfo.OrderID = orderNode.InnerText;
                    }

                    XmlNode receiptNode = resultsNode.SelectSingleNode("receiptID");
                    if (receiptNode != null && licenseInfo != null)
                    {
                        licenseInfo.ReceiptID = receiptNode.InnerText;
                    }

                    XmlNode licenseModelNode = resultsNode.SelectSingleNode("licenseModel");
                    if (licenseModelNode != null && licenseInfo != null)
                    {
                        try
                        {
                            // Enum.Parse is case-sensitive and accepts a member name or a numeric
                            // string. On failure LicenseModel keeps the none value set by the
                            // reset.
                            licenseInfo.LicenseModel = (ELicenseModel)Enum.Parse(typeof(ELicenseModel), licenseModelNode.InnerText);
                        }
                        catch { }
                    }
                    
                    XmlNode serverDate = resultsNode.SelectSingleNode("serverDate");
                    if (serverDate != null)
                    {
                        if (licenseInfo != null)
                        {
                            string pingServerDate = string.Empty;
                            try
                            {
                                // A date attribute takes precedence over the element text.
                                XmlAttribute serverDateAttribute = serverDate.Attributes["date"];
                                if (serverDateAttribute == null)
                                {
                                    pingServerDate = serverDate.InnerText;
                                }
                                else
                                {
                                    pingServerDate = serverDateAttribute.Value.ToString();
                                }

                                // A new DateTimeFormatInfo starts from invariant settings. Only
                                // its short date pattern is replaced with PingDateFormat before
                                // the text is parsed.
                                DateTimeFormatInfo dateTimeFormat = new DateTimeFormatInfo();
                                dateTimeFormat.ShortDatePattern = PingDateFormat;
                                licenseInfo.ServerDate = DateTime.Parse(pingServerDate, dateTimeFormat);
                            }
                            catch (Exception ex)
                            {
                                // A date that cannot be parsed adds a note to message but leaves
                                // success and Status unchanged. The note is appended with no
                                // separator.
                                message += string.Format("Error parsing server date: {0}. Exception: {1}", pingServerDate, ex.Message);
                            }
                        }
                    }

                    // The registered* element names take precedence. The plain names are read only
                    // when the registered form is absent. The key and ID pairs below follow the
                    // same rule.
                    XmlNode computerNameNode = resultsNode.SelectSingleNode("registeredComputerName");
                    if (computerNameNode == null)
                    {
                        computerNameNode = resultsNode.SelectSingleNode("computerName");
                    }

                    if (computerNameNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.RegisteredComputerName = computerNameNode.InnerText;
                        }
                    }

                    XmlNode pckeyNode2 = resultsNode.SelectSingleNode("registeredComputerKey");
                    if (pckeyNode2 == null)
                    {
                        pckeyNode2 = resultsNode.SelectSingleNode("computerKey");
                    }

                    if (pckeyNode2 != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.RegisteredComputerKey = pckeyNode2.InnerText;
                        }
                    }

                    XmlNode pcidNode = resultsNode.SelectSingleNode("registeredComputerID");
                    if (pcidNode == null)
                    {
                        pcidNode = resultsNode.SelectSingleNode("computerID");
                    }

                    if (pcidNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.RegisteredComputerID = pcidNode.InnerText;
                        }
                    }

                    XmlNode durationNode = resultsNode.SelectSingleNode("duration");
                    if (durationNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                // Each numeric read from here down is wrapped on its own. Text
                                // that does not convert leaves the field at its earlier value, and
                                // the later elements are still read.
                                licenseInfo.Duration = Convert.ToInt32(durationNode.InnerText);
                            }
                            catch { }
                        }
                    }

                    XmlNode expiryDateNode = resultsNode.SelectSingleNode("expiryDate");
                    if (expiryDateNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                string value = expiryDateNode.InnerText;

                                // Expiry and activation dates must match RETURN_DATE_FORMAT
                                // exactly, while new expiry and maintenance renewal dates use
                                // DATE_FORMAT. Parsing uses the invariant culture, so the
                                // machine's locale has no effect.
                                licenseInfo.ExpiryDate = DateTime.ParseExact(value, RETURN_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                            }
                            catch { }
                        }
                    }

                    XmlNode newExpiryDateNode = resultsNode.SelectSingleNode("newExpiryDate");
                    if (newExpiryDateNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                string value = newExpiryDateNode.InnerText;

                                // When this does not parse, NewExpiryDate stays at
                                // DateTime.MinValue from the reset.
                                licenseInfo.NewExpiryDate = DateTime.ParseExact(value, DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                            }
                            catch { }
                        }
                    }

                    XmlNode activationDateNode = resultsNode.SelectSingleNode("activationDate");
                    if (activationDateNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                string value = activationDateNode.InnerText;
                                licenseInfo.ActivationDate = DateTime.ParseExact(value, RETURN_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                            }
                            catch { }
                        }
                    }

                    XmlNode maintenanceRenewalDateNode = resultsNode.SelectSingleNode("maintenanceRenewalDate");
                    if (maintenanceRenewalDateNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                string value = maintenanceRenewalDateNode.InnerText;

                                licenseInfo.MaintenanceRenewalDate = DateTime.ParseExact(value, DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                            }
                            catch { }
                        }
                    }

                    XmlNode floatingLocationNode = resultsNode.SelectSingleNode("floatingLicenseLocation");
                    if (floatingLocationNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.FloatingLicenseLocation = floatingLocationNode.InnerText;
                            }
                            catch { }
                        }
                    }

                    XmlNode productIDNode = resultsNode.SelectSingleNode("productID");
                    if (productIDNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.ProductID = Convert.ToInt32(productIDNode.InnerText);
                            }
                            catch { }
                        }
                    }

                    XmlNode majorVersionNode = resultsNode.SelectSingleNode("majorVersion");
                    if (majorVersionNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.MajorVersion = Convert.ToInt32(majorVersionNode.InnerText);
                            }
                            catch { }
                        }
                    }

                    XmlNode minorVersionNode = resultsNode.SelectSingleNode("minorVersion");
                    if (minorVersionNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.MinorVersion = Convert.ToInt32(minorVersionNode.InnerText);
                            }
                            catch { }
                        }
                    }

                    XmlNode activationCountNode = resultsNode.SelectSingleNode("activationCount");
                    if (activationCountNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.ActivationCount = Convert.ToInt32(activationCountNode.InnerText);
                            }
                            catch { }
                        }
                    }

                    XmlNode numLicensesNode = resultsNode.SelectSingleNode("numLicenses");
                    if (numLicensesNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.NumLicenses = Convert.ToInt32(numLicensesNode.InnerText);
                            }
                            catch { }
                        }
                    }

                    XmlNode availableLicensesNode = resultsNode.SelectSingleNode("availableLicenses");
                    if (availableLicensesNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.AvailableLicenses = Convert.ToInt32(availableLicensesNode.InnerText);
                            }
                            catch { }
                        }
                    }

                    XmlNode authorizationCodeNode = resultsNode.SelectSingleNode("authorizationCode");
                    if (authorizationCodeNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            // Read with InnerXml like vendorID, so escaped characters are kept in
                            // their escaped form.
                            licenseInfo.AuthorizationCode = authorizationCodeNode.InnerXml;
                        }
                    }

                    XmlNode floatingSeatsNode = resultsNode.SelectSingleNode("floatingSeats");
                    if (floatingSeatsNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.FloatingSeats = Convert.ToInt32(floatingSeatsNode.InnerText);
                            }
                            catch { }
                        }
                    }

                    XmlNode newfloatingSeatsNode = resultsNode.SelectSingleNode("newFloatingSeats");
                    if (newfloatingSeatsNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                // Absent or non-numeric text leaves the -1 from the reset.
                                licenseInfo.NewFloatingSeats = Convert.ToInt32(newfloatingSeatsNode.InnerText);
                            }
                            catch { }
                        }
                    }

                    XmlNode newFeaturesNode = resultsNode.SelectSingleNode("newFeatures");
                    if (newFeaturesNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.NewFeatures = newFeaturesNode.InnerText;
                            }
                            catch { }
                        }
                    }

                    XmlNode userAccountPwdNode = resultsNode.SelectSingleNode("userAccountPassword");
                    if (userAccountPwdNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.UserAccountPwd = userAccountPwdNode.InnerText;
                            }
                            catch { }
                        }
                    }

                    XmlNode nonInstalledOrders = resultsNode.SelectSingleNode("countNonInstalledOrders");
                    if (nonInstalledOrders != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.NonInstalledOrdersCount = Convert.ToInt32(nonInstalledOrders.InnerText);
                            }
                            catch { }
                        }
                    }

                    XmlNode remainingDeactivations = resultsNode.SelectSingleNode("remainingDeactivations");
                    if (remainingDeactivations != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.RemainingDeactivations = Convert.ToInt32(remainingDeactivations.InnerText);
                            }
                            catch { }
                        }
                    }

                    XmlNode userData = resultsNode.SelectSingleNode("userData");
                    if (userData != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.UserData = userData.InnerText;
                            }
                            catch { }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Appends to whatever message already holds, so the text gathered before the
                // failure stays. Fields assigned before the exception also keep their new values.
                message += string.Format("Error parsing results: {0}.", ex.Message, results);
                // Status is switched to Error only if it is still NotSet. A status already set to
                // Success, Warning or Error is kept.
                if (licenseInfo != null && licenseInfo.Status == ReturnStatus.NotSet)
                {
                    licenseInfo.Status = ReturnStatus.Error;
                }
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Looks up a direct child by a name with no namespace. When present it returns the
        /// concatenated text of that child and its descendants, otherwise defaultValue.
        /// </summary>
        private string ReadElementValue(XElement parentElement, string property, string defaultValue)
        {
            XElement xElement = parentElement.Element(XName.Get(property));
            if (xElement != null)
            {
                return xElement.Value;
            }
            return defaultValue;
        }

        public static ResultDataMgr ParseAllResults(string results, string prefix, string encKey, out string keys, ref bool hasErrors)
        {
            // Delegates with addActivationMessage set to false, so no summary line is added.
            keys = string.Empty;
            return ParseAllResults(results, prefix, encKey, false, out keys, ref hasErrors);
        }

        /// <summary>
        /// Turns each child of the ZenvoTor root into result items: info, warning and
        /// error by name, ignoring case. The prefix goes before each item text. keys receives the
        /// last activationKey or userOrganizationName text seen, in document order. hasErrors is
        /// always taken from the result in the end.
        /// </summary>
        public static ResultDataMgr ParseAllResults(string results, string prefix, string encKey, bool addActivationMessage, out string keys, ref bool hasErrors)
        {
            keys = string.Empty;
            ResultDataMgr result = new ResultDataMgr();
            try
            {
                // An empty reply adds one error item. hasErrors is still reassigned from the
                // result in the finally block.
                if (string.IsNullOrEmpty(results))
                {
                    hasErrors = true;
                    result.AddItem(Strings.QMessage_NoResults, ResultData.EItemType.Error);
                    return result;
                }

                // Cleared by any error child. While it is true, the summary line may be added
                // after the loop.
                bool flag = true;
                string customerName = string.Empty;
                string fullName = string.Empty;
                string email = string.Empty;
                string organizationName = string.Empty;
                string organizationID = string.Empty;
                string orderID = string.Empty;
                string computerKey = string.Empty;
                XmlNodeList xmlNodeList = null;
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                // As in ParseResults, the cleared resolver stops LoadXml from resolving external
                // resources.
                xmlDocument.LoadXml(results);
                XmlNode xmlNode = xmlDocument.SelectSingleNode("ZenvoTor");
                // Without a ZenvoTor root, xmlNode is null and this line throws. The catch below
                // then adds an error item.
                xmlNodeList = xmlNode.ChildNodes;
                if (xmlNodeList == null)
                {
                    return result;
                }

                // ChildNodes also yields text and comment nodes. Their names, such as "#text",
                // match none of the checks, so they add nothing.
                foreach (XmlNode xmlNode2 in xmlNodeList)
                {
                    // The prefix is applied before any branch. It therefore appears in the item
                    // texts and in the keys value.
                    string activationMessage = xmlNode2.InnerText;
                    if (!string.IsNullOrEmpty(prefix))
                    {
                        activationMessage = prefix + activationMessage;
                    }

                    // Names are compared ignoring case, so Info and INFO also match. Each check is
                    // a separate if, so one child can match more than one of them.
                    if (string.Compare(xmlNode2.Name, "info", true) == 0)
                    {
                        result.AddItem(activationMessage, ResultData.EItemType.Information);
                    }

                    if (string.Compare(xmlNode2.Name, "warning", true) == 0)
                    {
                        result.AddItem(activationMessage, ResultData.EItemType.Warning);
                    }

                    if (string.Compare(xmlNode2.Name, "error", true) == 0)
                    {
                        flag = false;
                        result.AddItem(activationMessage, ResultData.EItemType.Error);
                    }

                    if (string.Compare(xmlNode2.Name, "userCompany", true) == 0)
                    {
                        customerName = xmlNode2.InnerText;
                    }

                    if (string.Compare(xmlNode2.Name, "userOrganizationName", true) == 0)
                    {
                        organizationName = xmlNode2.InnerText;
                    }

                    if (string.Compare(xmlNode2.Name, "userFullName", true) == 0)
                    {
                        fullName = xmlNode2.InnerText;
                    }

                    if (string.Compare(xmlNode2.Name, "userEmail", true) == 0)
                    {
                        email = xmlNode2.InnerText;
                    }

                    // keys includes the prefix. With prefix "> " and a child text of "ABC", keys
                    // becomes "> ABC" and the item reads "Activation Key: > ABC".
                    if (string.Compare(xmlNode2.Name, "activationKey", true) == 0)
                    {
                        keys = activationMessage;
                        result.AddItem(string.Format("Activation Key: {0}", activationMessage), ResultData.EItemType.Information);
                    }

                    // userOrganizationName is handled twice: above for its text, here to pull
                    // pckey, OrganizationID and orderID from the root. Those come from the first
                    // element of each name, wherever it sits in the document.
                    if (string.Compare(xmlNode2.Name, "userOrganizationName", true) == 0)
                    {
                        XmlNode xmlNode3 = xmlNode.SelectSingleNode("pckey");
                        if (xmlNode3 != null)
                        {
                            computerKey = xmlNode3.InnerText;
                        }

                        XmlNode xmlNode4 = xmlNode.SelectSingleNode("OrganizationID");
                        if (xmlNode4 != null)
                        {
                            organizationID = xmlNode4.InnerText;
                        }

                        XmlNode xmlNode5 = xmlNode.SelectSingleNode("orderID");
                        if (xmlNode5 != null)
                        {
                            orderID = xmlNode5.InnerText;
                        }

                        // This overwrites any earlier activationKey value. keys ends up holding
                        // whichever of the two names appeared last.
                        keys = activationMessage;
                    }
                }

                // The summary is added only when asked for and no error child was seen. The
                // company is preferred over the organization name, and the email over the full
                // name.
                if (addActivationMessage && flag)
                {
                    string text = (!string.IsNullOrEmpty(customerName)) ? customerName : organizationName;
                    string text2 = (!string.IsNullOrEmpty(email)) ? email : fullName;
                    string text3 = string.Format("Licensing created for: {0} - {1}", text, text2);
                    // Each non-empty value adds one " Key: {0}" part in a fixed order. With
                    // organization "Org", email "a@b", OrganizationID "7" and orderID "12", the
                    // line reads "Licensing created for: Org - a@b Key: 7 Key: 12".
                    if (!string.IsNullOrEmpty(organizationID) || !string.IsNullOrEmpty(computerKey) || !string.IsNullOrEmpty(orderID))
                    {
                        text3 += "";
                        if (!string.IsNullOrEmpty(organizationID))
                        {
                            text3 += string.Format(" Key: {0}", organizationID);
                        }

                        if (!string.IsNullOrEmpty(computerKey))
                        {
                            if (!string.IsNullOrEmpty(organizationID))
                            {
                                text3 += "";
                            }

                            text3 += string.Format(" Key: {0}", computerKey);
                        }

                        if (!string.IsNullOrEmpty(orderID))
                        {
                            if (!string.IsNullOrEmpty(organizationID) || !string.IsNullOrEmpty(computerKey))
                            {
                                text3 += "";
                            }

                            text3 += string.Format(" Key: {0}", orderID);
                        }
                    }

                    result.AddItem(text3, ResultData.EItemType.Information);
                }
            }
            catch (Exception ex)
            {
                // The whole reply text is included in the item. hasErrors is set here, then
                // reassigned in the finally block.
                result.AddItem(string.Format("Error parsing results: {0}. Results: {1}", ex.Message, results), ResultData.EItemType.Error);
                hasErrors = true;
            }
            finally
            {
                hasErrors = result.HasErrors;
            }
            return result;
        }
        /// <summary>
        /// Returns the Rows of the first table. It returns null when loading yields no DataSet,
        /// when there are no tables, or when the first table has no rows.
        /// </summary>
        public DataRowCollection ReadDataSet(string dataSet)
        {
            DataRowCollection result = null;
            DataSet dataSet2 = QlmXmlUtils.LoadDataSetFromXml(dataSet);
            if (dataSet2 != null && dataSet2.Tables.Count > 0 && dataSet2.Tables[0].Rows.Count > 0)
            {
                result = dataSet2.Tables[0].Rows;
            }
            return result;
        }

        #endregion
    }
}
