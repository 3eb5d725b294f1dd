/*
 * Turns license-server XML replies into license details, product details or lists of result
 * messages, checks the machine license through status flags, and writes or removes the stored
 * keys. ParseResults fills an ILicenseInfo and a message, ParseAllResults builds a ResultDataMgr
 * item by item, and ParseProductResults fills an IQlmProductInfo; all three read child elements of
 * a ZenvoTor root. StoreKeys and StoreKeysEx pass through to StoreKeysEx2, which picks file,
 * registry or common-data storage from storeKeysTo. The DeleteKeys overloads clear the same
 * places. ValidateMachineLicense reads the stored keys first and then defers to
 * ValidateMachineLicenseEx.
 */
using System;
using System.Data;
using System.Xml;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Reads a ZenvoTor XML reply into licenseInfo and message. It returns false for
        /// an empty reply, an error element, a non-NoError errorCode, or a parse exception.
        /// licenseInfo may be null for several fields, and then only message and the return value
        /// are produced.
        /// </summary>
        public bool ParseResults(string results,ref ILicenseInfo licenseInfo, ref string message)
        {
            
            // Starts as true; only an empty reply, an error element, a non-NoError errorCode or an
            // exception turns it false.
            bool res = true;
            // Cleared up front so the text returned comes only from this reply; later steps append
            // to it with +=.
            message = string.Empty;

            try
            {

                // An empty reply returns before licenseInfo is reset, so licenseInfo keeps every
                // value it already had.
                if (string.IsNullOrEmpty(results))
                {
                    res = false;
                    return res;
                }

                // Reset before parsing so that when an element is missing, a value left from an
                // earlier reply is not read as part of this one. NewExpiryDate stays MinValue and
                // NewFloatingSeats stays -1 unless the reply supplies them.
                if (licenseInfo != null)
                {
                    licenseInfo.Status = ReturnStatus.Success;
                    licenseInfo.NewFeatures = string.Empty;
                    licenseInfo.NewExpiryDate = DateTime.MinValue;
                    licenseInfo.NewFloatingSeats = -1;
                    licenseInfo.LicenseModel = ELicenseModel.none;
                }

                // A null XmlResolver keeps the parser from fetching external entities or DTDs that
                // the reply refers to.
                XmlDocument xmlResults = new XmlDocument() { XmlResolver = null };

                // A byte-order mark at the start of the string would make LoadXml reject the text,
                // so it is removed first.
                if (QlmXmlUtils.HasBOM(results, out _))
                {
                    results = QlmXmlUtils.RemoveBOM(results);
                }

                // Malformed XML throws here and goes to the outer catch, which returns false and
                // marks a Success status as Error.
                xmlResults.LoadXml(results);

                // On the document node, this path matches only a root element named ZenvoTor, not
                // one nested deeper.
                XmlNode node = xmlResults.SelectSingleNode("ZenvoTor");

                // A reply without a ZenvoTor root is not treated as an error: the call
                // returns true with nothing filled in.
                if (node != null)
                {
                    // The result text goes to both InfoMessage and message. Message is still empty
                    // at this point, so it is set here rather than appended to.
                    XmlNode resultNode = node.SelectSingleNode("result");
                    if (resultNode != null)
                    {
                        if(licenseInfo != null)
                            licenseInfo.InfoMessage = resultNode.InnerText;
                        message = resultNode.InnerText;
                    }

                    // At this point Status is still Success from the reset, so a warning moves it
                    // to Warning. The error and errorCode handling below runs later and can still
                    // raise it to Error.
                    XmlNode warningNode = node.SelectSingleNode("warning");
                    if (warningNode != null && licenseInfo != null)
                    {
                        licenseInfo.WarningMessage = warningNode.InnerText;
                        if(licenseInfo.Status != ReturnStatus.Error)
                            licenseInfo.Status = ReturnStatus.Warning;
                    }

                    // This element and the next four are copied as raw text only when both the
                    // element and licenseInfo exist. A missing element leaves the earlier value of
                    // that field.
                    XmlNode latestVersionNode = node.SelectSingleNode("latestVersion");
                    if (latestVersionNode != null && licenseInfo != null)
                        licenseInfo.LatestVersion = latestVersionNode.InnerText;

                    XmlNode featuresNode = node.SelectSingleNode("features");
                    if (featuresNode != null && licenseInfo != null)
                        licenseInfo.Features = featuresNode.InnerText;

                    XmlNode eligibleVersionNode = node.SelectSingleNode("eligibleVersion");
                    if (eligibleVersionNode != null && licenseInfo != null)
                        licenseInfo.EligibleVersion = eligibleVersionNode.InnerText;

                    XmlNode latestVersionUrlNode  = node.SelectSingleNode("latestVersionUrl");
                    if (latestVersionUrlNode != null && licenseInfo != null)
                        licenseInfo.LatestVersionUrl = latestVersionUrlNode.InnerText;

                    XmlNode latestVersionNotesNode = node.SelectSingleNode("latestVersionNotes");
                    if (latestVersionNotesNode != null && licenseInfo != null)
                        licenseInfo.LatestVersionNotes = latestVersionNotesNode.InnerText;

                    // Error text is added after a space. With result "R" and error "E", message
                    // becomes "R E"; with no result element, message starts with a space.
                    XmlNode errorNode = node.SelectSingleNode("error");
                    if (errorNode != null)
                    {
                        message += " ";
                        message += errorNode.InnerText;

                        res = false;

                        if (licenseInfo != null)
                        {
                            licenseInfo.ErrorMessage = errorNode.InnerText;
                            licenseInfo.Status = ReturnStatus.Error;
                        }
                    }

                    // With an errorCode, ServerErrorCode is set from its integer value, and
                    // non-numeric text leaves the previous code. Status becomes Error whatever the
                    // value, but res turns false only when the code is not NoError. Nothing
                    // happens here when licenseInfo is null.
                    XmlNode errorCodeNode = node.SelectSingleNode("errorCode");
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
                                res = false;
                            }
                        }
                    }
                    else
                    {
                        // resultCode is read only when there is no errorCode. Text that does not
                        // convert maps to NoError. Status is set to Success even if the warning or
                        // error element changed it earlier, and res is left alone.
                        XmlNode resultCodeNode = node.SelectSingleNode("resultCode");
                        if (resultCodeNode != null && licenseInfo != null)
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

                    // The keys element sets ActivationKey. It produces the ResKeysIssued message
                    // only when neither result nor error has put text into message already.
                    XmlNode keysNode = node.SelectSingleNode("keys");
                    if (keysNode != null)
                    {
                        if (licenseInfo != null)
                            licenseInfo.ActivationKey = keysNode.InnerText;

                        if(string.IsNullOrEmpty(message))
                            message = string.Format(Resources.ResKeysIssued, keysNode.InnerText);
                    }

                    // avkey is read after keys, so when both are present avkey's text ends up in
                    // ActivationKey.
                    keysNode = node.SelectSingleNode("avkey");
                    if (keysNode != null)
                    {
                        if (licenseInfo != null)
                            licenseInfo.ActivationKey = keysNode.InnerText;
                    }

                    // InnerXml keeps any markup inside the element as literal text, unlike the
                    // InnerText used for most fields.
                    XmlNode vendorIDNode = node.SelectSingleNode("vendorID");
                    if (vendorIDNode != null && licenseInfo != null)
                        licenseInfo.VendorID = vendorIDNode.InnerXml;

                    // An empty value or one that Convert.ToBoolean rejects, such as "yes", gives
                    // true. Text like "False" or "true" converts without regard to case.
                    XmlNode usesAdminEncryptionNode = node.SelectSingleNode("usesAdminEncryption");
                    if (usesAdminEncryptionNode != null && licenseInfo != null)
                    {
                        string sUsesAdminEncryption = usesAdminEncryptionNode.InnerXml;
                        if (!string.IsNullOrEmpty(sUsesAdminEncryption))
                        {
                            try
                            {
                                licenseInfo.UsesAdminEncryption = Convert.ToBoolean(sUsesAdminEncryption);
                            }
                            catch
                            {
                                licenseInfo.UsesAdminEncryption = true;
                            }
                        }
                        else
                            licenseInfo.UsesAdminEncryption = true;
                    }

                    // Set when the company, organization, full name or email fields carry a value,
                    // and read at the pckey step to decide whether the activated-for-user line is
                    // added.
                    bool bNeedUser = false;
                    XmlNode companyNode = node.SelectSingleNode("userCompany");
                    if (companyNode != null)
                    {
                        licenseInfo.Company = companyNode.InnerText;
                        if (!String.IsNullOrEmpty(licenseInfo.Company))
                        {
                            bNeedUser = true;
                        }
                    }

                    XmlNode organizationNode = node.SelectSingleNode("userOrganizationName");
                    if (organizationNode != null)
                    {
                        licenseInfo.OrganizationName = organizationNode.InnerText;

                        if (!String.IsNullOrEmpty(licenseInfo.OrganizationName))
                        {
                            bNeedUser = true;
                        }
                    }

                    // This conversion has no local catch. Non-numeric text throws to the outer
                    // catch, which returns false, and the elements after this one are not read.
                    XmlNode organizationIDNode = node.SelectSingleNode("OrganizationID");
                    if (organizationIDNode != null)
                    {
                        licenseInfo.OrganizationID = Convert.ToInt32(organizationIDNode.InnerText);
                    }

                    XmlNode fullnameNode = node.SelectSingleNode("userFullName");
                    if (fullnameNode != null)
                    {
                        licenseInfo.FullName = fullnameNode.InnerText;
                        if (!String.IsNullOrEmpty(licenseInfo.FullName))
                        {
                            bNeedUser = true;
                        }
                    }

                    // The third argument of String.Compare turns on case-insensitive comparison,
                    // so an email of "none" or "NONE" does not count as user data.
                    XmlNode emailNode = node.SelectSingleNode("userEmail");
                    if (emailNode != null)
                    {
                        licenseInfo.Email = emailNode.InnerText;
                        if (!String.IsNullOrEmpty(licenseInfo.Email) && String.Compare(licenseInfo.Email, "None", true) != 0)
                        {
                            bNeedUser = true;
                        }
                    }

                    // pckey sets ComputerKey. Because it is read after keys, avkey and the user
                    // elements, the appended message uses this reply's values wherever the reply
                    // supplied them. OrganizationName takes priority over Company, and the text is
                    // appended with no separator.
                    XmlNode pckeyNode = node.SelectSingleNode("pckey");
                    if (pckeyNode != null && licenseInfo != null)
                    {
                        licenseInfo.ComputerKey = pckeyNode.InnerText;

                        if (bNeedUser)
                        {
                            message += string.Format(Resources.ResKeyActivatedForUser,
                                    licenseInfo.ActivationKey,
                                    licenseInfo.FullName,
                                    string.IsNullOrEmpty(licenseInfo.OrganizationName) ? licenseInfo.Company : licenseInfo.OrganizationName,
                                    licenseInfo.Email,
                                    licenseInfo.ComputerKey);
                        }
                    }
                    

                    XmlNode orderIDNode = node.SelectSingleNode("orderID");
                    if (orderIDNode != null)
                    {
                        licenseInfo.OrderID = orderIDNode.InnerText;
                    }

                    XmlNode receiptIDNode = node.SelectSingleNode("receiptID");
                    if (receiptIDNode != null)
                    {
                        licenseInfo.ReceiptID = receiptIDNode.InnerText;
                    }

                    // Enum.Parse is case-sensitive and accepts either a member name or a numeric
                    // string. If parsing fails, LicenseModel stays at none from the reset.
                    XmlNode licenseModelNode = node.SelectSingleNode("licenseModel");
                    if (licenseModelNode != null)
                    {
                        try
                        {
                            licenseInfo.LicenseModel = (ELicenseModel) Enum.Parse(typeof (ELicenseModel), licenseModelNode.InnerText);
                        }
                        catch { }
                    }

                    // The date attribute takes priority over the element text. A parse failure
                    // only appends a note to message and leaves res and Status unchanged.
                    XmlNode serverDateNode = node.SelectSingleNode("serverDate");
                    if (serverDateNode != null && licenseInfo != null)
                    {
                        string dateString = string.Empty;
                        try
                        {
                            var serverDateAttribute = serverDateNode.Attributes["date"];
                            if (serverDateAttribute == null)
                            {
                                dateString = serverDateNode.InnerText;
                            }
                            else
                            {
                                dateString = serverDateAttribute.Value.ToString();
                            }

                            // A new DateTimeFormatInfo starts from invariant settings, and only
                            // its short date pattern is replaced with PingDateFormat.
                            var dtinfo = new System.Globalization.DateTimeFormatInfo
                            {
                                ShortDatePattern = this.PingDateFormat
                            };

                            licenseInfo.ServerDate = DateTime.Parse(dateString, dtinfo);
                        }
                        catch (Exception ex)
                        {
                            message += string.Format("Error parsing server date: {0}. Exception: {1}", dateString, ex.Message);
                        }
                    }

                    // The registered* names are tried first, and computerName, computerKey and
                    // computerID are each used only when the matching registered element is
                    // missing.
                    XmlNode registeredComputerNameNode = node.SelectSingleNode("registeredComputerName");
                    if (registeredComputerNameNode == null)
                        registeredComputerNameNode = node.SelectSingleNode("computerName");
                    if (registeredComputerNameNode != null && licenseInfo != null)
                        licenseInfo.RegisteredComputerName = registeredComputerNameNode.InnerText;

                    XmlNode registeredComputerKeyNode = node.SelectSingleNode("registeredComputerKey");
                    if (registeredComputerKeyNode == null)
                        registeredComputerKeyNode = node.SelectSingleNode("computerKey");
                    if (registeredComputerKeyNode != null && licenseInfo != null)
                        licenseInfo.RegisteredComputerKey = registeredComputerKeyNode.InnerText;

                    XmlNode registeredComputerIDNode = node.SelectSingleNode("registeredComputerID");
                    if (registeredComputerIDNode == null)
                        registeredComputerIDNode = node.SelectSingleNode("computerID");
                    if (registeredComputerIDNode != null && licenseInfo != null)
                        licenseInfo.RegisteredComputerID = registeredComputerIDNode.InnerText;

                    // Text that does not convert is skipped silently, so Duration keeps its
                    // previous value.
                    XmlNode durationNode = node.SelectSingleNode("duration");
                    if (durationNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.Duration = Convert.ToInt32(durationNode.InnerText);
                        }
                        catch
                        {
                        }
                    }

                    // expiryDate and activationDate must match RETURN_DATE_FORMAT exactly, while
                    // newExpiryDate and maintenanceRenewalDate use DATE_FORMAT. Any mismatch is
                    // ignored and the field keeps its previous value.
                    XmlNode expiryDateNode = node.SelectSingleNode("expiryDate");
                    if (expiryDateNode != null && licenseInfo != null)
                    {
                        try
                        {
                            string dt = expiryDateNode.InnerText;
                            licenseInfo.ExpiryDate = DateTime.ParseExact(dt, RETURN_DATE_FORMAT,
                                                                                      System.Globalization.
                                                                                          CultureInfo.
                                                                                          InvariantCulture);
                        }
                        catch
                        {
                        }
                    }

                    // When this date fails to parse, NewExpiryDate stays DateTime.MinValue from
                    // the reset.
                    XmlNode newExpiryDateNode = node.SelectSingleNode("newExpiryDate");
                    if (newExpiryDateNode != null && licenseInfo != null)
                    {
                        try
                        {
                            string dt = newExpiryDateNode.InnerText;
                            licenseInfo.NewExpiryDate = DateTime.ParseExact(dt, DATE_FORMAT,
                                                                                         System.Globalization.
                                                                                             CultureInfo.
                                                                                             InvariantCulture);
                        }
                        catch
                        {
                        }
                    }

                    XmlNode activationDateNode = node.SelectSingleNode("activationDate");
                    if (activationDateNode != null && licenseInfo != null)
                    {
                        try
                        {
                            string dt = activationDateNode.InnerText;
                            licenseInfo.ActivationDate = DateTime.ParseExact(dt, RETURN_DATE_FORMAT,
                                                                                          System.Globalization.
                                                                                              CultureInfo.
                                                                                              InvariantCulture);
                        }
                        catch
                        {
                        }
                    }

                    XmlNode maintenanceRenewalDateNode = node.SelectSingleNode("maintenanceRenewalDate");
                    if (maintenanceRenewalDateNode != null && licenseInfo != null)
                    {
                        try
                        {
                            string dt = maintenanceRenewalDateNode.InnerText;
                            licenseInfo.MaintenanceRenewalDate = DateTime.ParseExact(dt, DATE_FORMAT,
                                                                          System.Globalization.
                                                                                              CultureInfo.
                                                                                              InvariantCulture);
                        }
                        catch
                        {
                        }
                    }

                    XmlNode floatingLicenseLocationNode = node.SelectSingleNode("floatingLicenseLocation");
                    if (floatingLicenseLocationNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.FloatingLicenseLocation = floatingLicenseLocationNode.InnerText;
                        }
                        catch { }
                    }

                    // The integer fields from here on share one rule: Convert.ToInt32 throws on
                    // empty or non-numeric text, the local catch swallows it, and the field keeps
                    // its earlier value.
                    XmlNode productIDNode = node.SelectSingleNode("productID");
                    if (productIDNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.ProductID = Convert.ToInt32(productIDNode.InnerText);
                        }
                        catch { }
                    }

                    XmlNode majorVersionNode = node.SelectSingleNode("majorVersion");
                    if (majorVersionNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.MajorVersion = Convert.ToInt32(majorVersionNode.InnerText);
                        }
                        catch { }
                    }

                    XmlNode minorVersionNode = node.SelectSingleNode("minorVersion");
                    if (minorVersionNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.MinorVersion = Convert.ToInt32(minorVersionNode.InnerText);
                        }
                        catch { }
                    }

                    XmlNode activationCountNode = node.SelectSingleNode("activationCount");
                    if (activationCountNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.ActivationCount = Convert.ToInt32(activationCountNode.InnerText);
                        }
                        catch { }
                    }

                    XmlNode numLicensesNode = node.SelectSingleNode("numLicenses");
                    if (numLicensesNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.NumLicenses = Convert.ToInt32(numLicensesNode.InnerText);
                        }
                        catch { }
                    }

                    XmlNode availableLicensesNode = node.SelectSingleNode("availableLicenses");
                    if (availableLicensesNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.AvailableLicenses = Convert.ToInt32(availableLicensesNode.InnerText);
                        }
                        catch { }
                    }

                    // As with vendorID, InnerXml keeps any inner markup as text.
                    XmlNode authorizationCodeNode = node.SelectSingleNode("authorizationCode");
                    if (authorizationCodeNode != null && licenseInfo != null)
                    {
                        licenseInfo.AuthorizationCode = authorizationCodeNode.InnerXml;
                    }

                    // FloatingSeats has no reset value, while NewFloatingSeats below falls back to
                    // -1 when its element is missing.
                    XmlNode floatingSeatsNode = node.SelectSingleNode("floatingSeats");
                    if (floatingSeatsNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.FloatingSeats = Convert.ToInt32(floatingSeatsNode.InnerText);
                        }
                        catch { }
                    }

                    XmlNode newFloatingSeatsNode = node.SelectSingleNode("newFloatingSeats");
                    if (newFloatingSeatsNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.NewFloatingSeats = Convert.ToInt32(newFloatingSeatsNode.InnerText);
                        }
                        catch { }
                    }

                    // NewFeatures stays an empty string from the reset when this element is
                    // missing.
                    XmlNode newFeaturesNode = node.SelectSingleNode("newFeatures");
                    if (newFeaturesNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.NewFeatures = newFeaturesNode.InnerText;
                        }
                        catch { }
                    }

                    XmlNode userAccountPasswordNode = node.SelectSingleNode("userAccountPassword");//only populated by developer with root license
                    if (userAccountPasswordNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.UserAccountPwd = userAccountPasswordNode.InnerText;
                        }
                        catch { }
                    }

                    // Holds the converted count; a failed conversion leaves the previous count.
                    XmlNode countNonInstalledOrdersNode = node.SelectSingleNode("countNonInstalledOrders");
                    if (countNonInstalledOrdersNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.NonInstalledOrdersCount = Convert.ToInt32(countNonInstalledOrdersNode.InnerText);
                        }
                        catch { }
                    }

                    XmlNode remainingDeactivationsNode = node.SelectSingleNode("remainingDeactivations");
                    if (remainingDeactivationsNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.RemainingDeactivations = Convert.ToInt32(remainingDeactivationsNode.InnerText);
                        }
                        catch { }
                    }

                    // The last field read. Anything in the reply that none of the lookups above
                    // names is ignored.
                    XmlNode userDataNode = node.SelectSingleNode("userData");
                    if (userDataNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.UserData = userDataNode.InnerText;
                        }
                        catch { }
                    }
                }

                
            }
            catch (Exception ex)
            {
                // Only a Success status is changed to Error here. A Warning set before the
                // exception stays as it is. For example, malformed XML throws at LoadXml just
                // after the reset, so Status moves from Success to Error.
                message += string.Format("Error parsing results: {0}.", ex.Message, results);
                if(licenseInfo != null && licenseInfo.Status == ReturnStatus.Success)
                    licenseInfo.Status = ReturnStatus.Error;
                res = false;
            }

            return res;

        }

        /// <summary>
        /// Looks only at direct children of xe whose name matches exactly, without a namespace, and
        /// returns the first match's value. failValue is used only when no such child exists.
        /// </summary>
        private string GetElementValue(XElement xe, string node, string failValue)
            {
 
            XElement xeResult = xe.Element(node); // null if no node with that name exists
            if (xeResult != null)
                return xeResult.Value;
            else 
                return failValue;
    		
            }

        /// <summary>
        /// Same as the overload below with addActivationMessage set to false.
        /// </summary>
        public static ResultDataMgr ParseAllResults(string results, string prefix, string encKey, out string keys, ref bool hasErrors)
        {
            keys = string.Empty;
            return ParseAllResults(results, prefix, encKey, false, out keys, ref hasErrors);
        }

        /// <summary>
        /// Walks the root's children in document order and adds one item per result, warning, error
        /// and keys element. The finally block assigns rdm.HasErrors last, so hasErrors ends up as
        /// whatever the manager reports, even after the early return for an empty reply.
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
                    rdm.AddItem(string.Format("Empty results returned from License Server"), ResultData.EItemType.Error);
                    return rdm;
                }

                // Unlike ParseResults, no byte-order mark is removed before loading.
                XmlDocument xmlResults = new XmlDocument() { XmlResolver = null };
                xmlResults.LoadXml(results);

                XmlNode node = xmlResults.SelectSingleNode("ZenvoTor");
                string avkey = string.Empty;
                string pckey = string.Empty;
                string computerID = string.Empty;
                string computerName = string.Empty;
                string compName = string.Empty;
                string fullName = string.Empty;
                string email = string.Empty;
                // Turned false by the first error element; this stops the activation message from
                // being added.
                bool pass = true;

                // A reply whose root is not ZenvoTor makes node null. The exception
                // this raises is caught below and reported as an error item.
                XmlNodeList nodeList = node.ChildNodes;
                if (nodeList != null)
                {
                    // A prefix is put in front of the text of items and keys, but avkey, pckey,
                    // computerID and computerName keep the raw InnerText. With prefix "P: " and
                    // keys "K", keys comes back as "P: K".
                    foreach (XmlNode resNode in nodeList)
                    {
                        string text = resNode.InnerText;
                        if (!string.IsNullOrEmpty(prefix))
                        {
                            text = prefix + text;
                        }

                        if (resNode.Name.Equals("result"))
                        {
                            rdm.AddItem(text, ResultData.EItemType.Information);
                        }
                        if (resNode.Name.Equals("warning"))
                        {
                            rdm.AddItem(text, ResultData.EItemType.Warning);
                        }
                        if (resNode.Name.Equals("error"))
                        {
                            pass = false;
                            rdm.AddItem(text, ResultData.EItemType.Error);
                        }
                        if (resNode.Name.Equals("avkey"))
                        {
                            avkey = resNode.InnerText;
                        }
                        if (resNode.Name.Equals("pckey"))
                        {
                            pckey = resNode.InnerText;
                        }
                        if (resNode.Name.Equals("computerID"))
                        {
                            computerID = resNode.InnerText;
                        }
                        if (resNode.Name.Equals("computerName"))
                        {
                            computerName = resNode.InnerText;
                        }

                        if (resNode.Name.Equals("keys"))
                        {
                            keys = text;
                            rdm.AddItem(string.Format("The following keys were issued: {0}", text), ResultData.EItemType.Information);
                        }

                        // On pckey, the user elements are looked up among all root children,
                        // whatever their position, and keys is overwritten with the prefixed pckey
                        // text. Between keys and pckey, the one that comes later in the document
                        // decides the returned keys.
                        if (resNode.Name.Equals("pckey"))
                        {
                            XmlNode compNode = node.SelectSingleNode("userCompany");
                            if (compNode != null)
                            {
                                compName = compNode.InnerText;
                            }

                            XmlNode userFullNameNode = node.SelectSingleNode("userFullName");
                            if (userFullNameNode != null)
                            {
                                fullName = userFullNameNode.InnerText;
                            }

                            XmlNode userEmailNode = node.SelectSingleNode("userEmail");
                            if (userEmailNode != null)
                            {
                                email = userEmailNode.InnerText;
                            }
                            keys = text;
                        }
                    }

                    // Both operands are plain bools, so & gives the same result as &&.
                    if (addActivationMessage & pass)
                    {
                        // avkey is preferred over pckey, and the computer name over its ID. If
                        // both of a pair are empty, the message has an empty slot, such as "on
                        // computer " with nothing after it.
                        string key = string.IsNullOrEmpty(avkey) ? pckey : avkey;
                        string comp = string.IsNullOrEmpty(computerName) ? computerID : computerName;

                        string activationMsg = "The license " + key + " was activated on computer " + comp;
                        // Commas go only between the parts that are present. Full name F with
                        // email E gives "... for F, E"; email E alone gives "... for E".
                        if (!string.IsNullOrEmpty(fullName) ||
                               !string.IsNullOrEmpty(compName) ||
                                  !string.IsNullOrEmpty(email))
                        {
                            activationMsg += " for";
                            if (!string.IsNullOrEmpty(fullName))
                            {
                                activationMsg += " " + fullName;
                            }
                            if (!string.IsNullOrEmpty(compName))
                            {
                                if (!string.IsNullOrEmpty(fullName))
                                    activationMsg += ",";
                                activationMsg += " " + compName;
                            }
                            if (!string.IsNullOrEmpty(email))
                            {
                                if (!string.IsNullOrEmpty(fullName) ||
                                    !string.IsNullOrEmpty(compName))
                                    activationMsg += ",";
                                activationMsg += " " + email;
                            }

                        }
                        rdm.AddItem(activationMsg, ResultData.EItemType.Information);
                    }

                }
            }
            catch (Exception ex)
            {
                // The error item includes the entire raw reply along with the exception message.
                rdm.AddItem(string.Format("Exception in parsing results from License Server. Error: {0}. Results: {1}", ex.Message, results),
                                                 ResultData.EItemType.Error);
                hasErrors = true;
            }
            finally
            {
                hasErrors = rdm.HasErrors;
            }

            return rdm;
        }

        /// <summary>
        /// Returns the rows of the first table only. A null data set, a data set with no tables or
        /// an empty first table all give null rather than an empty collection.
        /// </summary>
        public DataRowCollection ReadDataSet(string dataSet)
        {
            DataRowCollection rows = null;

            DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);

            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                rows = ds.Tables[0].Rows;
            }

            return rows;
        }

        /// <summary>
        /// Reads fields from the ProductInfo child of a ZenvoTor root. An empty reply returns
        /// false; a reply whose root is not ZenvoTor returns true without changing pi.
        /// </summary>
        public bool ParseProductResults(string results, ref IQlmProductInfo pi, ref string message)
        {
            bool res = true;
            message = string.Empty;

            try
            {

                if (string.IsNullOrEmpty(results))
                {
                    res = false;
                    return res;
                }

                XmlDocument xmlResults = new XmlDocument() { XmlResolver = null };
                xmlResults.LoadXml(results);

                XmlNode node = xmlResults.SelectSingleNode("ZenvoTor");

                if (node != null)
                {
                    // Like the other fields, this is copied only when the element exists, so pi
                    // keeps its earlier value when the element is missing.
                    XmlNode featuresNode = node.SelectSingleNode("ProductInfo/features");
                    if (featuresNode != null)
                    {
                        try
                        {
                            pi.Features = featuresNode.InnerText;
                        }
                        catch { }
                    }

                    XmlNode latestVersionNode = node.SelectSingleNode("ProductInfo/latestVersion");
                    if (latestVersionNode != null)
                        pi.LatestVersion = latestVersionNode.InnerText;

                    XmlNode latestVersionUrlNode = node.SelectSingleNode("ProductInfo/latestVersionUrl");
                    if (latestVersionUrlNode != null)
                        pi.LatestVersionUrl = latestVersionUrlNode.InnerText;

                    XmlNode latestVersionNotesNode = node.SelectSingleNode("ProductInfo/latestVersionNotes");
                    if (latestVersionNotesNode != null)
                        pi.LatestVersionNotes = latestVersionNotesNode.InnerText;

                    // ReleaseDate must match RETURN_DATE_FORMAT exactly. A mismatch is skipped
                    // silently and pi.ReleaseDate keeps its value.
                    XmlNode releaesDateNode = node.SelectSingleNode("ProductInfo/ReleaseDate");
                    if (releaesDateNode != null)
                    {
                        try
                        {
                            string dt = releaesDateNode.InnerText;
                            pi.ReleaseDate = DateTime.ParseExact(dt, RETURN_DATE_FORMAT,
                                                                                 System.Globalization.
                                                                                     CultureInfo.
                                                                                     InvariantCulture);
                        }
                        catch
                        {
                        }
                    }

                    XmlNode productDataNode = node.SelectSingleNode("ProductInfo/productData");
                    if (productDataNode != null)
                        {
                        pi.ProductData = productDataNode.InnerText;
                    }
            }
        }
            catch (Exception ex)
            {
                // Any exception while loading or reading ends up here; message gets the exception
                // text and the method returns false.
                message += string.Format("Error parsing results: {0}.", ex.Message, results);
                res = false;
            }

            return res;
        }

        /// <summary>
        /// If the stored keys cannot be read, the method returns false without validating anything
        /// and leaves errorMsg as it was.
        /// </summary>
        public bool ValidateMachineLicense(string machineID, ref string errorMsg)
        {
            string activationKey = string.Empty;
            string computerKey = string.Empty;
            if(!ReadKeys(ref activationKey, ref computerKey))
            {
                return false;
            }

            return ValidateMachineLicenseEx(activationKey, computerKey, machineID, ref errorMsg);
        
        }

        /// <summary>
        /// A non-empty computerKey is validated instead of the activation key. The returned status
        /// comes from GetStatus flags rather than from errorMsg.
        /// </summary>
        public bool ValidateMachineLicenseEx(string activationKey, string computerKey, string machineID, ref string errorMsg)
        {
            if (computerKey.Length > 0)
            {
                errorMsg = ValidateLicenseEx(computerKey, machineID);
            }
            else
            {
                errorMsg = ValidateLicenseEx(activationKey, machineID);
            }

            bool status = false;
            int licenseStatus = (int)GetStatus();

            // Any of flags 8, 16, 32, 128 or 256 gives false. Otherwise flag 4 gives true unless
            // 64 is also set, and flag 2 alone gives true. For example, 4|64 = 68 gives false and
            // 2 gives true.
            if (HasFlag(licenseStatus, 8) || HasFlag(licenseStatus, 16) || HasFlag(licenseStatus, 32) ||
                HasFlag(licenseStatus, 256) || HasFlag(licenseStatus, 128))
            {
                status = false;
            }
            else if (HasFlag(licenseStatus, 4))
            {
                if (HasFlag(licenseStatus, 64))
                    status = false;
                else
                    status = true;
            }
            else if (HasFlag(licenseStatus, 2))
            {
                status = true;
            }
            // Flag 512 forces false after the checks above, so 2|512 = 514 gives false even though
            // 2 alone gives true.
            if (HasFlag(licenseStatus, 512))
            {
                status = false;
            }
            return status;
        }

        /// <summary>
        /// Any failure reported by StoreKeysEx is ignored.
        /// </summary>
        public virtual void StoreKeys(string activationKey, string computerKey)
        {
            string errorMessage = string.Empty;
            bool userLevelResult = true;
            bool machineLevelResult = true;

            StoreKeysEx(activationKey, computerKey,
                out userLevelResult,
                out machineLevelResult, out errorMessage);
        }

        /// <summary>
        /// Passes an empty email to StoreKeysEx2, so only the two keys are stored.
        /// </summary>
        public virtual bool StoreKeysEx(string activationKey,
            string computerKey,
            out bool userLevelResult,
            out bool machineLevelResult, out string errorMessage)
        {
            userLevelResult = false;
            machineLevelResult = false;
            errorMessage = string.Empty;

            return StoreKeysEx2(activationKey, computerKey, string.Empty,
                out userLevelResult,
                out machineLevelResult, out errorMessage);
        }

        public virtual bool StoreKeysEx2(string activationKey,
            string computerKey,
            string email,
            out bool userLevelResult,
            out bool machineLevelResult, out string errorMessage)
        {
            bool result = true;

            // Keys are joined with semicolons, and the email is added only when it is non-empty.
            // Activation key A1, computer key C1 and email e give "A1;C1;e"; an empty computer key
            // gives "A1;".
            string keys = string.Format("{0};{1}", activationKey, computerKey);
            if (!string.IsNullOrEmpty(email))
            {
                keys += string.Format(";{0}", email);
            }

            errorMessage = string.Empty;
            machineLevelResult = userLevelResult = false;
            bool isWindows = true;

            // The registry branch runs only when this check finds Windows.
            isWindows = System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows);

            // This branch hands keys to IsStore without applying ProtectArgument, unlike the
            // registry and common-data branches.
            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                LogEvent(LogItem.SeverityCode.Information, 60, THIS_MODULE, "StoreKeysToFile");

                //store in a file
                result = IsStore.WriteData(guid, keys, storeKeysOption, out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else if ((storeKeysTo == EStoreKeysTo.ERegistry) && isWindows)
            {
                LogEvent(LogItem.SeverityCode.Information, 65, THIS_MODULE, "StoreKeysToRegistry");

                //store in the registry
                if (encryptionAlgorithm == QlmEncryptionAlgorigthm.QlmEncryptionAlgorigthm_TripleDES)
                {
                    // Keys are encrypted with ProtectArgument only when the algorithm is
                    // TripleDES; otherwise the plain semicolon-joined text is stored.
                    keys = wsUtils.ProtectArgument(keys, wsUtils.CommunicationEncryptionKey,
                        encryptionEncoding);
                }
                result = RegistryStore.StoreData(guid, keys, storeKeysOption,
                     write32bitRegistryEntries, overrideKeyStoreRegistry, out userLevelResult,
                     out machineLevelResult,
                     out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string fileFolder = GetStoreKeysCommonDataFolder();
                string fileName = GetStoreKeysCommonDataFilename();

                //encrypt if enabled
                if (encryptionAlgorithm == QlmEncryptionAlgorigthm.QlmEncryptionAlgorigthm_TripleDES)
                {
                    keys = wsUtils.ProtectArgument(keys, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                }
                // The common store reports a single outcome, and that one value is copied to
                // result and to both level flags.
                result = machineLevelResult = userLevelResult =
                    IsCommonStore.WriteData(fileFolder, fileName, keys, out errorMessage);
            }
            return result;
        }

        /// <summary>
        /// Clears the main and floating entries of the active store, then the proxy configuration,
        /// then the downloaded license file if DownloadLicenseFile is set. Every error message is
        /// discarded.
        /// </summary>
        public virtual void DeleteKeys()
        {
            bool result = true;
            string errorMessage;

            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                //delete file
                IsStore.ClearData(guid, this.StoreKeysOptions, out errorMessage);
                //delete floating file
                IsStore.ClearData(guid + @"\floating", this.StoreKeysOptions, out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                // On other platforms the method returns here, so the proxy configuration and the
                // license file are not cleared either.
                if (!System.OperatingSystem.IsWindows())
                    return;

                if (result == true)
                {
                    RegistryStore.DeleteStoreKeys(guid, this.overrideKeyStoreRegistry, this.StoreKeysOptions, out errorMessage);
                    //also delete floating data
                    RegistryStore.DeleteStoreKeys(guid + @"\floating", this.overrideKeyStoreRegistry, this.StoreKeysOptions, out errorMessage);
                }
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                // The floating data file name is built with a "floating" suffix, while the main
                // file uses the common-data file name.
                string fileFolder = GetStoreKeysCommonDataFolder();
                string fileName = GetStoreKeysCommonDataFilename();
                //delete program data file (licsetting.data)
                IsCommonStore.ClearData(fileFolder, fileName, out errorMessage);
                //delete floating data
                fileName = BuildSuffixedLicenseFileName("floating");
                IsCommonStore.ClearData(fileFolder, fileName, out errorMessage);
            }

            //also delete the proxy config, since its based on a searcg for the above keys
            IsStore.ClearData(guid + ".proxy", this.StoreKeysOptions, out errorMessage);

            // The name of the deleted file comes back in an out argument and is not used.
            if (this.DownloadLicenseFile)
            {
                var fileName = string.Empty;
                this.DeleteLicenseFile(out fileName);
            }
        }

        /// <summary>
        /// For file and registry storage, the &amp;= makes result true only if both the main and
        /// floating deletions succeed. errorMessage keeps only the second call's message. The proxy
        /// outcome goes into a separate variable, so it changes neither the result nor
        /// errorMessage.
        /// </summary>
        public virtual bool DeleteKeys(out string errorMessage)
        {
            errorMessage = string.Empty;
            bool result = false;
            string proxyErrorMessage;

            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                //delete file
                result = IsStore.ClearData(guid, this.StoreKeysOptions, out errorMessage);
                //delete floating file
                result &= IsStore.ClearData(guid + @"\floating", this.StoreKeysOptions, out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                // Returning here skips the proxy cleanup as well.
                if (!System.OperatingSystem.IsWindows())
                    return false;

                result = RegistryStore.DeleteStoreKeys(guid, this.overrideKeyStoreRegistry, this.StoreKeysOptions, out errorMessage);
                //also delete floating data
                result &= RegistryStore.DeleteStoreKeys(guid + @"\floating", this.overrideKeyStoreRegistry, this.StoreKeysOptions,
                    out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string fileFolder = GetStoreKeysCommonDataFolder();
                string fileName = GetStoreKeysCommonDataFilename();
                //delete program data file (licsetting.data)
                IsCommonStore.ClearData(fileFolder, fileName, out errorMessage);
                //do not delete floating data file
            }

            //also delete the proxy config, since its based on a searcg for the above keys
            IsStore.ClearData(guid + ".proxy", this.StoreKeysOptions, out proxyErrorMessage);
            // Reflects only the store-specific deletions; the proxy cleanup above plays no part in
            // it.
            return result;
        }

    }
}
