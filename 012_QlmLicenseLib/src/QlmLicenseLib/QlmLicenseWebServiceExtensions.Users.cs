/*
 * Adds extension methods on QlmLicense that each send one request to a web service through
 * ServiceCaller.PostToService and return the string it gives back. Every method takes the same
 * path: it passes the license instance, the caller's service URL, an operation identifier resolved
 * from StringTable by number, and an array of key/value pairs. The keys of those pairs are
 * resolved the same way, and their values are the method's own parameters. None of the methods
 * check, convert or cache anything, and they share no state, so they can be called in any order.
 */
using QlmCommonLib;
using QlmLicenseLib;
using System.Net.Http.Json;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Builds five pairs from the arguments in parameter order and posts them. historyTable is
        /// boxed as a bool, not converted to text, so its encoding depends entirely on
        /// PostToService.
        /// </summary>
        public static string DeleteMultipleActivationsKeyLicenseEx(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, string computerId, string computerKey, bool historyTable)
        {
            // Each key number is resolved separately for this call. Two methods can use different
            // numbers for parameters with the same name, such as computerId here and computerID
            // below. Changing a number changes what is sent for that method only.
            var response = ServiceCaller.PostToService(instance, webServiceUrl, StringTable.Resolve(93521), new (string key, object value)[]
            {
                (StringTable.Resolve(93611), fieldName),
                (StringTable.Resolve(93593), eFieldValue),
                (StringTable.Resolve(93589), computerId),
                (StringTable.Resolve(93666), computerKey),
                (StringTable.Resolve(93662), historyTable),
            });
            // The response is returned exactly as PostToService produced it. Success or failure
            // has to be read from this string by the caller.
            return response;
        }
        
        /// <summary>
        /// Sends two string pairs, eActivationKey then computerID, under its own operation
        /// identifier. A null argument is passed through as a null value, because nothing here
        /// checks for it.
        /// </summary>
        public static string DeleteLicenseFromHistoryTable(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID)
        {
            var response = ServiceCaller.PostToService(instance, webServiceUrl, StringTable.Resolve(93644), new (string key, object value)[]
            {
                (StringTable.Resolve(93230), eActivationKey),
                (StringTable.Resolve(93196), computerID),
            });
            return response;
        }
        /// <summary>
        /// Uses the same parameters as DeleteLicenseFromHistoryTable plus licenseID. It resolves a
        /// separate operation number and separate key numbers rather than reusing that method's.
        /// licenseID is sent as a boxed int.
        /// </summary>
        public static string DeleteLicenseFromHistoryTableEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, int licenseID)
        {
            var response = ServiceCaller.PostToService(instance, webServiceUrl, StringTable.Resolve(93305), new (string key, object value)[]
            {
                (StringTable.Resolve(93277), eActivationKey),
                (StringTable.Resolve(93371), computerID),
                (StringTable.Resolve(93355), licenseID),
            });
            return response;
        }

        /// <summary>
        /// Packs eight values into the request: three strings, three ints (productID, majorVersion,
        /// minorVersion) and two bools (oaep, sign). The returned string is whatever the service
        /// sends back. This method does not parse, decrypt or verify that response.
        /// </summary>
        public static string GetLicenseFile(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            // The pairs follow the parameter order. A new field is added by appending a pair with
            // its own resolved key, without reordering the existing ones.
            var response = ServiceCaller.PostToService(instance, webServiceUrl, StringTable.Resolve(93320), new (string key, object value)[]
            {
                (StringTable.Resolve(93431), activationKey),
                (StringTable.Resolve(93409), computerKey),
                (StringTable.Resolve(93405), computerID),
                (StringTable.Resolve(93386), productID),
                (StringTable.Resolve(93376), majorVersion),
                (StringTable.Resolve(94007), minorVersion),
                (StringTable.Resolve(93962), oaep),
                (StringTable.Resolve(94078), sign),
            });
            return response;
        }

        /// <summary>
        /// The smallest request in the file: one operation identifier and a single pair carrying
        /// eId unchanged.
        /// </summary>
        public static string DeleteIllegalComputer(this QlmLicense instance, string webServiceUrl, string eId)
        {
            var response = ServiceCaller.PostToService(instance, webServiceUrl, StringTable.Resolve(93806), new (string key, object value)[]
            {
                (StringTable.Resolve(93780), eId),
            });
            return response;
        }

        /// <summary>
        /// Sends eActivationKey and computerKey as two string pairs. Its operation and key numbers
        /// are distinct from DeleteIllegalComputer's.
        /// </summary>
        public static string ResolveIllegalComputer(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey)
        {
            var response = ServiceCaller.PostToService(instance, webServiceUrl, StringTable.Resolve(92610), new (string key, object value)[]
            {
                (StringTable.Resolve(92203), eActivationKey),
                (StringTable.Resolve(92196), computerKey),
            });
            return response;
        }

        /// <summary>
        /// Passes customerInfo as one object value rather than splitting it into fields. How its
        /// properties are sent therefore depends on how PostToService serializes an
        /// IQlmCustomerInfo. updateIfExists and createUserAccount go as boxed bools.
        /// </summary>
        public static string AddUserEx5(this QlmLicense instance, string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount)
        {
            var response = ServiceCaller.PostToService(instance, webServiceUrl, StringTable.Resolve(92176), new (string key, object value)[]
            {
                (StringTable.Resolve(92173), customerInfo),
                (StringTable.Resolve(92280), updateIfExists),
                (StringTable.Resolve(92265), createUserAccount),
            });
            return response;
        }

        /// <summary>
        /// Sends eighteen pairs, one for each parameter after webServiceUrl, in declaration order.
        /// Sixteen are strings and two are bools (includeInMailList, privacyConsent).
        /// ePreviousEmail comes first, ahead of the new customer values.
        /// </summary>
        public static string UpdateUserEx2(this QlmLicense instance, string webServiceUrl, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, 
            string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, 
            string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent)
        {
            var response = ServiceCaller.PostToService(instance, webServiceUrl, StringTable.Resolve(92255), new (string key, object value)[]
            {
                (StringTable.Resolve(92233), ePreviousEmail),
                (StringTable.Resolve(92346), customerName),
                (StringTable.Resolve(92341), customerEmail),
                (StringTable.Resolve(92327), customerPhone),
                (StringTable.Resolve(92302), customerFax),
                (StringTable.Resolve(92957), customerMobile),
                (StringTable.Resolve(92942), customerCompany),
                (StringTable.Resolve(93054), customerAddress1),
                (StringTable.Resolve(93037), customerAddress2),
                (StringTable.Resolve(92995), customerCity),
                (StringTable.Resolve(92071), customerState),
                (StringTable.Resolve(92049), customerZip),
                (StringTable.Resolve(92032), customerCountry),
                (StringTable.Resolve(92144), customerIP),
                (StringTable.Resolve(92141), customerNotes),
                (StringTable.Resolve(92127), includeInMailList),
                (StringTable.Resolve(92109), affiliateID),
                (StringTable.Resolve(91688), privacyConsent),
            });
            return response;
        }

        /// <summary>
        /// Carries the same eighteen values as UpdateUserEx2 plus organizationID as a boxed int,
        /// making nineteen pairs. Every key, including those for the shared fields, is resolved
        /// from a different number than in UpdateUserEx2, so edits to one method's keys do not
        /// carry over to the other.
        /// </summary>
        public static string UpdateUserEx3(this QlmLicense instance, string webServiceUrl, string ePreviousEmail, string customerName, string customerEmail, string customerPhone,
            string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState,
            string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, int organizationID)
        {
            var response = ServiceCaller.PostToService(instance, webServiceUrl, StringTable.Resolve(90618), new (string key, object value)[]
            {
                (StringTable.Resolve(90588), ePreviousEmail),
                (StringTable.Resolve(90573), customerName),
                (StringTable.Resolve(90168), customerEmail),
                (StringTable.Resolve(90154), customerPhone),
                (StringTable.Resolve(90148), customerFax),
                (StringTable.Resolve(90128), customerMobile),
                (StringTable.Resolve(90113), customerCompany),
                (StringTable.Resolve(90225), customerAddress1),
                (StringTable.Resolve(90208), customerAddress2),
                (StringTable.Resolve(90199), customerCity),
                (StringTable.Resolve(90178), customerState),
                (StringTable.Resolve(90300), customerZip),
                (StringTable.Resolve(90280), customerCountry),
                (StringTable.Resolve(90264), customerIP),
                (StringTable.Resolve(90359), customerNotes),
                (StringTable.Resolve(90337), includeInMailList),
                (StringTable.Resolve(90327), affiliateID),
                (StringTable.Resolve(90307), privacyConsent),
                (StringTable.Resolve(90940), organizationID),
            });
            return response;
        }

        /// <summary>
        /// The object-based form of the user update. It sends ePreviousEmail as a string and
        /// customerInfo as a single object value, just as AddUserEx5 does.
        /// </summary>
        public static string UpdateUserEx4(this QlmLicense instance, string webServiceUrl, string ePreviousEmail, IQlmCustomerInfo customerInfo)
        {
            var response = ServiceCaller.PostToService(instance, webServiceUrl, StringTable.Resolve(91028), new (string key, object value)[]
            {
                (StringTable.Resolve(91109), ePreviousEmail),
                (StringTable.Resolve(91094), customerInfo),
            });
            return response;
        }

        /// <summary>
        /// Sends two pairs, eCustomerEmail and consent. consent is the only value changed by this
        /// request, unlike the full update methods.
        /// </summary>
        public static string UpdatePrivacyConsent(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool consent)
        {
            var response = ServiceCaller.PostToService(instance, webServiceUrl, StringTable.Resolve(90678), new (string key, object value)[]
            {
                (StringTable.Resolve(90638), eCustomerEmail),
                (StringTable.Resolve(90751), consent),
            });
            return response;
        }

        /// <summary>
        /// Sends eCustomerEmail with the deleteUserAccount flag as a boxed bool. The flag is
        /// forwarded exactly as given.
        /// </summary>
        public static string DeleteUserEx(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool deleteUserAccount)
        {
            var response = ServiceCaller.PostToService(instance, webServiceUrl, StringTable.Resolve(90701), new (string key, object value)[]
            {
                (StringTable.Resolve(90808), eCustomerEmail),
                (StringTable.Resolve(90793), deleteUserAccount),
            });
            return response;
        }

        /// <summary>
        /// Sends one pair, eActivationKey. The result is the raw response string, not a bool, so
        /// the caller must interpret it to decide whether the key is valid.
        /// </summary>
        public static string IsLicenseKeyValid(this QlmLicense instance, string webServiceUrl, string eActivationKey)
        {
            var response = ServiceCaller.PostToService(instance, webServiceUrl, StringTable.Resolve(90783), new (string key, object value)[]
            {
                (StringTable.Resolve(90765), eActivationKey),
            });
            return response;
        }
    }
}
