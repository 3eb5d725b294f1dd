/*
 * Extension methods on QlmLicense, each wrapping one web-service call. Every method passes four
 * things to ServiceInvoker2.ProcessRequest: the instance, the service URL, an operation name
 * fetched from StringResourceLookup, and zero or more name/value pairs whose names also come from
 * resource IDs. It then returns the XML string it gets back. Three methods also hand that reply to
 * a parser that fills a ref out-value (bytes, string or int) and may rewrite the reply before it
 * is returned. The class keeps no state of its own between calls.
 */
using System.Text;
using QlmLicenseLib;

namespace QlmLicenseLib;

public static partial class ElementPredicates
{
    /// <summary>
    /// Sends eVersion and the raw emailTemplates bytes as two named pairs. No encoding or size
    /// check happens here, so the array goes to ProcessRequest exactly as the caller passed it.
    /// </summary>
    public static string UploadEmailTemplates(this QlmLicense instance, string webServiceUrl, string eVersion, byte[] emailTemplates)
    {
        var xmlResponse = ServiceInvoker2.ProcessRequest(instance, webServiceUrl,
                                                  StringResourceLookup.GetString(80840),
                                                  (StringResourceLookup.GetString(80863), eVersion),
                                                  (StringResourceLookup.GetString(80870), emailTemplates));

        return xmlResponse;
    }

    public static string DownloadEmailTemplates(this QlmLicense instance, string webServiceUrl, string eVersion, ref byte[] emailTemplates)
    {
        var xmlResponse = ServiceInvoker2.ProcessRequest(instance, webServiceUrl,
                                                  StringResourceLookup.GetString(80772),
                                                  (StringResourceLookup.GetString(80797), eVersion));

        // Both emailTemplates and xmlResponse go by ref. The caller's array is replaced only
        // through ExtractBinaryContent, and the string returned is whatever the parser leaves in
        // xmlResponse, not necessarily the raw reply.
        ByteResultParser.ExtractBinaryContent(xmlResponse, StringResourceLookup.GetString(80887), ref emailTemplates, ref xmlResponse);

        return xmlResponse;
    }

    public static string DownloadEmailTemplatesNames(this QlmLicense instance, string webServiceUrl, string eVersion, ref string emailTemplatesNames)
    {
        var xmlResponse = ServiceInvoker2.ProcessRequest(instance, webServiceUrl,
                                                  StringResourceLookup.GetString(80824),
                                                  (StringResourceLookup.GetString(80724), eVersion));

        ResultResponseParser.ExtractContent(xmlResponse, StringResourceLookup.GetString(80804), ref emailTemplatesNames, ref xmlResponse);

        return xmlResponse;
    }

    /// <summary>
    /// The three pairs are built in the same order as the method's arguments; eEmail,
    /// emailTemplateName and activationKey are forwarded unchanged, so null or empty values reach
    /// ProcessRequest as given.
    /// </summary>
    public static string SendMail(this QlmLicense instance, string webServiceUrl, string eEmail, string emailTemplateName, string activationKey)
    {
        var xmlResponse = ServiceInvoker2.ProcessRequest(instance, webServiceUrl,
                                                  StringResourceLookup.GetString(80735),
                                                  (StringResourceLookup.GetString(80742), eEmail),
                                                  (StringResourceLookup.GetString(80751), emailTemplateName),
                                                  (StringResourceLookup.GetString(80641), activationKey));

        return xmlResponse;
    }

    public static string MobileAppResetSessions(this QlmLicense instance, string webServiceUrl, string eUserName)
    {
        var xmlResponse = ServiceInvoker2.ProcessRequest(instance, webServiceUrl,
                                                  StringResourceLookup.GetString(80655),
                                                  (StringResourceLookup.GetString(80676), eUserName));

        return xmlResponse;
    }

    /// <summary>
    /// ProcessRequest accepts mixed value types across the methods (string, int, byte[]); here
    /// repairOptions is passed as an int, not converted to text first.
    /// </summary>
    public static string UpgradeDatabaseEx(this QlmLicense instance, string webServiceUrl, string qlmVersion, int repairOptions)
    {
        var xmlResponse = ServiceInvoker2.ProcessRequest(instance, webServiceUrl,
                                                  StringResourceLookup.GetString(80686),
                                                  (StringResourceLookup.GetString(80576), qlmVersion),
                                                  (StringResourceLookup.GetString(80589), repairOptions));

        return xmlResponse;
    }

    /// <summary>
    /// The filter string is forwarded without checks; what an empty or null filter matches is
    /// decided past this call, not here.
    /// </summary>
    public static string DeleteActivationAttempts(this QlmLicense instance, string webServiceUrl, string eFilter)
    {
        var xmlResponse = ServiceInvoker2.ProcessRequest(instance, webServiceUrl,
                                                  StringResourceLookup.GetString(80603),
                                                  (StringResourceLookup.GetString(80626), eFilter));

        return xmlResponse;
    }

