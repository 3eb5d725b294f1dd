/*
 * Resolves an e-commerce provider by name for a request. The four-argument GetECommerceProvider
 * builds a fresh QlmProvidersMgr, loads its provider list and delegates to the six-argument
 * overload. That overload looks the name up in the manager, checks that the provider is loaded
 * and, unless told otherwise, enabled, then creates it through CreateProvider and initializes it.
 * An empty name skips the manager and returns CreateDefaultProvider's result, and subclasses can
 * override both factory methods.
 */
using System;
using System.Text;
using Brilanor;
using QlmServerHelper;
using Microsoft.AspNetCore.Http;

namespace QlmServerUtils
{
    public class QlmBaseProviderCreator
    {
        /// <summary>
        /// Replaced on every call to the four-argument overload; the five-argument overload reads
        /// it, so it must have been set by that call or assigned directly beforehand.
        /// </summary>
        public QlmProvidersMgr providersMgr;

        /// <summary>
        /// 获取指定的商城提供商
        /// </summary>
        /// <param name="providerName">提供商名<param>
        /// <returns>所有其它的功能，都由指定的商城提供商来实现</returns>
        public virtual ECommerceProvider GetECommerceProvider(QlmContext qlmContext, HttpContext context, 
            string providerName, bool reload)
        {
            StringBuilder strError = new StringBuilder();
            if (qlmContext != null)
            {
                this.providersMgr = new QlmProvidersMgr(qlmContext.ConnectionString);
            }
            else
            {
                this.providersMgr = new QlmProvidersMgr();
            }
            // The provider list is loaded before delegating, and this overload always requires the
            // provider to be enabled.
            this.providersMgr.InitializeCommerceProviders(reload, ref strError);
            return GetECommerceProvider(qlmContext, context, providerName, reload, true, this.providersMgr);
        }

        public virtual ECommerceProvider GetECommerceProvider(QlmContext qlmContext, HttpContext context,
            string providerName, bool reload, bool throwExIfNotEnabled)
        {
            // If providersMgr is still null here and providerName is non-empty, the lookup in the
            // next overload throws NullReferenceException.
            return GetECommerceProvider(qlmContext, context, providerName, reload, throwExIfNotEnabled, this.providersMgr);
        }

        /// <summary>
        /// 获取指定的商城提供商
        /// </summary>
        /// <param name="providerName">提供商名<param>
        /// <returns>所有其它的功能，都由商城提供商来实现</returns>
        public virtual ECommerceProvider GetECommerceProvider(QlmContext qlmContext, HttpContext context,
            string providerName, bool reload, bool throwExIfNotEnabled, QlmProvidersMgr providersMgr)
        {
            // Null and whitespace-only names both become empty, so "  " yields the default
            // provider without consulting providersMgr.
            providerName = (providerName == null) ? string.Empty : providerName.Trim();
            if (string.IsNullOrEmpty(providerName)) {
                return this.CreateDefaultProvider(qlmContext, context);
            }

            ECommerceProvider provider = null;

            QlmProvider qlmProvider = providersMgr.GetProvider(providerName);
            if (qlmProvider == null)
            {
                throw new Exception(string.Format("Extension {0} is not loaded.", providerName));
            }

            // A loaded but disabled provider is still created when throwExIfNotEnabled is false.
            if ((throwExIfNotEnabled) && (!qlmProvider.Enabled))
            {
                throw new Exception(string.Format("Extension {0} is not enabled.", providerName));
            }

            provider = this.CreateProvider(qlmContext, context, providerName);
            if (provider == null)
            {
                throw new Exception(string.Format("Failed to create extension {0}", providerName));
            }

            // Settings from the loaded entry are applied first, then the HTTP context, and
            // InitializeUser runs last on the configured instance.
            qlmProvider.InitSettings(provider);
            provider.SetContext(context);
            provider.InitializeUser();

            return provider;
        }

        /// <summary>
        /// 获取默认的商城提供商
        /// </summary>
        /// <returns>默认商城提供商</returns>
		protected virtual ECommerceProvider CreateDefaultProvider(QlmContext qlmContext, HttpContext context)
        {
            return new ECommerceProvider(qlmContext, context);
        }

        /// <summary>
        /// 创建指定的提供商
        /// </summary>
        /// <param name="qlmContext">配置参数</param>
        /// <param name="context">HTTP上下文</param>
        /// <param name="providerName">提供商名<param>
        /// <returns>创建后的提供商</returns>
		protected virtual ECommerceProvider CreateProvider(QlmContext qlmContext, HttpContext context, string providerName)
        {
            ECommerceProvider provider = null;
            try
            {
                // Matching is a case-insensitive prefix test, so "qlmauthenticationprovider2" also
                // selects QlmAuthenticationProvider; any other name leaves provider null.
                if (CompareProvider(providerName, "<default>") || CompareProvider(providerName, "QlmAuthenticationProvider"))
                {
                    provider = new QlmAuthenticationProvider(qlmContext);
                }
            }
            catch (Exception)
            {
            }
            // An exception during construction reaches the caller only as a null result, which
            // GetECommerceProvider reports as "Failed to create extension".
            return provider;
        }

        protected bool CompareProvider(string providerName1, string providerName2)
        {
            bool result = false;
            // True when providerName1 begins with providerName2 ignoring case:
            // "QlmAuthenticationProviderX" against "QlmAuthenticationProvider" is true, while
            // "Qlm" against "QlmAuthenticationProvider" is false.
            string name1 = providerName1.ToLower();
            string name2 = providerName2.ToLower();
            if (name1.StartsWith(name2))
            {
                result = true;
            }
            return result;
        }
    }
}
