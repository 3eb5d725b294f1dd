/*
 * Turns a provider name into a ready e-commerce provider object. A blank or null name gives the
 * default provider. Any other name must be found in a QlmProvidersMgr, and can be required to be
 * enabled, before the overridable CreateProvider builds the instance. The instance then gets the
 * stored feature settings and the HTTP context and is initialized. The first overload creates and
 * loads a new manager into the public providersMgr field, and the five-argument overload reuses
 * that field, so it needs the field to have been set first.
 */
using System;
using System.Text;

using Microsoft.AspNetCore.Http;

using QlmLicenseLib;

namespace QlmServerUtils
{
    public class QlmBaseProviderCreator
    {
        /// <summary>
        /// Set by the first overload and read by the five-argument overload; it stays null until
        /// one of them is called or the field is assigned.
        /// </summary>
        public QlmProvidersMgr providersMgr;

        #region public virtual ECommerceProvider GetECommerceProvider(...)
        public virtual Brilanor.ECommerceProvider GetECommerceProvider(QlmServerHelper.QlmContext qlmContext, HttpContext context, string providerName, bool reload)
        {
            StringBuilder providersMgrMsg = new StringBuilder();
            if (qlmContext != null)
            {
                // With a context, providers are loaded through the context's connection string;
                // without one, the manager's parameterless constructor is used.
                providersMgr = new QlmProvidersMgr(qlmContext.QlmConnectString);
            }
            else
            {
                providersMgr = new QlmProvidersMgr();
            }
            // The message builder filled by the load is not read afterward, so load messages are
            // dropped.
            providersMgr.LoadProviders(reload, ref providersMgrMsg);
            // This overload always requires the provider to be enabled.
            return GetECommerceProvider(qlmContext, context, providerName, reload, true, providersMgr);
        }

        public virtual Brilanor.ECommerceProvider GetECommerceProvider(QlmServerHelper.QlmContext qlmContext, HttpContext context, string providerName, bool reload, bool throwExIfNotEnabled)
        {
            return (GetECommerceProvider(qlmContext, context, providerName, reload, throwExIfNotEnabled, providersMgr));
        }
        
        public virtual Brilanor.ECommerceProvider GetECommerceProvider (QlmServerHelper.QlmContext qlmContext, HttpContext context, string providerName, bool reload, bool throwExIfNotEnabled, QlmProvidersMgr providersMgr)
        {
            if (providerName == null)
            {
                providerName = string.Empty;
            }
            // Trimming first means a name of only spaces counts as blank and gets the default
            // provider.
            providerName = providerName.Trim();

            if (string.IsNullOrEmpty(providerName))
            {
                return CreateDefaultProvider(qlmContext, context);
            }

            // Get the provider
            Brilanor.ECommerceProvider provider = null;
            // The name must be registered in the manager even if CreateProvider could build it;
            // otherwise an exception is thrown here.
            QlmProvider ecommercefeature = providersMgr.GetProvider(providerName);
            if (ecommercefeature == null)
            {
                throw new Exception(Brilanor.Brilanor_Culture.ResourceManager.GetString("QlmGetEcommercerException1") + providerName);
            }
            if (throwExIfNotEnabled == true)
            {
                if (ecommercefeature.IsEnabled == false)
                {
                    throw new Exception(Brilanor.Brilanor_Culture.ResourceManager.GetString("QlmGetEcommercerException2") + providerName);
                }
            }
            // A null result means either no match in CreateProvider or a caught construction
            // failure, and both end in the exception below.
            provider = CreateProvider(qlmContext, context, providerName);
            if (provider == null)
            {
                throw new Exception(Brilanor.Brilanor_Culture.ResourceManager.GetString("QlmGetEcommercerException3") + providerName);
            }
            // The order matters: feature settings and the HTTP context are set before Initialize
            // runs.
            ecommercefeature.SetFeature(provider);
            provider.Context = context;
            provider.Initialize();
            return provider;
        }

        #endregion

        #region CreateDefaultProvider / CreateProvider
        protected virtual Brilanor.ECommerceProvider CreateDefaultProvider (QlmServerHelper.QlmContext qlmContext, HttpContext context)
        {
            return (new CalneLio.QLMNetSvc(qlmContext, context));
        }
        
        protected virtual Brilanor.ECommerceProvider CreateProvider (QlmServerHelper.QlmContext qlmContext, HttpContext context, string providerName)
        {
            Brilanor.ECommerceProvider sp = null;
            try
            {
                // Either of the two accepted names matches, ignoring case and surrounding spaces;
                // subclasses can override this method to add other providers.
                if (CompareProvider(providerName, "ChargifyProvider") || CompareProvider(providerName, "Chargify"))
                {
                    sp = new CalneLio.BrilaNorProviderChargify(qlmContext);
                }
                else
                {
                    sp = null;
                }
            }
            catch(Exception)
            {
            }

            return sp;
        }

        protected bool CompareProvider(string providerName1, string providerName2)
        {
            // ToUpper uses the current culture, so the match can depend on the server's culture
            // settings.
            string pv1 = providerName1.Trim().ToUpper();
            string pv2 = providerName2.Trim().ToUpper();
            if (string.Equals(pv1, pv2))
            {
                return true;
            }
            return false;
        }
        #endregion

    }

}
