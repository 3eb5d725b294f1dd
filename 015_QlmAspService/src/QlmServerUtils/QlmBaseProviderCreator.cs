/*
 * Resolves a named e-commerce provider from the registry kept by QlmProvidersMgr and returns an
 * initialized Brilanor.ECommerceProvider. The four-parameter overload picks the manager (built
 * from the context's configuration when a context is given), loads definitions from file, stores
 * the manager in providersMgr and delegates with the enabled check on. The five-parameter overload
 * reuses that stored field. The name is URL-decoded and looked up. Then an instance is built by
 * the overridable CreateProvider, receives the registry settings and the HTTP context, and is
 * initialized.
 */
using QlmServerHelper;
using System;
using System.Collections.Generic;
using System.Text;

namespace QlmServerUtils
{
    public class QlmBaseProviderCreator
    {
        /// <summary>
        /// Assigned by the four-parameter overload and read by the five-parameter one, so it is
        /// null until one of those paths or a caller sets it.
        /// </summary>
        public QlmProvidersMgr providersMgr;
        public virtual Brilanor.ECommerceProvider GetECommerceProvider(QlmContext qlmContext, Microsoft.AspNetCore.Http.HttpContext context, string providerName, bool reload)
        {
            var sbErrors = new StringBuilder();
            if (qlmContext != null)
            {
                providersMgr = QlmProvidersMgr.GetInstance(QlmUtils.GetConfiguration(qlmContext));
            }
            else
            {
                providersMgr = QlmProvidersMgr.GetInstance();
            }
            // Loading runs before the lookup so that GetProvider sees the file's definitions;
            // reload is forwarded unchanged.
            providersMgr.TryLoadFromFile(reload, ref sbErrors);
            return GetECommerceProvider(qlmContext, context, providerName, reload, true, providersMgr);
        }

        public virtual Brilanor.ECommerceProvider GetECommerceProvider(QlmContext qlmContext, Microsoft.AspNetCore.Http.HttpContext context, string providerName, bool reload, bool throwExIfNotEnabled)
        {
            return GetECommerceProvider(qlmContext, context, providerName, reload, throwExIfNotEnabled, providersMgr);
        }

        public virtual Brilanor.ECommerceProvider GetECommerceProvider(QlmContext qlmContext, Microsoft.AspNetCore.Http.HttpContext context, string providerName, bool reload, bool throwExIfNotEnabled, QlmProvidersMgr providersMgr)
        {
            // Null becomes empty, and escapes are decoded, e.g. "Fast%20Spring" becomes "Fast
            // Spring" before lookup.
            providerName = (providerName != null ? (System.Web.HttpUtility.UrlDecode(providerName)) : null) ?? string.Empty;
            if (string.IsNullOrWhiteSpace(providerName) == true)
            {
                // A blank or whitespace-only name skips the registry, so neither the lookup nor
                // the enabled check applies.
                return CreateDefaultProvider(qlmContext, context);
            }
            Brilanor.ECommerceProvider provider = null;
            QlmProvider qlmProvider = providersMgr.GetProvider(providerName);
            if (qlmProvider == null)
            {
                throw new Exception(string.Format(QlmStringsRes.Get(QlmStringsRes.QlmBaseProviderCreator1), providerName));
            }
            // When throwExIfNotEnabled is false, a disabled entry is still built and returned.
            if (throwExIfNotEnabled == true)
            {
                if (qlmProvider.Enabled == false)
                {
                    throw new Exception(string.Format(QlmStringsRes.Get(QlmStringsRes.QlmBaseProviderCreator2), providerName));
                }
            }
            provider = CreateProvider(qlmContext, context, providerName);
            // CreateProvider returns null for unsupported names, so they end up in this exception;
            // construction failures propagate with their original cause.
            if (provider == null)
            {
                throw new Exception(string.Format(QlmStringsRes.Get(QlmStringsRes.QlmBaseProviderCreator3), providerName));
            }
            //Copia los atributos del CProvider a la instancia de la clase ECommerceProvider
            qlmProvider.CopyTo(provider);
            // The context is set after the settings copy and before Initialize, so Initialize sees
            // both.
            provider.SetHttpContext(context);
            provider.Initialize();
            return provider;
        }

        protected virtual Brilanor.ECommerceProvider CreateDefaultProvider(QlmContext qlmContext, Microsoft.AspNetCore.Http.HttpContext context)
        {
            return QlmProvidersMgr.CreateDefaultECommerceProvider(qlmContext, context);
        }

        protected virtual Brilanor.ECommerceProvider CreateProvider(QlmContext qlmContext, Microsoft.AspNetCore.Http.HttpContext context, string providerName)
        {
            Brilanor.ECommerceProvider provider = null;
            try
            {
                // Only these two names produce an instance here, both of the same base type; any
                // other name leaves provider null.
                if (CompareProvider(providerName, "FastSpring") == true || CompareProvider(providerName, "PayPalHs") == true)
                {
                    provider = new Brilanor.ECommerceProvider(qlmContext);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return provider;
        }

        protected bool CompareProvider(string providerName1, string providerName2)
        {
            // Both names pass through QlmUtils.QuitaEspacios before a case-insensitive comparison,
            // so "fastspring" matches "FastSpring".
            string str1 = QlmUtils.QuitaEspacios(providerName1);
            string str2 = QlmUtils.QuitaEspacios(providerName2);
            if (string.Compare(str1, str2, true)==0)
            {
                return true;
            }
            return false;
        }
    }
}
