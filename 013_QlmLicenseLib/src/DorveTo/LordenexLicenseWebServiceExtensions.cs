using System;
using System.Linq;
using System.Net.Http;
using System.IO.Compression;
using System.Collections.Concurrent;

namespace DorveTo
{
    public static partial class LordenexLicenseWebServiceExtensions
    {

        /// <summary>
        /// This method calls the 'GetProductByVendorProductID' web service method to get the product details 
        /// </summary>
        /// <param name="instance">This parameter refers to the LordenexLicense class instance or the one returned from CreateInstance</param>
        /// <param name="webServiceUrl">This parameter refers to the URL to the licensing service.
        /// Normally this would end in .../AspService.asmx</param>
        /// <param name="vendorProductID"> This parameter refers to the vendor product ID </param>
        /// <returns>a string that containing an XML response</returns>
        ///
        public static string GetProductByVendorProductID(this LordenexLicense instance, string webServiceUrl, string vendorProductID)
        {
            // Parameter names carry a leading "q". They are sent as written, so renaming one
            // changes what the service receives.
            return instance.InvokeWebServiceMethod(webServiceUrl, "GetProductByVendorProductID",
                    ("qvendorProductID", vendorProductID)
                );
        }


        /// <summary>
        /// This method simplifies parsing the GetProductByVendorProductID response.
        /// It returns true if the result, productID, major, minor and result parameters are retrieved,
        /// and false if there was an error parsing the reponse</summary>
        /// <param name="response">This refers to the response returned from calling
        ///  LordenexLicenseWebService.GetProductByVendorProductID</param>
        /// <param name="productID">This receives the product ID value from the response
        /// or 0 if an error occurs</param>
        /// <param name="major">This receives the product version value from the response</param>
        /// <param name="minor">This receives the product minor version from the response</param>
        /// <param name="result">This receives the result element from the response</param>
        /// <returns>Returns True if this method is able to get the product ID , major version
        /// and minor version, which were able to be retrieved the 'productID' parameter.
        /// Returns False if there was an error</returns>

        public static bool ParseGetProductByVendorProductIDResponse(string response,
                out int productID, out int major, out int minor, out string result)
        {
            // The true argument selects the overload that also extracts major and minor. On a
            // parse error, productID is documented as 0.
            return response.ParseGenericResult(
             "GetProductByVendorProductIDResult", "productID",true, out productID, out major, out minor, out result);
        }

        /// <summary>
        /// This method calls the 'GetProductInfo' web service method
        /// </summary>
        /// <param name="instance">This parameter refers to the LordenexLicense class instance or the one returned from CreateInstance</param>
        /// <param name="webServiceUrl">This parameter refers to the URL to the licensing service.
        /// Normally this would end in .../AspService.asmx</param>
        /// <param name="eProductName">This parameter refers to a string that encrypted with the encryption key for the AdminUserName</param>
        /// <param name="productID">This parameter refers to the eProductName, specified as an integer</param>
        /// <param name="major">This parameter refers to the version major number</param>
        /// <param name="minor">This parameter refers to the version minor number</param>
        /// <returns>a string that containing an XML response</returns>
        public static string GetProductInfo(this LordenexLicense instance, string webServiceUrl,
               string eProductName, int productID, int major, int minor)
        {
            // The product is identified by both the encrypted name and the numeric ID plus
            // version. All four values are sent on every call, and no parameter is left out when
            // one of them is 0.
            return instance.InvokeWebServiceMethod(webServiceUrl, "GetProductInfo",
                    ("qeProductName", eProductName),
                    ("qProductID", productID),
                    ("qMajor", major),
                    ("qMinor", minor)
               );
        }

