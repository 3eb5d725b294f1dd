/*
 * Extension methods on QlmLicense that turn typed call parameters into a request for a web service
 * and hand back the service's string reply. Every method follows the same path: it fetches a
 * method name from StringResourceLookup.kol, builds an array of (name, value) tuples whose names
 * also come from kol, and passes the instance, the URL, the method name and the array to
 * ServiceInvoker2.yok. In every method the entries follow the order of the parameters after
 * instance and webServiceUrl. No state is kept between calls, and nothing here checks the URL or
 * catches exceptions, so anything thrown by kol or yok reaches the caller.
 */
using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// Provides extension methods for QlmLicense instances to call license web service operations.
    /// </summary>
    public static class QlmLicenseWebServiceExtensions
    {
        #region Instance methods

        #region Methods

        /// <summary>
        /// Create an activation key with the specified activation options.
        /// </summary>
        public static string CreateActivationKeyFromArgs(this QlmLicense instance, string webServiceUrl, string eEmail, QlmArguments args)
        {
            // Sends two entries, the email string and the QlmArguments object, both stored as
            // object; this method does no conversion of args itself and passes it whole, null
            // included.
            string str = ServiceInvoker2.yok(instance, webServiceUrl, 
                    StringResourceLookup.kol(91934), 
                    new (string, object)[]
                        {
                    (StringResourceLookup.kol(91855), eEmail), 
                    (StringResourceLookup.kol(91883), args)
                        });
            // Whatever string yok yields, null included, is returned without parsing or checks, as
            // in every method of this class.
            return str;
        }

        /// <summary>
        /// Create an activation key with the specified activation options.
        /// </summary>
        public static string IssueActivationKeyEx3(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel)
        {
            // instance2 and webServiceUrl2 hold the same references as the parameters and are read
            // only by the yok call at the end.
            QlmLicense instance2 = instance;
            string webServiceUrl2 = webServiceUrl;
            // The service method name is looked up once and kept in apiMethod until the argument
            // array is complete.
            string apiMethod = StringResourceLookup.kol(91716);
            (string, object)[] argList = new (string, object)[20];
            // The array has exactly 20 slots, indices 0 through 19, and each is filled below;
            // adding an argument needs a larger size, because assigning index 20 to this array
            // would throw IndexOutOfRangeException, while a slot left unassigned would stay a
            // default tuple with null name and value.
            argList[0] = (StringResourceLookup.kol(91660), eEmail);
            // productId and the version numbers are int values boxed into the object half of each
            // tuple.
            argList[1] = (StringResourceLookup.kol(91669), productId);
            argList[2] = (StringResourceLookup.kol(91679), majorVersion);
            argList[3] = (StringResourceLookup.kol(91690), minorVersion);
            argList[4] = (StringResourceLookup.kol(91705), numKeysToIssue);
            argList[5] = (StringResourceLookup.kol(90566), numSeats);
            argList[6] = (StringResourceLookup.kol(90577), numFloatingSeats);
            // maintenance is a bool at index 7; IssueActivationKeyEx5 puts a DateTime in this slot
            // instead.
            argList[7] = (StringResourceLookup.kol(90592), maintenance);
            argList[8] = (StringResourceLookup.kol(90549), generic);
            argList[9] = (StringResourceLookup.kol(90472), multipleActivationsKey);
            argList[10] = (StringResourceLookup.kol(90389), qlmVersion);
            (string, object)[] argumentArray3 = argList;
            // argumentArray3 refers to the same array as argList, so the store through it below
            // fills slot 11 of argList; index, str6 and numArray only split that one assignment
            // into steps.
            int index = 11;
            string str6 = StringResourceLookup.kol(90398);
            int[] numArray = features;
            // A null features array is swapped for an empty int array, so entry 11 always carries
            // an int[] with zero or more values; a non-null array goes in as the same reference,
            // with no copy made here.
            if (features == null)
            {
                numArray = new int[0];
            }
            // The features entry is stored only after the null check, so the service side never
            // receives null for it from this method.
            argumentArray3[index] = (str6, numArray);
            argList[12] = (StringResourceLookup.kol(90425), userData1);
            argList[13] = (StringResourceLookup.kol(90307), affiliateID);
            // expiryDate goes in as a boxed DateTime next to expiryDuration; both are sent as
            // given, with no check here of which one is set or whether either lies in a valid
            // range.
            argList[14] = (StringResourceLookup.kol(91041), expiryDate);
            argList[15] = (StringResourceLookup.kol(91050), expiryDuration);
            // 0x10 through 0x13 are indices 16 through 19; with 20 slots, 0x13 is the last one,
            // which licenseModel takes.
            argList[0x10] = (StringResourceLookup.kol(91067), orderID);
            argList[0x11] = (StringResourceLookup.kol(90947), orderStatus);
            argList[0x12] = (StringResourceLookup.kol(90959), comment);
            argList[0x13] = (StringResourceLookup.kol(90967), licenseModel);
            // yok receives the method name and the full 20-entry array, and its string result
            // becomes the return value.
            string str = ServiceInvoker2.yok(instance2, webServiceUrl2, apiMethod, argList);
            return str;
        }

        /// <summary>
        /// Create an activation key with the specified activation options and product properties.
        /// </summary>
        public static string IssueActivationKeyEx4(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties)
        {
            // Same steps as IssueActivationKeyEx3 with its own lookup ids and one more entry, so
            // the array is sized 21.
            QlmLicense instance2 = instance;
            string webServiceUrl2 = webServiceUrl;
            string apiMethod = StringResourceLookup.kol(90978);
            (string, object)[] argList = new (string, object)[21];
            argList[0] = (StringResourceLookup.kol(91002), eEmail);
            argList[1] = (StringResourceLookup.kol(90865), productId);
            argList[2] = (StringResourceLookup.kol(90875), majorVersion);
            argList[3] = (StringResourceLookup.kol(90758), minorVersion);
            argList[4] = (StringResourceLookup.kol(90773), numKeysToIssue);
            argList[5] = (StringResourceLookup.kol(90786), numSeats);
            argList[6] = (StringResourceLookup.kol(90797), numFloatingSeats);
            argList[7] = (StringResourceLookup.kol(90812), maintenance);
            argList[8] = (StringResourceLookup.kol(90696), generic);
            argList[9] = (StringResourceLookup.kol(90704), multipleActivationsKey);
            argList[10] = (StringResourceLookup.kol(90729), qlmVersion);
            (string, object)[] argumentArray3 = argList;
            int index = 11;
            string str6 = StringResourceLookup.kol(90738);
            int[] numArray = features;
            // As in IssueActivationKeyEx3, a null features array becomes an empty int array before
            // it is stored at index 11.
            if (features == null)
            {
                numArray = new int[0];
            }
            argumentArray3[index] = (str6, numArray);
            argList[12] = (StringResourceLookup.kol(90749), userData1);
            argList[13] = (StringResourceLookup.kol(90631), affiliateID);
            argList[14] = (StringResourceLookup.kol(90643), expiryDate);
            argList[15] = (StringResourceLookup.kol(90652), expiryDuration);
            argList[0x10] = (StringResourceLookup.kol(90669), orderID);
            argList[0x11] = (StringResourceLookup.kol(90677), orderStatus);
            argList[0x12] = (StringResourceLookup.kol(97729), comment);
            argList[0x13] = (StringResourceLookup.kol(97737), licenseModel);
            // productProperties is passed as given, null included; features is the only argument
            // in this method given a substitute for null.
            argList[20] = (StringResourceLookup.kol(97748), productProperties);
            string str = ServiceInvoker2.yok(instance2, webServiceUrl2, apiMethod, argList);
            return str;
        }

        /// <summary>
        /// Create an activation key with the specified activation options and a maintenance plan expiry date.
        /// </summary>
        public static string IssueActivationKeyEx5(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, DateTime maintenancePlanExpiryDate, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties)
        {
            // Builds the same 21-entry shape as IssueActivationKeyEx4 but calls a different
            // service method name, and slot 7 carries a date rather than a flag.
            QlmLicense instance2 = instance;
            string webServiceUrl2 = webServiceUrl;
            string apiMethod = StringResourceLookup.kol(97768);
            (string, object)[] argList = new (string, object)[21];
            argList[0] = (StringResourceLookup.kol(97671), eEmail);
            argList[1] = (StringResourceLookup.kol(97676), productId);
            argList[2] = (StringResourceLookup.kol(97686), majorVersion);
            argList[3] = (StringResourceLookup.kol(97717), minorVersion);
            argList[4] = (StringResourceLookup.kol(97600), numKeysToIssue);
            argList[5] = (StringResourceLookup.kol(98280), numSeats);
            argList[6] = (StringResourceLookup.kol(98291), numFloatingSeats);
            // maintenancePlanExpiryDate takes the index 7 slot that holds the bool maintenance in
            // IssueActivationKeyEx3 and IssueActivationKeyEx4, so the object stored there is a
            // boxed DateTime.
            argList[7] = (StringResourceLookup.kol(98207), maintenancePlanExpiryDate);
            argList[8] = (StringResourceLookup.kol(96612), generic);
            argList[9] = (StringResourceLookup.kol(96620), multipleActivationsKey);
            argList[10] = (StringResourceLookup.kol(96517), qlmVersion);
            (string, object)[] argumentArray3 = argList;
            int index = 11;
            string str6 = StringResourceLookup.kol(96526);
            int[] numArray = features;
            // A null features array is replaced by an empty int array, keeping entry 11 non-null.
            if (features == null)
            {
                numArray = new int[0];
            }
            argumentArray3[index] = (str6, numArray);
            argList[12] = (StringResourceLookup.kol(96537), userData1);
            argList[13] = (StringResourceLookup.kol(96547), affiliateID);
            argList[14] = (StringResourceLookup.kol(96559), expiryDate);
            argList[15] = (StringResourceLookup.kol(96568), expiryDuration);
            argList[0x10] = (StringResourceLookup.kol(96457), orderID);
            argList[0x11] = (StringResourceLookup.kol(96465), orderStatus);
            argList[0x12] = (StringResourceLookup.kol(96489), comment);
            argList[0x13] = (StringResourceLookup.kol(96497), licenseModel);
            // productProperties fills index 20, the last of the 21 slots, exactly as in
            // IssueActivationKeyEx4.
            argList[20] = (StringResourceLookup.kol(96508), productProperties);
            string str = ServiceInvoker2.yok(instance2, webServiceUrl2, apiMethod, argList);
            return str;
        }

        /// <summary>
        /// Create an Order.
        /// </summary>
        public static string CreateOrder(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus)
        {
            // Uses 15 slots, indices 0 through 14; compared with the IssueActivationKey methods it
            // has no key count, floating seats, maintenance, generic, comment or license model
            // entries, and adds vendor.
            QlmLicense instance2 = instance;
            string webServiceUrl2 = webServiceUrl;
            string apiMethod = StringResourceLookup.kol(96398);
            (string, object)[] argList = new (string, object)[15];
            argList[0] = (StringResourceLookup.kol(96410), eEmail);
            argList[1] = (StringResourceLookup.kol(96419), productId);
            argList[2] = (StringResourceLookup.kol(96429), majorVersion);
            argList[3] = (StringResourceLookup.kol(96440), minorVersion);
            (string, object)[] argumentArray2 = argList;
            // features sits at index 4 here, directly after minorVersion, rather than at index 11
            // as in the IssueActivationKey methods.
            int index = 4;
            string str6 = StringResourceLookup.kol(96327);
            int[] numArray = features;
            // A null features array becomes an empty int array, the same substitution the
            // IssueActivationKey methods make.
            if (features == null)
            {
                numArray = new int[0];
            }
            argumentArray2[index] = (str6, numArray);
            argList[5] = (StringResourceLookup.kol(96334), numSeats);
            // useMultipleActivationsKey is a boxed bool at index 6, and qlmVersion and vendor
            // follow as strings at 7 and 8, passed as given.
            argList[6] = (StringResourceLookup.kol(96345), useMultipleActivationsKey);
            argList[7] = (StringResourceLookup.kol(96371), qlmVersion);
            argList[8] = (StringResourceLookup.kol(96380), vendor);
            argList[9] = (StringResourceLookup.kol(96261), userData1);
            argList[10] = (StringResourceLookup.kol(96271), affiliateID);
            argList[11] = (StringResourceLookup.kol(96283), expiryDate);
            argList[12] = (StringResourceLookup.kol(97257), expiryDuration);
            argList[13] = (StringResourceLookup.kol(97270), orderID);
            // orderStatus fills index 14, the last of the 15 slots; a new argument needs the array
            // size raised first.
            argList[14] = (StringResourceLookup.kol(97278), orderStatus);
            string str = ServiceInvoker2.yok(instance2, webServiceUrl2, apiMethod, argList);
            return str;
        }

        #endregion
        #endregion

        /// <summary>
        /// Create an activation key with the specified activation options.
        /// </summary>
        public static string _CreateActivationKeyFromArgs(this QlmLicense instance, string webServiceUrl,  string eEmail, object qlmArguments)
        {
            // Same two-entry shape as CreateActivationKeyFromArgs, with its own lookup ids;
            // because qlmArguments is typed object, any value, null included, compiles and is
            // passed to yok without a check.
            string str = ServiceInvoker2.yok(instance, webServiceUrl, 
                    StringResourceLookup.kol(96973), 
                    new (string, object)[]
                        {
                    (StringResourceLookup.kol(94471), eEmail),  
                    (StringResourceLookup.kol(94476), qlmArguments)
                        });
            return str;
        }

        /// <summary>
        /// Creates a computer-bound trial license key for the specified computer and product details.
        /// </summary>
        public static string CreateComputerBoundTrialKey(this QlmLicense instance, string webServiceUrl, string eComputerId, string computerName, int productId, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1)
        {
            // Nine entries built inline in parameter order; features is a string here, not an int
            // array, and is passed as given with no substitute for null.
            string str = ServiceInvoker2.yok(instance, webServiceUrl, 
                    StringResourceLookup.kol(94503), 
                    new (string, object)[]
                        {
                    (StringResourceLookup.kol(94412), eComputerId),  
                    (StringResourceLookup.kol(84435), computerName), 
                    (StringResourceLookup.kol(84446), productId),  
                    (StringResourceLookup.kol(84456), majorVersion), 
                    (StringResourceLookup.kol(84471), minorVersion), 
                    (StringResourceLookup.kol(84354), email),  
                    (StringResourceLookup.kol(84360), features), 
                    (StringResourceLookup.kol(84371), affiliateID),  
                    (StringResourceLookup.kol(84383), userData1)
                        });
            // The reply string from yok is returned without inspection.
            return str;
        }

        /// <summary>
        /// Creates a computer-bound trial license key for the specified computer, including the QLM version.
        /// </summary>
        public static string CreateComputerBoundTrialKeyEx(this QlmLicense instance, string webServiceUrl, string eComputerId, string computerName, int productId, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1, string qlmVersion)
        {
            // Same entries as CreateComputerBoundTrialKey with qlmVersion appended as the tenth,
            // each under its own lookup id; features is again a string passed as given.
            string str = ServiceInvoker2.yok(instance, webServiceUrl, 
                    StringResourceLookup.kol(84409), 
                    new (string, object)[]
                        {
                    (StringResourceLookup.kol(84311), eComputerId),  
                    (StringResourceLookup.kol(84323), computerName), 
                    (StringResourceLookup.kol(84334), productId),  
                    (StringResourceLookup.kol(84344), majorVersion), 
                    (StringResourceLookup.kol(84231), minorVersion), 
                    (StringResourceLookup.kol(84242), email),  
                    (StringResourceLookup.kol(84248), features), 
                    (StringResourceLookup.kol(84259), affiliateID),  
                    (StringResourceLookup.kol(84271), userData1),  
                    (StringResourceLookup.kol(84281), qlmVersion)
                        });
            // The reply string from yok is returned without inspection.
            return str;
        }

        /// <summary>
        /// Retrieves the set of features available for a specified product and version.
        /// </summary>
        public static string GetProductFeatures(this QlmLicense instance, string webServiceUrl, string eProductName, int productId, int majorVersion, int minorVersion)
        {
            // Four entries: the product name string followed by productId, majorVersion and
            // minorVersion as boxed ints, all passed without checks.
            string str = ServiceInvoker2.yok(instance, webServiceUrl, 
                    StringResourceLookup.kol(84178), 
                    new (string, object)[]
                        {
                    (StringResourceLookup.kol(84199), eProductName), 
                    (StringResourceLookup.kol(84210), productId), 
                    (StringResourceLookup.kol(84220), majorVersion), 
                    (StringResourceLookup.kol(84107), minorVersion)
                        });
            // The reply string from yok is returned without inspection.
            return str;
        }

        /// <summary>
        /// Validates a software license using the specified license and computer information, and returns the web service response as a string.
        /// </summary>
        /// <param name="instance">The QlmLicense instance used to perform license validation.</param>
        /// <param name="webServiceUrl">The URL of the web service used to validate the license.</param>
        /// <param name="activationKey">The activation key associated with the license to be validated.</param>
        /// <param name="computerKey">A key identifying the computer for which the license is being validated.</param>
        /// <param name="computerID">The identifier of the computer on which the license is being validated.</param>
        /// <param name="computerName">The name of the computer on which the license is being validated.</param>
        /// <param name="qlmVersion">The version of the QLM software being used for validation.</param>
        /// <param name="userData1">Additional user-defined data to be included in the validation request.</param>
        /// <param name="affiliateID">The identifier of the affiliate associated with the license.</param>
        /// <param name="email">The email address associated with the license.</param>
        /// <param name="productID">The identifier of the product being validated.</param>
        /// <param name="majorVersion">The major version number of the product being validated.</param>
        /// <param name="minorVersion">The minor version number of the product being validated.</param>
        /// <param name="oaep">The OAEP option passed to the web service.</param>
        /// <param name="sign">The signing option passed to the web service.</param>
        /// <returns>A string containing the license validation response from the web service.</returns>
        public static string ValidateLicenseHttp(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            // Thirteen entries in parameter order: seven strings, then productID and the two
            // version numbers as boxed ints, and oaep and sign as boxed bools at the end; none is
            // checked or changed here.
            string str = ServiceInvoker2.yok(instance, webServiceUrl, 
                    StringResourceLookup.kol(84058), 
                    new (string, object)[]
                        {
                    (StringResourceLookup.kol(84973), activationKey), 
                    (StringResourceLookup.kol(84987), computerKey), 
                    (StringResourceLookup.kol(84871), computerID), 
                    (StringResourceLookup.kol(84880), computerName), 
                    (StringResourceLookup.kol(84895), qlmVersion), 
                    (StringResourceLookup.kol(84904), userData1), 
                    (StringResourceLookup.kol(84914), affiliateID), 
                    (StringResourceLookup.kol(84926), email), 
                    (StringResourceLookup.kol(84804), productID), 
                    (StringResourceLookup.kol(84814), majorVersion), 
                    (StringResourceLookup.kol(84829), minorVersion), 
                    (StringResourceLookup.kol(84840), oaep), 
                    (StringResourceLookup.kol(84847), sign)
                        });
            // Returns yok's string unchanged; nothing here reads or checks its content.
            return str;
        }

        /// <summary>
        /// Retrieves the license file content as a string for the specified activation and computer information.
        /// </summary>
        public static string GetLicenseFileHttp(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            // Eight entries: the activation key, computer key and computer id strings, the three
            // product numbers, and the oaep and sign flags last, a subset of the entries
            // ValidateLicenseHttp sends, without computer name, QLM version, user data, affiliate
            // or email.
            string str = ServiceInvoker2.yok(instance, webServiceUrl, 
                    StringResourceLookup.kol(84677), 
                    new (string, object)[]
                        {
                    (StringResourceLookup.kol(84690), activationKey), 
                    (StringResourceLookup.kol(84704), computerKey), 
                    (StringResourceLookup.kol(84716), computerID), 
                    (StringResourceLookup.kol(84729), productID), 
                    (StringResourceLookup.kol(84636), majorVersion), 
                    (StringResourceLookup.kol(84651), minorVersion), 
                    (StringResourceLookup.kol(84662), oaep), 
                    (StringResourceLookup.kol(84558), sign)
                        });
            // Returns yok's string unchanged; nothing here reads or checks its content.
            return str;
        }

        /// <summary>
        /// Attempts to reactivate a license for a specified product and returns the result as a string.
        /// </summary>
        public static string ReactivateLicense(this QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion)
        {
            // Five entries: the activation key and pcid strings followed by the product id and the
            // two version numbers as boxed ints.
            string str = ServiceInvoker2.yok(instance, webServiceUrl, 
                    StringResourceLookup.kol(84591), 
                    new (string, object)[]
                        {
                    (StringResourceLookup.kol(84481), eActivationKey), 
                    (StringResourceLookup.kol(84494), pcid), 
                    (StringResourceLookup.kol(84501), productID), 
                    (StringResourceLookup.kol(84511), majorVersion), 
                    (StringResourceLookup.kol(84522), minorVersion)
                        });
            // Returns yok's string unchanged; nothing here reads or checks its content.
            return str;
        }

    }
}
