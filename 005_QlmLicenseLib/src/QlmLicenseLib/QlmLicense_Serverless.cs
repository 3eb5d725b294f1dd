/*
 * Reads an XML response string and copies the values of known child elements of one response
 * element into an ILicenseInfo and a message string. ParseResults first resets a few licenseInfo
 * fields to defaults, strips an encoding declaration when one is detected, and loads the XML with
 * no resolver. It then looks up each child element by a name fetched from StringResourceLookup, in
 * a fixed order where later steps depend on earlier ones: error elements set Status and clear the
 * result, and the summary text appended with the validation code depends on flags gathered from
 * earlier elements. Most numeric and date conversions swallow their own exceptions, while any
 * other exception falls through to an outer catch that appends a formatted error and returns
 * false. licenseInfo may be null, in which case only message and the return value are produced.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml;

namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, IDisposable
{
    /// <summary>
    /// Returns true unless results is empty, an error element is present, a nonzero server error
    /// code is parsed, or an exception reaches the outer catch; licenseInfo is never reassigned,
    /// only its properties are written, so the ref is used as an in/out object holder.
    /// </summary>
    public bool ParseResults(string results, ref ILicenseInfo? licenseInfo, ref string message)
    {
        Encoding? licenseResultEncoding;
        // result starts true and is only ever cleared, so any one failing step makes the whole
        // call return false.
        bool result = true;
        // message is cleared before the empty check, so callers never see text from a previous
        // call, even on the early false return.
        message = string.Empty;

        // An empty or null response returns false before the reset below, so licenseInfo keeps
        // whatever values it held.
        if (string.IsNullOrEmpty(results))
        {
            return false;
        }

        var xmlDoc = new XmlDocument();
        XmlNode? valueNode;

        try
        {
            // These defaults stay in place for any element the response lacks, so callers can
            // detect an absent expiration date by DateTime.MinValue and an absent count by -1;
            // properties not listed here keep their prior values when their elements are missing
            // or fail to convert.
            if (licenseInfo != null)
            {
                licenseInfo.Status = ReturnStatus.Success;
                licenseInfo.ProductName = string.Empty;
                licenseInfo.ExpirationDate = DateTime.MinValue;
                licenseInfo.LicenseCount = -1;
                licenseInfo.EditionType = ELicenseModel.none;
            }

            // With XmlResolver null, LoadXml does not fetch external resources such as DTDs
            // referenced from the response text.
            xmlDoc.XmlResolver = null;
            // When IsXmlDocument reports an XML prolog, RemoveEncoding rewrites the string before
            // it reaches LoadXml, which parses an already-decoded .NET string.
            if (QlmUtil.IsXmlDocument(results, out licenseResultEncoding))
            {
                results = QlmUtil.RemoveEncoding(results);
            }

            xmlDoc.LoadXml(results);
            // Every later lookup is relative to this node; if it is missing, nothing else is read,
            // result stays true, and licenseInfo holds only the defaults set above.
            var responseNode = xmlDoc.SelectSingleNode(StringResourceLookup.GetString(76619));
            if (responseNode != null)
            {
                // The same value goes to licenseInfo.Message and to the message out parameter, and
                // later steps append to or keep this text.
                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(76639));
                if (valueNode != null)
                {
                    if (licenseInfo != null)
                    {
                        licenseInfo.Message = XmlUtil.GetNodeValue(valueNode);
                    }
                    message = XmlUtil.GetNodeValue(valueNode);
                }

                // licenseInfo was set to Success at the top, so a health check value moves Status
                // to Warning; a later error element can still raise it to Error.
                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(76644));

                if (valueNode != null && licenseInfo != null)
                {
                    licenseInfo.HealthCheck = XmlUtil.GetNodeValue(valueNode);
                    if (licenseInfo.Status != ReturnStatus.Error)
                    {
                        licenseInfo.Status = ReturnStatus.Warning;
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(76671));
                if (valueNode != null)
                {
                    if (licenseInfo != null)
                    {
                        licenseInfo.ReturnedLicenseKey = XmlUtil.GetNodeValue(valueNode);
                    }
                }

                // FatalErrorMessage is stored only; it changes neither Status nor the return
                // value.
                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(76484));

                if (valueNode != null && licenseInfo != null)
                {
                    licenseInfo.FatalErrorMessage = XmlUtil.GetNodeValue(valueNode);
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(76495));
                if (valueNode != null)
                {
                    licenseInfo?.StatusResultMessage(XmlUtil.GetNodeValue(valueNode));
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(76511));

                if (valueNode != null && licenseInfo != null)
                {
                    licenseInfo.PartnerReturn = XmlUtil.GetNodeValue(valueNode);
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(76526));

                if (valueNode != null && licenseInfo != null)
                {
                    licenseInfo.LicenseTime = XmlUtil.GetNodeValue(valueNode);
                }

                // An error element appends a prefix string and the error text to message; for
                // example, if message already holds "A", it becomes "A" followed by the prefix and
                // the error text, and result becomes false.
                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(76419));

                if (valueNode != null)
                {
                    message += StringResourceLookup.GetString(76425);
                    message += XmlUtil.GetNodeValue(valueNode);
                    result = false;
                    if (licenseInfo != null)
                    {
                        licenseInfo.ErrorMessage = XmlUtil.GetNodeValue(valueNode);
                        licenseInfo.Status = ReturnStatus.Error;
                    }
                }

                // When this error code element exists, Status is set to Error whatever its value,
                // but result is cleared only when the parsed code is nonzero; a value that fails
                // to convert leaves ServerErrorCode as it was before the call, since the reset
                // above does not touch it.
                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(76443));

                if (valueNode != null)
                {
                    if (licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.ServerErrorCode = (EServerErrorCode)Convert.ToInt32(XmlUtil.GetNodeValue(valueNode));
                        }
                        catch
                        {
                            // ignored
                        }

                        licenseInfo.Status = ReturnStatus.Error;
                        if (licenseInfo.ServerErrorCode != 0)
                        {
                            licenseInfo.Status = ReturnStatus.Error;
                            result = false;
                        }
                    }
                }
                else
                {
                    // Only consulted when the error code element is absent; a conversion failure
                    // maps to NoError, and the Success assignment replaces any Warning or Error
                    // status set by the health check or error element steps.
                    valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(76357));
                    if (valueNode != null && licenseInfo != null)
                    {
                        try
                        {
                            licenseInfo.ServerErrorCode = (EServerErrorCode)Convert.ToInt32(XmlUtil.GetNodeValue(valueNode));
                        }
                        catch
                        {
                            licenseInfo.ServerErrorCode = EServerErrorCode.NoError;
                        }

                        licenseInfo.Status = ReturnStatus.Success;
                    }
                }

                // The license message fills the out message only when no earlier step put text
                // there, so an error or message element takes precedence.
                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(76366));
                if (valueNode != null)
                {
                    if (licenseInfo != null)
                    {
                        licenseInfo.LicenseMessage = XmlUtil.GetNodeValue(valueNode);
                    }

                    if (string.IsNullOrEmpty(message))
                    {
                        message = string.Format(CultureInfo.CurrentCulture, XmlUtil.GetNodeValue(valueNode));
                    }
                }

                // Both this element and the previous one write LicenseMessage, so when both exist
                // this value is the one that remains.
                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(76373));
                if (valueNode != null)
                {
                    if (licenseInfo != null)
                    {
                        licenseInfo.LicenseMessage = XmlUtil.GetNodeValue(valueNode);
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(76396));

                if (valueNode != null && licenseInfo != null)
                {
                    // LicenseUrl takes the node's InnerText directly instead of going through
                    // XmlUtil.GetNodeValue.
                    licenseInfo.LicenseUrl = valueNode.InnerText;
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(76407));

                // Enabled defaults to true for an empty or unparseable value; Convert.ToBoolean
                // accepts "true" or "false" in any case, so "False" gives false while "1" throws
                // and yields true. If the element is absent, Enabled is left unchanged.
                if (valueNode != null && licenseInfo != null)
                {
                    var enabledValue = valueNode.InnerText;
                    if (!string.IsNullOrEmpty(enabledValue))
                    {
                        try
                        {
                            licenseInfo.Enabled = Convert.ToBoolean(enabledValue);
                        }
                        catch
                        {
                            licenseInfo.Enabled = true;
                        }
                    }
                    else
                    {
                        licenseInfo.Enabled = true;
                    }
                }

                // hasDetails records whether any of the validation message, validation error,
                // serial number or a non-default license type is non-empty, and gates the summary
                // appended when the validation code element is read.
                bool hasDetails = false;
                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(76299));

                if (valueNode != null && licenseInfo != null)
                {
                    licenseInfo.ValidationMessage = XmlUtil.GetNodeValue(valueNode);
                    if (!string.IsNullOrEmpty(licenseInfo.ValidationMessage))
                    {
                        hasDetails = true;
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(76311));

                if (valueNode != null && licenseInfo != null)
                {
                    licenseInfo.ValidationErrorMessage = XmlUtil.GetNodeValue(valueNode);
                    if (!string.IsNullOrEmpty(licenseInfo.ValidationErrorMessage))
                    {
                        hasDetails = true;
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(76330));

                if (valueNode != null && licenseInfo != null)
                {
                    // This conversion has no local catch, so a non-numeric value goes to the outer
                    // catch: message gets the formatted error, a Success status becomes Error,
                    // result is false, and every element after this one is skipped.
                    licenseInfo.LicenseLevel = Convert.ToInt32(XmlUtil.GetNodeValue(valueNode));
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(76347));

                if (valueNode != null && licenseInfo != null)
                {
                    licenseInfo.SerialNumber = XmlUtil.GetNodeValue(valueNode);
                    if (!string.IsNullOrEmpty(licenseInfo.SerialNumber))
                    {
                        hasDetails = true;
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75206));

                if (valueNode != null && licenseInfo != null)
                {
                    licenseInfo.LicenseType = XmlUtil.GetNodeValue(valueNode);
                    // The comparison is case-insensitive, so a license type equal to the resource
                    // string in any case does not count as a detail.
                    if (!string.IsNullOrEmpty(licenseInfo.LicenseType) &&
                        string.Compare(licenseInfo.LicenseType, StringResourceLookup.GetString(75216), true) != 0)
                    {
                        hasDetails = true;
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75223));

                // The summary needs both the validation code element and hasDetails; its five
                // format arguments are the key, serial number, the validation error if non-empty
                // or else the validation message, the license type, and Details. LicenseKey and
                // Details are not set by this method, so they carry whatever licenseInfo already
                // held.
                if (valueNode != null && licenseInfo != null)
                {
                    licenseInfo.ValidationCode = XmlUtil.GetNodeValue(valueNode);
                    if (hasDetails)
                    {
                        message += string.Format(DefaultTextProvider.GetText(),
                            licenseInfo.LicenseKey,
                            licenseInfo.SerialNumber,
                            string.IsNullOrEmpty(licenseInfo.ValidationErrorMessage) ? licenseInfo.ValidationMessage : licenseInfo.ValidationErrorMessage,
                            licenseInfo.LicenseType,
                            licenseInfo.Details);
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75229));

                if (valueNode != null && licenseInfo != null)
                {
                    licenseInfo.Region = XmlUtil.GetNodeValue(valueNode);
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75237));

                if (valueNode != null && licenseInfo != null)
                {
                    licenseInfo.StatusText = XmlUtil.GetNodeValue(valueNode);
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75247));

                if (valueNode != null && licenseInfo != null)
                {
                    try
                    {
                        // Enum.Parse is case-sensitive and also accepts numeric strings; a name
                        // that does not match leaves EditionType at none from the reset.
                        licenseInfo.EditionType = (ELicenseModel)Enum.Parse(typeof(ELicenseModel), XmlUtil.GetNodeValue(valueNode));
                    }
                    catch
                    {
                        // ignored
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75258));
                if (valueNode != null && licenseInfo != null)
                {
                    string logItem = string.Empty;
                    try
                    {
                        // When the node carries the named attribute, its value is decoded with
                        // StringConverter.Decode; otherwise the node's own value is used as the
                        // raw data.
                        var attribute = valueNode.Attributes[StringResourceLookup.GetString(75143)];
                        if (attribute == null)
                        {
                            logItem = XmlUtil.GetNodeValue(valueNode);
                        }
                        else
                        {
                            logItem = StringConverter.Decode(attribute.Value);
                        }

                        // FingerPrintData receives a format whose short date pattern is the
                        // class's DateFormat, so dates inside the data are read with that pattern
                        // instead of the current culture's.
                        var formatInfo = new DateTimeFormatInfo();
                        formatInfo.ShortDatePattern = DateFormat;
                        licenseInfo.Data = new FingerPrintData(logItem, formatInfo);
                    }
                    catch (Exception ex)
                    {
                        // A failure here only appends a formatted note with the raw data and the
                        // exception text; it changes neither Status nor result, and logItem is
                        // still empty if the attribute lookup itself threw.
                        message += string.Format(StringResourceLookup.GetString(75146), logItem, ex.Message);
                    }
                }

                // Product code, edition and seats each try a primary element name first and fall
                // back to an alternate name only when the primary is absent.
                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75195));
                if (valueNode == null)
                {
                    valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75088));
                }
                if (valueNode != null && licenseInfo != null)
                {
                    licenseInfo.ProductCode = XmlUtil.GetNodeValue(valueNode);
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75103));
                if (valueNode == null)
                {
                    valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75125));
                }
                if (valueNode != null && licenseInfo != null)
                {
                    licenseInfo.Edition = XmlUtil.GetNodeValue(valueNode);
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75009));
                if (valueNode == null)
                {
                    valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75028));
                }
                if (valueNode != null && licenseInfo != null)
                {
                    // Seats is kept as text; no numeric conversion is done.
                    licenseInfo.Seats = XmlUtil.GetNodeValue(valueNode);
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75041));
                if (valueNode != null && licenseInfo != null)
                {
                    try
                    {
                        // This and the later integer fields swallow conversion errors, leaving the
                        // property at its prior value, since the reset at the top covers only
                        // LicenseCount among them.
                        licenseInfo.RetryCount = Convert.ToInt32(XmlUtil.GetNodeValue(valueNode));
                    }
                    catch
                    {
                        // ignored
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75048));
                if (valueNode != null && licenseInfo != null)
                {
                    try
                    {
                        var licenseInformationLinkExpirationDate = XmlUtil.GetNodeValue(valueNode);
                        // Link and subscription expiration dates share one exact format, while the
                        // expiration and renewal dates share another; with ParseExact and the
                        // invariant culture, any text that does not match its format exactly is
                        // ignored.
                        licenseInfo.LinkExpirationDate = DateTime.ParseExact(licenseInformationLinkExpirationDate, StringResourceLookup.GetString(75061),
                            CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        // ignored
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(74948));
                if (valueNode != null && licenseInfo != null)
                {
                    try
                    {
                        var eDate = XmlUtil.GetNodeValue(valueNode);
                        // A failed parse leaves ExpirationDate at DateTime.MinValue from the
                        // reset, whereas renewal, link and subscription dates keep their previous
                        // values.
                        licenseInfo.ExpirationDate = DateTime.ParseExact(eDate, StringResourceLookup.GetString(74971),
                            CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        // ignored
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(74996));
                if (valueNode != null && licenseInfo != null)
                {
                    try
                    {
                        var subExpirationDate = XmlUtil.GetNodeValue(valueNode);
                        licenseInfo.SubExpirationDate = DateTime.ParseExact(subExpirationDate, StringResourceLookup.GetString(75061),
                            CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        // ignored
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(74913));
                if (valueNode != null && licenseInfo != null)
                {
                    try
                    {
                        var renewalDate = XmlUtil.GetNodeValue(valueNode);
                        licenseInfo.RenewalDate = DateTime.ParseExact(renewalDate, StringResourceLookup.GetString(74971),
                            CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        // ignored
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(74833));
                if (valueNode != null && licenseInfo != null)
                {
                    try
                    {
                        // Tag is a plain string assignment, stored exactly as the node value is
                        // returned.
                        licenseInfo.Tag = XmlUtil.GetNodeValue(valueNode);
                    }
                    catch
                    {
                        // ignored
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(74873));
                if (valueNode != null && licenseInfo != null)
                {
                    try
                    {
                        licenseInfo.UsageCount = Convert.ToInt32(XmlUtil.GetNodeValue(valueNode));
                    }
                    catch
                    {
                        // ignored
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(74755));
                if (valueNode != null && licenseInfo != null)
                {
                    try
                    {
                        licenseInfo.UsageLimit = Convert.ToInt32(XmlUtil.GetNodeValue(valueNode));
                    }
                    catch
                    {
                        // ignored
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(74766));
                if (valueNode != null && licenseInfo != null)
                {
                    try
                    {
                        licenseInfo.Quota = Convert.ToInt32(XmlUtil.GetNodeValue(valueNode));
                    }
                    catch
                    {
                        // ignored
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(74790));
                if (valueNode != null && licenseInfo != null)
                {
                    try
                    {
                        licenseInfo.FeatureCount = Convert.ToInt32(XmlUtil.GetNodeValue(valueNode));
                    }
                    catch
                    {
                        // ignored
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75729));
                if (valueNode != null && licenseInfo != null)
                {
                    try
                    {
                        licenseInfo.ModuleCount = Convert.ToInt32(XmlUtil.GetNodeValue(valueNode));
                    }
                    catch
                    {
                        // ignored
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75741));
                if (valueNode != null && licenseInfo != null)
                {
                    try
                    {
                        licenseInfo.PlanId = Convert.ToInt32(XmlUtil.GetNodeValue(valueNode));
                    }
                    catch
                    {
                        // ignored
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75772));
                if (valueNode != null && licenseInfo != null)
                {
                    // Address, like LicenseUrl, takes InnerText directly.
                    licenseInfo.Address = valueNode.InnerText;
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75679));
                if (valueNode != null && licenseInfo != null)
                {
                    try
                    {
                        licenseInfo.OwnerId = Convert.ToInt32(XmlUtil.GetNodeValue(valueNode));
                    }
                    catch
                    {
                        // ignored
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75700));
                if (valueNode != null && licenseInfo != null)
                {
                    try
                    {
                        // A missing or non-numeric count leaves LicenseCount at the -1 set in the
                        // reset.
                        licenseInfo.LicenseCount = Convert.ToInt32(XmlUtil.GetNodeValue(valueNode));
                    }
                    catch
                    {
                        // ignored
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75599));
                if (valueNode != null && licenseInfo != null)
                {
                    try
                    {
                        // ProductName was reset to empty, so a missing element leaves it empty
                        // rather than holding a previous product's name.
                        licenseInfo.ProductName = XmlUtil.GetNodeValue(valueNode);
                    }
                    catch
                    {
                        // ignored
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75611));
                if (valueNode != null && licenseInfo != null)
                {
                    try
                    {
                        licenseInfo.RegistrationId = XmlUtil.GetNodeValue(valueNode);
                    }
                    catch
                    {
                        // ignored
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75631));
                if (valueNode != null && licenseInfo != null)
                {
                    try
                    {
                        licenseInfo.SupportLevel = Convert.ToInt32(XmlUtil.GetNodeValue(valueNode));
                    }
                    catch
                    {
                        // ignored
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75539));
                if (valueNode != null && licenseInfo != null)
                {
                    try
                    {
                        licenseInfo.AdditionalLicenses = Convert.ToInt32(XmlUtil.GetNodeValue(valueNode));
                    }
                    catch
                    {
                        // ignored
                    }
                }

                valueNode = responseNode.SelectSingleNode(StringResourceLookup.GetString(75568));
                if (valueNode != null && licenseInfo != null)
                {
                    try
                    {
                        licenseInfo.BuildNumber = XmlUtil.GetNodeValue(valueNode);
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
        }
        catch (Exception ex1)
        {
            // The appended text includes the exception message and the whole response string;
            // properties filled before the exception keep their values.
            message += string.Format(StringResourceLookup.GetString(75579), ex1.Message, results);
            // Only a Success status is raised to Error here, so a Warning from the health check
            // step stays Warning even though result is false.
            if (licenseInfo != null && licenseInfo.Status == ReturnStatus.Success)
            {
                licenseInfo.Status = ReturnStatus.Error;
            }
            result = false;
        }


        // result reflects the error element, a nonzero server error code, or an exception; an
        // unparseable date or number alone never makes it false.
        return result;
    }
}