        public static ILordenexProductInfo? ParseGetProductInfoResponse(string response)
        {
            // A null or empty response returns null before any parsing, so callers only need one
            // null check for both no response and a bad response.
            if (string.IsNullOrEmpty(response))
                return null;
            // Any exception during decoding or reading is swallowed and turned into null. Callers
            // therefore cannot tell malformed XML from a missing section.
            try
            {
                // The generic result XML must decode before anything is read. A null here means
                // the whole response is treated as unusable, and null is returned instead of a
                // partly filled object.
                var resultXml = DecodeGenericResultXml(response);
                if (resultXml == null)
                    return null;

                var productDetailsElement = resultXml.GetLordenexElement("Product_Details");
                // Every field lives under Product_Details. Without it there is nothing to read, so
                // null is returned rather than an object full of defaults.
                if (productDetailsElement == null)
                    return null;

                // Once Product_Details exists, an object is always returned, even if every child
                // element is missing. In that case the numbers are 0 and the strings are empty.
                var pi = new LordenexProductInfo();

                var prodElem = productDetailsElement.GetLordenexElement("P");
                // A missing element, missing data or non-numeric text all give 0 rather than an
                // exception. For example, "12" gives 12 and "abc" gives 0. A ProductID of 0
                // therefore cannot be told apart from a failed read.
                pi.ProductID = prodElem?.GetLordenexElementDataValue() is var prodStr && int.TryParse(prodStr, out int prodId) ? prodId : 0;
                pi.ProductName = productDetailsElement.GetLordenexElement("P")?.GetLordenexElementDataValue() ?? string.Empty;

                var verElem = productDetailsElement.GetLordenexElement("V");
                // This uses the same fallback as ProductID: anything that int.TryParse rejects
                // becomes 0. For example, "3" gives 3, while "3.1" or a value outside the int
                // range gives 0.
                pi.ProductVersion = verElem?.GetLordenexElementDataValue() is var verStr && int.TryParse(verStr, out int verInt) ? verInt : 0;


                var minElem = productDetailsElement.GetLordenexElement("M");
                // A missing or unparsable minor version becomes 0, so a real minor of 0 and an
                // absent one look the same.
                pi.ProductMinor = minElem?.GetLordenexElementDataValue() is var minStr && int.TryParse(minStr, out int minInt) ? minInt : 0;

                var authElem = productDetailsElement.GetLordenexElement("author");
                pi.ProductAuthor = authElem?.GetLordenexElementDataValue() ?? string.Empty;

                var dateElem = productDetailsElement.GetLordenexElement("date");
                // This string holds the text of "date" as sent. The typed date comes only from the
                // separate "date_" element below.
                pi.ProductDate = dateElem?.GetLordenexElementDataValue() ?? string.Empty;

                var additionalXmlElem = productDetailsElement.GetLordenexElement("AdditionalXml");
                pi.AdditionalXml = additionalXmlElem?.GetLordenexElementDataValue() ?? string.Empty;

                // Parse date_ as DateTime
                var dateEl = productDetailsElement.GetLordenexElement("date_");
                // This reads the element's raw Value rather than its data value. DateTime.TryParse
                // uses the current culture, so the same text can parse differently, or fail, on
                // machines with different regional settings. On failure ProductDate_ keeps its
                // default and no error is raised.
                if (dateEl != null && DateTime.TryParse(dateEl.Value, out DateTime productDate))
                {
                    pi.ProductDate_ = productDate;
                }

                return pi;
            }
            catch
            {
                // Returning null here matches the early exits above, so the method's only failure
                // signal is a null return.
                return null;
            }
        }

        /// <summary>
        /// This method calls the 'DownloadUserAccounts' web service method, using the <paramref name="instance"/> for account credentials.
        /// </summary>
        /// <param name="instance">This parameter refers to the LordenexLicense class instance or the one returned from CreateInstance</param>
        /// <param name="webServiceUrl">This parameter refers to the URL to the licensing service.
        /// Normally this would end in .../AspService.asmx</param>
        /// <param name="eRequestData">This parameter refers to the request XML to be encrypted with the admin username.
        /// </param>
        /// <param name="dataSet">This parameter refers to an XML string which receives the dataset XML string</param>
        /// <returns>This method returns the XML result string</returns>
        public static string DownloadUserAccounts(this LordenexLicense instance, string webServiceUrl,
            string eRequestData,
            ref string dataSet)
        {
            // The result is captured in a local so it can be replaced by the parsed result element
            // below.
            var result = instance.InvokeWebServiceMethod(webServiceUrl, "DownloadUserAccounts",
                ("qeRequestData", eRequestData)
            );

            // The raw response is passed in and then replaced through the out parameter, so the
            // caller gets the parsed result element rather than the full XML response. The dataset
            // XML is written into the ref argument. The boolean that ParseGenericResult returns is
            // discarded, so a failed parse still overwrites both values with whatever the parser
            // assigns.
            result.ParseGenericResult("DownloadUserAccountsResult",out dataSet, out result);
            
            return result;
        }

