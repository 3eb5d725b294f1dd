/*
 * Exposes server-maintenance operations of the license web service as extension methods on
 * QlmLicense. Each public method passes the instance, the base URL, a fixed endpoint path and a
 * set of name/value pairs to ServiceCaller.InvokeWebServiceEx, and returns the response string.
 * The two download methods then hand that response to a helper that pulls one named field into the
 * caller's ref argument and may rewrite the response itself. A private helper builds an
 * ILicenseInfo from an XML element. No state is kept between calls beyond what the passed
 * QlmLicense instance carries.
 */
using System;
using System.Xml.Linq;

namespace QlmLicenseLib;

public static partial class QlmLicenseWebServiceExtensions
{
    /// <summary>
    /// Returns null when the element is null; otherwise it returns a fresh ILicenseInfo where only
    /// the four values actually found in the XML are set. Values that are not found keep whatever
    /// defaults LicenseInfoFactory gives them.
    /// </summary>
    private static ILicenseInfo ParseLicenseInfo(XElement? licenseInfoXElement)
    {
        ILicenseInfo result;

        // A null element gives a null result rather than an empty ILicenseInfo, so callers have to
        // check for null before using the value.
        if (licenseInfoXElement == null)
        {
            result = null;
        }
        else
        {
            var licenseInfo = LicenseInfoFactory.CreateLicenseInfo();

            // Each lookup passes FindElement a two-name array under the same root, and its result
            // is null-checked before use. For example, XML with Init and Product data but no
            // License or Period data leads to only SetInit and SetProduct being called.
            var initElement = XmlElementFinder.FindElement(licenseInfoXElement, new[]
                                                                                {
                                                                                    "Init",
                                                                                    "Error"
                                                                                });

            var initAvailable = initElement is not null;

            // Skipping the setter when the element is missing stops ElementToString from being
            // called on null, and keeps the default value in place.
            if (initAvailable)
            {
                LicenseActivationWriter.SetInit(licenseInfo, XmlValueReader.ElementToString(initElement));
            }

            // The element found here is passed to SetLicense on LicenseExpiryWriter, although the
            // variable is named licenseError. The code uses the element's text as the license
            // value.
            var licenseError = XmlElementFinder.FindElement(licenseInfoXElement, new[]
                                                                                 {
                                                                                     "License",
                                                                                     "Error"
                                                                                 });

            if (licenseError is not null) LicenseExpiryWriter.SetLicense(licenseInfo, XmlValueReader.ElementToString(licenseError));

            var productError = XmlElementFinder.FindElement(licenseInfoXElement, new[]
                                                                                 {
                                                                                     "Product",
                                                                                     "Error"
                                                                                 });

            // The product value is written only when its element exists, so a response without it
            // leaves the product on the licenseInfo untouched.
            if (productError is not null) LicenseProductWriter.SetProduct(licenseInfo, XmlValueReader.ElementToString(productError));

            var periodError = XmlElementFinder.FindElement(licenseInfoXElement, new[]
                                                                                {
                                                                                    "Period",
                                                                                    "Error"
                                                                                });

            // The period value is set through LicenseOwnerWriter.SetPeriod. The writer classes are
            // chosen separately for each field, so the class name does not show which field a call
            // sets.
            if (periodError is not null) LicenseOwnerWriter.SetPeriod(licenseInfo, XmlValueReader.ElementToString(periodError));

            result = licenseInfo;
        }

        return result;
    }

    /// <summary>
    /// Sends the template bytes under EEMAILTEMPLATES with the version under EVERSION, both boxed
    /// as object because the pair array holds (string, object) tuples. The server's reply is
    /// returned unchanged.
    /// </summary>
    public static string UploadEmailTemplates(this QlmLicense instance, string webServiceUrl, string eVersion
      , byte[] emailTemplates
    )
    {
        string res;
        res = ServiceCaller.InvokeWebServiceEx(instance, webServiceUrl, "/UploadEmailTemplates.asp", new[]
                                                                                        {
                                                                                            ("EVERSION", (object) eVersion)
                                                                                          , ("EEMAILTEMPLATES", (object) emailTemplates)
                                                                                        }
                                        );

        return res;
    }

