/*
 * Reads web service response strings into out parameters, and builds activation-key requests for a
 * QlmLicense. Each Parse method first takes the response's root element through GetRootElement and
 * returns false with default outputs when there is none. Otherwise it looks up each value with
 * FindChildElement under a named section and copies it only when the element exists and, for
 * numbers and dates, when it parses. The CreateActivationKey methods pack their arguments into
 * name/value pairs and pass them, with an operation name, to CreateActivationKeyInternal,
 * returning its string as is. No state is kept between calls, so the methods can be called in any
 * order.
 */
using System;


namespace QlmLicenseLib;
public static partial class QlmLicenseWebServiceExtensions
{
    /// <summary>
    /// Fills the four server-info outputs from the ServerInfo section of the response. The return
    /// value only says whether a root element was found, so true can still come with every output
    /// left at its default. Callers need to check for empty strings and DateTime.MinValue to tell a
    /// missing field from a real one.
    /// </summary>
    public static bool ParseServerInfoExResponse(string response, out string dbVersion, out string productVersion, out DateTime dateLastProductUpdate, out DateTime dateLastAffiliatesUpdate)
    {
        // Defaults are set before any lookup because out parameters must be assigned on every
        // path, including the early false result.
        dbVersion = string.Empty;
        productVersion = string.Empty;
        dateLastProductUpdate = DateTime.MinValue;
        dateLastAffiliatesUpdate = DateTime.MinValue;

        var rootElement = response.GetRootElement();

        // Success depends only on the root being present, not on any child element being found.
        var successfull = rootElement == null ? false : true;

        if (successfull)
        {
            var dbVersionElement = rootElement.FindChildElement(Strings.ServerInfo,
                Strings.DBVersion);
            if (dbVersionElement != null)
            {
                dbVersion = dbVersionElement.Value.Trim();
            }

            var productVersionElement = rootElement.FindChildElement(Strings.ServerInfo,
                Strings.ProductVersion);
            if (productVersionElement != null)
            {
                productVersion = productVersionElement.Value.Trim();
            }

            var dateLastProductUpdateElement = rootElement.FindChildElement(Strings.ServerInfo,
                Strings.DateLastProductUpdate);
            // Both conditions must hold. A missing element or text that DateTime.TryParse rejects
            // (it parses with the current culture) leaves the output at DateTime.MinValue. For
            // example, "not a date" keeps MinValue and does not throw.
            if (dateLastProductUpdateElement != null && DateTime.TryParse(dateLastProductUpdateElement.Value.Trim(),
                    out var convertedDateLastProductUpdate))
            {
                dateLastProductUpdate = convertedDateLastProductUpdate;
            }

            var dateLastAffiliatesUpdateElement = rootElement.FindChildElement(Strings.ServerInfo,
                Strings.DateLastAffiliatesUpdate);
            // Handled the same way as the product-update date: an unparseable or absent value
            // stays at DateTime.MinValue.
            if (dateLastAffiliatesUpdateElement != null && DateTime.TryParse(dateLastAffiliatesUpdateElement.Value.Trim(),
                    out var convertedDateLastAffiliatesUpdate))
            {
                dateLastAffiliatesUpdate = convertedDateLastAffiliatesUpdate;
            }
        }

        return successfull;
    }

    /// <summary>
    /// Reads the ProductInfo section into three integers and a result string. Each integer stays 0
    /// unless its element exists and its trimmed text fits in an int. For example, "12" gives 12,
    /// but "12a" or "3000000000" (above int.MaxValue) fails TryParse and keeps 0. That makes 0
    /// indistinguishable from a missing value.
    /// </summary>
    public static bool ParseProductInfoResponse(string response, out int productID, out int majorVersion, out int minorVersion, out string result)
    {
        productID = 0;
        majorVersion = 0;
        minorVersion = 0;
        result = string.Empty;

        var rootElement = response.GetRootElement();

        var successfull = rootElement == null ? false : true;

        if (successfull)
        {
            var productIDElement = rootElement.FindChildElement(Strings.ProductInfo,
                Strings.ProductID);
            // The TryParse out variable is only copied on success, so a failed parse cannot
            // overwrite the 0 default.
            if (productIDElement != null && int.TryParse(productIDElement.Value.Trim(),
                    out var convertedProductID))
            {
                productID = convertedProductID;
            }

            var majorVersionElement = rootElement.FindChildElement(Strings.ProductInfo,
                Strings.MajorVersion);
            if (majorVersionElement != null && int.TryParse(majorVersionElement.Value.Trim(),
                    out var convertedMajorVersion))
            {
                majorVersion = convertedMajorVersion;
            }

            var minorVersionElement = rootElement.FindChildElement(Strings.ProductInfo,
                Strings.MinorVersion);
            if (minorVersionElement != null && int.TryParse(minorVersionElement.Value.Trim(),
                    out var convertedMinorVersion))
            {
                minorVersion = convertedMinorVersion;
            }

            // The Result text sits in the same ProductInfo section as the numbers and is read
            // independently of them. It is filled even when every numeric field failed to parse.
            var resultElement = rootElement.FindChildElement(Strings.ProductInfo,
                Strings.Result);
            if (resultElement != null)
            {
                result = resultElement.Value.Trim();
            }
        }

        return successfull;
    }

