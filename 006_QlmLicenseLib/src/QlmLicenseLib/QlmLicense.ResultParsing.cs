/*
 * Turns XML replies from a license server into license data and display messages, and stores
 * issued keys on the local machine. ParseResults fills an ILicenseInfo and a message from a reply
 * whose root is ZenvoTor. ParseAllResults turns the same kind of reply into a ResultDataMgr of
 * Information, Warning and Error items. ParseProductResults reads a ProductInfo block into an
 * IQlmProductInfo. The validation methods pass stored or given keys to ValidateLicenseEx and then
 * judge the status flags, and the StoreKeys chain packs the keys into one string and writes it to
 * the store picked by storeKeysTo.
 */
namespace QlmLicenseLib
{
    using System;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;
    using System.Data;
    using System.Security.Cryptography;
    using System.Diagnostics.Tracing;

    using System.Runtime.InteropServices;
    using System.ComponentModel;

    using System.Management;

    /// <summary>
    /// QLM License object to help you activate and validate a license
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns false on empty input, on an error or non-zero errorCode element, or on any
        /// exception. Otherwise it returns true, even when single fields fail to parse. The
        /// licenseInfo argument may be null: the reply is still parsed and message is still built,
        /// but no fields are written.
        /// </summary>
        public bool ParseResults(string results, ref ILicenseInfo licenseInfo, ref string message)
        {
            bool ret = true;
            // The message is cleared first and then built up in steps: result text, then " " plus
            // error text, then the key or licensed-to text, then any server date error.
            message = String.Empty;

            try
            {
                // Null and empty input return false before licenseInfo is touched, so the caller's
                // object keeps its earlier values.
                if (String.IsNullOrEmpty(results)) { ret = false; return ret; }

                // These values are reset before each parse because the elements that set them are
                // optional. NewFloatingSeats keeps -1 and NewExpiryDate keeps MinValue when the
                // reply has no newFloatingSeats or newExpiryDate element, or when that element
                // fails to parse.
                if (licenseInfo != null)
                {
                    licenseInfo.Status = ReturnStatus.Success;
                    licenseInfo.NewFeatures = string.Empty;
                    licenseInfo.NewExpiryDate = DateTime.MinValue;
                    licenseInfo.NewFloatingSeats = -1;
                    licenseInfo.LicenseModel = ELicenseModel.none;
                }


                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null; // Prevent XXE vulnerabilities
                // HasBOM reports the encoding through an out argument that is not used here. Only
                // the BOM removal matters, so the text handed to LoadXml starts with the markup
                // itself.
                System.Text.Encoding encoding;
                if (QlmXmlUtils.HasBOM(results, out encoding))
                {
                    results = QlmXmlUtils.RemoveBOM(results);
                }

                // Malformed XML throws here and goes to the outer catch, which returns false and
                // sets Status to Error.
                doc.LoadXml(results);
                // Every element below is looked up as a direct child of the ZenvoTor
                // root. A reply with any other root leaves licenseInfo at the reset values and
                // still returns true.
                XmlNode qlmNode = doc.SelectSingleNode("ZenvoTor");
                if (qlmNode != null)
                {
                    // The result text goes to both InfoMessage and message. Later steps append to
                    // message, so this text always comes first.
                    XmlNode resultNode = qlmNode.SelectSingleNode("result");
                    if (resultNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.InfoMessage = resultNode.InnerText;
                        }
                        message = resultNode.InnerText;
                    }

                    // Status was reset to Success above, so a warning element moves it to Warning
                    // here. An error or errorCode element read later overrides that with Error.
                    XmlNode resultWarningNode = qlmNode.SelectSingleNode("warning");
                    if (resultWarningNode != null && licenseInfo != null)
                    {
                        licenseInfo.WarningMessage = resultWarningNode.InnerText;
                        if (licenseInfo.Status != ReturnStatus.Error)
                        {
                            licenseInfo.Status = ReturnStatus.Warning;
                        }
                    }

                    XmlNode resultLatestVersion = qlmNode.SelectSingleNode("latestVersion");
                    if (resultLatestVersion != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.LatestVersion = resultLatestVersion.InnerText;
                        }
                    }


                    // Features is not reset above, so when the reply has no features element the
                    // object keeps its earlier features text.
                    XmlNode resultFeatures = qlmNode.SelectSingleNode("features");
                    if (resultFeatures != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.Features = resultFeatures.InnerText;
                        }
                    }

