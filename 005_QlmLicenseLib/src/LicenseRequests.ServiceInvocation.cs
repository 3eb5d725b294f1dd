/*
 * Sends a license service call to a server address and returns the first non-empty reply, taking
 * the address from the license when none is given. The operation name comes from the method
 * argument or from a matching parameter, which is then removed from a copied parameter set before
 * the request body and headers are built. Each address is tried through gsj.zrn and then through a
 * plain HTTP send, and the last failure is rethrown. A background variant runs the call on the
 * thread pool, and IdentifierFormatter offers a blocking wrapper bound to a stored license.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using QlmLicenseLib;

internal static partial class LicenseRequests
{
    internal sealed partial class ActivationRequest : FormatterBase
    {
        /// <summary>
        /// Calls the license server for the given operation, trying each server address in turn.
        /// </summary>
        public async Task<string> ExecuteLicensedAsync(QlmLicense license, string serviceUrl, string methodName, IDictionary<string, object> parameters, CancellationToken cancellationToken)
        {
            // An explicit serviceUrl always wins; the license supplies the address only when the
            // argument is null or empty.
            string sUrl = string.IsNullOrEmpty(serviceUrl) ? LicenseIdReader.qtf(license) : serviceUrl;
            sUrl = sUrl?.Trim();

            if (string.IsNullOrEmpty(sUrl))
                throw ArgumentExceptions.lni(ResourceStrings.kol(62355));

            List<string> arUrls = new List<string>();
            // Addresses passing this check are used unchanged; any other gets the resource
            // separator appended if absent, then a fixed suffix, so the list holds one address
            // either way.
            if (agx.mun(sUrl, ResourceStrings.kol(62388), StringComparison.OrdinalIgnoreCase))
                arUrls.Add(sUrl);
            else
            {
                if (!sUrl.Contains(ResourceStrings.kol(62282)))
                    sUrl = sUrl + ResourceStrings.kol(62282);

                arUrls.Add(sUrl + ResourceStrings.kol(52903));
            }

            string sMethod = StringNormalizer.mfo(methodName ?? string.Empty);

            // A parameter may name the operation; it is then taken out of the parameters
            if (parameters != null)
            {
                // Keys are copied to a list so the loop walks a snapshot; break stops it after the
                // first match.
                foreach (string sPropName in new List<string>(parameters.Keys))
                {
                    if (string.Equals(sPropName, ResourceStrings.kol(50224), StringComparison.OrdinalIgnoreCase))
                    {
                        object oValue = parameters[sPropName];
                        if (oValue != null)
                            sMethod = StringNormalizer.mfo(StringConverter.lal(oValue));

                        // Copying keeps the caller's dictionary unchanged while dropping the
                        // operation-name entry from what is sent.
                        Dictionary<string, object> eParameters = new Dictionary<string, object>(parameters, StringComparer.OrdinalIgnoreCase);
                        eParameters.Remove(sPropName);
                        parameters = eParameters;
                        break;
                    }
                }
            }

            // A method name containing the marker string is reduced by SingletonHolder026.naf
            // using '.' before the body and headers are built.
            if (sMethod.Contains(ResourceStrings.kol(51167)))
                sMethod = SingletonHolder026.naf(sMethod, '.');

            string sRequest = gsh.zrj(sMethod, parameters);

            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            headers.Add(ResourceStrings.kol(51182), MessageFormatter.mro(ResourceStrings.kol(51121), sMethod, ResourceStrings.kol(50837)));

            if (!StringChecks.lny(gsi.zrl(license)))
                headers[ResourceStrings.kol(49803)] = gsi.zrl(license);

            // Only the most recent failure is kept; if every attempt returns an empty result
            // without throwing, a new exception is thrown instead.
            Exception lastError = null;
            foreach (string sAddress in arUrls)
            {
                // Cancellation seen here is thrown outside the try, so it leaves the method at
                // once instead of being stored as lastError.
                if (cancellationToken.IsCancellationRequested)
                    cancellationToken.ThrowIfCancellationRequested();

                try
                {
                    try
                    {
                        // An empty result falls through to the HTTP send rather than being
                        // returned.
                        string sResult = await gsj.zrn(license, sAddress, sMethod, parameters, cancellationToken).ConfigureAwait(false);
                        if (!StringChecks.lny(sResult))
                            return sResult;
                    }
                    catch (MissingMethodException)
                    {
                    }

                    // Fall back to a plain HTTP request
                    string sResponse = await RequestSender.zrp(sAddress, sRequest, ResourceStrings.kol(49746), headers, license, cancellationToken).ConfigureAwait(false);
                    if (!StringChecks.lny(sResponse))
                        return sResponse;
                }
                catch (Exception ex)
                {
                    lastError = ex;
                }
            }

            throw lastError ?? ExceptionFactory4.wfv(ResourceStrings.kol(56809));
        }

        /// <summary>
        /// Runs the service call in the background.
        /// </summary>
        internal static async Task<string> InvokeServiceAsync(QlmLicense license, string endpoint, string key, IDictionary<string, object> parameters, CancellationToken cancellationToken)
        {
            InvokeContext context = new InvokeContext();
            context.CancelToken = cancellationToken;
            context.Key = key;
            context.License = license;
            context.Parameters = parameters;
            context.Endpoint = endpoint;

            // If the token is already cancelled, Task.Run cancels the task without running
            // InvokeService.
            return await Task.Run<string>(new Func<string>(context.InvokeService), context.CancelToken).ConfigureAwait(false);
        }
    }

    internal sealed partial class IdentifierFormatter : FormatterBase
    {
        private readonly QlmLicense License;
        private static readonly HashSet<string> ExcludedNames;

        public IdentifierFormatter()
        {
        }

        public IdentifierFormatter(QlmLicense pLicense)
        {
            this.License = pLicense;
        }

        private static bool IsExcluded(string name)
        {
            return !StringChecks.lny(name) && ExcludedNames.Contains(name);
        }

        public string Execute(string providerName, string providerType, IDictionary<string, object> parameters, int timeout)
        {
            // The parameterless constructor leaves License null, so this overload throws for such
            // instances.
            if (this.License == null)
                throw SingletonHolder508.oll(ResourceStrings.kol(50978));

            return Execute(this.License, providerName, providerType, parameters, timeout);
        }

        /// <summary>
        /// Synchronous version of ExecuteLicensedAsync
        /// </summary>
        public string Execute(QlmLicense license, string providerName, string providerType, IDictionary<string, object> parameters, int timeout)
        {
            // Blocks until the async call completes, with no cancellation; GetResult rethrows the
            // original exception rather than an AggregateException.
            return ExecuteLicensedAsync(license, providerName, providerType, parameters, CancellationToken.None).GetAwaiter().GetResult();
        }
    }
}