    /// <summary>
    /// Builds a QlmOrganizationInfo from the Instance element of the Organization section. orgInfo
    /// is null when the root is missing or when the section has no Instance element. The Result
    /// text is still read whenever a root exists, even without an Instance.
    /// </summary>
    public static bool ParseOrganizationResponse(string response, out IQlmOrganizationInfo? orgInfo, out string result)
    {
        // orgInfo is not given a default here because every branch below assigns it, either to a
        // new object or to null.
        result = string.Empty;

        var rootElement = response.GetRootElement();

        var successfull = rootElement == null ? false : true;

        if (successfull)
        {
            var instanceElement = rootElement.FindChildElement(Strings.Organization,
                Strings.Instance);
            if (instanceElement != null)
            {
                // The object is filled fully before being assigned to orgInfo, so the out value is
                // never a partly built instance seen through an early exit.
                var tempOrgInfo = new QlmOrganizationInfo();

                // Organization fields are nested one level deeper than in the other responses.
                // Each field is its own element, and its value is read from a Text child, so
                // FindChildElement is called on the instance element, not on the root.
                var uniqueIDElement = instanceElement.FindChildElement(Strings.UniqueID,
                    Strings.Text);
                // UniqueId is set only when the text parses as an int; otherwise the property
                // keeps whatever value the new QlmOrganizationInfo starts with.
                if (uniqueIDElement != null && int.TryParse(uniqueIDElement.Value.Trim(),
                        out var convertedUniqueID))
                {
                    tempOrgInfo.UniqueId = convertedUniqueID;
                }

                var companyNameElement = instanceElement.FindChildElement(Strings.CompanyName,
                    Strings.Text);
                // String fields such as CompanyName are copied after trimming. An element that
                // exists but is blank yields an empty string, not the object's initial value.
                if (companyNameElement != null)
                {
                    tempOrgInfo.CompanyName = companyNameElement.Value.Trim();
                }

                var websiteElement = instanceElement.FindChildElement(Strings.Website,
                    Strings.Text);
                if (websiteElement != null)
                {
                    tempOrgInfo.Website = websiteElement.Value.Trim();
                }

                var maxUsersElement = instanceElement.FindChildElement(Strings.MaxUsers,
                    Strings.Text);
                // MaxUsers follows the same rule as UniqueId: it is assigned only on a successful
                // int parse.
                if (maxUsersElement != null && int.TryParse(maxUsersElement.Value.Trim(),
                        out var convertedMaxUsers))
                {
                    tempOrgInfo.MaxUsers = convertedMaxUsers;
                }

                var emailDomainElement = instanceElement.FindChildElement(Strings.EmailDomain,
                    Strings.Text);
                if (emailDomainElement != null && int.TryParse(emailDomainElement.Value.Trim(),
                        out var convertedEmailDomain))
                {
                    tempOrgInfo.EmailDomain = convertedEmailDomain;
                }

                var countryCodeElement = instanceElement.FindChildElement(Strings.CountryCode,
                    Strings.Text);
                if (countryCodeElement != null && int.TryParse(countryCodeElement.Value.Trim(),
                        out var convertedCountryCode))
                {
                    tempOrgInfo.CountryCode = convertedCountryCode;
                }

                var regionElement = instanceElement.FindChildElement(Strings.Region,
                    Strings.Text);
                if (regionElement != null)
                {
                    tempOrgInfo.Region = regionElement.Value.Trim();
                }

                var cityElement = instanceElement.FindChildElement(Strings.City,
                    Strings.Text);
                if (cityElement != null)
                {
                    tempOrgInfo.City = cityElement.Value.Trim();
                }

                orgInfo = tempOrgInfo;
            }
            else
            {
                orgInfo = null;
            }

            // Result is looked up on the root under Organization, outside the Instance element,
            // which is why it is read after the if/else above.
            var resultElement = rootElement.FindChildElement(Strings.Organization,
                Strings.Result);
            if (resultElement != null)
            {
                result = resultElement.Value.Trim();
            }
        }
        else
        {
            // With no root element, orgInfo is null and result stays empty, and the method returns
            // false.
            orgInfo = null;
        }

        return successfull;
    }