        /// <summary>
        /// This method calls the 'GetVendorID' web service method.
        /// </summary>
        /// <param name="instance">This parameter refers to the LordenexLicense class instance or the one returned from CreateInstance</param>
        /// <param name="webServiceUrl">This parameter refers to the URL to the licensing service.
        /// Normally this would end in .../AspService.asmx</param>
        /// <param name="user">This parameter refers to the user account name</param>
        /// <returns>This method returns the XML result string</returns>
        public static string GetVendorID(this LordenexLicense instance, string webServiceUrl, string user)
        {
            // The user name is sent unencrypted, unlike the e-prefixed arguments of the other
            // methods.
            return instance.InvokeWebServiceMethod(webServiceUrl, "GetVendorID",
                    ("qUser", user)
            );
        }

        /// <summary>
        /// This method simplifies parsing the GetVendorID web service method response.
        /// </summary>
        /// <param name="response">This refers to the response returned from calling LordenexLicenseWebService.GetVendorID</param>
        /// <param name="vendorID">This receives the vendor ID from the response</param>
        /// <param name="result">This received the result element from the response</param>
        /// <returns>This method returns True if the 'result' parameter was found to be 0, which indicates success.
        /// Returns False if there result parameter was non zero or the response could not be parsed.</returns>
        public static bool ParseGetVendorIDResponse(string response, out string vendorID, out string result)
        {
            // The vendor ID is read from the "idStr" element of GetVendorIDResult. Success depends
            // on the result element being 0, not merely on the ID being present.
            return response.ParseGenericResult("GetVendorIDResult", "idStr", out vendorID, out result);
        }

        /// <summary>
        /// This method calls the 'GetActivationKeyFromOrder' web service method to get an activation key 
        /// from an order.
        /// This method that you are ordering on behalf of the endUser
        /// </summary>
        /// <param name="instance">This parameter refers to the LordenexLicense class instance or the one returned from CreateInstance</param>
        /// <param name="webServiceUrl">This parameter refers to the URL to the licensing service.
        /// Normally this would end in .../AspService.asmx</param>
        /// <param name="eOrder">This parameter refers to a string that encrypted with the encryption key for the AdminUserName
        /// that contains an order response that the LORDENEX&reg; Store generates when a customer checks out.
        /// There are two possible order responses, one that contains exactly 1 license key and another that 
        /// can contain multiple keys, which is produced when a customer orders a license file.
        /// </param>
        /// <returns>a string that containing an XML response</returns>
        public static string GetActivationKeyFromOrder(this LordenexLicense instance, string webServiceUrl,  string eOrder)
            {
            // eOrder must already be encrypted by the caller. This method passes it through
            // unchanged.
            return instance.InvokeWebServiceMethod(webServiceUrl,"GetActivationKeyFromOrder",
                    ("qeOrder", eOrder)
                );
        }


        /// <summary>
        /// This method simplifies parsing the 'GetActivationKey...'' web service method response.
        /// </summary>
        /// <param name="response">This refers to the response returned from calling 
        /// 'LordenexLicenseWebService.GetActivationKeyXXX'</param>
        /// <param name="activationKey">This receives the activation key from the response</param>
        /// <param name="result">This received the result element from the response</param>
        /// <returns>This method returns True if the 'result' parameter was found to be 0, which indicates success.
        /// Returns False if there result parameter was non zero or the response could not be parsed.
        /// </returns>
        public static bool ParseGetActivationKeyResponse(string response, out string activationKey, out string result)
        {
            // This parser is shared by every GetActivationKeyFrom... call. It always looks for the
            // element named here, regardless of which method produced the response.
            return response.ParseGenericResult("GetActivationKeyXXXResult", "activationKey", out activationKey, out result);

        }

        /// <summary>
        /// This method calls the 'GetActivationKeyFromUserData' web service method to get an activation key 
        /// using the retrieved data.
        /// </summary>
        /// <param name="instance">This parameter refers to the LordenexLicense class instance or the one returned from CreateInstance</param>
        /// <param name="webServiceUrl">This parameter refers to the URL to the licensing service.
        /// Normally this would end in .../AspService.asmx</param>
        /// <param name="eUserData">This parameter refers to a string that encrypted with the encryption key for the AdminUserName
        /// that contains  the XML that was returned by previously calling LordenexLicenseWebService.GetUserData
        /// </param>
        /// <returns>a string that containing an XML response</returns>
        public static string GetActivationKeyFromUserData(this LordenexLicense instance, string webServiceUrl,  string eUserData)
        {
            // eUserData must already be encrypted by the caller. It is passed through unchanged.
            return instance.InvokeWebServiceMethod(webServiceUrl,"GetActivationKeyFromUserData",
                    ("qeUserData", eUserData)
               );

        }

