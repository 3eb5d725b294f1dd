/*
 * Resolves an e-commerce provider by name against a provider manager and returns it configured and
 * initialized. The first overload reloads the shared providersMgr field from the database, or
 * creates an empty manager when there is no context, and applies the development-mode setting from
 * configuration. The second overload reuses the field as it stands, and both end in the third,
 * which does the lookup, enabled check, creation and setup. CreateDefaultProvider and
 * CreateProvider are virtual, so subclasses can change which provider each name yields.
 */
using System;
using Microsoft.AspNetCore.Http;
using Brilanor;

namespace QlmServerUtils
{	
	public class QlmBaseProviderCreator
    {
        public QlmProvidersMgr providersMgr;

		public virtual ECommerceProvider GetECommerceProvider(QlmServerHelper.QlmContext qlmContext, HttpContext context, string providerName, bool reload)
		{
			System.Text.StringBuilder errorMsg = new System.Text.StringBuilder();
			
			if (qlmContext != null)
			{
				this.providersMgr = QlmServerUtils.QlmProvidersMgr.CreateProvidersMgrFromDb(qlmContext.ConnectionString);
			}
			else
			{
				this.providersMgr = new QlmServerUtils.QlmProvidersMgr();
			}
			this.providersMgr.SetECommToDevelopmentModeFromConfig(reload, ref errorMsg);

            // This path always enforces that the provider is enabled.
            return this.GetECommerceProvider(qlmContext, context, providerName, reload, true, providersMgr);
        }
        
        public virtual ECommerceProvider GetECommerceProvider(QlmServerHelper.QlmContext qlmContext, HttpContext context, string providerName, bool reload, bool throwExIfNotEnabled)
        {
            // Uses providersMgr as last set, so for a non-empty name it must already hold a
            // manager, for example from the first overload.
            return GetECommerceProvider(qlmContext, context, providerName, reload, throwExIfNotEnabled, providersMgr);
        }
        
        public virtual ECommerceProvider GetECommerceProvider(QlmServerHelper.QlmContext qlmContext, HttpContext context, string providerName, bool reload, bool throwExIfNotEnabled, QlmProvidersMgr providersMgr)
        {
            if (providerName == null)
            {
                providerName = string.Empty;
            }
            else
            {
                providerName = providerName.Trim();
            }

            // A null or blank name skips lookup and setup and returns the default provider, which
            // is built with the HttpContext directly.
            if (string.IsNullOrEmpty(providerName))
            {
                return CreateDefaultProvider(qlmContext, context);
            }
            
            ECommerceProvider provider = null;
            
            QlmProvider qlmProvider = providersMgr.GetProvider(providerName);
            if (qlmProvider == null)
            {
                throw new System.Exception(String.Format(StringTable.Lookup(104217), providerName));
            }
            else if (throwExIfNotEnabled)
            {
                if (!qlmProvider.IsEnabled)
                {
                    throw new System.Exception(String.Format(StringTable.Lookup(104381), providerName));
                }
            }

            provider = this.CreateProvider(qlmContext, context, providerName);
            if (provider == null)
            {
                throw new System.Exception(String.Format(StringTable.Lookup(104058), providerName));
            }

            // Settings are copied from the stored provider record before the HttpContext is
            // attached and Initialize runs.
            provider.UpdateProperties(qlmProvider);

            provider.SetHttpContext(context);
            provider.Initialize();

            return provider;
        }
        
        protected virtual ECommerceProvider CreateDefaultProvider(QlmServerHelper.QlmContext qlmContext, HttpContext context)
        {
            return new AdvancedProvider(qlmContext, context);
        }
        
        protected virtual ECommerceProvider CreateProvider(QlmServerHelper.QlmContext qlmContext, HttpContext context, string providerName)
        {
            ECommerceProvider provider = null;
            
            try
            {
                // Only the two names from the string table map to a provider; any other name, or
                // an exception here, returns null, which the caller turns into an exception.
                if (this.CompareProvider(providerName, StringTable.Lookup(104148)) || this.CompareProvider(providerName, StringTable.Lookup(104067)))
                {
                    provider = new AdvancedProvider(qlmContext);
                }
            }
            catch (System.Exception)
            {
            }

            return provider;
        }
        
        protected bool CompareProvider(string providerName1, string providerName2)
        {
            // Both names are trimmed and lowercased before comparing, so " AbC " matches "abc".
            string pname1 = providerName1.Trim().ToLower();
            string pname2 = providerName2.Trim().ToLower();
            if (pname1.CompareTo(pname2) == 0)
            {
                return true;
            }
            
            return false;
        }
    }
}