    /// <summary>
    /// Delegates to ParseCompressedDataSet, passing the CompressedDataSet section name. Its return
    /// value and both outputs come from that helper unchanged.
    /// </summary>
    public static bool ParseCompressedDataSetResponse(string response, out byte[]? compressedDataSet, out string result)
    {
        return response.ParseCompressedDataSet(Strings.CompressedDataSet, out compressedDataSet, out result);
    }

    /// <summary>
    /// Builds an activation-key request for the given web service URL and the CreateActivationKey
    /// operation. The string returned is whatever CreateActivationKeyInternal produces; this method
    /// adds no handling of its own.
    /// </summary>
    public static string CreateActivationKey(this QlmLicense instance, string webServiceUrl, string eEmail, int productId,
                                     int majorVersion, int minorVersion, int[] features, int numSeats,
                                     bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1,
                                     string affiliateID)
    {
        // Each tuple pairs a parameter name from Strings with its value, boxed as object?. A null
        // features array is replaced by an empty int array, so a null value is never passed for
        // Features.
        var request = instance.CreateActivationKeyInternal(webServiceUrl, Strings.CreateActivationKey, parameters: new (string, object?)[]
        {
            (Strings.EEmail, eEmail),
            (Strings.ProductID, productId),
            (Strings.MajorVersion, majorVersion),
            (Strings.MinorVersion, minorVersion),
            (Strings.Features, features ?? Array.Empty<int>()),
            (Strings.NumSeatsToCreate, numSeats),
            (Strings.UseMultipleActivationsKey, useMultipleActivationsKey),
            (Strings.QLMVersion, qlmVersion),
            (Strings.Vendor, vendor),
            (Strings.UserData1, userData1),
            (Strings.AffiliateID, affiliateID),
        });

        return request;
    }

    /// <summary>
    /// Same parameter list as CreateActivationKey, with ExpiryDate and ExpiryDuration appended, and
    /// sent under the CreateActivationKeyWithExpiryDate operation name.
    /// </summary>
    public static string CreateActivationKeyWithExpiryDate(this QlmLicense instance, string webServiceUrl,
                                                   string eEmail, int productId, int majorVersion,
                                                   int minorVersion, int[] features, int numSeats,
                                                   bool useMultipleActivationsKey, string qlmVersion, string vendor,
                                                   string userData1, string affiliateID, DateTime expiryDate, int expiryDuration)
    {
        // The first eleven pairs match CreateActivationKey entry for entry, including the
        // null-to-empty handling of features. The expiry pairs are added at the end.
        var request = instance.CreateActivationKeyInternal(webServiceUrl, Strings.CreateActivationKeyWithExpiryDate, parameters: new (string, object?)[]
        {
            (Strings.EEmail, eEmail),
            (Strings.ProductID, productId),
            (Strings.MajorVersion, majorVersion),
            (Strings.MinorVersion, minorVersion),
            (Strings.Features, features ?? Array.Empty<int>()),
            (Strings.NumSeatsToCreate, numSeats),
            (Strings.UseMultipleActivationsKey, useMultipleActivationsKey),
            (Strings.QLMVersion, qlmVersion),
            (Strings.Vendor, vendor),
            (Strings.UserData1, userData1),
            (Strings.AffiliateID, affiliateID),
            (Strings.ExpiryDate, expiryDate),
            (Strings.ExpiryDuration, expiryDuration),
        });

        return request;
    }

    /// <summary>
    /// Differs from CreateActivationKeyWithExpiryDate in taking features as a string and in the
    /// operation name it sends.
    /// </summary>
    public static string CreateActivationKeyWithExpiryDateEx2(this QlmLicense instance, string webServiceUrl,
                                                   string eEmail, int productId, int majorVersion,
                                                   int minorVersion, string features, int numSeats,
                                                   bool useMultipleActivationsKey, string qlmVersion, string vendor,
                                                   string userData1, string affiliateID, DateTime expiryDate, int expiryDuration)
    {
        // Unlike the int[] overloads, features is passed as given, so a null string goes through
        // as a null value.
        var request = instance.CreateActivationKeyInternal(webServiceUrl, Strings.CreateActivationKeyWithExpiryDateEx2,
        parameters: new (string, object?)[]
        {
            (Strings.EEmail, eEmail),
            (Strings.ProductID, productId),
            (Strings.MajorVersion, majorVersion),
            (Strings.MinorVersion, minorVersion),
            (Strings.Features, features),
            (Strings.NumSeatsToCreate, numSeats),
            (Strings.UseMultipleActivationsKey, useMultipleActivationsKey),
            (Strings.QLMVersion, qlmVersion),
            (Strings.Vendor, vendor),
            (Strings.UserData1, userData1),
            (Strings.AffiliateID, affiliateID),
            (Strings.ExpiryDate, expiryDate),
            (Strings.ExpiryDuration, expiryDuration),
        });

        return request;
    }

