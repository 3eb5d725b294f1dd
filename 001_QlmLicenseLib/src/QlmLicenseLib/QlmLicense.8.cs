using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Linq;

namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, IDisposable
{
    #region Parse XML data

    public bool ParseResults(string results, ref ILicenseInfo licenseInfo, ref string message)
    {
        bool ok = true;
        message = string.Empty;

        try
        {
            if (string.IsNullOrEmpty(results))
            {
                ok = false;
                return ok;
            }

            if (licenseInfo != null)
            {
                // Resets the output fields that a reply may omit, so values from an earlier call
                // are not carried over. A NewFloatingSeats of -1 means the reply did not supply
                // it.
                licenseInfo.Status = ReturnStatus.Success;
                licenseInfo.NewFeatures = string.Empty;
                licenseInfo.NewExpiryDate = DateTime.MinValue;
                licenseInfo.NewFloatingSeats = -1;
                licenseInfo.LicenseModel = ELicenseModel.none;
            }

            // Setting XmlResolver to null stops any external DTD or entity in the server reply
            // from being resolved while it loads.
            var xmlResults = new XmlDocument(); xmlResults.XmlResolver = null;

            //Check whether to remove File encoding
            if (QlmXmlUtils.HasBOM(results, out Encoding encFound))
            {
                // A leading byte-order mark in the string would make LoadXml fail on the first
                // character, so it is removed before parsing.
                results = QlmXmlUtils.RemoveBOM(results);
            }

            xmlResults.LoadXml(results);


            // Every field lives under the ZenvoTor root. If that root is missing, the
            // method returns true with an empty message and only the reset values.
            XmlNode qlm = xmlResults.SelectSingleNode("ZenvoTor");
            if (qlm != null)
            {
                XmlNode main = qlm.SelectSingleNode("result");
                if (main != null)
                {
                    if (licenseInfo != null) licenseInfo.InfoMessage = main.InnerText;
                    message = main.InnerText;
                }

                XmlNode warning = qlm.SelectSingleNode("warning");
                if (warning != null)
                {
                    if (licenseInfo != null)
                    {
                        licenseInfo.WarningMessage = warning.InnerText;
                        // A warning only raises Success to Warning. An Error status that is
                        // already set is kept.
                        if (licenseInfo.Status != ReturnStatus.Error) licenseInfo.Status = ReturnStatus.Warning;
                    }
                }

                XmlNode latestVersion = qlm.SelectSingleNode("latestVersion");
                if (latestVersion != null)
                {
                    if (licenseInfo != null) licenseInfo.LatestVersion = latestVersion.InnerText;
                }
                XmlNode features = qlm.SelectSingleNode("features");
                if (features != null)
                {
                    if (licenseInfo != null) licenseInfo.Features = features.InnerText;
                }
                XmlNode eligibleVersion = qlm.SelectSingleNode("eligibleVersion");
                if (eligibleVersion != null)
                {
                    if (licenseInfo != null) licenseInfo.EligibleVersion = eligibleVersion.InnerText;
                }
                XmlNode latestVersionUrl = qlm.SelectSingleNode("latestVersionUrl");
                if (latestVersionUrl != null)
                {
                    if (licenseInfo != null) licenseInfo.LatestVersionUrl = latestVersionUrl.InnerText;
                }
                XmlNode latestVersionNotes = qlm.SelectSingleNode("latestVersionNotes");
                if (latestVersionNotes != null)
                    if (licenseInfo != null) licenseInfo.LatestVersionNotes = latestVersionNotes.InnerText;

                XmlNode error = qlm.SelectSingleNode("error");
                // The error text is added to the result text after a space, so the caller sees
                // both. ok becomes false whatever the other elements say.
                if (error != null)
                {
                    message += " ";
                    message += error.InnerText;
                    ok = false;

                    if (licenseInfo != null)
                    {
                        licenseInfo.ErrorMessage = error.InnerText;
                        licenseInfo.Status = ReturnStatus.Error;
                    }
                }
                // If errorCode is present it sets the server code and ok is false for any code
                // other than NoError. If the text cannot be converted, ServerErrorCode keeps its
                // earlier value.
                XmlNode errorCode = qlm.SelectSingleNode("errorCode");
                if (errorCode != null)
                {
                    if (licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.ServerErrorCode = (EServerErrorCode)(Convert.ToInt32(errorCode.InnerText));
                        }
                        catch
                        {
                        }
                        licenseInfo.Status = ReturnStatus.Error;
                        if (licenseInfo.ServerErrorCode != EServerErrorCode.NoError)
                        {
                            licenseInfo.Status = ReturnStatus.Error;
                            ok = false;
                        }
                    }
                }
                else
                {
                    // resultCode is read only when errorCode is absent. Text that does not convert
                    // counts as NoError, and the status is set to Success.
                    XmlNode resCode = qlm.SelectSingleNode("resultCode");
                    if (resCode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.ServerErrorCode = (EServerErrorCode)(Convert.ToInt32(resCode.InnerText));
                        }
                        catch
                        {
                            licenseInfo.ServerErrorCode = EServerErrorCode.NoError;
                        }
                        licenseInfo.Status = ReturnStatus.Success;
                    }
                }

                XmlNode keys = qlm.SelectSingleNode("keys");
                if (keys != null)
                {
                    if (licenseInfo != null) licenseInfo.ActivationKey = keys.InnerText;
                    // The keys-issued message is used only when the reply had no result text, so a
                    // server result message takes priority.
                    if (string.IsNullOrEmpty(message))
                        message = string.Format(Resources.MESSAGE_NEW_KEYS_ISSUED, keys.InnerText);
                }
                //Backwards compatible
                keys = qlm.SelectSingleNode("avkey");
                if (keys != null)
                {
                    if (licenseInfo != null) licenseInfo.ActivationKey = keys.InnerText;
                }

                XmlNode vendorID = qlm.SelectSingleNode("vendorID");
                if (vendorID != null)
                    if (licenseInfo != null) licenseInfo.VendorID = vendorID.InnerXml;

                XmlNode usesAdminEncryption = qlm.SelectSingleNode("usesAdminEncryption");
                if (usesAdminEncryption != null)
                    if (licenseInfo != null)
                    {
                        // An empty or unconvertible value counts as true. Convert.ToBoolean
                        // accepts only "True" or "False", in any letter case.
                        string t = usesAdminEncryption.InnerXml;
                        if (!string.IsNullOrEmpty(t))
                        {
                            try
                            {
                                licenseInfo.UsesAdminEncryption = Convert.ToBoolean(t);
                            }
                            catch
                            {
                                licenseInfo.UsesAdminEncryption = true;
                            }
                        }
                        else
                            licenseInfo.UsesAdminEncryption = true;
                    }

                //User information along with keys issued
                bool issuedUserInformation = false;

                XmlNode company = qlm.SelectSingleNode("userCompany");
                if (company != null)
                {
                    licenseInfo.Company = company.InnerText;
                    if (!string.IsNullOrEmpty(licenseInfo.Company))
                        issuedUserInformation = true;
                }
                XmlNode orgName = qlm.SelectSingleNode("userOrganizationName");
                if (orgName != null)
                {
                    licenseInfo.OrganizationName = orgName.InnerText;
                    if (!string.IsNullOrEmpty(licenseInfo.OrganizationName))
                        issuedUserInformation = true;
                }
                // This conversion has no inner try, so non-numeric text here falls to the outer
                // catch and the fields after it are not read.
                XmlNode orgID = qlm.SelectSingleNode("OrganizationID");
                if (orgID != null)
                {
                    licenseInfo.OrganizationID = Convert.ToInt32(orgID.InnerText);
                }
                XmlNode FullName = qlm.SelectSingleNode("userFullName");
                if (FullName != null)
                {
                    licenseInfo.FullName = FullName.InnerText;
                    if (!string.IsNullOrEmpty(licenseInfo.FullName))
                        issuedUserInformation = true;
                }
                XmlNode email = qlm.SelectSingleNode("userEmail");
                if (email != null)
                {
                    licenseInfo.Email = email.InnerText;
                    //None is a special email name returned by QLM if no email provided by user when activating
                    if (!string.IsNullOrEmpty(licenseInfo.Email) && string.Compare(licenseInfo.Email, "None", true) != 0)
                        issuedUserInformation = true;
                }

                XmlNode computerKey = qlm.SelectSingleNode("pckey");
                if (computerKey != null)
                {
                    if (licenseInfo != null) licenseInfo.ComputerKey = computerKey.InnerText;

                    // The longer message uses ActivationKey and the user fields, so keys/avkey and
                    // the user elements must be parsed before pckey. It prefers OrganizationName
                    // and uses Company only when the organization name is empty.
                    if (issuedUserInformation)
                        message += string.Format(Resources.MESSAGE_NEW_KEYS_ISSUED_EX,
                            licenseInfo.ActivationKey,
                            licenseInfo.FullName,
                            string.IsNullOrEmpty(licenseInfo.OrganizationName) ? licenseInfo.Company : licenseInfo.OrganizationName,
                            licenseInfo.Email,
                            licenseInfo.ComputerKey);
                }

                XmlNode orderID = qlm.SelectSingleNode("orderID");
                if (orderID != null)
                    licenseInfo.OrderID = orderID.InnerText;

                XmlNode receipt = qlm.SelectSingleNode("receiptID");
                if (receipt != null)
                    licenseInfo.ReceiptID = receipt.InnerText;

                XmlNode licenseModel = qlm.SelectSingleNode("licenseModel");
                if (licenseModel != null)
                {
                    try
                    {
                        licenseInfo.LicenseModel = (ELicenseModel)Enum.Parse(typeof(ELicenseModel), licenseModel.InnerText);
                    }
                    catch
                    {
                    }
                }

                XmlNode serverDate = qlm.SelectSingleNode("serverDate");
                if (serverDate != null)
                {
                    if (licenseInfo != null)
                    {
                        string dateValue = string.Empty;
                        try
                        {
                            // A "date" attribute takes priority over the element text. The parse
                            // uses PingDateFormat as the short date pattern.
                            XmlAttribute curServerDateAttr = serverDate.Attributes["date"];
                            if (curServerDateAttr != null)
                                dateValue = curServerDateAttr.Value.ToString();
                            else
                                dateValue = serverDate.InnerText;

                            DateTimeFormatInfo info = new DateTimeFormatInfo();
                            info.ShortDatePattern = PingDateFormat;
                            licenseInfo.ServerDate = DateTime.Parse(dateValue, info);
                        }
                        catch (Exception ex)
                        {
                            // A bad server date only adds text to the message. ok stays true and
                            // ServerDate keeps its earlier value.
                            message += string.Format("Error parsing server date: {0}. Exception: {1}", dateValue, ex.Message);
                        }
                    }
                }

                XmlNode registeredComputerName = qlm.SelectSingleNode("registeredComputerName");
                // The registered* element names are tried first and the plain computer* names are
                // used as a fallback. The same pattern applies to the key and the ID below.
                if (registeredComputerName == null)
                    registeredComputerName = qlm.SelectSingleNode("computerName");

                if (registeredComputerName != null)
                {
                    if (licenseInfo != null)
                        licenseInfo.RegisteredComputerName = registeredComputerName.InnerText;
                }

                XmlNode registeredComputerKey = qlm.SelectSingleNode("registeredComputerKey");
                if (registeredComputerKey == null)
                    registeredComputerKey = qlm.SelectSingleNode("computerKey");

                if (registeredComputerKey != null)
                {
                    if (licenseInfo != null)
                        licenseInfo.RegisteredComputerKey = registeredComputerKey.InnerText;
                }
                XmlNode registeredComputerID = qlm.SelectSingleNode("registeredComputerID");
                if (registeredComputerID == null)
                    registeredComputerID = qlm.SelectSingleNode("computerID");

                if (registeredComputerID != null)
                {
                    if (licenseInfo != null) licenseInfo.RegisteredComputerID = registeredComputerID.InnerText;
                }

                // Like the other numeric fields below, a value that does not convert is ignored
                // and the property keeps its earlier value.
                XmlNode duration = qlm.SelectSingleNode("duration");
                if (duration != null)
                {
                    if (licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.Duration = Convert.ToInt32(duration.InnerText);
                        }
                        catch { }
                    }
                }

                // expiryDate and activationDate use RETURN_DATE_FORMAT, while newExpiryDate and
                // maintenanceRenewalDate use DATE_FORMAT. Changing either constant affects a
                // different set of elements. All are parsed with the invariant culture.
                XmlNode expiryDate = qlm.SelectSingleNode("expiryDate");
                if (expiryDate != null)
                {
                    if (licenseInfo != null)
                    {
                        try
                        {
                            string dateValue = expiryDate.InnerText;
                            licenseInfo.ExpiryDate = DateTime.ParseExact(dateValue, RETURN_DATE_FORMAT, CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }
                }
                // Text that does not parse leaves NewExpiryDate at DateTime.MinValue from the
                // reset above. That value means no new expiry was given.
                XmlNode newExpiryDate = qlm.SelectSingleNode("newExpiryDate");
                if (newExpiryDate != null)
                {
                    if (licenseInfo != null)
                    {
                        try
                        {
                            string dateValue = newExpiryDate.InnerText;
                            licenseInfo.NewExpiryDate = DateTime.ParseExact(dateValue, DATE_FORMAT, CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }
                }
                XmlNode activationDate = qlm.SelectSingleNode("activationDate");
                if (activationDate != null)
                {
                    if (licenseInfo != null)
                    {
                        try
                        {
                            string dateValue = activationDate.InnerText;
                            licenseInfo.ActivationDate = DateTime.ParseExact(dateValue, RETURN_DATE_FORMAT, CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }
                }
                XmlNode maintenanceRenewalDate = qlm.SelectSingleNode("maintenanceRenewalDate");
                if (maintenanceRenewalDate != null)
                {
                    if (licenseInfo != null)
                    {
                        try
                        {
                            string dateValue = maintenanceRenewalDate.InnerText;
                            licenseInfo.MaintenanceRenewalDate = DateTime.ParseExact(dateValue, DATE_FORMAT, CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }
                }

                XmlNode floatingLicenseLocation = qlm.SelectSingleNode("floatingLicenseLocation");
                if (floatingLicenseLocation != null)
                {
                    if (licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.FloatingLicenseLocation = floatingLicenseLocation.InnerText;
                        }
                        catch { }
                    }
                }
                XmlNode productID = qlm.SelectSingleNode("productID");
                if (productID != null)
                {
                    if (licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.ProductID = Convert.ToInt32(productID.InnerText);
                        }
                        catch { }
                    }
                }
                XmlNode majorVersion = qlm.SelectSingleNode("majorVersion");
                if (majorVersion != null)
                {
                    if (licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.MajorVersion = Convert.ToInt32(majorVersion.InnerText);
                        }
                        catch { }
                    }
                }
                XmlNode minorVersion = qlm.SelectSingleNode("minorVersion");
                if (minorVersion != null)
                {
                    if (licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.MinorVersion = Convert.ToInt32(minorVersion.InnerText);
                        }
                        catch { }
                    }
                }
                XmlNode activationCount = qlm.SelectSingleNode("activationCount");
                if (activationCount != null)
                {
                    if (licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.ActivationCount = Convert.ToInt32(activationCount.InnerText);
                        }
                        catch { }
                    }
                }
                XmlNode numLicenses = qlm.SelectSingleNode("numLicenses");
                if (numLicenses != null)
                {
                    if (licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.NumLicenses = Convert.ToInt32(numLicenses.InnerText);
                        }
                        catch { }
                    }
                }
                XmlNode availableLicenses = qlm.SelectSingleNode("availableLicenses");
                if (availableLicenses != null)
                {
                    if (licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.AvailableLicenses = Convert.ToInt32(availableLicenses.InnerText);
                        }
                        catch { }
                    }
                }
                XmlNode authorizationCode = qlm.SelectSingleNode("authorizationCode");
                if (authorizationCode != null)
                {
                    if (licenseInfo != null)
                    {
                        licenseInfo.AuthorizationCode = authorizationCode.InnerXml;
                    }
                }
                XmlNode floatingSeats = qlm.SelectSingleNode("floatingSeats");
                if (floatingSeats != null)
                {
                    if (licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.FloatingSeats = Convert.ToInt32(floatingSeats.InnerText);
                        }
                        catch { }
                    }
                }
                // If the element is missing or unparsable, NewFloatingSeats stays -1 from the
                // reset.
                XmlNode newFloatingSeats = qlm.SelectSingleNode("newFloatingSeats");
                if (newFloatingSeats != null)
                {
                    if (licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.NewFloatingSeats = Convert.ToInt32(newFloatingSeats.InnerText);
                        }
                        catch { }
                    }
                }
                XmlNode newFeatures = qlm.SelectSingleNode("newFeatures");
                if (newFeatures != null)
                {
                    if (licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.NewFeatures = newFeatures.InnerText;
                        }
                        catch { }
                    }
                }
                XmlNode userAccountPassword = qlm.SelectSingleNode("userAccountPassword");
                if (userAccountPassword != null)
                {
                    if (licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.UserAccountPwd = userAccountPassword.InnerText;
                        }
                        catch { }
                    }
                }
                XmlNode nonInstalledCnt = qlm.SelectSingleNode("countNonInstalledOrders");
                if (nonInstalledCnt != null)
                {
                    if (licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.NonInstalledOrdersCount = Convert.ToInt32(nonInstalledCnt.InnerText);
                        }
                        catch { }
                    }
                }
                XmlNode remainingDeactivations = qlm.SelectSingleNode("remainingDeactivations");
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
                XmlNode userData = qlm.SelectSingleNode("userData");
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
            // Only the exception message goes into the text; the raw reply is not included.
            message += string.Format("Error parsing results: {0}.", ex.Message, results);

            if (licenseInfo != null)
            {
                // A Warning or Error status already set is kept. Only a NoError status is raised
                // to Error.
                if (licenseInfo.Status == ReturnStatus.NoError)
                    licenseInfo.Status = ReturnStatus.Error;
            }

            ok = false;
        }

        return ok;
    }

    /// <summary>
    /// Returns defaultValue when the direct child element is missing. A present but empty element
    /// returns an empty string, not the default.
    /// </summary>
    private string GetElementValue(XElement node, string elementName, string defaultValue)
    {
        XElement elem = node.Element(elementName);
        if (elem != null)
            return elem.Value;
        else
        {
            return defaultValue;
        }
    }

    /// <summary>
    /// Same as the full overload with no activation summary message added.
    /// </summary>
    public static ResultDataMgr ParseAllResults(string results, string prefix, string encKey, out string keys, ref bool hasErrors)
    {
        keys = string.Empty;
        return ParseAllResults(results, prefix, encKey, false, out keys, ref hasErrors);
    }

    /// <summary>
    /// Turns each reply child element into a ResultDataMgr item. keys receives the issued key text
    /// with prefix applied, and hasErrors reflects whether any error item was added.
    /// </summary>
    public static ResultDataMgr ParseAllResults(string results, string prefix, string encKey, bool addActivationMessage, out string keys, ref bool hasErrors)
    {
        keys = string.Empty;
        ResultDataMgr rdm = new ResultDataMgr();
        try
        {
            if (string.IsNullOrEmpty(results))
            {
                hasErrors = true;
                rdm.AddItem(
                    string.Format($"Empty results returned from License Server"),
                    ResultData.EItemType.Error);

                return rdm;
            }


            XmlDocument xmlResults = new XmlDocument(); xmlResults.XmlResolver = null;
            xmlResults.LoadXml(results);

            // Without a ZenvoTor root, qlm is null, and the resulting exception is
            // reported through the catch below as an error item.
            XmlNode qlm = xmlResults.SelectSingleNode("ZenvoTor");

            String pk = string.Empty;
            String ac = string.Empty;
            String ai = string.Empty;
            String n = string.Empty;
            String fn = string.Empty;
            String U = string.Empty;
            String F = string.Empty;

            bool noErrors = true;

            // Children are visited in document order. Both keys and pckey write to keys, so
            // whichever comes last in the reply wins.
            XmlNodeList cols = qlm.ChildNodes;
            if (cols != null)
            {
                for (int colIndex = 0; colIndex < cols.Count; colIndex++)
                {
                    XmlNode colItem = cols.Item(colIndex);
                    string description = colItem.InnerText;
                    // The prefix is applied to every element's text, including the value returned
                    // in keys.
                    if (!string.IsNullOrEmpty(prefix))
                        description = prefix + description;

                    if (colItem.Name.Equals("result"))
                        rdm.AddItem(
                            description,
                            ResultData.EItemType.Information);

                    if (colItem.Name.Equals("warning"))
                        rdm.AddItem(
                            description,
                            ResultData.EItemType.Warning);

                    if (colItem.Name.Equals("error"))
                    {
                        noErrors = false;
                        rdm.AddItem(
                            description,
                            ResultData.EItemType.Error);
                    }

                    if (colItem.Name.Equals("avkey"))
                        ac = colItem.InnerText;

                    if (colItem.Name.Equals("pckey"))
                        pk = colItem.InnerText;

                    if (colItem.Name.Equals("computerID"))
                        ai = colItem.InnerText;

                    if (colItem.Name.Equals("computerName"))
                        n = colItem.InnerText;

                    if (colItem.Name.Equals("keys"))
                    {
                        keys = description;
                        rdm.AddItem(
                            string.Format("The following keys were issued: {0}", description),
                            ResultData.EItemType.Information);
                    }

                    // The user details are looked up only when a pckey element is present, so
                    // without one the activation message names no user.
                    if (colItem.Name.Equals("pckey"))
                    {
                        XmlNode xf = qlm.SelectSingleNode("userFullName");
                        if (xf != null)
                            fn = xf.InnerText;
                        XmlNode xe = qlm.SelectSingleNode("userEmail");
                        if (xe != null)
                            U = xe.InnerText;
                        XmlNode xc = qlm.SelectSingleNode("userCompany");
                        if (xc != null)
                            F = xc.InnerText;

                        keys = description;
                    }
                }

                // The summary is added only when no error element was seen. The key prefers avkey
                // over pckey, and the computer prefers computerName over computerID.
                if (addActivationMessage & noErrors)
                {
                    string key = string.IsNullOrEmpty(ac) ? pk : ac;
                    string computerName = string.IsNullOrEmpty(n) ? ai : n;

                    string message = "The license " + key + " was activated on computer " + computerName;
                    // With full name Ann, company Acme and email a@b the message reads "The
                    // license K was activated on computer PC for Ann, Acme, a@b". Commas are
                    // placed only between parts that are present.
                    if (!string.IsNullOrEmpty(fn) || !string.IsNullOrEmpty(F) || !string.IsNullOrEmpty(U))
                    {
                        message += " for";
                        if (!string.IsNullOrEmpty(fn))
                            message += " " + fn;

                        if (!string.IsNullOrEmpty(F))
                        {
                            if (!string.IsNullOrEmpty(fn))
                                message += ",";
                            message += " " + F;
                        }

                        if (!string.IsNullOrEmpty(U))
                        {
                            if (!string.IsNullOrEmpty(fn) || !string.IsNullOrEmpty(F))
                                message += ",";
                            message += " " + U;
                        }
                    }

                    rdm.AddItem(
                        message,
                        ResultData.EItemType.Information);
                }
            }
        }
        catch (Exception ex)
        {
            rdm.AddItem(string.Format($"Exception in parsing results from License Server. Error: {ex.Message}. Results: {results}"),
                ResultData.EItemType.Error);
            hasErrors = true;
        }
        finally
        {
            // The finally block overwrites hasErrors with rdm.HasErrors on every path, including
            // the empty-input and exception paths that set it directly.
            hasErrors = rdm.HasErrors;
        }

        return rdm;
    }

    #endregion

    #region Helper Functions

    /// <summary>
    /// Returns only the rows of the first table. It returns null when the XML does not load, has no
    /// tables, or the first table is empty.
    /// </summary>
    public DataRowCollection ReadDataSet(string dataSet)
    {
        DataRowCollection dataRows = null;
        DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
        if (ds != null && ds.Tables.Count > 0 &&
            ds.Tables[0].Rows.Count > 0)
            dataRows = ds.Tables[0].Rows;

        return dataRows;
    }

    #endregion

    #region [Get] Product Info

    /// <summary>
    /// Reads product details from the ProductInfo child of the root. Elements that are missing
    /// leave the matching pi properties unchanged.
    /// </summary>
    public bool ParseProductResults(string results, ref IQlmProductInfo pi, ref string message)
    {
        bool ok = true;
        message = string.Empty;

        try
        {
            if (string.IsNullOrEmpty(results))
            {
                ok = false;
                return ok;
            }

            XmlDocument xmlResults = new XmlDocument(); xmlResults.XmlResolver = null;
            xmlResults.LoadXml(results);


            XmlNode qlm = xmlResults.SelectSingleNode("ZenvoTor");
            if (qlm != null)
            {
                XmlNode features = qlm.SelectSingleNode("ProductInfo/features");
                if (features != null)
                {
                    try
                    {
                        pi.Features = features.InnerText;
                    }
                    catch { }
                }
                XmlNode latestVersion = qlm.SelectSingleNode("ProductInfo/latestVersion");
                if (latestVersion != null)
                    pi.LatestVersion = latestVersion.InnerText;

                XmlNode latestVersionUrl = qlm.SelectSingleNode("ProductInfo/latestVersionUrl");
                if (latestVersionUrl != null)
                    pi.LatestVersionUrl = latestVersionUrl.InnerText;

                XmlNode latestVersionNotes = qlm.SelectSingleNode("ProductInfo/latestVersionNotes");
                if (latestVersionNotes != null)
                    pi.LatestVersionNotes = latestVersionNotes.InnerText;

                XmlNode releaseDate = qlm.SelectSingleNode("ProductInfo/ReleaseDate");
                if (releaseDate != null)
                {
                    try
                    {
                        string dateValue = releaseDate.InnerText;
                        // An unparsable release date is ignored and ReleaseDate keeps its earlier
                        // value.
                        pi.ReleaseDate = DateTime.ParseExact(dateValue, RETURN_DATE_FORMAT, CultureInfo.InvariantCulture);
                    }
                    catch { }
                }
                XmlNode productData = qlm.SelectSingleNode("ProductInfo/productData");
                if (productData != null)
                    pi.ProductData = productData.InnerText;
            }
        }
        catch (Exception ex)
        {
            message += string.Format("Error parsing results: {0}.", ex.Message, results);
            ok = false;
        }

        return ok;
    }

    #endregion

    #region ValidateMachineLicense

    /// <summary>
    /// Returns false without validating when no stored keys can be read.
    /// </summary>
    public bool ValidateMachineLicense(string machineID, ref string errorMsg)
    {
        string activationKey = string.Empty;
        string computerKey = string.Empty;

        if (!ReadKeys(ref activationKey, ref computerKey))
            return false;

        return ValidateMachineLicenseEx(activationKey, computerKey, machineID, ref errorMsg);
    }

    public bool ValidateMachineLicenseEx(string activationKey, string computerKey, string machineID, ref string errorMsg)
    {
        // The computer key takes precedence. The activation key is validated only when the
        // computer key is empty.
        if (computerKey.Length > 0)
        {
            //Primary License key is present. Validate it for a machine Key
            errorMsg = ValidateLicenseEx(computerKey, machineID);
        }
        else
        {
            //Alternate License key is present
            errorMsg = ValidateLicenseEx(activationKey, machineID);
        }

        bool ok = false;

        // The outcome comes from the status flags set by the validation above, not from errorMsg.
        // Any hard failure flag rejects the license. Otherwise a machine-registered license passes
        // unless it has expired, and a registered license passes.
        int stat = (int)GetStatus();
        if (HasFlag(stat, (int)EStatus.EMachineExpired) ||
            HasFlag(stat, (int)EStatus.EMachineNotRegistered) ||
            HasFlag(stat, (int)EStatus.EInvalid) ||
            HasFlag(stat, (int)EStatus.EWrongKeyType) ||
            HasFlag(stat, (int)EStatus.EError))
        {
            ok = false;
        }
        else if (HasFlag(stat, (int)EStatus.EMachineRegistered))
        {
            if (HasFlag(stat, (int)EStatus.ELicenseExpired))
                ok = false;
            else
                ok = true;
        }
        else if (HasFlag(stat, (int)EStatus.ELicenseRegistered))
        {
            ok = true;
        }

        // Checked last so that a tampered clock rejects the license even when the flags above
        // accepted it.
        if (HasFlag(stat, (int)EStatus.ETimerTampered))
        {
            ok = false;
        }

        return ok;
    }
    #endregion

    #region Store & Erase keys

    public virtual void StoreKeys(string activationKey, string computerKey)
    {
        string tmp = string.Empty;
        bool user = true;
        bool machine = true;
        // Results and errors from storing are ignored.
        StoreKeysEx(activationKey, computerKey, out user, out machine, out tmp);
    }

    public virtual bool StoreKeysEx(string activationKey, string computerKey, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
    {
        userLevelResult = false;
        machineLevelResult = false;
        errorMessage = string.Empty;
        return StoreKeysEx2(activationKey, computerKey, string.Empty, out userLevelResult, out machineLevelResult, out errorMessage);
    }

    public virtual bool StoreKeysEx2(string activationKey, string computerKey, string email, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
    {
        bool overallresult = true;

        // Stored as "activationKey;computerKey", with ";email" added only when an email is given.
        // A reader must split on ';' and accept either two or three parts.
        string data = string.Format("{0};{1}", activationKey, computerKey); //Remain backwards compatible. If any overrides need the extra parameter, then override this function only.
        if (!string.IsNullOrEmpty(email))
        {
            data += string.Format(";{0}", email); 
        }

        errorMessage = string.Empty;
        machineLevelResult = userLevelResult = false;

        bool isWindowsOS = true;
        // The registry branch runs only on Windows. On other platforms, with the registry
        // selected, nothing is written and the method still returns true.
        isWindowsOS = System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(OSPlatform.Windows);

        if (storeKeysTo == EStoreKeysTo.EWinIsolatedStorage)
        {
            LogEvent((int)EQlmLicenseLibLogType.Information,
                (int)(int)EQlmLicenseLibEventIds.StoreLicenseKey,
                THIS_MODULE,
                "StoreKeysToFile");

            overallresult = IsStore.WriteData(guid, data, storeKeysOption, out userLevelResult, out machineLevelResult, out errorMessage);
        }
        else if (storeKeysTo == EStoreKeysTo.ERegistry && isWindowsOS)
        {
            LogEvent((int)EQlmLicenseLibLogType.Information,
                (int)(int)EQlmLicenseLibEventIds.StoreLicenseKey2,
                THIS_MODULE,
                "StoreKeysToRegistry");
            // With AES selected, the registry and file stores receive encrypted data, but isolated
            // storage is written as plain text.
            if (encryptionAlgorithm == QlmEncryptionAlgorigthm.eQlmAES)
                data = wsUtils.EncryptString(data, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
            overallresult = RegistryKeyStore.StoreRegistryValues(
                guid,
                data,
                storeKeysOption,
                write32bitRegistryEntries,
                overrideKeyStoreRegistry,
                out userLevelResult,
                out machineLevelResult,
                out errorMessage);
        }
        else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
        {
            string root = GetRootPath();
            string relPath = GetRelativeFilePath();
            if (encryptionAlgorithm == QlmEncryptionAlgorigthm.eQlmAES)
                data = wsUtils.EncryptString(data, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
            overallresult = IsCommonStore.WriteData(root, relPath, data, out errorMessage);
            // The shared file has a single result, which is reported as both the user-level and
            // the machine-level result.
            machineLevelResult = userLevelResult = overallresult;
        }

        return overallresult;
    }


    public virtual void DeleteKeys()
    {
        bool isWindowsOS = true;
        string errorMessage;
        if (storeKeysTo == EStoreKeysTo.EWinIsolatedStorage)
        {
            IsStore.ClearData(guid, StoreKeysOptions, out errorMessage);
            // The floating entry is stored under the same guid with a "\floating" suffix and is
            // cleared along with the main keys.
            IsStore.ClearData(guid + "\\floating", StoreKeysOptions, out errorMessage);
        }
        else if (storeKeysTo == EStoreKeysTo.ERegistry)
        {
            if (!OperatingSystem.IsWindows())
                return;
            if (isWindowsOS)
            {
                RegistryKeyStore.DeleteKey(guid, overrideKeyStoreRegistry, StoreKeysOptions, out errorMessage);
                RegistryKeyStore.DeleteKey(guid + "\\floating", overrideKeyStoreRegistry, StoreKeysOptions, out errorMessage);
            }
        }
        else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
        {
            string root = GetRootPath();
            string relPath = GetRelativeFilePath();
            IsCommonStore.ClearData(root, relPath, out errorMessage);
            relPath = GetRelativeFilePath("floating");
            IsCommonStore.ClearData(root, relPath, out errorMessage);
        }

        // The proxy entry is always cleared from isolated storage, whatever store the keys use.
        // Errors from every step here are ignored.
        IsStore.ClearData(guid + ".proxy", StoreKeysOptions, out errorMessage);
        if (DownloadLicenseFile)
            DeleteLicenseFile(out errorMessage);
    }

    public virtual bool DeleteKeys(out string errorMessage)
    {
        errorMessage = string.Empty;

        bool result = false;

        if (storeKeysTo == EStoreKeysTo.EWinIsolatedStorage)
        {
            result = IsStore.ClearData(guid, StoreKeysOptions, out errorMessage);
            // Both clears must succeed for true. errorMessage holds only the message from the last
            // call.
            result &= IsStore.ClearData(guid + "\\floating", StoreKeysOptions, out errorMessage);
        }
        else if (storeKeysTo == EStoreKeysTo.ERegistry)
        {
            if (!OperatingSystem.IsWindows())
                return false;
            result = RegistryKeyStore.DeleteKey(guid, overrideKeyStoreRegistry, StoreKeysOptions, out errorMessage);
            result &= RegistryKeyStore.DeleteKey(guid + "\\floating", overrideKeyStoreRegistry, StoreKeysOptions, out errorMessage);
        }
        else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
        {
            string root = GetRootPath();
            string relPath = GetRelativeFilePath();
            // In the file branch, result stays false even when the clear succeeds, and the
            // floating file is not cleared here.
            IsCommonStore.ClearData(root, relPath, out errorMessage);
        }

        // The proxy clear does not affect the return value or errorMessage.
        IsStore.ClearData(guid + ".proxy", StoreKeysOptions, out string dummy);
        return result;
    }

    #endregion
}
