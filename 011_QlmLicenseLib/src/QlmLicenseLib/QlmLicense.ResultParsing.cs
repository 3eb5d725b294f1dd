/*
 * Turns a result string, which may be encoded, into an XML document and copies the values of known
 * child nodes of one root node into an ILicenseInfo, while building a readable message along the
 * way. The method first resets the license fields to defaults, then looks up each node by name in
 * a fixed order; later nodes can overwrite the status or message set by earlier ones. Most numeric
 * and date values are parsed inside their own try block, so a bad value leaves the field at its
 * reset or previous value. Failures that escape those blocks reach one outer catch, which adds the
 * error and the raw input to the message and returns false.
 */
using System;
using System.Xml;
using System.Text;
using System.Globalization;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {

        #region Private Methods
        /// <summary>
        /// Returns true unless the input is empty, an error node is found, a non-zero error code is
        /// parsed, or an exception reaches the outer catch. licenseInfo may be null; then only the
        /// message and the return value are produced. Both ref parameters are outputs: message is
        /// rebuilt from scratch on every call.
        /// </summary>
        public bool ParseResults(string results, ref ILicenseInfo licenseInfo, ref string message)
        {
            bool result = true;
            // Cleared first so text from a previous call never carries over, since later steps
            // append to it with Concat.
            message = string.Empty;
            try
            {
                // Null or empty input returns false before licenseInfo is reset, so the caller's
                // object keeps its earlier values and message stays empty.
                if (StringChecks.IsNullOrEmpty(results))
                {
                    result = false;
                    return result;
                }
                // Reset before parsing: status Success, empty key, expiry DateTime.MinValue, count
                // -1 and model none. Fields whose nodes are missing or fail to parse are left at
                // these values instead of values from an earlier result.
                if (licenseInfo != null)
                {
                    SelfHolder4382.SetStatus(licenseInfo, ReturnStatus.Success);
                    LicenseKeyWriter.Write(licenseInfo, string.Empty);
                    LicenseExpiryWriter.Write(licenseInfo, DateTime.MinValue);
                    LicenseCountWriter.Write(licenseInfo, -1);
                    LicenseModelWriter.Write(licenseInfo, ELicenseModel.none);
                }
                Encoding enc = null;
                XmlDocument xmlInfo = Holder487.CreateDocument();
                // The resolver is set before LoadXml so that it applies while the text is parsed.
                DocumentLoader.SetResolver(xmlInfo, null);
                // LoadXml takes the string as it is, so encoded content must be decoded here
                // first; otherwise loading throws and the outer catch returns false.
                if (ContentEncodingDetector.Detect(results, ref enc))
                    results = ResultsDecoder.Decode(results);
                // Malformed XML throws here. The outer catch then marks the status Error, because
                // the reset left it at Success.
                DocumentNameSetter.LoadXml(xmlInfo, results);
                // With no root node, nothing else is read and the method returns true with
                // licenseInfo still holding the reset defaults.
                XmlNode nodeRoot = NodeSelector.SelectSingleNode(xmlInfo, StringTable.Lookup(260994));
                if (nodeRoot != null)
                {
                    // The message node's text is both stored on licenseInfo and assigned to
                    // message. Because it is assigned rather than appended, it always comes first
                    // in the final message.
                    XmlNode nodeMessage = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(260708));
                    if (nodeMessage != null)
                    {
                        if (licenseInfo != null)
                            LicenseNameWriter.Write(licenseInfo, NodeInnerText.Get(nodeMessage));
                        message = NodeInnerText.Get(nodeMessage);
                    }
                    XmlNode nodeCustom = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(261290));
                    // A custom node lowers the status to Warning unless the status read back is
                    // already Error. Right after the reset it is Success, so a custom node usually
                    // gives Warning.
                    if (nodeCustom != null && licenseInfo != null)
                    {
                        LicenseCustomWriter.Write(licenseInfo, NodeInnerText.Get(nodeCustom));
                        if (StaticHolder201.GetStatus(licenseInfo) != ReturnStatus.Error)
                            SelfHolder4382.SetStatus(licenseInfo, ReturnStatus.Warning);
                    }
                    // Product, version, edition, owner and company are each copied as plain text,
                    // only when both the node and licenseInfo exist.
                    XmlNode nodeProduct = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(261311));
                    if (nodeProduct != null && licenseInfo != null)
                        LicenseProductWriter.Write(licenseInfo, NodeInnerText.Get(nodeProduct));
                    XmlNode nodeVersion = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(259169));
                    if (nodeVersion != null && licenseInfo != null)
                        LicenseVersionWriter.Write(licenseInfo, NodeInnerText.Get(nodeVersion));
                    XmlNode nodeEdition = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(259072));
                    if (nodeEdition != null && licenseInfo != null)
                        LicenseEditionWriter.Write(licenseInfo, NodeInnerText.Get(nodeEdition));
                    XmlNode nodeOwner = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(259235));
                    if (nodeOwner != null && licenseInfo != null)
                        LicenseOwnerWriter.Write(licenseInfo, NodeInnerText.Get(nodeOwner));
                    XmlNode nodeCompany = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(257372));
                    if (nodeCompany != null && licenseInfo != null)
                        LicenseCompanyWriter.Write(licenseInfo, NodeInnerText.Get(nodeCompany));
                    // The error text is appended after a separator string, so a result with a
                    // message "A" and an error "B" yields "A", then the separator, then "B".
                    // Without licenseInfo the method still returns false.
                    XmlNode nodeError = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(257331));
                    if (nodeError != null)
                    {
                        message = Holder242.Concat(message, StringTable.Lookup(257477));
                        message = Holder242.Concat(message, NodeInnerText.Get(nodeError));
                        result = false;
                        if (licenseInfo != null)
                        {
                            StaticHolder247.SetValue(licenseInfo, NodeInnerText.Get(nodeError));
                            SelfHolder4382.SetStatus(licenseInfo, ReturnStatus.Error);
                        }
                    }
                    // When an error-code node exists, the status is set to Error whether or not
                    // the code parses; a parse failure is swallowed and the previous code is kept.
                    // The result becomes false only for a non-zero code, so a code of 0 gives
                    // status Error but leaves result true.
                    XmlNode nodeErrorCode = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(257989));
                    if (nodeErrorCode != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                StaticHolder253.SetErrorCode(licenseInfo, (EServerErrorCode)IntParser2.Parse(NodeInnerText.Get(nodeErrorCode)));
                            }
                            catch
                            {
                            }
                            SelfHolder4382.SetStatus(licenseInfo, ReturnStatus.Error);
                            if ((int)StaticHolder204.GetErrorCode(licenseInfo) != 0)
                            {
                                SelfHolder4382.SetStatus(licenseInfo, ReturnStatus.Error);
                                result = false;
                            }
                        }
                    }
                    else
                    {
                        // A status-code node is read only when there is no error-code node.
                        // Unparsable text falls back to NoError, and the status is set to Success,
                        // which overrides any Warning or Error set above by the custom or error
                        // nodes.
                        XmlNode nodeStatusCode = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(257950));
                        if (nodeStatusCode != null && licenseInfo != null)
                        {
                            try
                            {
                                StaticHolder253.SetErrorCode(licenseInfo, (EServerErrorCode)IntParser2.Parse(NodeInnerText.Get(nodeStatusCode)));
                            }
                            catch
                            {
                                StaticHolder253.SetErrorCode(licenseInfo, EServerErrorCode.NoError);
                            }
                            SelfHolder4382.SetStatus(licenseInfo, ReturnStatus.Success);
                        }
                    }
                    // Validation text is stored on licenseInfo. It feeds the message, through a
                    // template taken from ProductInfoProvider, only when no earlier node produced
                    // message text.
                    XmlNode nodeValidation = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(257591));
                    if (nodeValidation != null)
                    {
                        if (licenseInfo != null)
                            StaticHolder248.SetValue(licenseInfo, NodeInnerText.Get(nodeValidation));
                        if (StringChecks.IsNullOrEmpty(message))
                            message = MessageFormatter2.Format(ProductInfoProvider.GetText(), NodeInnerText.Get(nodeValidation));
                    }
                    // A second validation node name writes through the same setter, so when both
                    // nodes exist this one wins; it never affects the message.
                    nodeValidation = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(257540));
                    if (nodeValidation != null)
                    {
                        if (licenseInfo != null)
                            StaticHolder248.SetValue(licenseInfo, NodeInnerText.Get(nodeValidation));
                    }
                    // The author is read through StringConverter.GetText rather than the inner
                    // text used by most other nodes.
                    XmlNode nodeAuthor = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(255326));
                    if (nodeAuthor != null && licenseInfo != null)
                        LicenseAuthorWriter.Write(licenseInfo, StringConverter.GetText(nodeAuthor));
                    // The update flag defaults to true: empty text and unparsable text both write
                    // true, and only a value that BoolParser accepts can write false.
                    XmlNode nodeUpdateFlag = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(255236));
                    if (nodeUpdateFlag != null && licenseInfo != null)
                    {
                        string strUpdateFlag = StringConverter.GetText(nodeUpdateFlag);
                        if (!StringChecks.IsNullOrEmpty(strUpdateFlag))
                        {
                            try
                            {
                                LicenseUpdateFlagWriter.Write(licenseInfo, BoolParser.Parse(strUpdateFlag));
                            }
                            catch
                            {
                                LicenseUpdateFlagWriter.Write(licenseInfo, true);
                            }
                        }
                        else
                        {
                            LicenseUpdateFlagWriter.Write(licenseInfo, true);
                        }
                    }
                    // nRet becomes true when one of the checks after the hardware, serial, email
                    // or date nodes finds a non-empty value. It decides below whether the details
                    // summary is added to the message.
                    bool nRet = false;
                    XmlNode nodeHardware = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(252689));
                    if (nodeHardware != null)
                    {
                        // The stored value is read back, so nRet reflects what licenseInfo holds
                        // after the write, not just that the node exists.
                        LicenseHardwareWriter.Write(licenseInfo, NodeInnerText.Get(nodeHardware));
                        if (!StringChecks.IsNullOrEmpty(LicenseHardwareReader.Read(licenseInfo)))
                            nRet = true;
                    }
                    XmlNode nodeSerial = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(252919));
                    if (nodeSerial != null)
                    {
                        LicenseSerialWriter.Write(licenseInfo, NodeInnerText.Get(nodeSerial));
                        if (!StringChecks.IsNullOrEmpty(LicenseSerialReader.Read(licenseInfo)))
                            nRet = true;
                    }
                    // The registration id is parsed without its own try block. Unparsable text
                    // jumps to the outer catch, so every node after this one keeps its reset or
                    // previous value and the method returns false.
                    XmlNode nodeRegistrationId = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(252886));
                    if (nodeRegistrationId != null)
                        LicenseRegistrationIdWriter.Write(licenseInfo, IntParser2.Parse(NodeInnerText.Get(nodeRegistrationId)));
                    XmlNode nodeEmail = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(253717));
                    if (nodeEmail != null)
                    {
                        LicenseEmailWriter.Write(licenseInfo, NodeInnerText.Get(nodeEmail));
                        if (!StringChecks.IsNullOrEmpty(LicenseDateReader.Read(licenseInfo)))
                            nRet = true;
                    }
                    XmlNode nodeDate = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(253720));
                    if (nodeDate != null)
                    {
                        LicenseDateWriter.Write(licenseInfo, NodeInnerText.Get(nodeDate));
                        // The date check counts only when the key read back is non-empty and
                        // differs, ignoring case, from the looked-up string.
                        if (!StringChecks.IsNullOrEmpty(LicenseKeyReader2.Read(licenseInfo))
                            && StringComparer.StringCompare(LicenseKeyReader2.Read(licenseInfo), StringTable.Lookup(253934), true) != 0)
                            nRet = true;
                    }
                    // Details are stored whenever present. The summary line is appended only when
                    // nRet is true, with five values in order: id, date, bound-to value, key, and
                    // one more stored value.
                    XmlNode nodeDetails = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(253858));
                    if (nodeDetails != null && licenseInfo != null)
                    {
                        StaticHolder249.SetValue(licenseInfo, NodeInnerText.Get(nodeDetails));
                        if (nRet)
                        {
                            // The serial is preferred as the bound-to value; for example, an empty
                            // serial and hardware "H1" give "H1".
                            string boundTo = StringChecks.IsNullOrEmpty(LicenseSerialReader.Read(licenseInfo))
                                ? LicenseHardwareReader.Read(licenseInfo)
                                : LicenseSerialReader.Read(licenseInfo);
                            message = Holder242.Concat(message, MessageFormatter.Format(ResourceTextProvider.GetText(), new object[]
                            {
                                LicenseIdReader.Read(licenseInfo),
                                LicenseDateReader.Read(licenseInfo),
                                boundTo,
                                LicenseKeyReader2.Read(licenseInfo),
                                StaticHolder203.GetValue(licenseInfo)
                            }));
                        }
                    }
                    // Max users and max machines are stored as raw text, with no parsing here.
                    XmlNode nodeMaxUsers = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(253546));
                    if (nodeMaxUsers != null)
                        LicenseMaxUsersWriter.Write(licenseInfo, NodeInnerText.Get(nodeMaxUsers));
                    XmlNode nodeMaxMachines = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(253562));
                    if (nodeMaxMachines != null)
                        LicenseMaxMachinesWriter.Write(licenseInfo, NodeInnerText.Get(nodeMaxMachines));
                    // A model name that does not parse as ELicenseModel is ignored, so the model
                    // stays none from the reset.
                    XmlNode nodeModel = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(253535));
                    if (nodeModel != null)
                    {
                        try
                        {
                            LicenseModelWriter.Write(licenseInfo, (ELicenseModel)Holder578.ParseEnum(typeof(ELicenseModel), NodeInnerText.Get(nodeModel)));
                        }
                        catch
                        {
                        }
                    }
                    // On the expiry node, the looked-up attribute wins over the inner text when it
                    // exists. The text is wrapped with a DateTimeFormatInfo whose short date
                    // pattern is set from a context built on this instance. On failure, the raw
                    // text and the exception message are appended to the message, but result and
                    // status do not change.
                    XmlNode nodeExpiry = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(253671));
                    if (nodeExpiry != null && licenseInfo != null)
                    {
                        string strData = string.Empty;
                        try
                        {
                            XmlAttribute attribute = AttributeFinder.Find(NodeAttributes.Get(nodeExpiry), StringTable.Lookup(250274));
                            if (attribute == null)
                                strData = NodeInnerText.Get(nodeExpiry);
                            else
                                strData = ValueConverter3.Convert(InstanceHolder397.GetValue(attribute));
                            DateTimeFormatInfo dateFormat = CultureInfoProvider.GetDateTimeFormat();
                            CultureInfoSetter.SetShortDatePattern(dateFormat, ProcessingContextFactory.Create(this));
                            LicenseResultWriter.Write(licenseInfo, ResultWrapperFactory.Create(strData, dateFormat));
                        }
                        catch (Exception ex)
                        {
                            message = Holder242.Concat(message, ErrorFormatter.Format(StringTable.Lookup(249966), strData, Holder108.GetMessage(ex)));
                        }
                    }
                    // Tag, summary and revision each try a primary node name and then a fallback
                    // name; the first one found is used.
                    XmlNode nodeTag = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(249886));
                    if (nodeTag == null)
                        nodeTag = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(250104));
                    if (nodeTag != null && licenseInfo != null)
                        LicenseTagWriter.Write(licenseInfo, NodeInnerText.Get(nodeTag));
                    XmlNode nodeSummary = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(250429));
                    if (nodeSummary == null)
                        nodeSummary = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(250393));
                    if (nodeSummary != null && licenseInfo != null)
                        LicenseSummaryWriter.Write(licenseInfo, NodeInnerText.Get(nodeSummary));
                    XmlNode nodeRevision = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(250605));
                    if (nodeRevision == null)
                        nodeRevision = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(250583));
                    if (nodeRevision != null && licenseInfo != null)
                        LicenseRevisionWriter.Write(licenseInfo, NodeInnerText.Get(nodeRevision));
                    // An unparsable number is ignored and the stored value is left as it was.
                    XmlNode nodeNumber = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(250545));
                    if (nodeNumber != null && licenseInfo != null)
                    {
                        try
                        {
                            StaticHolder252.SetValue(licenseInfo, IntParser2.Parse(NodeInnerText.Get(nodeNumber)));
                        }
                        catch
                        {
                        }
                    }
                    // The start date is parsed exactly with a fixed format and the invariant
                    // culture, so the user's culture does not affect it. Text in any other format
                    // is dropped without a message.
                    XmlNode nodeStartDate = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(251210));
                    if (nodeStartDate != null && licenseInfo != null)
                    {
                        try
                        {
                            string strStartDate = NodeInnerText.Get(nodeStartDate);
                            StaticHolder251.SetValue(licenseInfo, Holder291.ParseExact(strStartDate, StringTable.Lookup(251191), Holder290.GetInvariantCulture()));
                        }
                        catch
                        {
                        }
                    }
                    // The expiry date uses a different fixed format from the start date. On
                    // failure the expiry stays DateTime.MinValue from the reset.
                    XmlNode nodeExpiryDate = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(251138));
                    if (nodeExpiryDate != null && licenseInfo != null)
                    {
                        try
                        {
                            string strExpiryDate = NodeInnerText.Get(nodeExpiryDate);
                            LicenseExpiryWriter.Write(licenseInfo, Holder291.ParseExact(strExpiryDate, StringTable.Lookup(251156), Holder290.GetInvariantCulture()));
                        }
                        catch
                        {
                        }
                    }
                    // The signature is parsed as a date with the same format string as the start
                    // date.
                    XmlNode nodeSignature = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(251278));
                    if (nodeSignature != null && licenseInfo != null)
                    {
                        try
                        {
                            string strSignature = NodeInnerText.Get(nodeSignature);
                            LicenseSignatureWriter.Write(licenseInfo, Holder291.ParseExact(strSignature, StringTable.Lookup(251191), Holder290.GetInvariantCulture()));
                        }
                        catch
                        {
                        }
                    }
                    // The checksum is parsed as a date with the same format string as the expiry
                    // date.
                    XmlNode nodeChecksum = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(250962));
                    if (nodeChecksum != null && licenseInfo != null)
                    {
                        try
                        {
                            string strChecksum = NodeInnerText.Get(nodeChecksum);
                            LicenseChecksumWriter.Write(licenseInfo, Holder291.ParseExact(strChecksum, StringTable.Lookup(251156), Holder290.GetInvariantCulture()));
                        }
                        catch
                        {
                        }
                    }
                    // The note is plain text; the try block only covers the write itself.
                    XmlNode nodeNote = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(251119));
                    if (nodeNote != null && licenseInfo != null)
                    {
                        try
                        {
                            LicenseNoteWriter.Write(licenseInfo, NodeInnerText.Get(nodeNote));
                        }
                        catch
                        {
                        }
                    }
                    // Limit, trial, support, upgrade, renewal and contact are each parsed as
                    // integers on their own. A failure keeps that single field's earlier value and
                    // does not stop the remaining nodes.
                    XmlNode nodeLimit = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(251690));
                    if (nodeLimit != null && licenseInfo != null)
                    {
                        try
                        {
                            LicenseLimitWriter.Write(licenseInfo, IntParser2.Parse(NodeInnerText.Get(nodeLimit)));
                        }
                        catch
                        {
                        }
                    }
                    XmlNode nodeTrial = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(251892));
                    if (nodeTrial != null && licenseInfo != null)
                    {
                        try
                        {
                            LicenseTrialWriter.Write(licenseInfo, IntParser2.Parse(NodeInnerText.Get(nodeTrial)));
                        }
                        catch
                        {
                        }
                    }
                    XmlNode nodeSupport = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(249335));
                    if (nodeSupport != null && licenseInfo != null)
                    {
                        try
                        {
                            LicenseSupportWriter.Write(licenseInfo, IntParser2.Parse(NodeInnerText.Get(nodeSupport)));
                        }
                        catch
                        {
                        }
                    }
                    XmlNode nodeUpgrade = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(249280));
                    if (nodeUpgrade != null && licenseInfo != null)
                    {
                        try
                        {
                            LicenseUpgradeWriter.Write(licenseInfo, IntParser2.Parse(NodeInnerText.Get(nodeUpgrade)));
                        }
                        catch
                        {
                        }
                    }
                    XmlNode nodeRenewal = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(248912));
                    if (nodeRenewal != null && licenseInfo != null)
                    {
                        try
                        {
                            LicenseRenewalWriter.Write(licenseInfo, IntParser2.Parse(NodeInnerText.Get(nodeRenewal)));
                        }
                        catch
                        {
                        }
                    }
                    XmlNode nodeContact = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(248889));
                    if (nodeContact != null && licenseInfo != null)
                    {
                        try
                        {
                            LicenseContactWriter.Write(licenseInfo, IntParser2.Parse(NodeInnerText.Get(nodeContact)));
                        }
                        catch
                        {
                        }
                    }
                    // The category is read through StringConverter.GetText, like the author and
                    // update flag.
                    XmlNode nodeCategory = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(241881));
                    if (nodeCategory != null && licenseInfo != null)
                        LicenseCategoryWriter.Write(licenseInfo, StringConverter.GetText(nodeCategory));
                    XmlNode nodeRegion = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(241847));
                    if (nodeRegion != null && licenseInfo != null)
                    {
                        try
                        {
                            LicenseRegionWriter.Write(licenseInfo, IntParser2.Parse(NodeInnerText.Get(nodeRegion)));
                        }
                        catch
                        {
                        }
                    }
                    // When the count is missing or unparsable, it stays at -1 from the reset.
                    XmlNode nodeCount = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(241823));
                    if (nodeCount != null && licenseInfo != null)
                    {
                        try
                        {
                            LicenseCountWriter.Write(licenseInfo, IntParser2.Parse(NodeInnerText.Get(nodeCount)));
                        }
                        catch
                        {
                        }
                    }
                    // The key replaces the empty string written at the reset; without this node
                    // the key stays empty.
                    XmlNode nodeLicenseKey = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(242540));
                    if (nodeLicenseKey != null && licenseInfo != null)
                    {
                        try
                        {
                            LicenseKeyWriter.Write(licenseInfo, NodeInnerText.Get(nodeLicenseKey));
                        }
                        catch
                        {
                        }
                    }
                    // Domains are stored as raw text.
                    XmlNode nodeDomains = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(242496));
                    if (nodeDomains != null && licenseInfo != null)
                    {
                        try
                        {
                            LicenseDomainWriter.Write(licenseInfo, NodeInnerText.Get(nodeDomains));
                        }
                        catch
                        {
                        }
                    }
                    // The site and registration values are parsed as integers, each with its own
                    // swallowed failure, unlike the registration id above.
                    XmlNode nodeSite = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(242676));
                    if (nodeSite != null && licenseInfo != null)
                    {
                        try
                        {
                            LicenseSiteWriter.Write(licenseInfo, IntParser2.Parse(NodeInnerText.Get(nodeSite)));
                        }
                        catch
                        {
                        }
                    }
                    XmlNode nodeRegistration = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(242568));
                    if (nodeRegistration != null && licenseInfo != null)
                    {
                        try
                        {
                            LicenseRegistrationWriter.Write(licenseInfo, IntParser2.Parse(NodeInnerText.Get(nodeRegistration)));
                        }
                        catch
                        {
                        }
                    }
                    // Activation text is stored as it is; this is the last node read.
                    XmlNode nodeActivation = NodeSelector.SelectSingleNode(nodeRoot, StringTable.Lookup(242208));
                    if (nodeActivation != null && licenseInfo != null)
                    {
                        try
                        {
                            LicenseActivationWriter.Write(licenseInfo, NodeInnerText.Get(nodeActivation));
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The formatted error includes the exception message and the whole input string,
                // appended after any message text gathered before the failure.
                message = Holder242.Concat(message, ErrorFormatter.Format(StringTable.Lookup(242416), Holder108.GetMessage(ex), results));
                // Only a Success status is raised to Error, so a Warning or Error set before the
                // exception is kept.
                if (null != licenseInfo && ReturnStatus.Success == StaticHolder201.GetStatus(licenseInfo))
                    SelfHolder4382.SetStatus(licenseInfo, ReturnStatus.Error);
                result = false;
            }
            // Reaching this point without any false assignment means the result was parsed with no
            // error node, no non-zero error code and no escaped exception.
            return result;
        }
        #endregion
    }
}