    /// <summary>
    /// Extends the Ex2 list with a count of keys to create, a floating-seat count, and maintenance
    /// and generic flags. It is sent under the Ex3 operation name.
    /// </summary>
    public static string CreateActivationKeyWithExpiryDateEx3(this QlmLicense instance, string webServiceUrl,
                                                   string eEmail, int productId, int majorVersion, int minorVersion,
                                                   string features, int numKeysToCreate, int numSeats,
                                                   int numFloatingSeats,
                                                   bool useMultipleActivationsKey, string qlmVersion, string vendor,
                                                   string userData1, string affiliateID, DateTime expiryDate,
                                                   int expiryDuration, bool maintenance, bool generic)
    {
        // numSeats is sent under NumSeatsToCreate and numFloatingSeats under
        // NumFloatingSeatsToCreate. NumKeysToCreate sits between Features and the seat counts, and
        // the two flags come after the expiry values.
        var request = instance.CreateActivationKeyInternal(webServiceUrl, Strings.CreateActivationKeyWithExpiryDateEx3,
        parameters: new (string, object?)[]
        {
            (Strings.EEmail, eEmail),
            (Strings.ProductID, productId),
            (Strings.MajorVersion, majorVersion),
            (Strings.MinorVersion, minorVersion),
            (Strings.Features, features),
            (Strings.NumKeysToCreate, numKeysToCreate),
            (Strings.NumSeatsToCreate, numSeats),
            (Strings.NumFloatingSeatsToCreate, numFloatingSeats),
            (Strings.UseMultipleActivationsKey, useMultipleActivationsKey),
            (Strings.QLMVersion, qlmVersion),
            (Strings.Vendor, vendor),
            (Strings.UserData1, userData1),
            (Strings.AffiliateID, affiliateID),
            (Strings.ExpiryDate, expiryDate),
            (Strings.ExpiryDuration, expiryDuration),
            (Strings.Maintenance, maintenance),
            (Strings.Generic, generic),
        });

        return request;
    }

    /// <summary>
    /// Same as the Ex3 method, with a licenseModel integer added and the Ex4 operation name.
    /// </summary>
    public static string CreateActivationKeyWithExpiryDateEx4(this QlmLicense instance, string webServiceUrl,
                                                   string eEmail, int productId, int majorVersion, int minorVersion,
                                                   string features, int numKeysToCreate, int numSeats,
                                                   int numFloatingSeats,
                                                   bool useMultipleActivationsKey, string qlmVersion, string vendor,
                                                   string userData1, string affiliateID, DateTime expiryDate,
                                                   int expiryDuration, bool maintenance, bool generic, int licenseModel)
    {
        // Every pair from the Ex3 request is repeated in the same order, and LicenseModel is
        // appended last. Any change to the shared pairs has to be made in each of these methods,
        // since they do not call one another.
        var request = instance.CreateActivationKeyInternal(webServiceUrl, Strings.CreateActivationKeyWithExpiryDateEx4,
        parameters: new (string, object?)[]
        {
            (Strings.EEmail, eEmail),
            (Strings.ProductID, productId),
            (Strings.MajorVersion, majorVersion),
            (Strings.MinorVersion, minorVersion),
            (Strings.Features, features),
            (Strings.NumKeysToCreate, numKeysToCreate),
            (Strings.NumSeatsToCreate, numSeats),
            (Strings.NumFloatingSeatsToCreate, numFloatingSeats),
            (Strings.UseMultipleActivationsKey, useMultipleActivationsKey),
            (Strings.QLMVersion, qlmVersion),
            (Strings.Vendor, vendor),
            (Strings.UserData1, userData1),
            (Strings.AffiliateID, affiliateID),
            (Strings.ExpiryDate, expiryDate),
            (Strings.ExpiryDuration, expiryDuration),
            (Strings.Maintenance, maintenance),
            (Strings.Generic, generic),
            (Strings.LicenseModel, licenseModel),
        });

        return request;
    }
}
