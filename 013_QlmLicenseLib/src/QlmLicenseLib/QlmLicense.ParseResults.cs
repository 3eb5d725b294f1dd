/*
 * Turns an XML reply string into fields on an ILicenseInfo and a text message, and returns whether
 * the reply counts as a success. ParseResults resets a few license fields to defaults and may
 * convert the text's encoding. It then loads the text as XML and reads many optional child nodes
 * under one root node, each found through a StringTable key. Each node it finds is passed to a
 * dedicated setter; most numeric and date values are parsed inside their own empty catch, so a bad
 * value leaves the earlier value in place. The message builds up across the steps, and the result
 * turns false on an error node, a nonzero error code, or any exception that reaches the outer
 * catch.
 */
using System;
using System.Text;
using System.Xml;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Parses results into licenseInfo and message and returns true unless the reply reports an
        /// error or parsing fails. Both parameters are ref, so the caller's variables are updated
        /// in place. licenseInfo may be null for the fields that have a null guard, and then only
        /// message and the return value are produced.
        /// </summary>
        public bool ParseResults(string results, ref ILicenseInfo licenseInfo, ref string message)
        {
            // success starts true and is only ever lowered: by an error node, by a nonzero error
            // code read back, or by the outer catch.
            var success = true;
            // message is cleared before the empty-input check, so the caller gets an empty string
            // instead of a stale value even on the early false return.
            message = string.Empty;
            // A null or empty reply returns false at once, without touching licenseInfo, so its
            // earlier field values remain.
            if (string.IsNullOrEmpty(results))
            {
                success = false;
                return success;
            }
            // These resets make the later parsing start from known values. Any field whose node is
            // missing or fails to parse keeps them: status Success, empty key, DateTime.MinValue
            // expiry, count -1 and model none.
            if (licenseInfo != null)
            {
                LicenseStatusSetter2.Set(licenseInfo, ReturnStatus.Success);
                LicenseKeySetter.Set(licenseInfo, string.Empty);
                ExpirationSetter.Set(licenseInfo, DateTime.MinValue);
                LicenseCountSetter2.Set(licenseInfo, -1);
                LicenseModelSetter.Set(licenseInfo, ELicenseModel.none);
            }
            try
            {
                // encoding is filled in by TryDetectEncoding through ref. Afterward only that
                // call's boolean result decides whether the text is converted.
                Encoding encoding = null;
                var xmlDoc = new XmlDocument();
                // A null XmlResolver stops LoadXml from resolving external DTDs or entities
                // referenced in the reply.
                xmlDoc.XmlResolver = null;
                // The text is converted by EncodingConverter only when detection reports true.
                // Otherwise the original string goes straight to LoadXml.
                if (ResultDecoder.TryDetectEncoding(results, ref encoding))
                {
                    results = EncodingConverter.Convert(results);
                }
                // Malformed XML throws here and goes to the outer catch. That catch appends the
                // exception and the raw text to message and returns false.
                xmlDoc.LoadXml(results);
                // Every later lookup is relative to this root node. If it is missing, the method
                // returns true with licenseInfo still holding the reset defaults.
                var doc = xmlDoc.SelectSingleNode(StringTable.Get(196380));
                if (doc != null)
                {
                    // The inner text of this node becomes the starting message and is also stored
                    // through LicenseeNameSetter. Later steps append to this message or fill it
                    // only when it is empty.
                    var xmlMsg = doc.SelectSingleNode(StringTable.Get(196577));
                    if (xmlMsg != null)
                    {
                        if (licenseInfo != null)
                        {
                            LicenseeNameSetter.Set(licenseInfo, xmlMsg.InnerText);
                        }
                        message = xmlMsg.InnerText;
                    }
                    // This node is stored through ProductNameSetter. It raises the status to
                    // Warning, but never replaces an Error status already set.
                    var xmlWarning = doc.SelectSingleNode(StringTable.Get(196586));
                    if (xmlWarning != null && licenseInfo != null)
                    {
                        ProductNameSetter.Set(licenseInfo, xmlWarning.InnerText);
                        if (LicenseStatusReader.Get(licenseInfo) != ReturnStatus.Error)
                        {
                            LicenseStatusSetter2.Set(licenseInfo, ReturnStatus.Warning);
                        }
                    }

                    // The next five lookups each copy a node's inner text into a single field only
                    // when both the node and licenseInfo exist. A missing node leaves the field as
                    // it was.
                    var xmlContact = doc.SelectSingleNode(StringTable.Get(196572));
                    if (xmlContact != null && licenseInfo != null)
                    {
                        ContactSetter.Set(licenseInfo, xmlContact.InnerText);
                    }

                    var xmlCompany = doc.SelectSingleNode(StringTable.Get(191185));
                    if (xmlCompany != null && licenseInfo != null)
                    {
                        CompanySetter.Set(licenseInfo, xmlCompany.InnerText);
                    }

                    var xmlEmail = doc.SelectSingleNode(StringTable.Get(191780));
                    if (xmlEmail != null && licenseInfo != null)
                    {
                        EmailSetter2.Set(licenseInfo, xmlEmail.InnerText);
                    }

                    var xmlPhone = doc.SelectSingleNode(StringTable.Get(191924));
                    if (xmlPhone != null && licenseInfo != null)
                    {
                        PhoneSetter.Set(licenseInfo, xmlPhone.InnerText);
                    }

                    var xmlAddress = doc.SelectSingleNode(StringTable.Get(202632));
                    if (xmlAddress != null && licenseInfo != null)
                    {
                        AddressSetter.Set(licenseInfo, xmlAddress.InnerText);
                    }

                    // An error node makes the call fail. Its text is appended to message after a
                    // fixed separator from StringTable, and it is recorded on licenseInfo together
                    // with an Error status, overriding any Warning set above.
                    var xmlError = doc.SelectSingleNode(StringTable.Get(202365));
                    if (xmlError != null)
                    {
                        message += StringTable.Get(202343);
                        message += xmlError.InnerText;
                        success = false;
                        if (licenseInfo != null)
                        {
                            LicenseErrorRecorder.Set(licenseInfo, xmlError.InnerText);
                            LicenseStatusSetter2.Set(licenseInfo, ReturnStatus.Error);
                        }
                    }

                    // When an error-code node exists, the status is set to Error whether or not
                    // the code parses. success is lowered only if the code read back through
                    // LicenseErrorCodeProvider is nonzero, so a code of 0 gives an Error status
                    // while the method can still return true.
                    var xmlErrorCode = doc.SelectSingleNode(StringTable.Get(202341));
                    if (xmlErrorCode != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                // If the text does not parse, the empty catch leaves the error
                                // code at whatever value licenseInfo already held.
                                LicenseErrorSetter.Set(licenseInfo, (EServerErrorCode)IntParser2.Parse(xmlErrorCode.InnerText));
                            }
                            catch
                            {
                            }
                            LicenseStatusSetter2.Set(licenseInfo, ReturnStatus.Error);
                            if (LicenseErrorCodeProvider.Get(licenseInfo) != 0)
                            {
                                LicenseStatusSetter2.Set(licenseInfo, ReturnStatus.Error);
                                success = false;
                            }
                        }
                    }
                    else
                    {
                        // Only when there is no error-code node is this status node read. Its
                        // number is stored as the server error code, falling back to NoError when
                        // it does not parse, and the status is set to Success. This runs after the
                        // error-node step, so it replaces an Error status set there.
                        var xmlStatus = doc.SelectSingleNode(StringTable.Get(202323));
                        if (xmlStatus != null && licenseInfo != null)
                        {
                            try
                            {
                                LicenseErrorSetter.Set(licenseInfo, (EServerErrorCode)IntParser2.Parse(xmlStatus.InnerText));
                            }
                            catch
                            {
                                LicenseErrorSetter.Set(licenseInfo, EServerErrorCode.NoError);
                            }
                            LicenseStatusSetter2.Set(licenseInfo, ReturnStatus.Success);
                        }
                    }

                    // This node's text is stored as the license message. It becomes the returned
                    // message only when nothing has been written yet, and it is wrapped with the
                    // template from MessageTemplateProvider.
                    var xmlMessage = doc.SelectSingleNode(StringTable.Get(202328));
                    if (xmlMessage != null)
                    {
                        if (licenseInfo != null)
                        {
                            LicenseMessageSetter.Set(licenseInfo, xmlMessage.InnerText);
                        }
                        if (string.IsNullOrEmpty(message))
                        {
                            message = string.Format(MessageTemplateProvider.Get(), xmlMessage.InnerText);
                        }
                    }

                    // A second node name feeds the same LicenseMessageSetter. When both nodes
                    // exist, this later one wins on licenseInfo, but it never changes message.
                    xmlMessage = doc.SelectSingleNode(StringTable.Get(202307));
                    if (xmlMessage != null && licenseInfo != null)
                    {
                        LicenseMessageSetter.Set(licenseInfo, xmlMessage.InnerText);
                    }

                    // The text is taken through NodeDocumentResolver.GetText and not through
                    // InnerText. There is no local try, so any exception from that call ends
                    // parsing through the outer catch.
                    var xmlDate = doc.SelectSingleNode(StringTable.Get(202291));
                    if (xmlDate != null && licenseInfo != null)
                    {
                        DateSetter.Set(licenseInfo, NodeDocumentResolver.GetText(xmlDate));
                    }

                    // This flag defaults to true. Empty text, and text that BoolParser rejects,
                    // both store true; only text that parses stores the parsed value.
                    var xmlFlag = doc.SelectSingleNode(StringTable.Get(202480));
                    if (xmlFlag != null && licenseInfo != null)
                    {
                        var flagText = NodeDocumentResolver.GetText(xmlFlag);
                        if (!string.IsNullOrEmpty(flagText))
                        {
                            try
                            {
                                FlagSetter2.Set(licenseInfo, BoolParser.Parse(flagText));
                            }
                            catch
                            {
                                FlagSetter2.Set(licenseInfo, true);
                            }
                        }
                        else
                        {
                            FlagSetter2.Set(licenseInfo, true);
                        }
                    }

                    // licenseKeyValid becomes true when any of the feature, module or trial values
                    // read back non-empty, or when the edition value is non-empty and differs from
                    // a fixed StringTable string. Only that flag decides whether the activation
                    // summary is appended at the computer-key step.
                    var licenseKeyValid = false;
                    var xmlFeature = doc.SelectSingleNode(StringTable.Get(203212));
                    if (xmlFeature != null)
                    {
                        // Each value is read back through its reader after being set, so the check
                        // sees the value as licenseInfo stores it, not the raw node text.
                        FeatureSetter.Set(licenseInfo, xmlFeature.InnerText);
                        if (!string.IsNullOrEmpty(FeatureFlagReader.Get(licenseInfo)))
                        {
                            licenseKeyValid = true;
                        }
                    }
                    var xmlModule = doc.SelectSingleNode(StringTable.Get(203160));
                    if (xmlModule != null)
                    {
                        ModuleSetter.Set(licenseInfo, xmlModule.InnerText);
                        if (!string.IsNullOrEmpty(ModuleFlagReader.Get(licenseInfo)))
                        {
                            licenseKeyValid = true;
                        }
                    }
                    // Unlike most numeric nodes below, this parse has no local try. Non-numeric
                    // text throws to the outer catch, which lowers success and turns a Success
                    // status into Error.
                    var xmlSeatCount = doc.SelectSingleNode(StringTable.Get(204129));
                    if (xmlSeatCount != null)
                    {
                        SeatCountSetter.Set(licenseInfo, IntParser2.Parse(xmlSeatCount.InnerText));
                    }
                    var xmlTrial = doc.SelectSingleNode(StringTable.Get(204264));
                    if (xmlTrial != null)
                    {
                        TrialSetter.Set(licenseInfo, xmlTrial.InnerText);
                        if (!string.IsNullOrEmpty(TrialFlagReader.Get(licenseInfo)))
                        {
                            licenseKeyValid = true;
                        }
                    }
                    // The non-empty test reads the value back through EditionSetter.Get after
                    // UpgradeSetter stores the node. A value equal to the StringTable string by
                    // StringComparer.Compare does not count toward licenseKeyValid.
                    var xmlUpgrade = doc.SelectSingleNode(StringTable.Get(204210));
                    if (xmlUpgrade != null)
                    {
                        UpgradeSetter.Set(licenseInfo, xmlUpgrade.InnerText);
                        if (!string.IsNullOrEmpty(EditionSetter.Get(licenseInfo)) && StringComparer.Compare(EditionSetter.Get(licenseInfo), StringTable.Get(204202), true) != 0)
                        {
                            licenseKeyValid = true;
                        }
                    }
                    // The computer key is always stored. The summary is appended to message only
                    // when licenseKeyValid was set by the steps above.
                    var xmlComputerKey = doc.SelectSingleNode(StringTable.Get(204164));
                    if (xmlComputerKey != null && licenseInfo != null)
                    {
                        LicenseComputerKeySetter.Set(licenseInfo, xmlComputerKey.InnerText);
                        if (licenseKeyValid)
                        {
                            // The template gets five values: activation key, trial value, module
                            // value (or the feature value when module is empty), edition value and
                            // license id. The key and id pass through their normalizers first.
                            message += string.Format(TemplateLoader.Get(),
                                ActivationKeyNormalizer.Get(licenseInfo),
                                TrialFlagReader.Get(licenseInfo),
                                string.IsNullOrEmpty(ModuleFlagReader.Get(licenseInfo)) ? FeatureFlagReader.Get(licenseInfo) : ModuleFlagReader.Get(licenseInfo),
                                EditionSetter.Get(licenseInfo),
                                LicenseIdNormalizer.Get(licenseInfo));
                        }
                    }

                    // These two field nodes and the license-model node below are stored without
                    // the licenseInfo null check used by most other nodes.
                    var xmlField = doc.SelectSingleNode(StringTable.Get(203870));
                    if (xmlField != null)
                    {
                        LicenseFieldSetter.Set(licenseInfo, xmlField.InnerText);
                    }

                    var xmlField2 = doc.SelectSingleNode(StringTable.Get(203829));
                    if (xmlField2 != null)
                    {
                        LicenseFieldSetter2.Set(licenseInfo, xmlField2.InnerText);
                    }

                    var xmlLicenseModel = doc.SelectSingleNode(StringTable.Get(198191));
                    if (xmlLicenseModel != null)
                    {
                        try
                        {
                            // EnumParser maps the text to an ELicenseModel member. On failure the
                            // empty catch keeps the reset value none.
                            LicenseModelSetter.Set(licenseInfo, (ELicenseModel)EnumParser.Parse(typeof(ELicenseModel), xmlLicenseModel.InnerText));
                        }
                        catch
                        {
                        }
                    }

                    // When the node carries the named attribute, that attribute's value passed
                    // through ObjectFormatter is rendered in place of the node's inner text. The
                    // rendering date format is configured from ConfigurationProvider for this
                    // instance.
                    var xmlRendered = doc.SelectSingleNode(StringTable.Get(209178));
                    if (xmlRendered != null && licenseInfo != null)
                    {
                        var text = string.Empty;
                        try
                        {
                            var attribute = xmlRendered.Attributes[StringTable.Get(209344)];
                            if (attribute == null)
                            {
                                text = xmlRendered.InnerText;
                            }
                            else
                            {
                                text = ObjectFormatter.Format(attribute.Value);
                            }
                            var dateFormat = DateFormatProvider.Create();
                            DateFormatSetter.Set(dateFormat, ConfigurationProvider.Get(this));
                            RenderedTextSetter.Set(licenseInfo, TemplateRenderer.Render(text, dateFormat));
                        }
                        catch (Exception ex)
                        {
                            // A rendering failure is reported only by appending the text and the
                            // exception to message. It does not lower success or change the
                            // status.
                            message += string.Format(StringTable.Get(208993), text, ExceptionFormatter.Format(ex));
                        }
                    }

                    // Each support contact is looked up under a first node name and then under a
                    // second when the first is missing. The first name takes precedence when both
                    // exist.
                    var xmlSupportEmail = doc.SelectSingleNode(StringTable.Get(209836));
                    if (xmlSupportEmail == null)
                    {
                        xmlSupportEmail = doc.SelectSingleNode(StringTable.Get(209797));
                    }
                    if (xmlSupportEmail != null && licenseInfo != null)
                    {
                        SupportEmailSetter.Set(licenseInfo, xmlSupportEmail.InnerText);
                    }

                    var xmlSupportPhone = doc.SelectSingleNode(StringTable.Get(209520));
                    if (xmlSupportPhone == null)
                    {
                        xmlSupportPhone = doc.SelectSingleNode(StringTable.Get(209495));
                    }
                    if (xmlSupportPhone != null && licenseInfo != null)
                    {
                        SupportPhoneSetter.Set(licenseInfo, xmlSupportPhone.InnerText);
                    }

                    var xmlSupportUrl = doc.SelectSingleNode(StringTable.Get(210428));
                    if (xmlSupportUrl == null)
                    {
                        xmlSupportUrl = doc.SelectSingleNode(StringTable.Get(205181));
                    }
                    if (xmlSupportUrl != null && licenseInfo != null)
                    {
                        SupportUrlSetter.Set(licenseInfo, xmlSupportUrl.InnerText);
                    }

                    // Parsed as an integer. Non-numeric text leaves the field at its earlier
                    // value, because the exception is swallowed.
                    var xmlLicenseDate = doc.SelectSingleNode(StringTable.Get(205162));
                    if (xmlLicenseDate != null && licenseInfo != null)
                    {
                        try
                        {
                            LicenseDateSetter.Set(licenseInfo, IntParser2.Parse(xmlLicenseDate.InnerText));
                        }
                        catch
                        {
                        }
                    }

                    // The status date and the product-text node share the same format string and
                    // culture. The expiration and product-code nodes share a second one, so a
                    // change to one key affects both fields of its pair.
                    var xmlStatusDate = doc.SelectSingleNode(StringTable.Get(205142));
                    if (xmlStatusDate != null && licenseInfo != null)
                    {
                        try
                        {
                            var statusDate = xmlStatusDate.InnerText;
                            LicenseStatusSetter.Set(licenseInfo, DateStringParser.Parse(statusDate, StringTable.Get(205099), CultureProvider.Get()));
                        }
                        catch
                        {
                        }
                    }

                    var xmlExpiration = doc.SelectSingleNode(StringTable.Get(205082));
                    if (xmlExpiration != null && licenseInfo != null)
                    {
                        try
                        {
                            var expiration = xmlExpiration.InnerText;
                            // A value that does not match the format keeps the reset
                            // DateTime.MinValue, which callers see as an expiry that was not
                            // supplied.
                            ExpirationSetter.Set(licenseInfo, DateStringParser.Parse(expiration, StringTable.Get(205047), CultureProvider.Get()));
                        }
                        catch
                        {
                        }
                    }

                    var xmlProductText = doc.SelectSingleNode(StringTable.Get(207813));
                    if (xmlProductText != null && licenseInfo != null)
                    {
                        try
                        {
                            var productText = xmlProductText.InnerText;
                            ProductTextSetter.Set(licenseInfo, DateStringParser.Parse(productText, StringTable.Get(205099), CultureProvider.Get()));
                        }
                        catch
                        {
                        }
                    }

                    var xmlProductCode = doc.SelectSingleNode(StringTable.Get(207764));
                    if (xmlProductCode != null && licenseInfo != null)
                    {
                        try
                        {
                            var productCode = xmlProductCode.InnerText;
                            ProductCodeSetter.Set(licenseInfo, DateStringParser.Parse(productCode, StringTable.Get(205047), CultureProvider.Get()));
                        }
                        catch
                        {
                        }
                    }

                    // The text is stored as is. The try guards only the setter, since no parsing
                    // happens here.
                    var xmlProductVersion = doc.SelectSingleNode(StringTable.Get(207757));
                    if (xmlProductVersion != null && licenseInfo != null)
                    {
                        try
                        {
                            ProductVersionSetter.Set(licenseInfo, xmlProductVersion.InnerText);
                        }
                        catch
                        {
                        }
                    }

                    // The integer nodes from here to the product-date node each store a parsed
                    // value. Non-numeric or out-of-range text is ignored, and the field keeps its
                    // earlier value.
                    var xmlProductEdition = doc.SelectSingleNode(StringTable.Get(207442));
                    if (xmlProductEdition != null && licenseInfo != null)
                    {
                        try
                        {
                            ProductEditionSetter.Set(licenseInfo, IntParser2.Parse(xmlProductEdition.InnerText));
                        }
                        catch
                        {
                        }
                    }

                    var xmlProductTier = doc.SelectSingleNode(StringTable.Get(208374));
                    if (xmlProductTier != null && licenseInfo != null)
                    {
                        try
                        {
                            ProductTierSetter.Set(licenseInfo, IntParser2.Parse(xmlProductTier.InnerText));
                        }
                        catch
                        {
                        }
                    }

                    var xmlProductLimit = doc.SelectSingleNode(StringTable.Get(208361));
                    if (xmlProductLimit != null && licenseInfo != null)
                    {
                        try
                        {
                            ProductLimitSetter.Set(licenseInfo, IntParser2.Parse(xmlProductLimit.InnerText));
                        }
                        catch
                        {
                        }
                    }

                    var xmlProductSeat = doc.SelectSingleNode(StringTable.Get(208325));
                    if (xmlProductSeat != null && licenseInfo != null)
                    {
                        try
                        {
                            ProductSeatSetter.Set(licenseInfo, IntParser2.Parse(xmlProductSeat.InnerText));
                        }
                        catch
                        {
                        }
                    }

                    var xmlProductExpiry = doc.SelectSingleNode(StringTable.Get(208289));
                    if (xmlProductExpiry != null && licenseInfo != null)
                    {
                        try
                        {
                            ProductExpirySetter.Set(licenseInfo, IntParser2.Parse(xmlProductExpiry.InnerText));
                        }
                        catch
                        {
                        }
                    }

                    var xmlProductNote = doc.SelectSingleNode(StringTable.Get(208301));
                    if (xmlProductNote != null && licenseInfo != null)
                    {
                        try
                        {
                            ProductNoteSetter.Set(licenseInfo, IntParser2.Parse(xmlProductNote.InnerText));
                        }
                        catch
                        {
                        }
                    }

                    // No parsing or try here; the resolved text is stored directly.
                    var xmlProductDate = doc.SelectSingleNode(StringTable.Get(208270));
                    if (xmlProductDate != null && licenseInfo != null)
                    {
                        ProductDateSetter.Set(licenseInfo, NodeDocumentResolver.GetText(xmlProductDate));
                    }

                    var xmlProductFeature = doc.SelectSingleNode(StringTable.Get(207996));
                    if (xmlProductFeature != null && licenseInfo != null)
                    {
                        try
                        {
                            ProductFeatureSetter.Set(licenseInfo, IntParser2.Parse(xmlProductFeature.InnerText));
                        }
                        catch
                        {
                        }
                    }

                    // The license count keeps its reset value of -1 when the node is missing or
                    // does not parse, so -1 marks a count the reply did not supply.
                    var xmlLicenseCount = doc.SelectSingleNode(StringTable.Get(208116));
                    if (xmlLicenseCount != null && licenseInfo != null)
                    {
                        try
                        {
                            LicenseCountSetter2.Set(licenseInfo, IntParser2.Parse(xmlLicenseCount.InnerText));
                        }
                        catch
                        {
                        }
                    }

                    // The key keeps the reset empty string when no key node is present.
                    var xmlLicenseKey = doc.SelectSingleNode(StringTable.Get(208107));
                    if (xmlLicenseKey != null && licenseInfo != null)
                    {
                        try
                        {
                            LicenseKeySetter.Set(licenseInfo, xmlLicenseKey.InnerText);
                        }
                        catch
                        {
                        }
                    }

                    var xmlProductModule = doc.SelectSingleNode(StringTable.Get(208087));
                    if (xmlProductModule != null && licenseInfo != null)
                    {
                        try
                        {
                            ProductModuleSetter.Set(licenseInfo, xmlProductModule.InnerText);
                        }
                        catch
                        {
                        }
                    }

                    var xmlProductTrial = doc.SelectSingleNode(StringTable.Get(208075));
                    if (xmlProductTrial != null && licenseInfo != null)
                    {
                        try
                        {
                            ProductTrialSetter.Set(licenseInfo, IntParser2.Parse(xmlProductTrial.InnerText));
                        }
                        catch
                        {
                        }
                    }

                    var xmlProductUpgrade = doc.SelectSingleNode(StringTable.Get(208729));
                    if (xmlProductUpgrade != null && licenseInfo != null)
                    {
                        try
                        {
                            ProductUpgradeSetter.Set(licenseInfo, IntParser2.Parse(xmlProductUpgrade.InnerText));
                        }
                        catch
                        {
                        }
                    }

                    // This is the last node read. Its text is stored as given, with the setter
                    // guarded by an empty catch.
                    var xmlProductStatus = doc.SelectSingleNode(StringTable.Get(217322));
                    if (xmlProductStatus != null && licenseInfo != null)
                    {
                        try
                        {
                            ProductStatusSetter.Set(licenseInfo, xmlProductStatus.InnerText);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Both the formatted exception and the full reply text are appended, so the
                // message can show the exact input that failed.
                message += string.Format(StringTable.Get(217228), ExceptionFormatter.Format(ex), results);
                // The status is lowered only from Success to Error. A Warning or an existing Error
                // set before the exception stays as it was.
                if (licenseInfo != null && LicenseStatusReader.Get(licenseInfo) == ReturnStatus.Success)
                {
                    LicenseStatusSetter2.Set(licenseInfo, ReturnStatus.Error);
                }
                success = false;
            }
            // The return value reflects only the success flag. A missing root node or missing
            // optional nodes still give true.
            return success;
        }
    }
}
