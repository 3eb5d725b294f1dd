/*
 * Resolves an e-commerce extension name into an initialized provider. The first overload builds a
 * fresh QlmProvidersMgr, loads its commerce providers and keeps it in the providersMgr field, then
 * delegates with enabled-checking on. The five-argument overload reuses that field. The full
 * overload rejects unloaded or disabled extensions, creates the provider through the overridable
 * CreateProvider, then applies settings, context and user initialization.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using BrilaNor = Brilanor;

namespace QlmServerUtils {
  public class QlmBaseProviderCreator {
    public QlmProvidersMgr providersMgr;

    public virtual BrilaNor.ECommerceProvider GetECommerceProvider(QlmServerHelper.QlmContext qlmContext,
          HttpContext context, string providerName, bool reload) {
      System.Text.StringBuilder stat = new System.Text.StringBuilder();

      // Without a context, the manager is built with its parameterless constructor instead of the
      // context's connection string.
      if (qlmContext != null) {
        providersMgr = new QlmProvidersMgr(qlmContext.ConnectionString);
      }
      else {
        providersMgr = new QlmProvidersMgr();
      }

      providersMgr.InitializeCommerceProviders(reload, ref stat);

      return GetECommerceProvider(qlmContext, context, providerName, reload, true, providersMgr);
    }

    public virtual BrilaNor.ECommerceProvider GetECommerceProvider(QlmServerHelper.QlmContext qlmContext,
          HttpContext context, string providerName, bool reload, bool throwExIfNotEnabled) {

      // Relies on the providersMgr field already being set, for example by the first overload; if
      // it is still null, the GetProvider call throws.
      return GetECommerceProvider(qlmContext, context, providerName, reload, throwExIfNotEnabled, providersMgr);
    }

    public virtual BrilaNor.ECommerceProvider GetECommerceProvider(QlmServerHelper.QlmContext qlmContext, HttpContext context,
      string providerName, bool reload, bool throwExIfNotEnabled, QlmProvidersMgr providersMgr) {
      providerName = providerName?.Trim() ?? string.Empty;

      // A null or blank name such as "  " skips the manager lookup entirely and returns the
      // default provider.
      if (string.IsNullOrEmpty(providerName)) {
        return CreateDefaultProvider(qlmContext, context);
      }

      BrilaNor.ECommerceProvider provider = null;

      QlmProvider qlmProvider = providersMgr.GetProvider(providerName);

      if (qlmProvider == null) {
        throw new Exception(string.Format("Extension {0} is not loaded.", providerName));
      }

      // When throwExIfNotEnabled is false, a loaded but disabled extension is still returned.
      if (throwExIfNotEnabled && !qlmProvider.Enabled) {
        throw new Exception(string.Format("Extension {0} is not enabled.", providerName));
      }

      provider = CreateProvider(qlmContext, context, providerName);

      if (provider == null) {
        throw new Exception(string.Format("Failed to create extension {0}", providerName));
      }

      qlmProvider.InitSettings(provider);
      provider.SetContext(context);

      provider.InitializeUser();

      return provider;
    }

    protected virtual BrilaNor.ECommerceProvider CreateDefaultProvider(QlmServerHelper.QlmContext qlmContext, HttpContext context) {
      return new BrilaNor.ECommerceProvider(qlmContext, context);
    }

    protected virtual BrilaNor.ECommerceProvider CreateProvider(QlmServerHelper.QlmContext qlmContext, HttpContext context, string providerName) {
      BrilaNor.ECommerceProvider provider = null;

      try {
        // Names match by case-insensitive prefix, so "qlmauthenticationprovider" and
        // "QlmAuthenticationProviderX" both qualify. Other names and constructor exceptions leave
        // null, which the caller turns into a "Failed to create" exception.
        if (CompareProvider(providerName, "<default>") ||
          CompareProvider(providerName, "QlmAuthenticationProvider")) {
          provider = new BrilaNor.QlmAuthenticationProvider(qlmContext);
        }
      }
      catch (Exception) {
      }

      return provider;
    }

    //true if StartsWith
    protected bool CompareProvider(string providerName1, string providerName2) {
      // Example: "QlmAuth" against "QlmAuthenticationProvider" gives false, because the first name
      // must begin with the whole second name.
      string pname1 = providerName1.ToLower();
      string pname2 = providerName2.ToLower();

      return pname1.StartsWith(pname2) ? true : false;
    }
  }
}
