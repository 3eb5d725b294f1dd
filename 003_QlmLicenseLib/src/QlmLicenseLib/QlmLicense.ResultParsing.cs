/*
 * Turns a license server's response text into a bool result, a message string and the fields of an
 * ILicenseInfo. Blank input is rejected first. Otherwise a few licenseInfo fields are reset, the
 * text is decrypted when the encoding check says so, and it is loaded into an XML document. Each
 * known child of the QlmLicenseMgr root is then read in a fixed order and copied, converted where
 * needed, into its licenseInfo property. Later branches can overwrite the status, message and
 * DaysDifference set by earlier ones, so the order of the sections matters. An exception that
 * escapes any section ends the parse in the outer catch, which appends a diagnostic to message and
 * returns false.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns true unless the input is blank, an error element is present, the status element
        /// holds a non-zero code, or an exception reaches the outer catch. Both ref arguments are
        /// written to. Branches that check licenseInfo for null still update message when it is
        /// null.
        /// </summary>
        public bool ParseResults(string results, ref ILicenseInfo licenseInfo, ref string message)
        {
            var result = true;
            // Because message is passed by ref, the caller's previous text is replaced here, so
            // the later += appends start from an empty string.
            message = string.Empty;

            try
            {
                // Blank input returns false before the reset below, so licenseInfo keeps whatever
                // values it had and message stays empty.
                if (string.IsNullOrWhiteSpace(results))
                {
                    result = false;
                    return result;
                }

                // Only these five fields are reset. Every other property keeps its previous value
                // when the response leaves out its element. Status starts at Success so that later
                // branches can only move it to Warning or Error from a known state.
                // GenerationTimeStamp of -1 and ExpirationDate of DateTime.MinValue are the values
                // left when those elements are absent or cannot be parsed.
                if (licenseInfo != null)
                {
                    licenseInfo.Status = ReturnStatus.Success;
                    licenseInfo.Login = string.Empty;
                    licenseInfo.ExpirationDate = DateTime.MinValue;
                    licenseInfo.GenerationTimeStamp = -1;
                    licenseInfo.LicenseModel = ELicenseModel.none;
                }

                var doc = XmlDocumentFactory.ConvertToXml();
                XmlDocumentSetup.SetText(doc, null);

                Encoding encoding = null;
                // FindEncoding reports through its return value whether the text must be decrypted
                // before it is loaded as XML.
                bool encrypt = EncodingDetector.FindEncoding(results, ref encoding);

                if (encrypt)
                    results = ResultDecryptor.DecryptText(results);

                // Any exception from loading the text, or from any section below, lands in the
                // outer catch rather than in a per-field handler.
                XmlAttributeAdder.SetOuterXml(doc, results);

                //parse main section
                XmlNode mainNode = doc.SelectSingleNode("QlmLicenseMgr");
                // With no QlmLicenseMgr root, nothing more is read: the method returns true with
                // an empty message and only the reset fields set.
                if (mainNode != null)
                {
                    // The Msg text is copied into message even when licenseInfo is null, so
                    // callers without an info object still get the server's message.
                    XmlNode messageNode = mainNode.SelectSingleNode("Msg");
                    if (messageNode != null)
                    {
                        if (licenseInfo != null)
                            licenseInfo.Message = NodeTextReader.GetText(messageNode);
                        message = NodeTextReader.GetText(messageNode);
                    }

                    // Any reqtype element downgrades the status to Warning. At this point the
                    // status can only be Success from the reset, so in practice Success becomes
                    // Warning. Later error or status handling may replace it.
                    XmlNode reqTypeNode = mainNode.SelectSingleNode("reqtype");
                    if (reqTypeNode != null && licenseInfo != null)
                    {
                        licenseInfo.ReqType = NodeTextReader.GetText(reqTypeNode);
                        bool success = licenseInfo.Status != ReturnStatus.Error;
                        if (success)
                        {
                            licenseInfo.Status = ReturnStatus.Warning;
                        }
                    }

                    // The guid, trial, port and gateway values below are copied as plain text with
                    // no validation.
                    XmlNode guidNode = mainNode.SelectSingleNode("guid");
                    if (guidNode != null && licenseInfo != null)
                        licenseInfo.RequestGuid = NodeTextReader.GetText(guidNode);

                    XmlNode trialNode = mainNode.SelectSingleNode("trial");
                    if (trialNode != null && licenseInfo != null)
                        licenseInfo.Trial = NodeTextReader.GetText(trialNode);

                    XmlNode tcpPortNode = mainNode.SelectSingleNode("tcpport");
                    if (tcpPortNode != null && licenseInfo != null)
                        licenseInfo.TCPPortNumber = NodeTextReader.GetText(tcpPortNode);

                    XmlNode httpPortNode = mainNode.SelectSingleNode("httpport");
                    if (httpPortNode != null && licenseInfo != null)
                        licenseInfo.HttpPortNumber = NodeTextReader.GetText(httpPortNode);

                    XmlNode gatewayUrlNode = mainNode.SelectSingleNode("gatewayurl");
                    if (gatewayUrlNode != null && licenseInfo != null)
                        licenseInfo.GatewayServerUrl = NodeTextReader.GetText(gatewayUrlNode);

                    // An error-message element makes the call fail. Its text is appended to
                    // message after a separator, is also stored in ErrorMessage, and the status
                    // becomes Error.
                    XmlNode errorMessageNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(71935));
                    if (errorMessageNode != null)
                    {
                        message += ResourceStringLookup.Get(71925);
                        message += NodeTextReader.GetText(errorMessageNode);
                        result = false;
                        if (licenseInfo != null)
                        {
                            licenseInfo.ErrorMessage = NodeTextReader.GetText(errorMessageNode);
                            licenseInfo.Status = ReturnStatus.Error;
                        }
                    }

                    // The status element takes priority: the error element below is only read when
                    // status is absent.
                    XmlNode statusNode = mainNode.SelectSingleNode("status");
                    if (statusNode != null)
                    {
                        if (licenseInfo != null)
                        {
                            // If the status text will not convert to an integer, the empty catch
                            // leaves ErrorCode at whatever value it had before this call.
                            try
                            {
                                licenseInfo.ErrorCode = (EServerErrorCode) Convert.ToInt32(NodeTextReader.GetText(statusNode));
                            }
                            catch { }
                            licenseInfo.Status = ReturnStatus.Error;
                            // The result becomes false only for a non-zero code. For example, a
                            // status of 0 leaves the result true.
                            if ((int)licenseInfo.ErrorCode != 0)
                            {
                                licenseInfo.Status = ReturnStatus.Error;
                                result = false;
                            }
                        }
                    }
                    else
                    {
                        // Reached only when there is no status element. A code that will not
                        // convert becomes NoError.
                        XmlNode errorNode = mainNode.SelectSingleNode("error");
                        if (errorNode != null && licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.ErrorCode = (EServerErrorCode) Convert.ToInt32(NodeTextReader.GetText(errorNode));
                            }
                            catch
                            {
                                licenseInfo.ErrorCode = EServerErrorCode.NoError;
                            }
                            // Setting Success here replaces a Warning from reqtype or an Error
                            // from the error-message element. The result value is not changed.
                            licenseInfo.Status = ReturnStatus.Success;
                        }
                    }

                    XmlNode estimateNode = mainNode.SelectSingleNode("estimate");
                    if (estimateNode != null)
                    {
                        if (licenseInfo != null)
                            licenseInfo.DaysDifference = NodeTextReader.GetText(estimateNode);
                        // The estimate text becomes the whole message only when neither Msg nor
                        // the error-message element produced any text, because this runs after
                        // both.
                        if (string.IsNullOrWhiteSpace(message))
                            message = string.Format(ErrorMessageProvider.GetMessage(), NodeTextReader.GetText(estimateNode));
                    }

                    // A second element name is checked for DaysDifference. Because it runs later,
                    // its value wins when both elements are present.
                    estimateNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(71710));
                    if (estimateNode != null && licenseInfo != null)
                        licenseInfo.DaysDifference = NodeTextReader.GetText(estimateNode);

                    XmlNode licenseDataNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(71723));
                    if (licenseDataNode != null && licenseInfo != null)
                        licenseInfo.LicenseData = XmlNodeInnerTextReader.GetText(licenseDataNode);

                    // ActivationEnabled falls back to true when the text is blank or is not a
                    // Boolean word. Convert.ToBoolean accepts "True" or "false" in any case, so
                    // "1" or "yes" yields true through the catch.
                    XmlNode activationNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(71714));
                    if (activationNode != null && licenseInfo != null)
                    {
                        string text = XmlNodeInnerTextReader.GetText(activationNode);
                        if (!string.IsNullOrWhiteSpace(text))
                        {
                            try
                            {
                                licenseInfo.ActivationEnabled = Convert.ToBoolean(text);
                            }
                            catch
                            {
                                licenseInfo.ActivationEnabled = true;
                            }
                        }
                        else
                        {
                            licenseInfo.ActivationEnabled = true;
                        }
                    }

                    // hasDetails becomes true when Registration, LicenseCount or TrialDetails is
                    // non-blank, or when Seats is non-blank and differs, ignoring case, from a
                    // looked-up value. Its only use is to decide whether the details text is
                    // appended to message in the authorization section.
                    bool hasDetails = false;

                    XmlNode registrationNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(72142));
                    if (registrationNode != null)
                    {
                        licenseInfo.Registration = NodeTextReader.GetText(registrationNode);
                        if (!string.IsNullOrWhiteSpace(licenseInfo.Registration))
                            hasDetails = true;
                    }

                    XmlNode countNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(72130));
                    if (countNode != null)
                    {
                        licenseInfo.LicenseCount = NodeTextReader.GetText(countNode);
                        if (!string.IsNullOrWhiteSpace(licenseInfo.LicenseCount))
                            hasDetails = true;
                    }

                    // Unlike the later numeric fields, this conversion has no local catch. A
                    // non-numeric limit therefore ends the parse in the outer catch with result
                    // false, and every field after this point is left unread.
                    XmlNode limitNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(72169));
                    if (limitNode != null)
                        licenseInfo.Limit = Convert.ToInt32(NodeTextReader.GetText(limitNode));

                    XmlNode trialDetailsNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(72190));
                    if (trialDetailsNode != null)
                    {
                        licenseInfo.TrialDetails = NodeTextReader.GetText(trialDetailsNode);
                        if (!string.IsNullOrWhiteSpace(licenseInfo.TrialDetails))
                            hasDetails = true;
                    }

                    XmlNode seatsNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(72077));
                    if (seatsNode != null)
                    {
                        // The case-insensitive comparison keeps a Seats value equal to the
                        // looked-up string from counting as a detail.
                        licenseInfo.Seats = NodeTextReader.GetText(seatsNode);
                        if (!string.IsNullOrWhiteSpace(licenseInfo.Seats) &&
                            string.Compare(licenseInfo.Seats, ResourceStringLookup.Get(72071), true) != 0)
                            hasDetails = true;
                    }

                    // The details text is appended only when an authorization element exists and
                    // hasDetails is set. ActivationKey and ComputerKey are not set by this method,
                    // so they carry whatever the instance already holds. The third argument uses
                    // LicenseCount when it is non-blank and Registration otherwise.
                    XmlNode authorizationNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(72066));
                    if (authorizationNode != null && licenseInfo != null)
                    {
                        licenseInfo.Authorization = NodeTextReader.GetText(authorizationNode);
                        if (hasDetails)
                        {
                            message += string.Format(ResourceTextProvider.GetText(),
                                licenseInfo.ActivationKey,
                                licenseInfo.TrialDetails,
                                string.IsNullOrWhiteSpace(licenseInfo.LicenseCount) ? licenseInfo.Registration : licenseInfo.LicenseCount,
                                licenseInfo.Seats,
                                licenseInfo.ComputerKey);
                        }
                    }

                    XmlNode upgradeNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(72088));
                    if (upgradeNode != null)
                        licenseInfo.Upgrade = NodeTextReader.GetText(upgradeNode);

                    XmlNode renewalNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(72012));
                    if (renewalNode != null)
                        licenseInfo.Renewal = NodeTextReader.GetText(renewalNode);

                    // Enum.Parse here is case-sensitive and also accepts numeric strings. An
                    // unknown name is ignored, leaving LicenseModel at none from the reset.
                    XmlNode modelNode = mainNode.SelectSingleNode("model");
                    if (modelNode != null)
                    {
                        try
                        {
                            licenseInfo.LicenseModel =
                                (ELicenseModel)
                                    Enum.Parse(typeof (ELicenseModel), NodeTextReader.GetText(modelNode));
                        }
                        catch { }
                    }

                    XmlNode licFileNode = mainNode.SelectSingleNode("licfile");
                    if (licFileNode != null && licenseInfo != null)
                    {
                        string content = string.Empty;
                        try
                        {
                            // The date text comes from a named attribute of licfile when that
                            // attribute exists, and from the element's own text otherwise.
                            XmlAttribute attribute = licFileNode.Attributes[ResourceStringLookup.Get(72060)];
                            if (attribute == null)
                            {
                                content = NodeTextReader.GetText(licFileNode);
                            }
                            else
                            {
                                content = StringBuilderText.GetText(AttributeValueReader.GetValue(attribute));
                            }

                            // The date is parsed with a format object whose pattern is supplied
                            // for this instance through CallbackFactory, so the expected layout
                            // depends on that callback rather than on the current culture.
                            DateTimeFormatInfo formatProvider = CultureInfoProvider.Create();
                            CultureWriter.SetPattern(formatProvider, CallbackFactory.GetDateFormat(this));
                            licenseInfo.LicenseFile = Convert.ToDateTime(content, formatProvider);
                        }
                        catch (Exception exp)
                        {
                            // A bad date does not fail the call. The raw text and the exception
                            // message are appended to message, and the result stays true.
                            message += string.Format(ResourceStringLookup.Get(71945), content, exp.Message);
                        }
                    }

                    // Locale, region and language each try two element names in turn. The first
                    // one found wins and the second is not consulted.
                    XmlNode localeNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(71395));
                    if (localeNode == null)
                        localeNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(71304));
                    if (localeNode != null && licenseInfo != null)
                        licenseInfo.Locale = NodeTextReader.GetText(localeNode);

                    XmlNode regionNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(71327));
                    if (regionNode == null)
                        regionNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(71352));
                    if (regionNode != null && licenseInfo != null)
                        licenseInfo.Region = NodeTextReader.GetText(regionNode);

                    XmlNode languageNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(71244));
                    if (languageNode == null)
                        languageNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(71259));
                    if (languageNode != null && licenseInfo != null)
                        licenseInfo.Language = NodeTextReader.GetText(languageNode);

                    // A non-numeric Delay is ignored, leaving the property's previous value.
                    XmlNode delayNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(71276));
                    if (delayNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.Delay = Convert.ToInt32(NodeTextReader.GetText(delayNode));
                        }
                        catch { }
                    }

                    XmlNode activationDateNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(71271));
                    if (activationDateNode != null && licenseInfo != null)
                    {
                        try
                        {
                            string val = NodeTextReader.GetText(activationDateNode);
                            // ActivationDate and ActivateFrom are parsed with the same looked-up
                            // exact format under the invariant culture. Any text that does not
                            // match that format exactly is ignored.
                            licenseInfo.ActivationDate = DateTime.ParseExact(val, ResourceStringLookup.Get(71175), CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }

                    XmlNode expireDateNode = mainNode.SelectSingleNode("expiredate");
                    if (expireDateNode != null && licenseInfo != null)
                    {
                        try
                        {
                            string val = NodeTextReader.GetText(expireDateNode);
                            // ExpirationDate and ActivateTo share a second exact format. Because
                            // ExpirationDate was reset, a mismatch here leaves DateTime.MinValue.
                            licenseInfo.ExpirationDate = DateTime.ParseExact(val, ResourceStringLookup.Get(71628), CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }

                    XmlNode activateFromNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(71649));
                    if (activateFromNode != null && licenseInfo != null)
                    {
                        try
                        {
                            string val = NodeTextReader.GetText(activateFromNode);
                            licenseInfo.ActivateFrom = DateTime.ParseExact(val, ResourceStringLookup.Get(71175), CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }

                    XmlNode activateToNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(71670));
                    if (activateToNode != null && licenseInfo != null)
                    {
                        try
                        {
                            string val = NodeTextReader.GetText(activateToNode);
                            licenseInfo.ActivateTo = DateTime.ParseExact(val, ResourceStringLookup.Get(71628), CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }

                    // Addons is read as text, and failures from the reader are swallowed like
                    // those of the numeric fields.
                    XmlNode addonsNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(71583));
                    if (addonsNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.Addons = NodeTextReader.GetText(addonsNode);
                        }
                        catch { }
                    }

                    // The integer fields from here on are converted with Convert.ToInt32 inside
                    // empty catches. Non-numeric or out-of-range text leaves the property's
                    // previous value, since none of them are reset at the start.
                    XmlNode supportNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(71591));
                    if (supportNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.Support = Convert.ToInt32(NodeTextReader.GetText(supportNode));
                        }
                        catch { }
                    }

                    XmlNode updatesNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(71609));
                    if (updatesNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.Updates = Convert.ToInt32(NodeTextReader.GetText(updatesNode));
                        }
                        catch { }
                    }

                    XmlNode buildNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(71500));
                    if (buildNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.Build = Convert.ToInt32(NodeTextReader.GetText(buildNode));
                        }
                        catch { }
                    }

                    XmlNode patchNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(71491));
                    if (patchNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.Patch = Convert.ToInt32(NodeTextReader.GetText(patchNode));
                        }
                        catch { }
                    }

                    XmlNode subscriptionNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(71547));
                    if (subscriptionNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.Subscription = Convert.ToInt32(NodeTextReader.GetText(subscriptionNode));
                        }
                        catch { }
                    }

                    XmlNode featuresNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(71443));
                    if (featuresNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.Features = Convert.ToInt32(NodeTextReader.GetText(featuresNode));
                        }
                        catch { }
                    }

                    XmlNode modulesNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(71476));
                    // Modules, like LicenseData, is read with XmlNodeInnerTextReader rather than
                    // NodeTextReader.
                    if (modulesNode != null && licenseInfo != null)
                        licenseInfo.Modules = XmlNodeInnerTextReader.GetText(modulesNode);

                    XmlNode addonCountNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(70866));
                    if (addonCountNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.AddonCount = Convert.ToInt32(NodeTextReader.GetText(addonCountNode));
                        }
                        catch { }
                    }

                    XmlNode timeStampNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(70907));
                    if (timeStampNode != null && licenseInfo != null)
                    {
                        try
                        {
                            // A timestamp outside the Int32 range, for example "3000000000",
                            // throws OverflowException, which is caught, so GenerationTimeStamp
                            // keeps -1 from the reset.
                            licenseInfo.GenerationTimeStamp = Convert.ToInt32(NodeTextReader.GetText(timeStampNode));
                        }
                        catch { }
                    }

                    XmlNode loginNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(70819));
                    if (loginNode != null && licenseInfo != null)
                    {
                        try
                        {
                            // Login was reset to an empty string, so a response without this
                            // element yields an empty Login rather than a stale one.
                            licenseInfo.Login = NodeTextReader.GetText(loginNode);
                        }
                        catch { }
                    }

                    XmlNode contactNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(70748));
                    if (contactNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.Contact = NodeTextReader.GetText(contactNode);
                        }
                        catch { }
                    }

                    XmlNode revisionNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(70754));
                    if (revisionNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.Revision = Convert.ToInt32(NodeTextReader.GetText(revisionNode));
                        }
                        catch { }
                    }

                    XmlNode hostsNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(70666));
                    if (hostsNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.Hosts = Convert.ToInt32(NodeTextReader.GetText(hostsNode));
                        }
                        catch { }
                    }

                    XmlNode noteNode = mainNode.SelectSingleNode(ResourceStringLookup.Get(70717));
                    if (noteNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.Note = NodeTextReader.GetText(noteNode);
                        }
                        catch { }
                    }
                }
                //main end
            }
            catch (Exception ex)
            {
                // The diagnostic includes the results text as it stood when the exception
                // occurred, which is the decrypted text if decryption had already run.
                message += string.Format("Error processing the XML response from the server. ({0}) [{1}]", ex.Message, results);
                // Only Success is turned into Error here, so a Warning set by reqtype survives an
                // exception, while the result is still false.
                if (licenseInfo != null && licenseInfo.Status == ReturnStatus.Success)
                    licenseInfo.Status = ReturnStatus.Error;
                result = false;
            }

            // The returned value reflects only the outcomes described above. A date-conversion
            // failure for licfile adds to message but still returns true.
            return result;
        }
    }
}