        /// <summary>
        /// This method calls the 'GetActivationKeyFromLegacyKey' web service method to get
        /// an activation key from an Activation Key from an order.
        /// </summary>
        /// <param name="instance">This parameter refers to the LordenexLicense class instance or the one returned from CreateInstance</param>
        /// <param name="webServiceUrl">This parameter refers to the URL to the licensing service.
        /// Normally this would end in .../AspService.asmx</param>
        /// <param name="eLegacyKey">This parameter refers to the a string that encrypted with the encryption key 
        /// for the AdminUserName
        /// that contains the legacy key</param>
        /// <returns>A string that containing an XML response</returns>
        public static string GetActivationKeyFromLegacyKey(this LordenexLicense instance, string webServiceUrl
                , string eLegacyKey)
        {
            // eLegacyKey is passed through as given, so any encryption must happen before this
            // call.
            return instance.InvokeWebServiceMethod(webServiceUrl,"GetActivationKeyFromLegacyKey",
                    ("qeLegacyKey", eLegacyKey)
                );

        }


        /// <summary>
        /// This method calls the web service method 'UsesAdminEncryption' to check if a web service
        /// method to see if it requires an admin username/password to be encrypted into SecurityXml.
        /// Not all LORDENEX&reg; Web Service Pack or LORDENEX&reg; Cloud Pack web service methods require the
        /// user to encrypt their admin username and admin password using <see cref="CreateSecurityXml(string)"/>.
        /// You can use this method to check if a web service method requires admin username and password to be encrypted into SecurityXml.
        /// </summary>
        /// <param name="instance">This parameter refers to the LordenexLicense class instance or the one returned from CreateInstance</param>
        /// <param name="webServiceUrl">This parameter refers to the URL to the licensing service.
        /// Normally this would end in .../AspService.asmx</param>
        /// <param name="eMethodName">This parameter refers to the web service method name to get the product licence
        /// for encrypted with the encryption key for the AdminUserName the method name that you want to check if an admin username/password is required.
        /// e.g. eMethodName="DoPSKActivation"
        /// </param>
        /// <returns>a string that containing an XML response</returns>
        public static string UsesAdminEncryption(this LordenexLicense instance, string webServiceUrl,  string eMethodName)
        {
            // The method name to check must be encrypted by the caller. The raw response is
            // returned without parsing.
            return instance.InvokeWebServiceMethod(webServiceUrl, "UsesAdminEncryption",
                ("qeMethodName", eMethodName)
            );
        }

        /// <summary>
        /// This method calls the web service method 'DownloadECommerceProviders' to retrieve the companies that provider's
        /// an eCoommerce provider's payment service to
        /// sell licenses for your software.</summary>
        /// <param name="instance">This parameter refers to the LordenexLicense class instance or the one returned from CreateInstance</param>
        /// <param name="webServiceUrl">This parameter refers to the URL to the licensing service.
        /// Normally this would end in .../AspService.asmx</param>
        /// <param name="eRequest">This parameter refers to a string that encrypted with the encryption key for the AdminUserName
        /// that contains an XML string containing 
        /// all parameters to be used to retrieve the list of eCommerce providers.
        /// The output of the this method will be a DataSet XML string containing the list of eCommerce providers</param>
        /// <param name="dataSet">This parameter refers to an XML string which receives the dataset XML string</param>
        /// <returns>This method returns the XML result string</returns>
        public static string DownloadECommerceProviders(this LordenexLicense instance, string webServiceUrl,
            string eRequest,
            ref string dataSet)
        {
            // The result is captured in a local so it can be replaced by the parsed result element
            // below.
            var result = instance.InvokeWebServiceMethod(webServiceUrl, "DownloadECommerceProviders",
                ("qeRequest", eRequest)
            );

            // The raw response is passed in and then replaced through the out parameter, so the
            // caller gets the parsed result element rather than the full XML response. The dataset
            // is written into the ref argument. The parse outcome is not checked, so callers must
            // inspect the returned result themselves.
            result.ParseGenericResult("DownloadECommerceProvidersResult", out dataSet, out result);

            return result;
        }


    }//-- class

}//-- namespace
