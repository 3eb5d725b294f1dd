// Written for part 002: QlmProviderCreator.SQLProvidersValidate, which the SOAP operation
// ValidateQlmProviders (QlmLicenseService.SetupValidation.cs) calls and no copy holds, written from that call: an empty string
// when every provider the creator names can be created, else the names that could not (the failure detail).
namespace QlmServerUtils;

public partial class QlmProviderCreator
{
    private static readonly string[] ProviderNames =
    {
        "Regnow", "PayPal", "ShareIt", "plimus", "avangate", "fastspring", "xcart", "ultracart", "woocommerce",
        "cleverbridge", "stripe", "zapier", "shopify", "magento", "fenrivex", "chargify", "salesforce", "paymotion", "TorbeRel", "swreg",
    };

    /// <summary>Creates each provider the creator names (no request context: each provider reads its settings when an
    /// order arrives); returns "" when all were created, else "; "-separated names that failed. The providers are
    /// compiled into the server, so the folder (the server's bin folder) is not searched.</summary>
    public static string SQLProvidersValidate(string licenseServerDirectory)
    {
        var creator = new QlmProviderCreator();
        var failed = new List<string>();
        foreach (var name in ProviderNames)
        {
            ECommerceProvider? provider = null;
            try { provider = creator.CreateProvider(new QlmServerHelper.QlmContext(), null!, name); }
            catch (Exception) { }
            if (provider == null) failed.Add(name);
        }
        return failed.Count == 0 ? string.Empty : " " + string.Join("; ", failed);
    }
}