    public static string DownloadEmailTemplates(this QlmLicense instance, string webServiceUrl, string eVersion
      , ref byte[] emailTemplates
    )
    {
        string res, lRes;
        res = ServiceCaller.InvokeWebServiceEx(instance, webServiceUrl, "/DownloadEmailTemplates.asp", new[]
                                                                                         {
                                                                                             ("EVERSION", (object) eVersion)
                                                                                         }
                                        );

        // res is passed both as the source and as a ref target. After this call, res may hold a
        // different string than the raw reply, and the decoded bytes are written into
        // emailTemplates.
        DataSetDecompressor.GetHexDataFromString(res, "EEMAILTEMPLATES", ref emailTemplates, ref res);

        // The value returned is res as it stands after the extraction helper, not the raw service
        // reply.
        lRes = res;

        return lRes;
    }

    public static string DownloadEmailTemplatesNames(this QlmLicense instance, string webServiceUrl, string eVersion
      , ref string emailTemplatesNames
    )
    {
        string res, lRes;
        res = ServiceCaller.InvokeWebServiceEx(instance, webServiceUrl, "/DownloadEmailTemplatesNames.asp", new[]
                                                                                              {
                                                                                                  ("EVERSION", (object) eVersion)
                                                                                              }
                                        );

        // Works like the template download, but reads a string field. EEMAILTEMPLATESNAMES is
        // copied into emailTemplatesNames, and res is updated in place through its ref argument.
        ServiceResponseReader.GetStringFromString(res, "EEMAILTEMPLATESNAMES", ref emailTemplatesNames, ref res);

        lRes = res;

        return lRes;
    }

    /// <summary>
    /// Sends three parameters (recipient, template name and activation key) under their fixed keys
    /// and returns the service's reply unparsed.
    /// </summary>
    public static string SendMail(this QlmLicense instance, string webServiceUrl, string eEmail, string emailTemplateName
      , string activationKey
    )
    {
        string res;
        res = ServiceCaller.InvokeWebServiceEx(instance, webServiceUrl, "/SendMail.asp", new[]
                                                                            {
                                                                                ("EEMAIL", (object) eEmail), 
                                                                                ("EEMAILTEMPLATENAME", (object) emailTemplateName), 
                                                                                ("EACTIVATIONKEY", (object) activationKey)
                                                                            }
                                        );

        return res;
    }


    /// <summary>
    /// Sends only the user name under EUSERNAME. Which sessions are reset is decided by the
    /// endpoint, not here.
    /// </summary>
    public static string MobileAppResetSessions(this QlmLicense instance, string webServiceUrl, string eUserName)
    {
        string res;
        res = ServiceCaller.InvokeWebServiceEx(instance, webServiceUrl, "/MobileAppResetSessions.asp", new[]
                                                                                         {
                                                                                             ("EUSERNAME", (object) eUserName)
                                                                                         }
                                        );

        return res;
    }

    public static string UpgradeDatabaseEx(this QlmLicense instance, string webServiceUrl, string qlmVersion,
      int repairOptions)
    {
        string res;
        // The call goes to the UpgradeDatabaseExEx.asp endpoint. repairOptions travels as a boxed
        // int, so a value such as 3 is sent as the integer 3, not as a string built here.
        res = ServiceCaller.InvokeWebServiceEx(instance, webServiceUrl, "/UpgradeDatabaseExEx.asp", new[]
                                                                                       {
                                                                                           ("QLMVERSION", (object) qlmVersion), 
                                                                                           ("REPAIROPTIONS", (object) repairOptions)
                                                                                       }
                                        );
        return res;
    }

    
    /// <summary>
    /// Sends the filter text under EFILTER with no local checks. An empty or null filter is passed
    /// on exactly as given.
    /// </summary>
    public static string DeleteActivationAttempts(this QlmLicense instance, string webServiceUrl, string eFilter)
    {
        string res;
        res = ServiceCaller.InvokeWebServiceEx(instance, webServiceUrl, "/DeleteActivationAttempts.asp", new[]
                                                                                           {
                                                                                               ("EFILTER", (object) eFilter)
                                                                                           }
                                        );

        return res;
    }

