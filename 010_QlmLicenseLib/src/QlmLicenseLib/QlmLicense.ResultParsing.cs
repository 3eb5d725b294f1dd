/*
 * Reads an XML reply whose root element is LicenseInfo and copies each recognised child element
 * into the caller's ILicenseInfo, while building a human-readable message string. ParseResults
 * first resets a few license fields, then visits the elements in a fixed order. Later elements can
 * overwrite the ReturnCode and ServerErrorCode that earlier ones set, and the text placed in
 * message by Warning, EmailMessage or ErrorCode decides whether the server check date lines are
 * added. Values arrive in three forms: plain text, text passed through Utilities.Base64Decode, or
 * bytes from Convert.FromBase64String passed through Cryptography.Decrypt. Most per-field failures
 * are caught and only appended to message; anything else reaches the outer catch, which marks the
 * result as an error and returns false.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns false when results is null or empty, when an ErrorCode element appears and
        /// licenseInfo is null, when ErrorCode maps to NotAuthorized or Expired, or when an
        /// exception reaches the outer catch; otherwise it returns true. An ErrorCode with any
        /// other value sets ReturnCode to Error but still returns true. licenseInfo may be null:
        /// the XML is still parsed and message is still built, but no fields are stored.
        /// </summary>
        public Boolean ParseResults(string results, ref ILicenseInfo licenseInfo, ref string message)
        {				
            // Receives the encoding reported by Utilities.Encoding; only the returned
            // EncodingFormat is checked below.
            Encoding encoding;
            bool returnValue = true;
            // Cleared before the try block, so on every path the caller sees only text produced by
            // this call.
            message = string.Empty;

            try
            {
                // Empty input returns false before licenseInfo is touched, so its ReturnCode and
                // other fields keep whatever the caller passed in.
                if (String.IsNullOrEmpty(results))
                {
                    returnValue = false;
                    return returnValue;
                }
                // Only these four fields and ReturnCode are reset. Fields such as Key, Name,
                // Warning or the URLs keep their previous values when the reply omits their
                // elements. ExpireDays and ExpireDate are not assigned anywhere else in this
                // method, so they always leave it as -1 and DateTime.MinValue.
                if (licenseInfo != null)
                {
                    // Starting point for the status: EmailMessage can raise it to Warning,
                    // ErrorCode to Error, ServerErrorCode can set it back to Success, and the
                    // outer catch forces Error.
                    licenseInfo.ReturnCode = ReturnStatus.Success;

                    licenseInfo.ExpireDays = -1;
                    licenseInfo.ExpireDate = DateTime.MinValue;
                    licenseInfo.Features = string.Empty;
                    licenseInfo.LicenseModel = ELicenseModel.none;

                }

                XmlDocument doc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external resources such as external
                // DTDs or entities that are referenced by the reply text.
                doc.XmlResolver = null;
                // Utilities.CleanCRLF runs only when Utilities.Encoding does not report Unicode;
                // Unicode input is loaded unchanged.
                if (Utilities.Encoding(results, out encoding) != EncodingFormat.Unicode)
                {
                    results = Utilities.CleanCRLF(results);
                }
                // Malformed XML makes LoadXml throw, which jumps to the outer catch: message gets
                // the error text, ReturnCode becomes Error and the method returns false.
                doc.LoadXml(results);

                XmlNode nLicenseInfo;
                // Looks only for a root element named LicenseInfo. If the root has another name,
                // nothing below runs and the method returns true with ReturnCode still Success.
                nLicenseInfo = doc.SelectSingleNode("LicenseInfo");
                if (nLicenseInfo != null)
                {
                    XmlNode nWarning;
                    nWarning = nLicenseInfo.SelectSingleNode("Warning");
                    if (nWarning != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.Warning = nWarning.InnerText;
                        }
                        // Assignment, not append: the warning replaces any earlier text in
                        // message.
                        message = nWarning.InnerText;
                    }
                    XmlNode nEmailMessage;
                    // An EmailMessage raises the status to Warning, but the check keeps an Error
                    // from being lowered.
                    nEmailMessage = nLicenseInfo.SelectSingleNode("EmailMessage");
                    if (nEmailMessage != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.EmailMessage = nEmailMessage.InnerText;
                            if (licenseInfo.ReturnCode != ReturnStatus.Error)
                            {
                                licenseInfo.ReturnCode = ReturnStatus.Warning;
                            }
                        }
                        // This also overwrites message, so when both Warning and EmailMessage are
                        // present, message holds only the email text, while licenseInfo.Warning
                        // still keeps the warning.
                        message = nEmailMessage.InnerText;
                    }
                    XmlNode nEmailTitle;
                    nEmailTitle = nLicenseInfo.SelectSingleNode("EmailTitle");
                    if (nEmailTitle != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.EmailTitle = nEmailTitle.InnerText;
                        }
                    }
                    XmlNode nFeatures;
                    nFeatures = nLicenseInfo.SelectSingleNode("Features");
                    if (nFeatures != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.Features = nFeatures.InnerText;
                        }
                    }
                    XmlNode nKey;
                    nKey = nLicenseInfo.SelectSingleNode("Key");
                    if (nKey != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.Key = nKey.InnerText;
                        }
                    }
                    XmlNode nName;
                    nName = nLicenseInfo.SelectSingleNode("Name");
                    if (nName != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.Name = nName.InnerText;
                        }
                    }
                    XmlNode nErrorCode;
                    nErrorCode = nLicenseInfo.SelectSingleNode("ErrorCode");
                    if (nErrorCode != null)
                    {
                        // Appended to whatever Warning or EmailMessage left. For example, a
                        // warning "Key invalid" with ErrorCode "Expired" gives "Key invalid - Code
                        // Expired". With neither present, message starts with the leading space.
                        message += " - Code " + nErrorCode.InnerText;
                        if (licenseInfo == null)
                        {
                            // Without a licenseInfo there is no place to record the code, so any
                            // ErrorCode makes the call fail.
                            returnValue = false;
                        } else
                        {
                            // This conversion is not wrapped in its own try, so if it throws, the
                            // outer catch takes over and none of the later elements are read.
                            licenseInfo.ServerErrorCode = (EServerErrorCode)Utilities.StringToEnum(typeof(EServerErrorCode), nErrorCode.InnerText);
                            // Every ErrorCode sets Error, but only NotAuthorized and Expired also
                            // make the method return false.
                            licenseInfo.ReturnCode = ReturnStatus.Error;
                            if (licenseInfo.ServerErrorCode == EServerErrorCode.NotAuthorized)
                            {
                                licenseInfo.ReturnCode = ReturnStatus.Error; returnValue = false;
                            }
                            if (licenseInfo.ServerErrorCode == EServerErrorCode.Expired)
                            {
                                licenseInfo.ReturnCode = ReturnStatus.Error; returnValue = false;
                            }
                        }
                    }
                    XmlNode nServerErrorCode;
                    nServerErrorCode = nLicenseInfo.SelectSingleNode("ServerErrorCode");
                    // Skipped once returnValue is false, so after NotAuthorized or Expired the
                    // Error status stands. Otherwise it replaces the code from ErrorCode and sets
                    // ReturnCode to Success. For example, an ErrorCode of another value followed
                    // by a ServerErrorCode leaves ReturnCode at Success, and it also clears a
                    // Warning set by EmailMessage.
                    if (returnValue && nServerErrorCode != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                licenseInfo.ServerErrorCode = (EServerErrorCode)Utilities.StringToEnum(typeof(EServerErrorCode), nServerErrorCode.InnerText);
                                licenseInfo.ReturnCode = ReturnStatus.Success;
                            }
                            catch
                            {
                                // When the conversion fails, only the code falls back to NoError;
                                // ReturnCode keeps the value it had before this element.
                                licenseInfo.ServerErrorCode = EServerErrorCode.NoError;
                            }
                        }
                    }

                    XmlNode nServerCheckDate;
                    nServerCheckDate = nLicenseInfo.SelectSingleNode("ServerCheckDate");
                    if (nServerCheckDate != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.ServerCheckDate = nServerCheckDate.InnerText;
                        }
                        // The date line is used only while message is still empty, so any Warning,
                        // EmailMessage or ErrorCode text takes precedence over it.
                        if (message.EmptyString())
                        {
                            message = Strings.ServerCheckDate + " " + nServerCheckDate.InnerText + Environment.NewLine;
                        }
                    }
                    XmlNode nServerCheckDateUTC;
                    nServerCheckDateUTC = nLicenseInfo.SelectSingleNode("ServerCheckDateUTC");
                    if (nServerCheckDateUTC != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.ServerCheckDateUTC = nServerCheckDateUTC.InnerText;
                        }
                        // The ServerCheckDate branch above fills message, so this UTC line is
                        // added only when that element is absent and nothing earlier wrote to
                        // message.
                        if (message.EmptyString())
                        {
                            message = Strings.ServerCheckDateUTC + " " + nServerCheckDateUTC.InnerText + Environment.NewLine;
                        }
                    }
                    XmlNode nServerUnlockKey;
                    nServerUnlockKey = nLicenseInfo.SelectSingleNode("ServerUnlockKey");
                    if (nServerUnlockKey != null)
                    {
                        if (licenseInfo != null)
                        {

                            try
                            {
                                // bool.Parse accepts only "True" or "False", ignoring case and
                                // surrounding whitespace; any other text, such as "1", throws and
                                // falls back to true.
                                licenseInfo.ServerUnlockKey = bool.Parse(nServerUnlockKey.InnerText);
                            }
                            catch (Exception)
                            {
                                licenseInfo.ServerUnlockKey = true;
                            }

                        }
                    }

                    XmlNode nExpirationDate;
                    nExpirationDate = nLicenseInfo.SelectSingleNode("ExpirationDate");
                    if (nExpirationDate != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.ExpirationDate = nExpirationDate.InnerText;
                        }
                    }
                    XmlNode nExpirationDateUTC;
                    nExpirationDateUTC = nLicenseInfo.SelectSingleNode("ExpirationDateUTC");
                    if (nExpirationDateUTC != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.ExpirationDateUTC = nExpirationDateUTC.InnerText;
                        }
                    }
                    XmlNode nExpirationDays;
                    nExpirationDays = nLicenseInfo.SelectSingleNode("ExpirationDays");
                    if (nExpirationDays != null)
                    {
                        if (licenseInfo != null)
                        {
                            // Unlike the timer values below, this int.Parse has no local catch.
                            // Text such as "abc" reaches the outer catch, which marks the result
                            // as an error and skips every element after this one, including
                            // LicenseModel and the URLs.
                            licenseInfo.ExpirationDays = int.Parse(nExpirationDays.InnerText);
                        }
                    }
                    XmlNode nLatestVersion;
                    nLatestVersion = nLicenseInfo.SelectSingleNode("LatestVersion");
                    if (nLatestVersion != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.LatestVersion = nLatestVersion.InnerText;
                        }
                    }
                    XmlNode nLicenseModel;
                    nLicenseModel = nLicenseInfo.SelectSingleNode("LicenseModel");
                    if (nLicenseModel != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                // An unknown model name is ignored, so LicenseModel keeps the none
                                // value set at the start.
                                licenseInfo.LicenseModel = (ELicenseModel)Utilities.StringToEnum(typeof(ELicenseModel), nLicenseModel.InnerText);
                            }
                            catch
                            {
                            }
                        }
                    }
                    XmlNode nJSON;
                    nJSON = nLicenseInfo.SelectSingleNode("JsonValidResult");
                    if (nJSON == null)
                    {
                        nJSON = nLicenseInfo.SelectSingleNode("JsonValidResult");
                    }
                    if (nJSON != null)
                    {
                        if (licenseInfo != null)
                        {
                            string s = string.Empty;
                            try
                            {
                                // Takes the first property of the outer object, then that
                                // property's value, then the first child of that value. For
                                // {"a":{"b":"..."}} the result is property b, whose value is
                                // URL-unescaped and deserialized. If that child is not a
                                // JProperty, the whole InnerText is deserialized instead. An empty
                                // object or a plain value at the second level makes one of the
                                // First calls throw, which is caught below.
                                var x = ((((JObject)JObject.Parse(nJSON.InnerText)).First<JToken>()).First()).First() as JProperty;
                                if (x == null)
                                {
                                    s = nJSON.InnerText;
                                }
                                else
                                {
                                    s = Uri.UnescapeDataString(x.Value.ToString());
                                }
                                // Date strings inside the JSON are read with the month-day-year
                                // pattern, using hyphens, a space and 24-hour time.
                                var dateConverter = new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "MM-dd-yyyy HH:mm:ss" };
                                licenseInfo.JsonValidResult = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonValidResult>(s, dateConverter);
                            }
                            catch (System.Exception ex)
                            {
                                // If parsing failed before s was assigned, the message shows an
                                // empty value for the JSON text. JsonValidResult keeps its
                                // previous value.
                                message += String.Format(Strings.Error_ParsingJSON, s, Utilities.ExceptionMessageDetails(ex));
                            }
                        }
                    }
                    XmlNode nExpirationDateHuman;
                    nExpirationDateHuman = nLicenseInfo.SelectSingleNode("ExpirationDateHuman");
                    if (nExpirationDateHuman == null)
                    {
                        nExpirationDateHuman = nLicenseInfo.SelectSingleNode("ExpirationDateHuman");
                    }
                    if (nExpirationDateHuman != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.ExpirationDateHuman = nExpirationDateHuman.InnerText;
                        }
                    }
                    XmlNode nCountryID;
                    nCountryID = nLicenseInfo.SelectSingleNode("CountryID");
                    if (nCountryID == null)
                    {
                        nCountryID = nLicenseInfo.SelectSingleNode("CountryID");
                    }
                    if (nCountryID != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.CountryID = nCountryID.InnerText;
                        }
                    }
                    XmlNode nCountryIDHuman;
                    nCountryIDHuman = nLicenseInfo.SelectSingleNode("CountryIDHuman");
                    if (nCountryIDHuman == null)
                    {
                        nCountryIDHuman = nLicenseInfo.SelectSingleNode("CountryIDHuman");
                    }
                    if (nCountryIDHuman != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.CountryIDHuman = nCountryIDHuman.InnerText;
                        }
                    }
                    XmlNode nExpirationDateUTCHuman;
                    nExpirationDateUTCHuman = nLicenseInfo.SelectSingleNode("ExpirationDateUTCHuman");
                    if (nExpirationDateUTCHuman == null)
                    {
                        nExpirationDateUTCHuman = nLicenseInfo.SelectSingleNode("ExpirationDateUTCHuman");
                    }
                    if (nExpirationDateUTCHuman != null)
                    {
                        if (licenseInfo != null)
                        {
                            licenseInfo.ExpirationDateUTCHuman = nExpirationDateUTCHuman.InnerText;
                        }
                    }
                    XmlNode nLocationIP;
                    nLocationIP = nLicenseInfo.SelectSingleNode("LocationIP");
                    if (nLocationIP != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                // Two decoding layers: Utilities.Base64Decode on the element text,
                                // then Convert.FromBase64String on that result, and the bytes are
                                // passed to Cryptography.Decrypt with the shared
                                // Consts.SecurityAdditionalString.
                                string v = Utilities.Base64Decode(nLocationIP.InnerText);
                                licenseInfo.LocationIP = Cryptography.Decrypt(Convert.FromBase64String(v), false, Consts.SecurityAdditionalString);
                            }
                            catch (System.Exception ex)
                            {
                                // The error text shows the output of Utilities.Base64Decode. If
                                // that call itself was what threw, calling it again here throws
                                // again and the exception reaches the outer catch.
                                message += String.Format(Strings.Error_ParsingXML, Utilities.Base64Decode(nLocationIP.InnerText), Utilities.ExceptionMessageDetails(ex));
                            }
                        }
                    }
                    XmlNode nLatestVersionUrl;
                    nLatestVersionUrl = nLicenseInfo.SelectSingleNode("LatestVersionUrl");
                    if (nLatestVersionUrl != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                // Unlike LocationIP and the other URLs, the element text goes
                                // straight to Convert.FromBase64String with no
                                // Utilities.Base64Decode step first.
                                string s = Cryptography.Decrypt(Convert.FromBase64String(nLatestVersionUrl.InnerText), false, Consts.SecurityAdditionalString);
                                // new Uri throws for text that is not an absolute URI. That error
                                // is caught below, and LatestVersionUrl keeps its previous value.
                                licenseInfo.LatestVersionUrl = new Uri(s);
                            }
                            catch (System.Exception ex)
                            {
                                message += String.Format(Strings.Error_ParsingUri, Utilities.Base64Decode(nLatestVersionUrl.InnerText), Utilities.ExceptionMessageDetails(ex));
                            }
                        }
                    }
                    XmlNode nActivationUrl;
                    nActivationUrl = nLicenseInfo.SelectSingleNode("ActivationUrl");
                    if (nActivationUrl != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                string v = Utilities.Base64Decode(nActivationUrl.InnerText);
                                // Same two-layer decode and decrypt as LocationIP; the decrypted
                                // text must be an absolute URI, or the failure is only appended to
                                // message.
                                licenseInfo.ActivationUrl = new Uri(Cryptography.Decrypt(Convert.FromBase64String(v), false, Consts.SecurityAdditionalString));
                            }
                            catch (System.Exception ex)
                            {
                                message += String.Format(Strings.Error_ParsingUri, Utilities.Base64Decode(nActivationUrl.InnerText), Utilities.ExceptionMessageDetails(ex));
                            }
                        }
                    }
                    XmlNode nCompanyUrl;
                    nCompanyUrl = nLicenseInfo.SelectSingleNode("CompanyUrl");
                    if (nCompanyUrl != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                string v = Utilities.Base64Decode(nCompanyUrl.InnerText);
                                // Same decode, decrypt and Uri steps as ActivationUrl; a failure
                                // leaves CompanyUrl unchanged.
                                licenseInfo.CompanyUrl = new Uri(Cryptography.Decrypt(Convert.FromBase64String(v), false, Consts.SecurityAdditionalString));
                            }
                            catch (System.Exception ex)
                            {
                                message += String.Format(Strings.Error_ParsingUri, Utilities.Base64Decode(nCompanyUrl.InnerText), Utilities.ExceptionMessageDetails(ex));
                            }
                        }
                    }
                    XmlNode nProvisionUrl;
                    nProvisionUrl = nLicenseInfo.SelectSingleNode("ProvisionUrl");
                    if (nProvisionUrl != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                string v = Utilities.Base64Decode(nProvisionUrl.InnerText);
                                // Same decode, decrypt and Uri steps as ActivationUrl; a failure
                                // leaves ProvisionUrl unchanged.
                                licenseInfo.ProvisionUrl = new Uri(Cryptography.Decrypt(Convert.FromBase64String(v), false, Consts.SecurityAdditionalString));
                            }
                            catch (System.Exception ex)
                            {
                                message += String.Format(Strings.Error_ParsingUri, Utilities.Base64Decode(nProvisionUrl.InnerText), Utilities.ExceptionMessageDetails(ex));
                            }
                        }
                    }
                    XmlNode nLicenseResultsURL;
                    nLicenseResultsURL = nLicenseInfo.SelectSingleNode("LicenseResultsUrl");
                    if (nLicenseResultsURL != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                string v = Utilities.Base64Decode(nLicenseResultsURL.InnerText);
                                // The element name uses "Url", while the property name uses "URL";
                                // the same decode, decrypt and Uri steps apply.
                                licenseInfo.LicenseResultsURL = new Uri(Cryptography.Decrypt(Convert.FromBase64String(v), false, Consts.SecurityAdditionalString));
                            }
                            catch (System.Exception ex)
                            {
                                message += String.Format(Strings.Error_ParsingUri, Utilities.Base64Decode(nLicenseResultsURL.InnerText), Utilities.ExceptionMessageDetails(ex));
                            }
                        }
                    }
                    XmlNode nLicenseCreatedOn;
                    nLicenseCreatedOn = nLicenseInfo.SelectSingleNode("LicenseCreatedOn");
                    if (nLicenseCreatedOn != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                // The creation date is converted from the raw element text, while
                                // LicenseUpdatedOn and ServerDateUTC below first pass through
                                // Utilities.Base64Decode. Invariant format info keeps the
                                // conversion independent of the machine's culture.
                                licenseInfo.LicenseCreatedOnUTC = nLicenseCreatedOn.InnerText.ToDateTime(DateTimeFormatInfo.InvariantInfo);
                            }
                            catch (System.Exception ex)
                            {
                                message += String.Format(Strings.Error_ParsingDate, Utilities.Base64Decode(nLicenseCreatedOn.InnerText), Utilities.ExceptionMessageDetails(ex));
                            }
                        }
                    }
                    XmlNode nLicenseUpdatedOn;
                    nLicenseUpdatedOn = nLicenseInfo.SelectSingleNode("LicenseUpdatedOn");
                    if (nLicenseUpdatedOn != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                string s = Utilities.Base64Decode(nLicenseUpdatedOn.InnerText);
                                // Decoded first, then converted with invariant format info; on
                                // failure the error is appended and LicenseUpdatedOnUTC keeps its
                                // previous value.
                                licenseInfo.LicenseUpdatedOnUTC = s.ToDateTime(DateTimeFormatInfo.InvariantInfo);
                            }
                            catch (System.Exception ex)
                            {
                                message += String.Format(Strings.Error_ParsingDate, Utilities.Base64Decode(nLicenseUpdatedOn.InnerText), Utilities.ExceptionMessageDetails(ex));
                            }
                        }
                    }
                    XmlNode nServerDateUTC;
                    nServerDateUTC = nLicenseInfo.SelectSingleNode("ServerDateUTC");
                    if (nServerDateUTC != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                string s = Utilities.Base64Decode(nServerDateUTC.InnerText);
                                // Same decode-then-convert steps as LicenseUpdatedOn.
                                licenseInfo.ServerDateUTC = s.ToDateTime(DateTimeFormatInfo.InvariantInfo);
                            }
                            catch (System.Exception ex)
                            {
                                message += String.Format(Strings.Error_ParsingDate, Utilities.Base64Decode(nServerDateUTC.InnerText), Utilities.ExceptionMessageDetails(ex));
                            }
                        }
                    }
                    XmlNode nTimerIntervalServer;
                    nTimerIntervalServer = nLicenseInfo.SelectSingleNode("TimerIntervalServer");
                    if (nTimerIntervalServer != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                // int.Parse throws FormatException for non-numeric text and
                                // OverflowException for values beyond Int32, such as
                                // "99999999999". Both are caught here, so the interval keeps its
                                // previous value and parsing continues.
                                licenseInfo.TimerIntervalServer = int.Parse(Utilities.Base64Decode(nTimerIntervalServer.InnerText));
                            }
                            catch (System.Exception ex)
                            {
                                message += String.Format(Strings.Error_ParsingInt, Utilities.Base64Decode(nTimerIntervalServer.InnerText), Utilities.ExceptionMessageDetails(ex));
                            }
                        }
                    }
                    XmlNode nTimerIntervalFloating;
                    nTimerIntervalFloating = nLicenseInfo.SelectSingleNode("TimerIntervalFloating");
                    if (nTimerIntervalFloating != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                // Same decode-and-parse steps as TimerIntervalServer.
                                licenseInfo.TimerIntervalFloating = int.Parse(Utilities.Base64Decode(nTimerIntervalFloating.InnerText));
                            }
                            catch (System.Exception ex)
                            {
                                message += String.Format(Strings.Error_ParsingInt, Utilities.Base64Decode(nTimerIntervalFloating.InnerText), Utilities.ExceptionMessageDetails(ex));
                            }
                        }
                    }
                    XmlNode nTimerIntervalFloatingRandomMax;
                    nTimerIntervalFloatingRandomMax = nLicenseInfo.SelectSingleNode("TimerIntervalFloatingRandomMax");
                    if (nTimerIntervalFloatingRandomMax != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                // Max and Min are read independently; nothing here checks that Min
                                // does not exceed Max.
                                licenseInfo.TimerIntervalFloatingRandomMax = int.Parse(Utilities.Base64Decode(nTimerIntervalFloatingRandomMax.InnerText));
                            }
                            catch (System.Exception ex)
                            {
                                message += String.Format(Strings.Error_ParsingInt, Utilities.Base64Decode(nTimerIntervalFloatingRandomMax.InnerText), Utilities.ExceptionMessageDetails(ex));
                            }
                        }
                    }
                    XmlNode nTimerIntervalFloatingRandomMin;
                    nTimerIntervalFloatingRandomMin = nLicenseInfo.SelectSingleNode("TimerIntervalFloatingRandomMin");
                    if (nTimerIntervalFloatingRandomMin != null)
                    {
                        if (licenseInfo != null)
                        {
                            try
                            {
                                // Same decode-and-parse steps as the other timer values; a failure
                                // leaves the previous minimum in place.
                                licenseInfo.TimerIntervalFloatingRandomMin = int.Parse(Utilities.Base64Decode(nTimerIntervalFloatingRandomMin.InnerText));
                            }
                            catch (System.Exception ex)
                            {
                                message += String.Format(Strings.Error_ParsingInt, Utilities.Base64Decode(nTimerIntervalFloatingRandomMin.InnerText), Utilities.ExceptionMessageDetails(ex));
                            }
                        }
                    }



                }
            }
            catch (System.Exception ex)
            {
                // The appended text includes the exception details and the full results string.
                // Fields stored before the failure stay set on licenseInfo.
                message += String.Format(Strings.Error_ParsingResults, Utilities.ExceptionMessageDetails(ex), results);
                if (licenseInfo != null)
                {
                    // Any unexpected failure forces the Error status, even if an earlier element
                    // had set Success or Warning.
                    if (licenseInfo.ReturnCode != ReturnStatus.Error)
                    {
                        licenseInfo.ReturnCode = ReturnStatus.Error;
                    }
                }
                returnValue = false;
            }

            // When no element set it to false and no exception reached the outer catch, this is
            // the true value set at the start, even if field-level errors were added to message.
            return returnValue;
        }

    }
}
