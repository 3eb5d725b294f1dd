using System;
using System.Linq;
using System.Text;
using System.Runtime.Loader;

using Microsoft.AspNetCore.Http;

namespace QlmServerUtils
{
	/// <summary>
	/// This base class takes care of the Provider pattern logic.
	/// If you want to implement your own Authentication provider, you should first create a class inheriting from Authentication derived from the base Authentication class
	/// and then create a class inheriting from this class, replacing the methods CreateProvider and CreateDefaultProvider to return instances of your class.
	/// </summary>
	public class QlmBaseProviderCreator
	{
		public QlmProvidersMgr providersMgr = null;


        /// <summary>
        /// Rebuilds the manager on every call and stores it in the field, so the other overloads
        /// that use the field depend on this one having run first.
        /// </summary>
        public virtual Brilanor.ECommerceProvider GetECommerceProvider(QlmServerHelper.QlmContext qlmContext, HttpContext context, string providerName, bool reload)
		{
			StringBuilder msgBuilder = new StringBuilder();

            if (qlmContext != null)
                providersMgr = new QlmProvidersMgr(qlmContext.ConnectionString);
            else
                providersMgr = new QlmProvidersMgr();

			providersMgr.InitializeCommerceProviders(reload, ref msgBuilder);

            return GetECommerceProvider(qlmContext, context, providerName, reload, true, providersMgr);
		}



        /// <summary>
        /// Uses the field set by the first overload; it is null until that overload has run.
        /// </summary>
        public virtual Brilanor.ECommerceProvider GetECommerceProvider(QlmServerHelper.QlmContext qlmContext, HttpContext context, string providerName, bool reload, bool throwExIfNotEnabled)
        {
            return GetECommerceProvider(qlmContext, context, providerName, reload, throwExIfNotEnabled, providersMgr);
        }



        public virtual Brilanor.ECommerceProvider GetECommerceProvider(QlmServerHelper.QlmContext qlmContext, HttpContext context, string providerName, bool reload, bool throwExIfNotEnabled, QlmProvidersMgr providersMgr)
        {
            // Null and whitespace-only names both fall through to the default provider without
            // consulting the manager.
            if (providerName == null)
                providerName = string.Empty;

            providerName = providerName.Trim();

            if (string.IsNullOrEmpty(providerName))
            {
                return CreateDefaultProvider(qlmContext, context);
            }

            // if providerName is not empty, we have a provider name provided by the client
            Brilanor.ECommerceProvider ret = null;

            // The name must be known to the manager even though CreateProvider picks the concrete
            // type by name.
            QlmProvider prov = providersMgr.GetProvider(providerName);

            if (prov == null)
                throw new Exception(string.Format("Extension {0} is not loaded.", providerName));

            if (throwExIfNotEnabled && !prov.Enabled)
                throw new Exception(string.Format("Extension {0} is not enabled.", providerName));

            ret = CreateProvider(qlmContext, context, providerName);

            if (ret == null)
                throw new Exception(string.Format("Failed to create extension {0}", providerName));

            // Settings are applied before the HTTP context and user are set up, so the provider is
            // fully configured before user initialization.
            prov.InitSettings(ret);
            ret.SetContext(context);
            ret.InitializeUser();

            return ret;
        }


		/// <summary>
		/// Create the default authentication provider. If a custom provider inheriting from this class is created, this method should return an default Authentication object.
		/// </summary>
        protected virtual Brilanor.ECommerceProvider CreateDefaultProvider(QlmServerHelper.QlmContext qlmContext, HttpContext context)
        {
            return new Brilanor.ECommerceProvider(qlmContext, context);
        }


        /// <summary>
		/// Create an Authentication Provider instance, from its name.
		/// </summary>
        protected virtual Brilanor.ECommerceProvider CreateProvider(QlmServerHelper.QlmContext qlmContext, HttpContext context, string providerName)
		{
            Brilanor.ECommerceProvider ret = null;
			try
			{
				// Comparison ignores case, so "qlmauthenticationprovider" matches too. Any other
				// name yields null, which the caller turns into an exception.
				if (CompareProvider(providerName, "<default>") || CompareProvider(providerName, "QlmAuthenticationProvider"))
					ret = new QlmService2.QlmAuthenticationProvider(qlmContext);
			}
			catch (Exception)
			{
				ret = null;
			}

			return ret;
		}



		protected bool CompareProvider(string providerName1, string providerName2)
		{
			string providerName1_up = providerName1.ToUpperInvariant();
			string providerName2_up = providerName2.ToUpperInvariant();

			if (providerName1_up == providerName2_up)
				return true;

			return false;
		}
	}
}
