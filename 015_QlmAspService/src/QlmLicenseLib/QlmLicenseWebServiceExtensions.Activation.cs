/*
 * Defines extension methods on QlmLicense. Each one packs its arguments into an ordered array of
 * name/value pairs and hands that array to SingletonHolder2764.ExecuteWebServiceFunc, together
 * with the instance, the caller's URL and a leading string. It returns that call's string
 * unchanged. Every name, and the leading string, comes from ResourceStrings.GetMessage by a
 * numeric key, and each method uses its own set of keys. None of the methods keeps state,
 * validates input or catches exceptions, so whatever the lookups or the helper throw reaches the
 * caller. The one transformation is that a null int[] features argument becomes an empty array.
 */
namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Builds 18 pairs in exactly the order of its parameters after webServiceUrl, from eEmail
        /// at index 0 to licenseModel at index 17. Each value is boxed as object, so the helper
        /// sees the int, bool and DateTime arguments as boxed values of those types. Here features
        /// is a string and, unlike the int[] features of the Issue methods, is passed as given,
        /// null included. The returned string comes straight from the helper; nothing here parses
        /// or checks it.
        /// </summary>
        public static string  CreateActivationKeyWithExpiryDateEx4(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, bool maintenance, bool generic, int licenseModel)
        {
            // Pairs are kept in an array, not a dictionary, so position follows parameter order
            // and nothing at this level merges or rejects names. For example, expiryDate at index
            // 13 and expiryDuration at index 14 are both handed over side by side, and only the
            // helper decides how an explicit date and a duration relate.
            return SingletonHolder2764.ExecuteWebServiceFunc(instance, webServiceUrl, ResourceStrings.GetMessage(402389), new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>(ResourceStrings.GetMessage(404962), eEmail), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(405060), productId), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(405086), majorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(446679), minorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(446692), features), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(446717), numKeysToCreate), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(446733), numSeats), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(446726), numFloatingSeats), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(446743), useMultipleActivationsKey), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(446809), qlmVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(450287), vendor), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(449191), userData1), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(442444), affiliateID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(442478), expiryDate), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(442648), expiryDuration), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(442647), maintenance), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(442659), generic), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(442683), licenseModel) });
        }

        /// <summary>
        /// Hands over only two pairs: eEmail, and the whole QlmArguments object as a single value.
        /// The helper therefore receives args unflattened, and every setting inside it travels only
        /// within that object. A null args is passed through as a null value, with no substitution
        /// like the one used for int[] features.
        /// </summary>
        public static string  CreateActivationKeyFromArgs(this QlmLicense instance, string webServiceUrl, string eEmail, QlmArguments args)
        {
            // The leading key and both name keys are separate from those used by
            // _CreateActivationKeyFromArgs, even though the two methods build the same two-pair
            // shape.
            return SingletonHolder2764.ExecuteWebServiceFunc(instance, webServiceUrl, ResourceStrings.GetMessage(442696), new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>(ResourceStrings.GetMessage(442729), eEmail), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(442756), args) });
        }

        /// <summary>
        /// Builds 20 pairs in parameter order. Seat counts are at indices 5 and 6, and maintenance,
        /// generic and multipleActivationsKey are three boxed bools at indices 7 to 9. Other
        /// reference arguments such as orderID, comment, userData1 or affiliateID go through as
        /// given, so a null there reaches the helper as a null value.
        /// </summary>
        public static string  IssueActivationKeyEx3(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel)
        {
            // The expression features ?? new int[0] turns a null features into a zero-length
            // array, so the helper never sees null in that slot. For example, null becomes an
            // int[] with Length 0, while an array {1, 2} is passed as that same array reference,
            // without a copy.
            return SingletonHolder2764.ExecuteWebServiceFunc(instance, webServiceUrl, ResourceStrings.GetMessage(442803), new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>(ResourceStrings.GetMessage(442901), eEmail), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(445008), productId), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(445034), majorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(456108), minorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(457916), numKeysToIssue), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(457993), numSeats), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(457986), numFloatingSeats), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(458003), maintenance), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(458031), generic), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(458047), multipleActivationsKey), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(458086), qlmVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(458097), features ?? new int[0]), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(458122), userData1), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(458116), affiliateID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(458128), expiryDate), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(458155), expiryDuration), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(458193), orderID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(451903), orderStatus), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(451917), comment), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(451941), licenseModel) });
        }

        /// <summary>
        /// Takes the same parameters as IssueActivationKeyEx3 and builds the same 20 pairs in the
        /// same order. It then appends productProperties as a 21st pair at index 20. Every key
        /// number here differs from Ex3's. A null features again becomes an empty array, while a
        /// null productProperties is passed as null.
        /// </summary>
        public static string  IssueActivationKeyEx4(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties)
        {
            return SingletonHolder2764.ExecuteWebServiceFunc(instance, webServiceUrl, ResourceStrings.GetMessage(451954), new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>(ResourceStrings.GetMessage(451992), eEmail), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(451999), productId), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(452009), majorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(452006), minorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(452057), numKeysToIssue), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(452072), numSeats), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(452065), numFloatingSeats), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(452105), maintenance), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(433763), generic), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(432872), multipleActivationsKey), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(432938), qlmVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(432933), features ?? new int[0]), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(432958), userData1), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(432975), affiliateID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(432987), expiryDate), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(440043), expiryDuration), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(440058), orderID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(440078), orderStatus), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(440085), comment), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(440323), licenseModel), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(435596), productProperties) });
        }

        /// <summary>
        /// Matches IssueActivationKeyEx4 except at index 7, where the bool maintenance is replaced
        /// by the DateTime maintenancePlanExpiryDate. A caller moving from Ex4 therefore supplies a
        /// date instead of a flag. The array then holds two DateTime values: index 7 for the
        /// maintenance plan and index 14 for expiryDate.
        /// </summary>
        public static string  IssueActivationKeyEx5(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, System.DateTime maintenancePlanExpiryDate, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties)
        {
            // Index 11 holds features, with null again replaced by an empty array. The last two
            // pairs, licenseModel and productProperties, sit at indices 19 and 20, as in Ex4.
            return SingletonHolder2764.ExecuteWebServiceFunc(instance, webServiceUrl, ResourceStrings.GetMessage(435614), new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>(ResourceStrings.GetMessage(435620), eEmail), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(435748), productId), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(436602), majorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(479634), minorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(479663), numKeysToIssue), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(479678), numSeats), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(479671), numFloatingSeats), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(479704), maintenancePlanExpiryDate), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(479714), generic), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(479738), multipleActivationsKey), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(479745), qlmVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(479772), features ?? new int[0]), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(479765), userData1), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(479791), affiliateID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(479803), expiryDate), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(479798), expiryDuration), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(479813), orderID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(479837), orderStatus), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(482588), comment), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(481359), licenseModel), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(481372), productProperties) });
        }

        /// <summary>
        /// Builds 15 pairs. It has no key-count and no floating-seat values, but it keeps vendor
        /// like CreateActivationKeyWithExpiryDateEx4 and orderID and orderStatus like the Issue
        /// methods. The order is eEmail, productId, majorVersion, minorVersion, features, numSeats,
        /// useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate,
        /// expiryDuration, orderID and orderStatus.
        /// </summary>
        public static string  CreateOrder(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, string orderID, int orderStatus)
        {
            // The int[] features sits at index 4 and is null-coalesced to an empty array, so a
            // caller may pass null when there are no features. The trailing orderID and
            // orderStatus go through unchanged, null or zero included.
            return SingletonHolder2764.ExecuteWebServiceFunc(instance, webServiceUrl, ResourceStrings.GetMessage(481783), new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>(ResourceStrings.GetMessage(481994), eEmail), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(481985), productId), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(482011), majorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(482024), minorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(482033), features ?? new int[0]), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(482058), numSeats), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(482051), useMultipleActivationsKey), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(482093), qlmVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(482104), vendor), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(482111), userData1), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(482121), affiliateID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(482117), expiryDate), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(482155), expiryDuration), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(482170), orderID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(482162), orderStatus) });
        }

        /// <summary>
        /// Has the same two-pair shape as CreateActivationKeyFromArgs but accepts object. Any
        /// value, of any runtime type or null, therefore compiles and reaches the helper as is.
        /// What the helper does with a type other than QlmArguments is decided outside these
        /// methods.
        /// </summary>
        public static string  _CreateActivationKeyFromArgs(this QlmLicense instance, string webServiceUrl, string eEmail, object qlmArguments)
        {
            return SingletonHolder2764.ExecuteWebServiceFunc(instance, webServiceUrl, ResourceStrings.GetMessage(482181), new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>(ResourceStrings.GetMessage(482252), eEmail), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(482243), qlmArguments) });
        }

        /// <summary>
        /// Builds 9 pairs in parameter order: eComputerId, computerName, productId, majorVersion,
        /// minorVersion, email, features, affiliateID and userData1. Here features is a string and
        /// is not null-coalesced. No seat, expiry or license-model value is among the pairs.
        /// </summary>
        public static string  CreateComputerBoundTrialKey(this QlmLicense instance, string webServiceUrl, string eComputerId, string computerName, int productId, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1)
        {
            return SingletonHolder2764.ExecuteWebServiceFunc(instance, webServiceUrl, ResourceStrings.GetMessage(482256), new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>(ResourceStrings.GetMessage(482292), eComputerId), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476230), computerName), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476396), productId), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476390), majorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476403), minorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476416), email), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476422), features), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476500), affiliateID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476512), userData1) });
        }

        /// <summary>
        /// Matches CreateComputerBoundTrialKey pair for pair and appends qlmVersion as a 10th pair
        /// at index 9. A caller switching between the two only adds that final value; the first
        /// nine positions are unchanged.
        /// </summary>
        public static string  CreateComputerBoundTrialKeyEx(this QlmLicense instance, string webServiceUrl, string eComputerId, string computerName, int productId, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1, string qlmVersion)
        {
            return SingletonHolder2764.ExecuteWebServiceFunc(instance, webServiceUrl, ResourceStrings.GetMessage(476538), new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476643), eComputerId), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476712), computerName), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476709), productId), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476735), majorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476748), minorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476761), email), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476778), features), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476771), affiliateID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476786), userData1), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476812), qlmVersion) });
        }

        /// <summary>
        /// The shortest list in the file, with 4 pairs: eProductName, then productId, majorVersion
        /// and minorVersion. No email, computer or key value is included.
        /// </summary>
        public static string  GetProductFeatures(this QlmLicense instance, string webServiceUrl, string eProductName, int productId, int majorVersion, int minorVersion)
        {
            // The name and the integer identifiers are both handed over. This method does not
            // check that they agree or choose between them.
            return SingletonHolder2764.ExecuteWebServiceFunc(instance, webServiceUrl, ResourceStrings.GetMessage(476807), new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476842), eProductName), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476853), productId), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476888), majorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476885), minorVersion) });
        }

        /// <summary>
        /// Builds 13 pairs that end with the bools oaep at index 11 and sign at index 12. Its
        /// parameter list is identical to ValidateLicenseKeyEx's, so the choice between the two
        /// changes only the key numbers behind the leading string and the names.
        /// </summary>
        public static string  ValidateLicenseHttp(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            // Positions 0 to 2 carry activationKey, computerKey and computerID, and position 3
            // carries computerName. All four are strings and are passed as given, null or empty
            // included.
            return SingletonHolder2764.ExecuteWebServiceFunc(instance, webServiceUrl, ResourceStrings.GetMessage(476898), new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476919), activationKey), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476933), computerKey), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476945), computerID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476972), computerName), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(476985), qlmVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(477049), userData1), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(477043), affiliateID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(477071), email), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(477084), productID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(477078), majorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(477091), minorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(477104), oaep), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(477109), sign) });
        }

        /// <summary>
        /// Builds 8 pairs, a subset of ValidateLicenseHttp's. It keeps activationKey, computerKey,
        /// computerID, the product id and version pair, oaep and sign. It drops computerName,
        /// qlmVersion, userData1, affiliateID and email. The two bools therefore sit at indices 6
        /// and 7 here, not at 11 and 12.
        /// </summary>
        public static string  GetLicenseFileHttp(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            return SingletonHolder2764.ExecuteWebServiceFunc(instance, webServiceUrl, ResourceStrings.GetMessage(475172), new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>(ResourceStrings.GetMessage(475229), activationKey), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(475252), computerKey), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(475264), computerID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(475291), productID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(475310), majorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(475323), minorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(475336), oaep), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(475341), sign) });
        }

        /// <summary>
        /// Builds 5 pairs: eActivationKey, pcid, productID, majorVersion and minorVersion. The Ex
        /// and Ex2 variants below extend this list.
        /// </summary>
        public static string  ReactivateLicense(this QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion)
        {
            return SingletonHolder2764.ExecuteWebServiceFunc(instance, webServiceUrl, ResourceStrings.GetMessage(478728), new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>(ResourceStrings.GetMessage(478809), eActivationKey), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(478816), pcid), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(478832), productID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(479127), majorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(479140), minorVersion) });
        }

        /// <summary>
        /// Extends ReactivateLicense to 7 pairs by inserting computerName after pcid at index 2 and
        /// appending clientVersion at index 6. The product id and versions therefore shift to
        /// indices 3 to 5.
        /// </summary>
        public static string  ReactivateLicenseEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion)
        {
            return SingletonHolder2764.ExecuteWebServiceFunc(instance, webServiceUrl, ResourceStrings.GetMessage(477333), new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>(ResourceStrings.GetMessage(477419), eActivationKey), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(477434), pcid), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(477439), computerName), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(477452), productID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(477446), majorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(477550), minorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(477563), clientVersion) });
        }

        /// <summary>
        /// Builds the same 7 pairs as ReactivateLicenseEx in the same order and appends qlmVersion
        /// as an 8th pair at index 7. clientVersion and qlmVersion are separate strings, and both
        /// are handed over even when equal or null.
        /// </summary>
        public static string  ReactivateLicenseEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion, string qlmVersion)
        {
            // Each of the eight names is fetched by its own key, as in the other methods.
            return SingletonHolder2764.ExecuteWebServiceFunc(instance, webServiceUrl, ResourceStrings.GetMessage(477592), new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>(ResourceStrings.GetMessage(487744), eActivationKey), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(487761), pcid), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(487786), computerName), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(487783), productID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(487793), majorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(487822), minorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(487835), clientVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(487849), qlmVersion) });
        }

        /// <summary>
        /// Builds 13 pairs whose order matches ValidateLicenseHttp: activationKey, computerKey,
        /// computerID, computerName, qlmVersion, userData1, affiliateID, email, productID,
        /// majorVersion, minorVersion, oaep and sign.
        /// </summary>
        public static string  ValidateLicenseKeyEx(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            // The boxed bools oaep and sign are the last two pairs, at indices 11 and 12.
            return SingletonHolder2764.ExecuteWebServiceFunc(instance, webServiceUrl, ResourceStrings.GetMessage(487844), new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>(ResourceStrings.GetMessage(490965), activationKey), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(483403), computerKey), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(483415), computerID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(483426), computerName), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(483598), qlmVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(483609), userData1), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(483603), affiliateID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(483622), email), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(483669), productID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(483695), majorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(483708), minorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(483819), oaep), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(483852), sign) });
        }

        /// <summary>
        /// Inserts aLogUserData1 directly after userData1, at index 6, for 14 pairs in total.
        /// affiliateID through sign move up by one, so sign ends at index 13. Both user-data
        /// strings are passed independently, and neither replaces the other when one is null.
        /// </summary>
        public static string  ValidateLicenseKeyEx2(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            // Apart from the extra pair, the order matches ValidateLicenseKeyEx. Code that maps
            // positions must account for the shift after index 5.
            return SingletonHolder2764.ExecuteWebServiceFunc(instance, webServiceUrl, ResourceStrings.GetMessage(484091), new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>(ResourceStrings.GetMessage(484103), activationKey), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(484117), computerKey), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(484129), computerID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(484156), computerName), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(484169), qlmVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(484164), userData1), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(484214), aLogUserData1), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(487291), affiliateID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485435), email), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485446), productID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485456), majorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485485), minorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485490), oaep), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485520), sign) });
        }

        /// <summary>
        /// Builds 15 pairs. After eActivationKey at 0 come email at 1, pcid at 2 and computerName
        /// at 3, then the product id and versions, qlmVersion, userData1, affiliateID and
        /// computerType at 10. Note that enforceProductProperties is a string, not a bool, and is
        /// passed as given.
        /// </summary>
        public static string  ActivateKeyForUserEx5(this QlmLicense instance, string webServiceUrl, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount, string enforceProductProperties)
        {
            // privacyConsent at index 11 and incrementActivationCount at index 13 are the two
            // boxed bools. clientVersion sits between them at index 12.
            return SingletonHolder2764.ExecuteWebServiceFunc(instance, webServiceUrl, ResourceStrings.GetMessage(485525), new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485563), eActivationKey), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485578), email), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485568), pcid), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485573), computerName), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485586), productID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485612), majorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485625), minorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485622), qlmVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485633), userData1), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485659), affiliateID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485655), computerType), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485668), privacyConsent), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485683), clientVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485697), incrementActivationCount), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485738), enforceProductProperties) });
        }

        /// <summary>
        /// Builds 12 pairs. eFieldName and fieldValue go at indices 0 and 1 as two separate pairs,
        /// not one combined value. Indices 2 to 11 repeat ActivateKeyForUserEx5's email through
        /// computerType in the same order. It has no privacyConsent, clientVersion,
        /// incrementActivationCount or enforceProductProperties pair.
        /// </summary>
        public static string  ActivateKeyByField(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldValue, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType)
        {
            return SingletonHolder2764.ExecuteWebServiceFunc(instance, webServiceUrl, ResourceStrings.GetMessage(485747), new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485766), eFieldName), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485777), fieldValue), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485804), email), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485794), pcid), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485799), computerName), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485812), productID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485838), majorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485851), minorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485864), qlmVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485859), userData1), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485885), affiliateID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485897), computerType) });
        }

        /// <summary>
        /// Builds 6 pairs, but not in parameter order. mobile is the second parameter, yet the
        /// array places it last, at index 5, after pcid, productID, majorVersion and minorVersion.
        /// In RequestAuthorizationCodeForActivationEx, mobile sits at index 1.
        /// </summary>
        public static string  RequestAuthorizationCodeForActivation(this QlmLicense instance, string webServiceUrl, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion)
        {
            // The order here is eEmail 0, pcid 1, productID 2, majorVersion 3, minorVersion 4,
            // mobile 5. A null mobile or eEmail is handed over as null.
            return SingletonHolder2764.ExecuteWebServiceFunc(instance, webServiceUrl, ResourceStrings.GetMessage(485894), new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485962), eEmail), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485953), pcid), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485958), productID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(485996), majorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(486009), minorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(486006), mobile) });
        }

        /// <summary>
        /// Builds 8 pairs in parameter order: eEmail, mobile, pcid, productID, majorVersion,
        /// minorVersion, authProvider as a boxed int at index 6, and accessToken at index 7. Both
        /// of the extra values are passed unchanged.
        /// </summary>
        public static string  RequestAuthorizationCodeForActivationEx(this QlmLicense instance, string webServiceUrl, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion, int authProvider, string accessToken)
        {
            return SingletonHolder2764.ExecuteWebServiceFunc(instance, webServiceUrl, ResourceStrings.GetMessage(486072), new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>(ResourceStrings.GetMessage(486096), eEmail), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(486114), mobile), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(486137), pcid), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(486142), productID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(486152), majorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(486169), minorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(486166), authProvider), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(486179), accessToken) });
        }

        /// <summary>
        /// Builds 13 pairs, starting with eAuthCode where other activation methods carry a key.
        /// email comes late, at index 10, whereas ActivateKeyForUserEx5 has it at index 1.
        /// appVersion and the bool incrementActivationCount are the final pairs, at indices 11 and
        /// 12.
        /// </summary>
        public static string  ActivateKeyByAuthorizationCodeEx2(this QlmLicense instance, string webServiceUrl, string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion, bool incrementActivationCount)
        {
            // computerType sits at index 9 as a boxed int, just before email. Positions 1 to 9
            // follow the same relative order as ActivateKeyByField's pcid through computerType.
            return SingletonHolder2764.ExecuteWebServiceFunc(instance, webServiceUrl, ResourceStrings.GetMessage(486222), new System.ValueTuple<string, object>[] { new System.ValueTuple<string, object>(ResourceStrings.GetMessage(486281), eAuthCode), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(486275), pcid), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(486296), computerName), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(486317), productID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(486311), majorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(486324), minorVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(486337), qlmVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(486364), userData1), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(486358), affiliateID), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(486370), computerType), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(486399), email), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(463885), appVersion), new System.ValueTuple<string, object>(ResourceStrings.GetMessage(463888), incrementActivationCount) });
        }
    }
}
