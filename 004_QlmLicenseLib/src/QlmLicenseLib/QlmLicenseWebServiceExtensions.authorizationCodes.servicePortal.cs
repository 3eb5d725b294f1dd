/*
 * Builds server-side activation key requests. Each public extension method on QlmLicense hands
 * CreateServerGenActivationKeyEx four things: the instance, the web service URL, the name of a
 * remote operation, and an ordered array of (name, value) pairs taken from its arguments. The
 * variants differ only in the operation name and in which pairs they add. The basic call is
 * extended with expiry date and duration (WithExpiryDate, Ex2), then with key count, floating
 * seats, maintenance and generic flags (Ex3), and finally with a license model (Ex4). No state is
 * kept here, and the result of CreateServerGenActivationKeyEx is returned unchanged.
 */
using System;

namespace QlmLicenseLib;

public static partial class QlmLicenseWebServiceExtensions
{
    /// <summary>
    /// The key strings in the array, not the C# parameter names, are what get passed on, so
    /// productId goes out as "productID". Renaming a key string changes the payload, while renaming
    /// a parameter does not.
    /// </summary>
    public static string CreateActivationKey(this QlmLicense instance, string webServiceUrl, string eEmail,
        int productId, int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey,
        string qlmVersion, string vendor, string userData1, string affiliateID)
    {
        // This basic method targets the operation "CreateActivationKeyEx", not a name matching its
        // own. A null features array is sent as an empty int[] rather than null, so features =
        // null yields ("features", int[0]).
        return CreateServerGenActivationKeyEx(instance, webServiceUrl, "CreateActivationKeyEx",
            new (string, object)[]
            {
                ("eEmail", eEmail),
                ("productID", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("features", features ?? new int[0]),
                ("numSeats", numSeats),
                ("useMultipleActivationsKey", useMultipleActivationsKey),
                ("qlmVersion", qlmVersion),
                ("vendor", vendor),
                ("userData1", userData1),
                ("affiliateID", affiliateID)
            }
        );
    }

    /// <summary>
    /// Same pairs as CreateActivationKey plus expiryDate and expiryDuration, and both are sent on
    /// every call. Nothing here chooses between them.
    /// </summary>
    public static string CreateActivationKeyWithExpiryDate(this QlmLicense instance, string webServiceUrl, string eEmail,
        int productId, int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey,
        string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration)
    {
        return CreateServerGenActivationKeyEx(instance, webServiceUrl, "CreateActivationKeyWithExpiryDate",
            new (string, object)[]
            {
                ("eEmail", eEmail),
                ("productID", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("features", features ?? new int[0]),
                ("numSeats", numSeats),
                ("useMultipleActivationsKey", useMultipleActivationsKey),
                ("qlmVersion", qlmVersion),
                ("vendor", vendor),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("expiryDate", expiryDate),
                ("expiryDuration", expiryDuration)
            }
        );
    }

    /// <summary>
    /// Ex2 takes features as a string instead of int[]. It passes that string without the null
    /// substitution used above, so a null string goes on as null.
    /// </summary>
    public static string CreateActivationKeyWithExpiryDateEx2(this QlmLicense instance, string webServiceUrl,
        string eEmail, int productId, int majorVersion, int minorVersion, string features, int numSeats,
        bool useMultipleActivationsKey,
        string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration)
    {
        // expiryDate goes into the array as a boxed DateTime, not as formatted text.
        return CreateServerGenActivationKeyEx(instance, webServiceUrl, "CreateActivationKeyWithExpiryDateEx2",
            new (string, object)[]
            {
                ("eEmail", eEmail),
                ("productID", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("features", features),
                ("numSeats", numSeats),
                ("useMultipleActivationsKey", useMultipleActivationsKey),
                ("qlmVersion", qlmVersion),
                ("vendor", vendor),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("expiryDate", expiryDate),
                ("expiryDuration", expiryDuration)
            }
        );
    }

    /// <summary>
    /// Ex3 adds numKeysToCreate and numFloatingSeats alongside numSeats, plus the maintenance and
    /// generic flags. The pair order follows the parameter order.
    /// </summary>
    public static string CreateActivationKeyWithExpiryDateEx3(this QlmLicense instance, string webServiceUrl,
        string eEmail, int productId, int majorVersion, int minorVersion, string features, int numKeysToCreate,
        int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor,
        string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool generic)
    {
        // Seventeen pairs are sent here, against thirteen for Ex2.
        return CreateServerGenActivationKeyEx(instance, webServiceUrl, "CreateActivationKeyWithExpiryDateEx3",
            new (string, object)[]
            {
                ("eEmail", eEmail),
                ("productID", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("features", features),
                ("numKeysToCreate", numKeysToCreate),
                ("numSeats", numSeats),
                ("numFloatingSeats", numFloatingSeats),
                ("useMultipleActivationsKey", useMultipleActivationsKey),
                ("qlmVersion", qlmVersion),
                ("vendor", vendor),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("expiryDate", expiryDate),
                ("expiryDuration", expiryDuration),
                ("maintenance", maintenance),
                ("generic", generic)
            }
        );
    }

    /// <summary>
    /// Ex4 sends exactly the Ex3 pairs in the same order and appends licenseModel as the last pair.
    /// </summary>
    public static string CreateActivationKeyWithExpiryDateEx4(this QlmLicense instance, string webServiceUrl,
        string eEmail, int productId, int majorVersion, int minorVersion, string features, int numKeysToCreate,
        int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor,
        string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool generic,
        int licenseModel)
    {
        return CreateServerGenActivationKeyEx(instance, webServiceUrl, "CreateActivationKeyWithExpiryDateEx4",
            new (string, object)[]
            {
                ("eEmail", eEmail),
                ("productID", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("features", features),
                ("numKeysToCreate", numKeysToCreate),
                ("numSeats", numSeats),
                ("numFloatingSeats", numFloatingSeats),
                ("useMultipleActivationsKey", useMultipleActivationsKey),
                ("qlmVersion", qlmVersion),
                ("vendor", vendor),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("expiryDate", expiryDate),
                ("expiryDuration", expiryDuration),
                ("maintenance", maintenance),
                ("generic", generic),
                ("licenseModel", licenseModel)
            }
        );
    }
}