    /// <summary>
    /// Deletes a single entry by its identifier, given as a string in EID, whereas the plural
    /// method above selects entries with a filter.
    /// </summary>
    public static string DeleteActivationAttempt(this QlmLicense instance, string webServiceUrl, string eID)
    {
        string res;
        res = ServiceCaller.InvokeWebServiceEx(instance, webServiceUrl, "/DeleteActivationAttempt.asp", new[]
                                                                                          {
                                                                                              ("EID", (object) eID)
                                                                                          }
                                        );

        return res;
    }

    /// <summary>
    /// Has the same shape as DeleteActivationAttempts, with EFILTER as the only parameter, but
    /// targets the events endpoint.
    /// </summary>
    public static string DeleteEvents(this QlmLicense instance, string webServiceUrl, string eFilter)
    {
        string res;
        res = ServiceCaller.InvokeWebServiceEx(instance, webServiceUrl, "/DeleteEvents.asp", new[]
                                                                               {
                                                                                   ("EFILTER", (object)eFilter)
                                                                               }
                                        );

        return res;
    }

    /// <summary>
    /// Removes audit-trail entries that match eFilter. LogToAuditTrail below is the method in this
    /// class that adds entries.
    /// </summary>
    public static string DeleteAuditTrail(this QlmLicense instance, string webServiceUrl, string eFilter)
    {
        string res;
        res = ServiceCaller.InvokeWebServiceEx(instance, webServiceUrl, "/DeleteAuditTrail.asp", new[]
                                                                                   {
                                                                                       ("EFILTER", (object)eFilter)
                                                                                   }
                                        );

        return res;
    }

    public static string LogToAuditTrail(this QlmLicense instance, string webServiceUrl, string eEventCategory,
      string eventDescription, string eventOwner, int eventID)
    {
        string res;
        // Four pairs are sent: the category under EEVENTCATEGORY and the other three under keys
        // without the leading E. eventID is boxed as an int, so an ID of 42 goes out as the number
        // 42.
        res = ServiceCaller.InvokeWebServiceEx(instance, webServiceUrl, "/LogToAuditTrail.asp", new[]
                                                                                   {
                                                                                       ("EEVENTCATEGORY", (object) eEventCategory), 
                                                                                       ("EVENTDESCRIPTION", (object) eventDescription), 
                                                                                       ("EVENTOWNER", (object) eventOwner), 
                                                                                       ("EVENTID", (object) eventID)
                                                                                   }
                                        );

        return res;
    }

    public static string ValidateDbConnection(this QlmLicense instance, string webServiceUrl)
    {
        string res;
        // Passes an empty pair array rather than null, so the caller gets a well-formed, empty
        // parameter list. The only input is the instance and the URL.
        res = ServiceCaller.InvokeWebServiceEx(instance, webServiceUrl, "/ValidateDbConnection.asp", Array.Empty<(string, object)>());

        return res;
    }

    public static string ValidateProductsXml(this QlmLicense instance, string webServiceUrl)
    {
        string res;
        // Takes no parameters, like the connection check above. The returned string is the
        // service's verdict on the products XML and is not interpreted here.
        res = ServiceCaller.InvokeWebServiceEx(instance, webServiceUrl, "/ValidateProductsXml.asp", Array.Empty<(string, object)>());

        return res;
    }
}
