/*
 * Turns an XML license result string into fields of an ILicenseInfo plus a readable message.
 * ParseResults strips any encoding declaration, loads the text into an XmlDocument and looks up
 * each known child of the QlmLicenseAttributes root in its own block. A missing or unparsable
 * element leaves the field's earlier or reset value in place. Outcome is tracked twice: the bool
 * return value and licenseInfo.ReturnStatus, which moves between Success, Warning and Error.
 * licenseInfo may be null, in which case only message and the return value are produced.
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
        /// Fills licenseInfo and message from results and returns false when the text is blank,
        /// when an ErrorCode element appears, when a ServerErrorCode other than NoError appears, or
        /// when an exception escapes to the outer handler. Both ref parameters are written in
        /// place, so the caller's object receives every field found. Fields whose elements are
        /// absent keep whatever the object held before, apart from the few reset below.
        /// </summary>
        public bool ParseResults(string results, ref ILicenseInfo licenseInfo, ref string message)
        {
            // Starts true, so well-formed XML without the expected root, or with no error
            // elements, reports success.
            var retVal = true;
            // Any text the caller passed in through message is discarded, so later steps can
            // append to a known empty string.
            message = string.Empty;

            try
            {
                // Blank input returns before licenseInfo is reset, so the object keeps its prior
                // values untouched.
                if (results.IsNullOrWhiteSpace())
                {
                    return false;
                }

                // Only these five fields are reset. Every other property keeps its value from
                // earlier use of the same object unless a matching element overwrites it.
                if (licenseInfo != null)
                {
                    licenseInfo.ReturnStatus = ReturnStatus.Success;
                    licenseInfo.Code = string.Empty;
                    licenseInfo.OrderDate = DateTime.MinValue;
                    // -1 is what MaintenanceDate holds when no maintenance element is present or
                    // its text is not an integer.
                    licenseInfo.MaintenanceDate = -1;
                    licenseInfo.LicenseModel = ELicenseModel.none;
                }

                // Load License
                var doc = new XmlDocument();
                // With no resolver, XmlDocument does not fetch external DTDs or entities named in
                // the text.
                doc.XmlResolver = null;

                Encoding encoding = null;
                // When the text carries an encoding declaration, it is removed so that LoadXml
                // parses the string as it stands.
                if (results.GetEncoding(ref encoding))
                {
                    results = results.RemoveEncodingFromXml();
                }

                // Malformed XML throws here. The outer catch then appends exception details to
                // message, marks the result as an error and returns false.
                doc.LoadXml(results);

                // The relative XPath is evaluated from the document node, so QlmLicenseAttributes
                // must be the root element. Any other root skips all parsing and the method
                // returns true.
                var lic = doc.SelectSingleNode(@"QlmLicenseAttributes");
                if (lic != null)
                {
                    {
                        // Each lookup sits in its own brace block so that the name n can be
                        // reused. The order of the blocks matters where two elements write the
                        // same field or the same message.
                        var n = lic.SelectSingleNode(@"ResultMessage");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                licenseInfo.ResultMessage = n.InnerText;
                            }

                            // ResultMessage becomes the base of message, and later steps append to
                            // it or only fill it when it is still blank.
                            message = n.InnerText;
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"ResultStatusCode");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                licenseInfo.ResultStatusCode = n.InnerText;
                                // The presence of a status code lowers Success to Warning but
                                // never overrides an Error.
                                if (licenseInfo.ReturnStatus != ReturnStatus.Error)
                                {
                                    licenseInfo.ReturnStatus = ReturnStatus.Warning;
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"Result");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                licenseInfo.Result = n.InnerText;
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"Product");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                licenseInfo.Product = n.InnerText;
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"Token");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                licenseInfo.Token = n.InnerText;
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"Version");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                licenseInfo.Version = n.InnerText;
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"Edition");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                licenseInfo.Edition = n.InnerText;
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"ErrorCode");
                        if (n != null)
                        {
                            // A prefix text from StringDecoder followed by the raw error code is
                            // appended to message. retVal becomes false even when licenseInfo is
                            // null.
                            message += StringDecoder.GetMessage(512007);
                            message += n.InnerText;
                            retVal = false;

                            if (licenseInfo != null)
                            {
                                licenseInfo.ErrorCode = n.InnerText;
                                licenseInfo.ReturnStatus = ReturnStatus.Error;
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"ServerErrorCode");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    // The text is parsed as an int and cast to the enum.
                                    // Non-numeric text is swallowed, leaving ServerErrorCode at
                                    // its earlier value.
                                    licenseInfo.ServerErrorCode = (EServerErrorCode)int.Parse(n.InnerText);
                                }
                                catch
                                {
                                }

                                // Any ServerErrorCode element marks the status as Error, whatever
                                // its value.
                                licenseInfo.ReturnStatus = ReturnStatus.Error;

                                // Only a code other than NoError turns the return value false. For
                                // example, a ServerErrorCode that parses to NoError still returns
                                // true.
                                if (licenseInfo.ServerErrorCode != EServerErrorCode.NoError)
                                {
                                    licenseInfo.ReturnStatus = ReturnStatus.Error;
                                    retVal = false;
                                }
                            }
                        }
                        else
                        {
                            // ServerErrorMsg is consulted only when ServerErrorCode is absent. Its
                            // text is read as a numeric code and falls back to NoError when it
                            // does not parse.
                            var m = lic.SelectSingleNode(@"ServerErrorMsg");
                            if (m != null)
                            {
                                if (licenseInfo != null)
                                {
                                    try
                                    {
                                        licenseInfo.ServerErrorCode = (EServerErrorCode)int.Parse(m.InnerText);
                                    }
                                    catch
                                    {
                                        licenseInfo.ServerErrorCode = EServerErrorCode.NoError;
                                    }

                                    // Sets ReturnStatus to Success even if an earlier ErrorCode or
                                    // ResultStatusCode set Error or Warning. retVal is not changed
                                    // here.
                                    licenseInfo.ReturnStatus = ReturnStatus.Success;
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"Activation");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                licenseInfo.Activation = n.InnerText;
                            }

                            // The activation text becomes the message only when no ResultMessage
                            // or error text has filled it already.
                            if (message.IsNullOrWhiteSpace())
                            {
                                message = ResultMessageConstants.Activation + n.InnerText;
                            }
                        }
                    }

                    {
                        // Key writes the same Activation field. Because it is read after
                        // Activation, its value wins when both elements are present.
                        var n = lic.SelectSingleNode(@"Key");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                licenseInfo.Activation = n.InnerText;
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"FloatingTokenCode");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                // InnerXml keeps any child markup, not just the text content.
                                licenseInfo.FloatingTokenCode = n.InnerXml;
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"IsMaintenanceValid");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    // bool.Parse accepts only "true" or "false", ignoring case and
                                    // surrounding whitespace. Any other text leaves
                                    // IsMaintenanceValid set to true.
                                    licenseInfo.IsMaintenanceValid = bool.Parse(n.InnerXml);
                                }
                                catch
                                {
                                    licenseInfo.IsMaintenanceValid = true;
                                }
                            }
                        }
                    }

                    // Set when any diagnostic field below has content. It only decides whether the
                    // status details are appended to message.
                    var hasError = false;

                    {
                        var n = lic.SelectSingleNode(@"DaysElapsedSinceActivation");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                // Any non-blank day count counts as a reason to report details,
                                // whatever its numeric value.
                                licenseInfo.DaysElapsedSinceActivation = n.InnerText;
                                if (!licenseInfo.DaysElapsedSinceActivation.IsNullOrWhiteSpace())
                                {
                                    hasError = true;
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"DaysElapsedSinceLastValidation");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                licenseInfo.DaysElapsedSinceLastValidation = n.InnerText;
                                if (!licenseInfo.DaysElapsedSinceLastValidation.IsNullOrWhiteSpace())
                                {
                                    hasError = true;
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"ActivationCount");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                // This parse is not wrapped in its own try. Non-integer text
                                // throws to the outer handler, which stops parsing of all later
                                // elements and returns false.
                                licenseInfo.ActivationCount = int.Parse(n.InnerText);
                            }
                        }
                    }

                    {
                        // The element name comes from StringDecoder. Any non-blank Remarks text
                        // sets hasError.
                        var n = lic.SelectSingleNode(StringDecoder.GetMessage(515840));
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                licenseInfo.Remarks = n.InnerText;
                                if (!licenseInfo.Remarks.IsNullOrWhiteSpace())
                                {
                                    hasError = true;
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(StringDecoder.GetMessage(515890));
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                licenseInfo.Status = n.InnerText;
                                // A Status triggers details unless it is blank or equals,
                                // case-insensitively, a reference value from StringDecoder.
                                if (!licenseInfo.Status.IsNullOrWhiteSpace()
                                    && string.Compare(licenseInfo.Status, StringDecoder.GetMessage(515911), true) != 0)
                                {
                                    hasError = true;
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(StringDecoder.GetMessage(515944));
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                licenseInfo.StatusMessage = n.InnerText;

                                // Details are appended only when this StatusMessage element
                                // exists. Flags set above are otherwise ignored. ComputerID and
                                // ComputerName are not read from this XML, so they carry whatever
                                // the object already held.
                                if (hasError)
                                {
                                    // The format receives five arguments in this order. The days
                                    // value prefers DaysElapsedSinceLastValidation and falls back
                                    // to DaysElapsedSinceActivation when the former is blank.
                                    message += String.Format(ResultMessageConstants.StatusDetails,
                                        licenseInfo.ComputerID,
                                        licenseInfo.Remarks,
                                        licenseInfo.DaysElapsedSinceLastValidation.IsNullOrWhiteSpace()
                                            ? licenseInfo.DaysElapsedSinceActivation
                                            : licenseInfo.DaysElapsedSinceLastValidation,
                                        licenseInfo.Status,
                                        licenseInfo.ComputerName);
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"ContractExpireDate");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                licenseInfo.ContractExpireDate = n.InnerText;
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"SubscriptionExpireDate");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                licenseInfo.SubscriptionExpireDate = n.InnerText;
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"LicenseModel");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    licenseInfo.LicenseModel =
                                        (ELicenseModel)Enum.Parse(typeof(ELicenseModel), n.InnerText);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"SubscriptionType");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                var result = string.Empty;
                                try
                                {
                                    // When a Type attribute is present, its value is decrypted
                                    // with TripleDESManager and the element text is ignored.
                                    // Otherwise the plain inner text is used.
                                    var attr = n.Attributes[@"Type"];
                                    if (attr == null)
                                    {
                                        result = n.InnerText;
                                    }
                                    else
                                    {
                                        result = TripleDESManager.Decrypt(attr.Value);
                                    }

                                    // A fresh DateTimeFormatInfo with only ShortDatePattern set to
                                    // DateFormat tells DecryptSubscriptionType how dates inside
                                    // the value are written.
                                    var f = new DateTimeFormatInfo();
                                    f.ShortDatePattern = DateFormat;
                                    licenseInfo.SubscriptionType = DecryptSubscriptionType(result, f);
                                }
                                catch (Exception ex)
                                {
                                    // A failure here only adds text to message. ReturnStatus and
                                    // the return value stay as they were, and parsing continues.
                                    message += String.Format("ParseResults: Subscription Decrypted:{0} Exception ex: {1}", result, LogUtility.ToString(ex));
                                }
                            }
                        }
                    }

                    {
                        // MyQlmUrl takes precedence. SubscriptionPageUrl is read only when
                        // MyQlmUrl is absent.
                        var n = lic.SelectSingleNode(@"MyQlmUrl")
                            ?? lic.SelectSingleNode(@"SubscriptionPageUrl");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                licenseInfo.SubscriptionPageUrl = n.InnerText;
                            }
                        }
                    }

                    {
                        // The fallback order here is reversed: SubscriptionPageUrlTarget is
                        // preferred and MyQlmUrlTarget is the fallback.
                        var n = lic.SelectSingleNode(@"SubscriptionPageUrlTarget")
                            ?? lic.SelectSingleNode(@"MyQlmUrlTarget");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                licenseInfo.SubscriptionPageUrlTarget = n.InnerText;
                            }
                        }
                    }

                    {
                        // BuyNowPageUrl is preferred. The alternate element name from
                        // StringDecoder is used only when it is missing.
                        var n = lic.SelectSingleNode(@"BuyNowPageUrl")
                            ?? lic.SelectSingleNode(StringDecoder.GetMessage(514214));
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                licenseInfo.BuyNowPageUrl = n.InnerText;
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(StringDecoder.GetMessage(514225));
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    // A parse failure leaves NumLicenses unchanged.
                                    licenseInfo.NumLicenses = int.Parse(n.InnerText);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"BootTime");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    var t1 = n.InnerText;
                                    // ParseExact with the invariant culture requires the text to
                                    // match the decoded format exactly. Any mismatch is swallowed
                                    // and BootTime keeps its previous value.
                                    licenseInfo.BootTime = DateTime.ParseExact(t1, StringDecoder.GetMessage(514245),
                                        CultureInfo.InvariantCulture);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(StringDecoder.GetMessage(514262));
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    var t1 = n.InnerText;
                                    // On failure, OrderDate stays at DateTime.MinValue from the
                                    // reset at the top.
                                    licenseInfo.OrderDate = DateTime.ParseExact(t1, StringDecoder.GetMessage(514276),
                                        CultureInfo.InvariantCulture);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(StringDecoder.GetMessage(514312));
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    var t1 = n.InnerText;
                                    // Uses the same format string as BootTime, while ExpiryDate
                                    // below shares the OrderDate format.
                                    licenseInfo.LastAccessDate = DateTime.ParseExact(t1, StringDecoder.GetMessage(514245),
                                        CultureInfo.InvariantCulture);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(StringDecoder.GetMessage(514311));
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    var t1 = n.InnerText;
                                    // A non-matching date leaves ExpiryDate unchanged rather than
                                    // raising an error.
                                    licenseInfo.ExpiryDate = DateTime.ParseExact(t1, StringDecoder.GetMessage(514276),
                                        CultureInfo.InvariantCulture);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(StringDecoder.GetMessage(514350));
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    licenseInfo.Comment = n.InnerText;
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"BootSerial");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    // This and the following integer counters each ignore
                                    // non-numeric text and keep their earlier values.
                                    licenseInfo.BootSerial = int.Parse(n.InnerText);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"BootUp");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    licenseInfo.BootUp = int.Parse(n.InnerText);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"SmsBalance");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    licenseInfo.SmsBalance = int.Parse(n.InnerText);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"SmsDelivered");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    licenseInfo.SmsDelivered = int.Parse(n.InnerText);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"TotalMetricsActivity");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    licenseInfo.TotalMetricsActivity = int.Parse(n.InnerText);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"TotalSessionActivity");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    licenseInfo.TotalSessionActivity = int.Parse(n.InnerText);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(StringDecoder.GetMessage(509488));
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                // InnerXml preserves nested markup of this element as a string.
                                licenseInfo.Data = n.InnerXml;
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(@"LicenseDuration");
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    licenseInfo.LicenseDuration = int.Parse(n.InnerText);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(StringDecoder.GetMessage(509583));
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    // A parse failure keeps the -1 set during the reset.
                                    licenseInfo.MaintenanceDate = int.Parse(n.InnerText);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(StringDecoder.GetMessage(509662));
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    // Code was reset to empty at the start, so it stays empty when
                                    // this element is absent.
                                    licenseInfo.Code = n.InnerText;
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(StringDecoder.GetMessage(509674));
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    licenseInfo.Feature = n.InnerText;
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(StringDecoder.GetMessage(509694));
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    // FloatingSeats and ReleaseCount below both keep their
                                    // previous values when the text is not an integer.
                                    licenseInfo.FloatingSeats = int.Parse(n.InnerText);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(StringDecoder.GetMessage(509702));
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    licenseInfo.ReleaseCount = int.Parse(n.InnerText);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    {
                        var n = lic.SelectSingleNode(StringDecoder.GetMessage(509741));
                        if (n != null)
                        {
                            if (licenseInfo != null)
                            {
                                try
                                {
                                    // CustomData takes the text content only, unlike Data, which
                                    // keeps the inner markup.
                                    licenseInfo.CustomData = n.InnerText;
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The decoded format receives the exception text and the raw results. Fields set
                // before the failure stay in licenseInfo.
                message += string.Format(StringDecoder.GetMessage(509770), LogUtility.ToString(ex), results);
                // Only Success is raised to Error. A Warning set by ResultStatusCode stays a
                // Warning even though the return value is false.
                if (licenseInfo != null && licenseInfo.ReturnStatus == ReturnStatus.Success)
                {
                    licenseInfo.ReturnStatus = ReturnStatus.Error;
                }

                retVal = false;
            }

            // Callers should check both this value and ReturnStatus, because the two can differ,
            // for example after ServerErrorMsg resets the status to Success.
            return retVal;
        }
    }
}