    /// <summary>
    /// Takes a single identifier string instead of a filter; eID is sent as is, with no parsing or
    /// range check.
    /// </summary>
    public static string DeleteActivationAttempt(this QlmLicense instance, string webServiceUrl, string eID)
    {
        var xmlResponse = ServiceInvoker2.ProcessRequest(instance, webServiceUrl,
                                                  StringResourceLookup.GetString(80634),
                                                  (StringResourceLookup.GetString(80530), eID));

        return xmlResponse;
    }

    /// <summary>
    /// Same one-pair shape as DeleteActivationAttempts, differing only in the operation and
    /// parameter resource IDs.
    /// </summary>
    public static string DeleteEvents(this QlmLicense instance, string webServiceUrl, string eFilter)
    {
        var xmlResponse = ServiceInvoker2.ProcessRequest(instance, webServiceUrl,
                                                  StringResourceLookup.GetString(80534),
                                                  (StringResourceLookup.GetString(80549), eFilter));

        return xmlResponse;
    }

    /// <summary>
    /// Same one-pair shape again; only the resource IDs for operation and parameter name change.
    /// </summary>
    public static string DeleteAuditTrail(this QlmLicense instance, string webServiceUrl, string eFilter)
    {
        var xmlResponse = ServiceInvoker2.ProcessRequest(instance, webServiceUrl,
                                                  StringResourceLookup.GetString(80557),
                                                  (StringResourceLookup.GetString(80572), eFilter));

        return xmlResponse;
    }

    /// <summary>
    /// Four pairs in argument order, with eventID sent as an int last; none of the strings are
    /// checked or trimmed before sending.
    /// </summary>
    public static string LogToAuditTrail(this QlmLicense instance, string webServiceUrl, string eEventCategory, string eventDescription, string eventOwner, int eventID)
    {
        var xmlResponse = ServiceInvoker2.ProcessRequest(instance, webServiceUrl,
                                                  StringResourceLookup.GetString(80452),
                                                  (StringResourceLookup.GetString(80468), eEventCategory),
                                                  (StringResourceLookup.GetString(80485), eventDescription),
                                                  (StringResourceLookup.GetString(80500), eventOwner),
                                                  (StringResourceLookup.GetString(80385), eventID));

        return xmlResponse;
    }

    /// <summary>
    /// Sends only the operation name, with no pairs, so the request depends only on the instance
    /// and the URL.
    /// </summary>
    public static string ValidateDbConnection(this QlmLicense instance, string webServiceUrl)
    {
        var xmlResponse = ServiceInvoker2.ProcessRequest(instance, webServiceUrl,
                                                  StringResourceLookup.GetString(80393));

        return xmlResponse;
    }

    /// <summary>
    /// Another parameterless call; it differs from ValidateDbConnection only in the operation
    /// resource ID.
    /// </summary>
    public static string ValidateProductsXml(this QlmLicense instance, string webServiceUrl)
    {
        var xmlResponse = ServiceInvoker2.ProcessRequest(instance, webServiceUrl,
                                                  StringResourceLookup.GetString(80412));

        return xmlResponse;
    }

    /// <summary>
    /// Both key strings travel as ordinary named pairs, in the same way as every other parameter in
    /// this class.
    /// </summary>
    public static string ValidateEncryption(this QlmLicense instance, string webServiceUrl, string eCommunicationEncryptionKey, string eAdminEncryptionKey)
    {
        var xmlResponse = ServiceInvoker2.ProcessRequest(instance, webServiceUrl,
                                                  StringResourceLookup.GetString(80432),
                                                  (StringResourceLookup.GetString(79301), eCommunicationEncryptionKey),
                                                  (StringResourceLookup.GetString(79329), eAdminEncryptionKey));

        return xmlResponse;
    }

    public static string GetNumberOfPortalCALs(this QlmLicense instance, string webServiceUrl, string eRequestor, ref int numberOfPortalCALs)
    {
        var xmlResponse = ServiceInvoker2.ProcessRequest(instance, webServiceUrl,
                                                  StringResourceLookup.GetString(79349),
                                                  (StringResourceLookup.GetString(79243), eRequestor));

        // IntResultParser writes the parsed count into numberOfPortalCALs and may replace
        // xmlResponse, so callers should read both the ref int and the returned string.
        IntResultParser.ExtractContent(xmlResponse, StringResourceLookup.GetString(79252), ref numberOfPortalCALs, ref xmlResponse);

        return xmlResponse;
    }
}