                    XmlNode resultEligibleVersion = qlmNode.SelectSingleNode("eligibleVersion");
                    if (resultEligibleVersion != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.EligibleVersion = resultEligibleVersion.InnerText;
                        }
                    }


                    XmlNode resultLatestVersionUrl = qlmNode.SelectSingleNode("latestVersionUrl");
                    if (resultLatestVersionUrl != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.LatestVersionUrl = resultLatestVersionUrl.InnerText;
                        }
                    }

                    XmlNode resultLatestVersionNotes = qlmNode.SelectSingleNode("latestVersionNotes");
                    if (resultLatestVersionNotes != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.LatestVersionNotes = resultLatestVersionNotes.InnerText;
                        }
                    }


                    // The error text is appended after a space. With result "Failed" and error
                    // "Key invalid", message becomes "Failed Key invalid". With no result element
                    // it becomes " Key invalid", with a leading space.
                    XmlNode errorNode = qlmNode.SelectSingleNode("error");
                    if (errorNode != null)
                    {
                        message += " ";
                        message += errorNode.InnerText; ;
                        ret = false;
                        if (licenseInfo != null)
                        {
                            licenseInfo.ErrorMessage = errorNode.InnerText;
                            licenseInfo.Status = ReturnStatus.Error;
                        }
                    }

                    // The errorCode text is converted to EServerErrorCode. Non-numeric text leaves
                    // ServerErrorCode at its earlier value because the exception is swallowed.
                    XmlNode errorCodeNode = qlmNode.SelectSingleNode("errorCode");
                    if (errorCodeNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.ServerErrorCode = (EServerErrorCode)Convert.ToInt32(errorCodeNode.InnerText);
                            }
                            catch { }
                            licenseInfo.Status = ReturnStatus.Error;
                            if (licenseInfo.ServerErrorCode != EServerErrorCode.NoError)
                            {
                                licenseInfo.Status = ReturnStatus.Error;
                                ret = false;
                            }
                        }
                    }
                    else
                    {
                        // The resultCode element is read only when there is no errorCode element.
                        // Unreadable text falls back to NoError, and Status is then set to
                        // Success.
                        XmlNode resultCodeNode = qlmNode.SelectSingleNode("resultCode");
                        if (resultCodeNode != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    licenseInfo.ServerErrorCode = (EServerErrorCode)Convert.ToInt32(resultCodeNode.InnerText);
                                }
                                catch
                                {
                                    licenseInfo.ServerErrorCode = EServerErrorCode.NoError;
                                }
                                licenseInfo.Status = ReturnStatus.Success;
                            }
                        }
                    }


                    // The keys element is read before avkey, so when both are present avkey's text
                    // ends up in ActivationKey. The key message below is used only when neither
                    // result nor error has already put text into message.
                    XmlNode resultKeys = qlmNode.SelectSingleNode("keys");
                    if (resultKeys != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.ActivationKey = resultKeys.InnerText;
                        }
                        if (String.IsNullOrEmpty(message))
                        {
                            message = String.Format(Resources.QlmLicense_QlmLicense_AkPkKeys_were_assigned, resultKeys.InnerText);
                        }
                    }
                    resultKeys = qlmNode.SelectSingleNode("avkey");
                    if (resultKeys != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.ActivationKey = resultKeys.InnerText;
                        }
                    }


                    XmlNode resultVendorID = qlmNode.SelectSingleNode("vendorID");
                    if (resultVendorID != null && licenseInfo != null)
                    {
                        licenseInfo.VendorID = resultVendorID.InnerXml;
                    }

                    // Convert.ToBoolean accepts "true" and "false" in any letter case. Any other
                    // non-empty text is caught, and that case and empty text both set
                    // UsesAdminEncryption to true.
                    XmlNode resultUsesAdminEncryption = qlmNode.SelectSingleNode("usesAdminEncryption");
                    if (resultUsesAdminEncryption != null && licenseInfo != null)
                    {
                        string sBool = resultUsesAdminEncryption.InnerXml;
                        if (!string.IsNullOrEmpty(sBool))
                        {
                            try
                            {
                                licenseInfo.UsesAdminEncryption = Convert.ToBoolean(sBool);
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

                    // hasUserDetails becomes true when any of company, organization name, full
                    // name or a usable email is non-empty. It decides whether the licensed-to text
                    // is added when pckey is read.
                    bool hasUserDetails = false;
                    XmlNode resultCompanyNode = qlmNode.SelectSingleNode("userCompany");
                    if (resultCompanyNode != null && licenseInfo != null)
                    {
                        licenseInfo.Company = resultCompanyNode.InnerText;
                        if (!String.IsNullOrEmpty(licenseInfo.Company))
                        {
                            hasUserDetails = true;
                        }
                    }
                    XmlNode resultOrgNode = qlmNode.SelectSingleNode("userOrganizationName");
                    if (resultOrgNode != null && licenseInfo != null)
                    {
                        licenseInfo.OrganizationName = resultOrgNode.InnerText;
                        if (!String.IsNullOrEmpty(licenseInfo.OrganizationName))
                        {
                            hasUserDetails = true;
                        }
                    }
                    XmlNode orgIdNode = qlmNode.SelectSingleNode("OrganizationID");
                    if (orgIdNode != null && licenseInfo != null)
                    {
                        // This conversion has no inner try, unlike the other numeric fields.
                        // Non-numeric text therefore throws to the outer catch, every element
                        // after it is skipped, and the method returns false.
                        licenseInfo.OrganizationID = Convert.ToInt32(orgIdNode.InnerText);
                    }
                    XmlNode resultFullName = qlmNode.SelectSingleNode("userFullName");
                    if (resultFullName != null && licenseInfo != null)
                    {
                        licenseInfo.FullName = resultFullName.InnerText;
                        if (!String.IsNullOrEmpty(licenseInfo.FullName))
                        {
                            hasUserDetails = true;
                        }
                    }
                    XmlNode resultEmail = qlmNode.SelectSingleNode("userEmail");
                    if (resultEmail != null && licenseInfo != null)
                    {
                        licenseInfo.Email = resultEmail.InnerText;
                        // An email equal to "None" in any letter case does not count as a user
                        // detail, so a reply holding only that email adds no licensed-to text.
                        if (!String.IsNullOrEmpty(licenseInfo.Email) && string.Compare(licenseInfo.Email, "None", true) != 0)
                        {
                            hasUserDetails = true;
                        }
                    }

                    // The pckey element is read after keys, avkey and the user fields, so the
                    // licensed-to text can use their values. The format arguments are
                    // ActivationKey, FullName, OrganizationName (or Company when that is empty),
                    // Email and ComputerKey.
                    XmlNode resultPCKey = qlmNode.SelectSingleNode("pckey");
                    if (resultPCKey != null && licenseInfo != null)
                    {
                        licenseInfo.ComputerKey = resultPCKey.InnerText;
                        if (hasUserDetails) message += String.Format(Resources.QlmLicense_QlmLicense_Licensed_To_Name, licenseInfo.ActivationKey, licenseInfo.FullName, String.IsNullOrEmpty(licenseInfo.OrganizationName)
                                                                                    ? licenseInfo.Company : licenseInfo.OrganizationName, licenseInfo.Email, licenseInfo.ComputerKey);
                    }

                    XmlNode resultOrderID = qlmNode.SelectSingleNode("orderID");
                    if (resultOrderID != null && licenseInfo != null)
                    {
                        licenseInfo.OrderID = resultOrderID.InnerText;
                    }

                    XmlNode resultReceiptID = qlmNode.SelectSingleNode("receiptID");
                    if (resultReceiptID != null && licenseInfo != null)
                    {
                        licenseInfo.ReceiptID = resultReceiptID.InnerText;
                    }

                    // Enum.Parse accepts a member name or a numeric string. Anything else is
                    // swallowed, and LicenseModel keeps the none value set during the reset.
                    XmlNode resultLicenseModel = qlmNode.SelectSingleNode("licenseModel");
                    if (resultLicenseModel != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.LicenseModel = (ELicenseModel)Enum.Parse(typeof(ELicenseModel), resultLicenseModel.InnerText);
                        }
                        catch { }
                    }

                    // A date attribute is used in preference to the element text. A parse failure
                    // appends an explanation to message but does not change the return value or
                    // Status.
                    XmlNode resultServerDate = qlmNode.SelectSingleNode("serverDate");
                    if (resultServerDate != null && licenseInfo != null)
                    {
                        string serverDate = String.Empty;
                        try
                        {
                            XmlAttribute dateAttr = resultServerDate.Attributes["date"];
                            if (dateAttr == null)
                            {
                                serverDate = resultServerDate.InnerText;
                            }
                            else
                            {
                                serverDate = dateAttr.Value.ToString();
                            }
                            // A fresh DateTimeFormatInfo starts from invariant settings. Only its
                            // short date pattern is replaced with PingDateFormat, and
                            // DateTime.Parse then reads serverDate with it.
                            System.Globalization.DateTimeFormatInfo dtfi = new System.Globalization.DateTimeFormatInfo();
                            dtfi.ShortDatePattern = PingDateFormat;
                            licenseInfo.ServerDate = DateTime.Parse(serverDate, dtfi);
                        }
                        catch (Exception excp)
                        {
                            message += String.Format("Error parsing server date: {0}. Exception: {1}", serverDate, excp.Message);
                        }
                    }

                    // For each of the computer name, key and ID, the registered* element is used
                    // when it is present and the plain element is only a fallback.
                    XmlNode resultComputerName = qlmNode.SelectSingleNode("registeredComputerName");
                    if (resultComputerName == null)
                    {
                        resultComputerName = qlmNode.SelectSingleNode("computerName");
                    }
                    if (resultComputerName != null && licenseInfo != null)
                    {
                        licenseInfo.RegisteredComputerName = resultComputerName.InnerText;
                    }

                    XmlNode resultComputerKey = qlmNode.SelectSingleNode("registeredComputerKey");
                    if (resultComputerKey == null)
                    {
                        resultComputerKey = qlmNode.SelectSingleNode("computerKey");
                    }
                    if (resultComputerKey != null && licenseInfo != null)
                    {
                        licenseInfo.RegisteredComputerKey = resultComputerKey.InnerText;
                    }

                    XmlNode resultComputerID = qlmNode.SelectSingleNode("registeredComputerID");
                    if (resultComputerID == null)
                    {
                        resultComputerID = qlmNode.SelectSingleNode("computerID");
                    }
                    if (resultComputerID != null && licenseInfo != null)
                    {
                        licenseInfo.RegisteredComputerID = resultComputerID.InnerText;
                    }

                    // This block shows the pattern used for the numeric fields below.
                    // Convert.ToInt32 failures are swallowed, so the property keeps its earlier
                    // value, and only the freshly reset NewFloatingSeats has a known default.
                    XmlNode resultDuration = qlmNode.SelectSingleNode("duration");
                    if (resultDuration != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.Duration = Convert.ToInt32(resultDuration.InnerText);
                        }
                        catch { }
                    }

                    // expiryDate and activationDate are parsed with RETURN_DATE_FORMAT, while
                    // newExpiryDate and maintenanceRenewalDate use DATE_FORMAT. Text in the other
                    // format fails ParseExact, and the failure is swallowed.
                    XmlNode resultExpDate = qlmNode.SelectSingleNode("expiryDate");
                    if (resultExpDate != null && licenseInfo != null)
                    {
                        try
                        {
                            string expDate = resultExpDate.InnerText;
                            licenseInfo.ExpiryDate = DateTime.ParseExact(expDate, RETURN_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }

                    XmlNode resultNewExpDate = qlmNode.SelectSingleNode("newExpiryDate");
                    if (resultNewExpDate != null && licenseInfo != null)
                    {
                        try
                        {
                            string expDate = resultNewExpDate.InnerText;
                            licenseInfo.NewExpiryDate = DateTime.ParseExact(expDate, DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }

                    XmlNode resultActDate = qlmNode.SelectSingleNode("activationDate");
                    if (resultActDate != null && licenseInfo != null)
                    {
                        try
                        {
                            string actDate = resultActDate.InnerText;
                            licenseInfo.ActivationDate = DateTime.ParseExact(actDate, RETURN_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }

                    XmlNode resultMRDate = qlmNode.SelectSingleNode("maintenanceRenewalDate");
                    if (resultMRDate != null && licenseInfo != null)
                    {
                        try
                        {
                            string mrDate = resultMRDate.InnerText;
                            licenseInfo.MaintenanceRenewalDate = DateTime.ParseExact(mrDate, DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }

                    XmlNode resultLocation = qlmNode.SelectSingleNode("floatingLicenseLocation");
                    if (resultLocation != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.FloatingLicenseLocation = resultLocation.InnerText;
                        }
                        catch { }
                    }

                    XmlNode resultProductID = qlmNode.SelectSingleNode("productID");
                    if (resultProductID != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.ProductID = Convert.ToInt32(resultProductID.InnerText);
                        }
                        catch { }
                    }

                    XmlNode resultMajorVer = qlmNode.SelectSingleNode("majorVersion");
                    if (resultMajorVer != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.MajorVersion = Convert.ToInt32(resultMajorVer.InnerText);
                        }
                        catch { }
                    }

                    XmlNode resultMinorVer = qlmNode.SelectSingleNode("minorVersion");
                    if (resultMinorVer != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.MinorVersion = Convert.ToInt32(resultMinorVer.InnerText);
                        }
                        catch { }
                    }

                    XmlNode resultActCount = qlmNode.SelectSingleNode("activationCount");
                    if (resultActCount != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.ActivationCount = Convert.ToInt32(resultActCount.InnerText);
                        }
                        catch { }
                    }

                    XmlNode resultNumLicenses = qlmNode.SelectSingleNode("numLicenses");
                    if (resultNumLicenses != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.NumLicenses = Convert.ToInt32(resultNumLicenses.InnerText);
                        }
                        catch { }
                    }

                    XmlNode resultAvailableLicenses = qlmNode.SelectSingleNode("availableLicenses");
                    if (resultAvailableLicenses != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.AvailableLicenses = Convert.ToInt32(resultAvailableLicenses.InnerText);
                        }
                        catch { }
                    }


                    // AuthorizationCode and VendorID take InnerXml rather than InnerText, so child
                    // markup and entity escapes are kept as written instead of being flattened to
                    // text.
                    XmlNode resultAuthorizationCode = qlmNode.SelectSingleNode("authorizationCode");
                    if (resultAuthorizationCode != null && licenseInfo != null)
                    {
                        licenseInfo.AuthorizationCode = resultAuthorizationCode.InnerXml;
                    }

                    XmlNode resultFloatingSeats = qlmNode.SelectSingleNode("floatingSeats");
                    if (resultFloatingSeats != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.FloatingSeats = Convert.ToInt32(resultFloatingSeats.InnerText);
                        }
                        catch { }
                    }

                    // A value set here replaces the -1 placed during the reset, which lets callers
                    // tell a missing newFloatingSeats element from a reply that contains one.
                    XmlNode resultNewFloatingSeats = qlmNode.SelectSingleNode("newFloatingSeats");
                    if (resultNewFloatingSeats != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.NewFloatingSeats = Convert.ToInt32(resultNewFloatingSeats.InnerText);
                        }
                        catch { }
                    }

                    XmlNode resultNewFeatures = qlmNode.SelectSingleNode("newFeatures");
                    if (resultNewFeatures != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.NewFeatures = resultNewFeatures.InnerText;
                        }
                        catch { }
                    }

                    XmlNode resultUserPwd = qlmNode.SelectSingleNode("userAccountPassword");
                    if (resultUserPwd != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.UserAccountPwd = resultUserPwd.InnerText;
                        }
                        catch { }
                    }

                    XmlNode resultCountNo = qlmNode.SelectSingleNode("countNonInstalledOrders");
                    if (resultCountNo != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.NonInstalledOrdersCount = Convert.ToInt32(resultCountNo.InnerText);
                        }
                        catch { }
                    }

                    XmlNode resultDeactCount = qlmNode.SelectSingleNode("remainingDeactivations");
                    if (resultDeactCount != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.RemainingDeactivations = Convert.ToInt32(resultDeactCount.InnerText);
                        }
                        catch { }
                    }

                    XmlNode resultUserData = qlmNode.SelectSingleNode("userData");
                    if (resultUserData != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.UserData = resultUserData.InnerText;
                        }
                        catch { }
                    }
                }
            }
            catch (Exception excp)
            {
                // The exception text is appended to whatever message already holds, so partial
                // result or error text stays in front of it.
                message += string.Format("Error parsing results: {0}.", excp.Message, results);
                // Status becomes Error only if it is still Success, so a Warning or Error set
                // before the exception is kept.
                if (licenseInfo != null && licenseInfo.Status == ReturnStatus.Success)
                {
                    licenseInfo.Status = ReturnStatus.Error;
                }
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Returns the value of the first direct child element whose name equals the xpath
        /// argument, or defaultValue when there is none. The argument is matched as a plain element
        /// name and is never evaluated as an XPath expression.
        /// </summary>
        string ReadElementValue(XElement element, string xpath, string defaultValue)
        {
            var node = element.Element(xpath);
            return node != null ? node.Value : defaultValue;
        }

        /// <summary>
        /// Parse results from Query Results into individual results and keys, to help with display.
        /// </summary>
        /// <param name="results">Results to be parsed.</param>
        /// <param name="prefix">Prefix to be prepended to the result.</param>
        /// <param name="encKey">Encryption key.</param>
        /// <param name="keys">Keys that have been issued</param>
        /// <param name="hasErrors">true if an error has been found</param>
        /// <returns>ResultDataMgr.</returns>
        public static ResultDataMgr ParseAllResults(string results, string prefix, string encKey, out string keys, ref bool hasErrors)
        {
            // This overload passes addActivationMessage as false, so it never adds the activation
            // summary item.
            keys = String.Empty;
            var ret = ParseAllResults(results, prefix, encKey, false, out keys, ref hasErrors);
            return ret;
        }

        /// <summary>
        /// Parse results from Query Results into individual results and keys, to help with display.
        /// </summary>
        /// <param name="results">Results to be parsed.</param>
        /// <param name="prefix">Prefix to be prepended to the result.</param>
        /// <param name="encKey">Encryption key.</param>
        /// <param name="addActivationMessage">Adds successfull activation message at the end</param>
        /// <param name="keys">Keys that have been issued</param>
        /// <param name="hasErrors">Will be set to true if an error has been found during parsing</param>
        /// <returns>ResultDataMgr.</returns>
        public static ResultDataMgr ParseAllResults(string results, string prefix, string encKey, bool addActivationMessage,
            out string keys, ref bool hasErrors)
        {
            // keys ends as the text of the last keys or pckey child, with the prefix applied, or
            // stays empty when there is neither.
            keys = String.Empty;
            ResultDataMgr retMgr = new ResultDataMgr();

            try
            {
                // This early return still runs the finally block, which sets hasErrors from the
                // Error item added here.
                if (String.IsNullOrEmpty(results))
                {
                    hasErrors = true;
                    retMgr.AddItem(String.Format("Empty results returned from License Server"), ResultData.EItemType.Error);
                    return retMgr;
                }

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null; // Prevent XXE vulnerabilities
                doc.LoadXml(results);

                XmlNode qlmNode = doc.SelectSingleNode("ZenvoTor");
                string avKey, pcKey, computerID, computerName, fullname, email, company;
                avKey = pcKey = computerID = computerName = fullname = email = company = string.Empty;

                // success becomes false only when an error child is seen. It controls only the
                // activation summary and has no effect on hasErrors.
                bool success = true;

                // A reply without a ZenvoTor root makes qlmNode null, so this line
                // throws. The catch then records the exception together with the raw results as an
                // Error item.
                XmlNodeList childNodes = qlmNode.ChildNodes;
                if (childNodes != null)
                {
                    // Children are visited in document order, and each name check is independent.
                    // A pckey child therefore matches two of the blocks below.
                    foreach (XmlNode node in childNodes)
                    {
                        string decValue = node.InnerText;
                        // The prefix is added to the text of result, warning, error, keys and
                        // pckey children. The avkey, computerID and computerName values are kept
                        // without it.
                        if (!String.IsNullOrEmpty(prefix))
                        {
                            decValue = prefix + decValue;
                        }
                        if (node.Name.Equals("result"))
                        {
                            retMgr.AddItem(decValue, ResultData.EItemType.Information);
                        }
                        if (node.Name.Equals("warning"))
                        {
                            retMgr.AddItem(decValue, ResultData.EItemType.Warning);
                        }
                        if (node.Name.Equals("error"))
                        {
                            success = false;
                            retMgr.AddItem(decValue, ResultData.EItemType.Error);
                        }
                        if (node.Name.Equals("avkey"))
                        {
                            avKey = node.InnerText;
                        }
                        if (node.Name.Equals("pckey"))
                        {
                            pcKey = node.InnerText;
                        }
                        if (node.Name.Equals("computerID"))
                        {
                            computerID = node.InnerText;
                        }
                        if (node.Name.Equals("computerName"))
                        {
                            computerName = node.InnerText;
                        }
                        // Each keys child adds an Information item and sets keys. A later keys or
                        // pckey child replaces that value, though the item already added stays.
                        if (node.Name.Equals("keys"))
                        {
                            keys = decValue;
                            retMgr.AddItem(String.Format("The following keys were issued: {0}", decValue), ResultData.EItemType.Information);
                        }
                        // When a pckey child is seen, the user details are looked up on the whole
                        // ZenvoTor element, so they are found whether they come before or after
                        // pckey.
                        if (node.Name.Equals("pckey"))
                        {
                            var companyNode = qlmNode.SelectSingleNode("userCompany");
                            if (companyNode != null)
                            {
                                company = companyNode.InnerText;
                            }
                            var fullNameNode = qlmNode.SelectSingleNode("userFullName");
                            if (fullNameNode != null)
                            {
                                fullname = fullNameNode.InnerText;
                            }
                            var emailNode = qlmNode.SelectSingleNode("userEmail");
                            if (emailNode != null)
                            {
                                email = emailNode.InnerText;
                            }
                            keys = decValue;
                        }
                    }

                    // Example: avKey "AK1", empty computerName, computerID "ID9", fullname "FN",
                    // no company and email "E" give "The license AK1 was activated on computer ID9
                    // for FN, E".
                    if (addActivationMessage && success)
                    {
                        // avkey is preferred to pckey, and computerName to computerID. When all of
                        // them are missing, the sentence has empty gaps.
                        string key = String.IsNullOrEmpty(avKey) ? pcKey : avKey;
                        string computer = String.IsNullOrEmpty(computerName) ? computerID : computerName;
                        string prettyMessage = "The license " + key + " was activated on computer " + computer;
                        if (!string.IsNullOrEmpty(fullname) || !string.IsNullOrEmpty(company) || !string.IsNullOrEmpty(email))
                        {
                            prettyMessage += " for";
                            if (!string.IsNullOrEmpty(fullname))
                            {
                                prettyMessage += " " + fullname;
                            }
                            if (!string.IsNullOrEmpty(company))
                            {
                                // A comma is placed before each detail that follows another
                                // detail, so the list reads "for full name, company, email" with
                                // the empty ones left out.
                                if (!string.IsNullOrEmpty(fullname)) prettyMessage += ",";

                                prettyMessage += " " + company;
                            }
                            if (!string.IsNullOrEmpty(email))
                            {
                                if (!string.IsNullOrEmpty(fullname) || !string.IsNullOrEmpty(company)) prettyMessage += ",";

                                prettyMessage += " " + email;
                            }
                        }

                        retMgr.AddItem(prettyMessage, ResultData.EItemType.Information);
                    }
                }
            }
            catch (Exception excp)
            {
                // A reply without a ZenvoTor root ends up here, as does malformed XML. The item
                // holds both the exception message and the raw reply.
                retMgr.AddItem(string.Format("Exception in parsing results from License Server. Error: {0}. Results: {1}", excp.Message, results), ResultData.EItemType.Error);
                hasErrors = true;
            }
            finally
            {
                // hasErrors is always replaced by retMgr.HasErrors here, so any value the caller
                // passed in and the assignments above are overwritten.
                hasErrors = retMgr.HasErrors;
            }
            return retMgr;
        }


        /// <summary>
        /// Reads a dataset transmitted via web service
        /// </summary>
        /// <param name="dataSet">Encrypted data set</param>
        /// <returns>An empty or initialized data row collection</returns>
        public DataRowCollection ReadDataSet(string dataSet)
        {
            // Returns null, not an empty collection, when the data set cannot be loaded, has no
            // tables, or has no rows in its first table. Only the first table is read.
            DataRowCollection ret = null;

            DataSet dataSetResults = QlmXmlUtils.LoadDataSetFromXml(dataSet);
            if (dataSetResults != null)
            {
                if (dataSetResults.Tables.Count > 0)
                {
                    if (dataSetResults.Tables[0].Rows.Count > 0)
                    {
                        ret = dataSetResults.Tables[0].Rows;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns false for empty input or any exception, and true otherwise, even when no
        /// ProductInfo element is present. Unlike ParseResults it does not remove a BOM before
        /// loading.
        /// </summary>
        public bool ParseProductResults(string results, ref IQlmProductInfo pi, ref string message)
        {
            bool ret = true;
            message = String.Empty;

            try
            {
                if (String.IsNullOrEmpty(results)) { ret = false; return ret; }

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null; // Prevent XXE vulnerabilities
                doc.LoadXml(results);
                XmlNode qlmNode = doc.SelectSingleNode("ZenvoTor");
                if (qlmNode != null)
                {
                    // Every field is looked up at ProductInfo/<name> under the ZenvoTor root.
                    // Elements placed directly under the root are ignored.
                    XmlNode resultFeatures = qlmNode.SelectSingleNode("ProductInfo/features");
                    if (resultFeatures != null)
                    {
                        try
                        {
                            pi.Features = resultFeatures.InnerText;
                        }
                        catch { }
                    }

                    XmlNode resultLatestVersion = qlmNode.SelectSingleNode("ProductInfo/latestVersion");
                    if (resultLatestVersion != null)
                    {
                        pi.LatestVersion = resultLatestVersion.InnerText;
                    }

                    XmlNode resultLatestVersionUrl = qlmNode.SelectSingleNode("ProductInfo/latestVersionUrl");
                    if (resultLatestVersionUrl != null)
                    {
                        pi.LatestVersionUrl = resultLatestVersionUrl.InnerText;
                    }

                    XmlNode resultLatestVersionNotes = qlmNode.SelectSingleNode("ProductInfo/latestVersionNotes");
                    if (resultLatestVersionNotes != null)
                    {
                        pi.LatestVersionNotes = resultLatestVersionNotes.InnerText;
                    }

                    // The element name starts with a capital R, unlike the other fields, and the
                    // XPath match is case-sensitive. The date must match RETURN_DATE_FORMAT, and a
                    // failure leaves ReleaseDate unchanged.
                    XmlNode resultReleaseDate = qlmNode.SelectSingleNode("ProductInfo/ReleaseDate");
                    if (resultReleaseDate != null)
                    {
                        try
                        {
                            string reDate = resultReleaseDate.InnerText;
                            pi.ReleaseDate = DateTime.ParseExact(reDate, RETURN_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }

                    XmlNode resultProductData = qlmNode.SelectSingleNode("ProductInfo/productData");
                    if (resultProductData != null)
                    {
                        pi.ProductData = resultProductData.InnerText;
                    }
                }
            }
            catch (Exception excp)
            {
                // The results argument in this format call has no placeholder, so only the
                // exception message ends up in message.
                message += string.Format("Error parsing results: {0}.", excp.Message, results);
                ret = false;
            }

            return ret;
        }
        /// <summary>
        /// Validate a machine license, by making sure that the current machine license matches the machine currently running.
        /// </summary>
        /// <param name="machineID">Machine ID (ObtainID can be used to compute this value).</param>
        /// <param name="errorMsg">Error message when validation fails</param>
        /// <returns>true if validation succeed.</returns>
        public bool ValidateMachineLicense(String machineID, ref string errorMsg)
        {
            string activationKey = string.Empty;
            string computerKey = string.Empty;

            // When ReadKeys reports failure, the method returns false without validating and
            // leaves errorMsg unchanged.
            if (!ReadKeys(ref activationKey, ref computerKey))
            {
                return false;
            }

            return ValidateMachineLicenseEx(activationKey, computerKey, machineID, ref errorMsg);
        }

        /// <summary>
        /// Validate a machine license, by making sure that the current machine license matches the machine currently running.
        /// </summary>
        /// <param name="activationKey">ActivationKey</param>
        /// <param name="computerKey">ComputerKey</param>
        /// <param name="machineID">Machine ID (ObtainID can be used to compute this value).</param>
        /// <param name="errorMsg">Error message when validation fails</param>
        /// <returns>true if validation succeed.</returns>
        public bool ValidateMachineLicenseEx(string activationKey, string computerKey, String machineID, ref string errorMsg)
        {
            // The computer key is validated when it is non-empty, and the activation key is used
            // otherwise. A null computerKey throws here instead of falling back.
            if (computerKey.Length > 0)
            {
                errorMsg = ValidateLicenseEx(computerKey, machineID);
            }
            else
            {
                errorMsg = ValidateLicenseEx(activationKey, machineID);
            }

            bool ret = false;
            // The status is read only after ValidateLicenseEx has been called with the chosen key,
            // so the flags below refer to that key.
            int status = (int)GetStatus();

            // Any blacklisted, expired, disabled or not-found flag fails validation before the
            // per-seat and floating checks are reached. A status that has none of the per-seat or
            // floating flags also leaves ret false.
            if (HasFlag(status, (int)EStatus.ELicenseBlackListed) ||
                HasFlag(status, (int)EStatus.ELicenseExpired) ||
                HasFlag(status, (int)EStatus.ELicenseDisabled) ||
                HasFlag(status, (int)EStatus.ELicenseNotFound) ||
                HasFlag(status, (int)EStatus.ELicenseKeyNotFound)
                )
            {
                ret = false;
            }
            else if (HasFlag(status, (int)EStatus.ELicensePerSeat))
            {
                // A per-seat license passes only when it is not flagged as not activated. For
                // example, a status of per-seat plus not activated returns false.
                if (HasFlag(status, (int)EStatus.ELicenseNotActivated))
                {
                    ret = false;
                }
                else
                {
                    ret = true;
                }
            }
            else if (HasFlag(status, (int)EStatus.ELicenseFloating))
            {
                // A floating license passes whatever its activation flag, unless the check below
                // applies.
                ret = true;
            }
            // This check runs after all the branches above, so an expired-but-activated flag makes
            // the result false even for a per-seat or floating license that passed.
            if (HasFlag(status, (int)EStatus.ELicenseExpiredButActivated))
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>Stores keys in registry or local configuration file.
        /// If keys are blank, information is storing in a configuration file.
        /// The Overridden keyStoreRegistry must be set first.</summary>
        /// <param name="activationKey">ActivationKey.</param>
        /// <param name="computerKey">ComputerKey.</param>
        public virtual void StoreKeys(string activationKey, string computerKey)
        {
            string errorMessage = string.Empty;
            bool userLevelResult, machineLevelResult;
            userLevelResult = machineLevelResult = true;
            // The write results and the error message are discarded, so callers of this method
            // cannot learn whether the store succeeded.
            StoreKeysEx(activationKey, computerKey, out userLevelResult, out machineLevelResult, out errorMessage);
        }

        /// <summary>Stores keys in registry and local configuration file</summary>
        /// <param name="activationKey">Key to store</param>
        /// <param name="computerKey">Key to store</param>
        /// <param name="userLevelResult">true if can write at user level</param>
        /// <param name="machineLevelResult">true if can write at machine level</param>
        /// <param name="errorMessage">ErrorMessage if Writing failed at both machine and user level</param>
        /// <returns>true if write succeed</returns>
        public virtual bool StoreKeysEx(string activationKey, string computerKey,
            out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            userLevelResult = false;
            machineLevelResult = false;
            errorMessage = string.Empty;

            // Passing an empty email means the stored data holds only the two keys, with no third
            // segment.
            var result = StoreKeysEx2(activationKey, computerKey, string.Empty, 
                out userLevelResult, out machineLevelResult, out errorMessage);
            return result;
        }

        /// <summary>
        /// Stores keys and user's email details in registry and local configuration file
        /// </summary>
        /// <param name="activationKey">Key to store</param>
        /// <param name="computerKey">Key to store</param>
        /// <param name="email">User's email address</param>
        /// <param name="userLevelResult">true if can write at user level</param>
        /// <param name="machineLevelResult">true if can write at machine level</param>
        /// <param name="errorMessage">ErrorMessage if Writing failed at both machine and user level</param>
        /// <returns>true if write succeed</returns>
        public virtual bool StoreKeysEx2(string activationKey, string computerKey, string email,
            out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            bool ret = true;
            // keyData is "activationKey;computerKey", with ";email" appended when email is
            // non-empty. For example, "AK1", "CK2" and "E" give "AK1;CK2;E".
            string keyData = string.Format("{0};{1}", activationKey, computerKey);
            if (!string.IsNullOrEmpty(email))
            {
                keyData += string.Format(";{0}", email);
            }
            errorMessage = string.Empty;
            machineLevelResult = userLevelResult = false;
            bool isWindowsPlatform = true;
            // The registry branch is taken only when this check finds Windows. The file and
            // common-data branches do not depend on it.
            isWindowsPlatform = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);

            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                this.LogEvent(
                    EventLevel.Informational,
                    60,
                    THIS_MODULE,
                    string.Format("StoreKeysToFile ({0}, {1})", activationKey, computerKey));

                // In this branch keyData is passed on as built above, because this method encrypts
                // only in the registry and common-data branches.
                ret = IsStore.WriteData(guid, keyData, storeKeysOption, out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry && isWindowsPlatform)
            {
                this.LogEvent(
                    EventLevel.Informational,
                    65,
                    THIS_MODULE,
                    string.Format("StoreKeysToRegistry ({0}, {1})", activationKey, computerKey));

                // With AES selected, the key string is replaced by the output of
                // BuildEncryptedArgs using the communication key and encoding before it is
                // written.
                if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                {
                    keyData = wsUtils.BuildEncryptedArgs(keyData, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                }
                
                // storeKeysOption, write32bitRegistryEntries and overrideKeyStoreRegistry are
                // passed through to RegistryStore, which reports the user-level and machine-level
                // results separately.
                ret = RegistryStore.StoreKeys(guid, keyData, storeKeysOption, write32bitRegistryEntries, overrideKeyStoreRegistry,
                    out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                // The folder and file name both come from helper methods, so this branch writes to
                // a location that does not depend on guid, unlike the other two branches.
                string configDir = GetStoreKeysCommonDataFolderPath();
                string configFile = GetStoreKeysCommonDataFileName();

                if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                {
                    keyData = wsUtils.BuildEncryptedArgs(keyData, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                }
               
                // The common-data store gives one result, so the same value is assigned to the
                // return value and to both level flags.
                ret = userLevelResult = machineLevelResult = IsCommonStore.WriteData(configDir,configFile, keyData,out errorMessage);
            }
            return ret;
        }
    }
}
