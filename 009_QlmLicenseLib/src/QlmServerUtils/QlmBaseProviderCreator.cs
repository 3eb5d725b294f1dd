/*
 * Resolves an e-commerce provider by name. The first overload builds and initializes a
 * QlmProvidersMgr from the context's connection string, keeps it in the public providersMgr field
 * and passes it to the full overload. The full overload returns a default provider for a blank
 * name. Otherwise it looks the name up, checks that the provider is enabled, creates it through
 * the overridable CreateProvider, and then applies settings, HTTP context and user in that order.
 * Subclasses add known providers by overriding CreateProvider.
 */
using System;
using System.Text;
using Microsoft.AspNetCore.Http;
using QlmServerHelper;

namespace QlmServerUtils
{
	public class QlmBaseProviderCreator
	{
		public QlmProvidersMgr providersMgr;

		// Creates a provider with the specified provider name. 
		public virtual Brilanor.ECommerceProvider GetECommerceProvider(QlmContext qlmContext, HttpContext context, string providerName, bool reload)
		{
			StringBuilder errors = new StringBuilder();

            // Initialize connection string
            if (qlmContext != null)
            {
                providersMgr = new QlmProvidersMgr(qlmContext.ConnectionString);
            }
            else
            {
                providersMgr = new QlmProvidersMgr();
            }

            // Initialize e-commerce providers (with their settings) 
            providersMgr.InitializeCommerceProviders(reload, ref errors);

			// The first overload always requires the provider to be enabled.
			Brilanor.ECommerceProvider provider = GetECommerceProvider(qlmContext, context, providerName, reload, true, providersMgr);

			return provider;
        }

		// Creates a provider with the specified provider name. 
		public virtual Brilanor.ECommerceProvider GetECommerceProvider(QlmContext qlmContext, HttpContext context, string providerName, bool reload, bool throwExIfNotEnabled)
		{
            // Uses the providersMgr field, so it needs an earlier call to the first overload or an
            // assigned field.
            return GetECommerceProvider(qlmContext, context, providerName, reload, throwExIfNotEnabled, providersMgr);
        }

		// Creates a provider with the specified provider name. 
		public virtual Brilanor.ECommerceProvider GetECommerceProvider(QlmContext qlmContext, HttpContext context, string providerName, bool reload, bool throwExIfNotEnabled, QlmProvidersMgr providersMgr)
		{
			// Null and surrounding whitespace are removed first, so a name of only spaces also
			// selects the default provider.
			providerName = providerName?.Trim() ?? string.Empty;
			if (String.IsNullOrEmpty(providerName))
			{
				// Return the default provider
				return CreateDefaultProvider(qlmContext, context);
			}

			// Instantiate the provider
			Brilanor.ECommerceProvider provider = null;

			QlmProvider qlmProvider = providersMgr.GetProvider(providerName);
            if (qlmProvider == null)
            {
                throw new Exception(string.Format("Extension {0} is not loaded.", providerName));
            }

            if (throwExIfNotEnabled && !qlmProvider.Enabled)
            {
				throw new Exception(string.Format("Extension {0} is not enabled.", providerName));
			}
            
            provider = CreateProvider(qlmContext, context, providerName);
			if (provider == null)
			{
				throw new Exception(string.Format("Failed to create extension {0}", providerName));
			}

            // Settings are applied before the context and user are set on the new instance.
            qlmProvider.InitSettings(provider);
            provider.SetContext(context);
            provider.InitializeUser();

            return provider;
		}

		protected virtual Brilanor.ECommerceProvider CreateDefaultProvider(QlmContext qlmContext, HttpContext context)
		{
			return new Brilanor.ECommerceProvider(qlmContext, context);
		}

        protected virtual Brilanor.ECommerceProvider CreateProvider(QlmContext qlmContext, HttpContext context, string providerName)
        {
            Brilanor.ECommerceProvider provider = null;

            try
            {
                // Only these two names are recognized here. Any other name returns null, which the
                // caller turns into an exception.
                if (CompareProvider(providerName, "<default>") || CompareProvider(providerName, "QlmAuthenticationProvider"))
                {
                    provider = new Brilanor.QlmAuthenticationProvider(qlmContext);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Failed to create extension {0}", providerName), ex);
            }

            return provider;
        }

		protected bool CompareProvider(string providerName1, string providerName2)
		{
			// Case-insensitive prefix test of the first name against the second:
			// "QlmAuthenticationProviderX" matches "QlmAuthenticationProvider", but "Qlm" does
			// not.
			string compareMe1 = providerName1.ToLowerInvariant();
			string compareMe2 = providerName2.ToLowerInvariant();

			if (compareMe1.StartsWith(compareMe2))
			{
				return true;
			}

			return false;
		}

    }
}
