/*
 * Picks the ECommerceProvider for a provider name taken from a request by testing the name against
 * a fixed chain, and passes names the chain does not handle to the base creator. Any exception
 * while building a provider is traced and leaves the result null. Both folder helpers return an
 * empty string.
 */
using Microsoft.AspNetCore.Http;
using Brilanor;
using QlmService2;
using QlmServerHelper;
using QlmWebService.Aspnetcore;
using QlmServerUtils;
using QlmWebService.Interfaces;
using QlmWebService.Model;
using QlmWebService.Extensions;
using QlmWebService.Services;
using File = System.IO.File;

namespace QlmServerUtils;

public partial class QlmProviderCreator : QlmBaseProviderCreator
{
    protected override ECommerceProvider? CreateProvider(
        QlmContext qlmContext,
        HttpContext context,
        string providerName)
    {
        ECommerceProvider? provider = null;
        
        try
        {
            // Order matters: only the first matching CompareProvider test runs, so a new entry
            // must not also be accepted by an earlier test. Some providers answer to two names,
            // such as plimus and bluesnap, or avangate and 2checkout.
            if      (CompareProvider(providerName, "Regnow"))      provider = new RegNow(qlmContext);
            else if (CompareProvider(providerName, "PayPal"))      provider = new Paypal(qlmContext);
            else if (CompareProvider(providerName, "ShareIt"))     provider = new ShareIt(qlmContext);
            else if (CompareProvider(providerName, "plimus") ||
                     CompareProvider(providerName, "bluesnap"))    provider = new Plimus(qlmContext);
            else if (CompareProvider(providerName, "avangate") ||
                     CompareProvider(providerName, "2checkout"))   provider = new Avangate(qlmContext);
            else if (CompareProvider(providerName, "fastspring"))  provider = new FastSpring(qlmContext);
            else if (CompareProvider(providerName, "xcart"))       provider = new Xcart(qlmContext);
            else if (CompareProvider(providerName, "ultracart"))   provider = new UltraCart(qlmContext);
            else if (CompareProvider(providerName, "woocommerce")) provider = new WooCommerce(qlmContext);
            else if (CompareProvider(providerName, "cleverbridge"))provider = new Cleverbridge(qlmContext);
            else if (CompareProvider(providerName, "stripe"))      provider = new QlmStripe(qlmContext);
            else if (CompareProvider(providerName, "zapier"))      provider = new Zapier(qlmContext);
            else if (CompareProvider(providerName, "shopify"))      provider = new Shopify(qlmContext);
            else if (CompareProvider(providerName, "magento"))      provider = new Magento(qlmContext);
            else if (CompareProvider(providerName, "fenrivex"))    provider = new FenriVex(qlmContext);
            else if (CompareProvider(providerName, "chargify"))      provider = new Chargify(qlmContext);
            else if (CompareProvider(providerName, "salesforce"))    provider = new Salesforce(qlmContext);
            else if (CompareProvider(providerName, "paymotion"))     provider = new Paymotion(qlmContext);
            else if (CompareProvider(providerName, "TorbeRel"))       provider = new Brilanor.TorbeRel(qlmContext);
            else if (CompareProvider(providerName, "swreg"))         provider = new SWREG(qlmContext);
            else
            {
                // Names not handled in this chain go to the base creator, and its result, null
                // included, is returned unchanged.
                provider = base.CreateProvider(qlmContext, context, providerName);
            }
        }
        catch(Exception ex)
        {
            // The exception is only logged; provider stays null, so the caller cannot tell a
            // failed construction from a null returned by the base creator.
            System.Diagnostics.Trace.TraceError($"Failed to create provider '{providerName}': {ex}");
        }

        return provider;
    }

    /// <summary>
    /// Returns string.Empty rather than a folder path.
    /// </summary>
    public static string GetBinFolder()
    {
        return string.Empty;
    }

    /// <summary>
    /// Also returns string.Empty, never null, despite the nullable return type.
    /// </summary>
    public static string? GetVirtualDirectoryFolder()
    {
        return string.Empty;
    }
}
