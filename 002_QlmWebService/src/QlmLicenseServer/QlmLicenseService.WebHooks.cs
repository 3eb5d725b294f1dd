/*
 * Handles incoming e-commerce webhook calls and two encoded lookup requests that return activation
 * keys. The webhook path checks the server license, parses the request form, picks a provider
 * plugin (or the configured default), authenticates it and validates the extension license. It
 * then has the provider turn the raw request body into a list of actions and dispatches each
 * action to the license create, update, revoke or renew routines on QlmLicenseServiceRest. Most
 * routines are called with null arguments after the action's values have been transferred into the
 * request query string through the context. Both lookup methods build their output inside an
 * IsResult element that is closed in finally and returned through the out parameter.
 */
using Microsoft.AspNetCore.Http;
using QlmLicenseLib;
using QLM.Internal;
using QlmRestService;
using QlmServerHelper;
using QlmServerUtils;
using CalneLio;
using CalneLio.LicenseKeysDsTableAdapters;
using QlmWebService;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

using ResourcesAccessor = QlmRestService.ResourcesAccessor;
using Resources = QlmRestService.Resources;

namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        #region QlmWebHookHandler
        /// -------------------------------------------------------------------------------------
        public static void QlmWebHookHandler(QlmContext qlmContext)
        {
            // A context supplied without an HttpContext gets one resolved from the QlmContext,
            // because form parsing, body reading and query-string access below all go through it.
            if (qlmContext.HttpContext == null)
            {
                qlmContext.HttpContext = QlmContext.GetCurrentContext(qlmContext);
            }

            QlmProviderCreator providerCreator = null;
            Brilanor.IsResult result = new Brilanor.IsResult();
            string urls = string.Empty;
            // Declared outside the try so the finally block can tell whether a provider was ever
            // obtained. Only then is the response element closed and the provider log written.
            Brilanor.ECommerceProvider provider = null;
            string errorMessage = string.Empty;
            // The date format comes from the server properties, with the application setting as
            // fallback. It is passed to ParseUrl for reading dates in the posted form.
            string dateFormat = QlmLicenseServiceRest.GetServerProperty(qlmContext, ResourcesAccessor.GetString(QlmWebService.Resources.QlmConfig.dateFormat), QlmWebService.Properties.Settings.Default.dateFormat);
            // This early return is outside the try, so neither the start event nor the end event
            // is logged and no response is written. The error text is discarded.
            if (!QlmLicenseServiceRest.CheckLicense(null, out errorMessage))
            {
                return;
            }

            try
            {
                LogEvent(qlmContext, Category.Register, 650, QlmEventType.Information, ResourcesAccessor.GetString(QlmLicenseServerResources.QlmLicenseServer), string.Empty, ResourcesAccessor.GetString(QlmLicenseServerResources.QlmWebHookHandler));
                qlmContext.HttpContext?.Request.EnableBuffering(); // the form read below leaves the body for the provider to read again
                QlmLicenseServiceRest.LogContextData(qlmContext);
                string url = string.Empty;

                HttpContext context = qlmContext.HttpContext;
                // ParseUrl returns the posted fields as a table and collects problem text in urls.
                // A null table means the form could not be used at all. A non-null table with
                // non-empty urls means processing continues after the problems are logged.
                Hashtable hashTable = QlmProvider.ParseUrl(context, dateFormat, ref urls);
                if (hashTable == null)
                {
                    LogEvent(qlmContext, Category.Register, 1030, QlmEventType.Error, ResourcesAccessor.GetString(QlmLicenseServerResources.QlmEcommerce), string.Empty, ResourcesAccessor.GetString(QlmLicenseServerResources.ParsingFormErrorS) + urls);
                    return;
                }

                //Log errors without response
                if (!string.IsNullOrEmpty(urls))
                {
                    LogEvent(qlmContext, Category.Register, 1031, QlmEventType.Error, ResourcesAccessor.GetString(QlmLicenseServerResources.QlmEcommerce), string.Empty, urls);
                }

                string plugin = string.Empty;
                // The plugin name is read from the form field keyed by the QlmEcommerce resource
                // string. A missing or empty value falls back to the default commerce provider
                // configured on the server.
                if (hashTable.ContainsKey(ResourcesAccessor.GetString(QlmLicenseServerResources.QlmEcommerce)))
                {
                    plugin = QlmConvert.ToString(hashTable[ResourcesAccessor.GetString(QlmLicenseServerResources.QlmEcommerce)]);
                }

                if (string.IsNullOrEmpty(plugin))
                {
                    plugin = QlmLicenseServiceRest.GetDefaultCommerceProvider(qlmContext);
                }

                LogEvent(qlmContext, Category.Register, 5244, QlmEventType.Information, ResourcesAccessor.GetString(QlmLicenseServerResources.QlmEcommerce), string.Empty, string.Format(ResourcesAccessor.GetString(QlmLicenseServerResources.QlmWebHookHandlerS), plugin));

                // Opens the root element of the webhook response. The matching WriteFullEndElement
                // runs in finally once a provider exists.
                result.WriteStartElement(ResourcesAccessor.GetString(QlmLicenseServerResources.QlmWebHookHandlerResponse));
                providerCreator = new QlmProviderCreator();
                provider = providerCreator.GetECommerceProvider(qlmContext, context, plugin, Global.RefreshExtensions);
                // The provider writes into the same result, so its errors and messages appear
                // inside the root element opened just above.
                provider.SetResultWriter(result);
                // On failure, url holds the error text. It is written as error 8, logged as event
                // 125 and thrown. The outer catch then logs it again as event 35, and finally
                // still ends the response.
                if (!provider.AuthenticateUser(false, ref url))
                {
                    provider.WriteError(url, 8);
                    LogEvent(qlmContext, Category.Register, 125, QlmEventType.Error, ResourcesAccessor.GetString(QlmLicenseServerResources.QlmEcommerce), string.Empty, url);
                    throw new QLMException(url);
                }
                
                LicenseCheck license = new LicenseCheck(false, false, false);
                string serverComputerId = QlmLicenseServiceRest.GetServerComputerID(QlmContext.GetCurrentContext(qlmContext), license);
                // Checks that the chosen plugin is licensed as an extension. The failure text in
                // url is thrown to the outer catch, so nothing beyond that log entry is written by
                // this method.
                if (!QlmLicenseServiceRest.ValidateQlmExtensionLicenseInHttpMethod(qlmContext, provider, context, plugin, out url))
                {
                    throw new QLMException(url);
                }

                // The raw body read here is handed to the provider. It is also used again later,
                // unchanged, when a RELATED_ACTIONS_CHECK action calls SendResponse.
                string webHookRequest = ReadWebHookRequest(qlmContext, provider);
                QlmLicense qlmLicenseObject = QlmLicenseServiceRest.GetQlmLicense(qlmContext);

                // The provider converts the request into an ordered list of actions. urls is
                // reused as its error output and replaces any parse text held from earlier.
                // logMessage is logged whether or not actions were produced.
                List<Brilanor.WebHookAction> actions = provider.WebHookHandler(webHookRequest, qlmLicenseObject, out urls, out string logMessage);
                LogEvent(qlmContext, Category.Register, 5245, QlmEventType.Information, ResourcesAccessor.GetString(QlmLicenseServerResources.QlmEcommerce), string.Empty, logMessage);

                if (!string.IsNullOrEmpty(urls))
                {
                    //Log errors without response
                    LogEvent(qlmContext, Category.Register, 5246, QlmEventType.Error, ResourcesAccessor.GetString(QlmLicenseServerResources.QlmEcommerce), string.Empty, urls);
                }

                if (actions != null && actions.Count > 0)
                {
                    bool sendMail = false;
                    string urlCurrent = string.Empty;
                    // Built once, before the loop, from the current query string. Every action
                    // that transfers its values uses this same collection together with its own
                    // nvc.
                    NameValueCollection queryStr = IsUtils.IsMiscPT.ConvertQueryStringToNvc(QlmServerHelper.QlmContext.HttpContextGetQueryString(context));
                    foreach (Brilanor.WebHookAction action in actions)
                    {                       
                        if (!string.IsNullOrEmpty(action.urlArgs))
                        {
                            try
                            {
                                // urlArgs is parsed and merged with the action's nvc, and the
                                // merged collection replaces it. If parsing or merging throws, the
                                // error is logged as event 6005 and the action runs with its
                                // original nvc.
                                NameValueCollection nvc = IsUtils.IsMiscPT.ConvertQueryStringToNvc(action.urlArgs);
                                NameValueCollection newNvc = QlmProvider.MergeNamedValueCollection(action.nvc, nvc);
                                action.nvc = newNvc;
                            }
                            catch (Exception exc)
                            {
                                LogEvent(qlmContext, Category.Register, 6005, QlmEventType.Error, ResourcesAccessor.GetString(QlmLicenseServerResources.QlmEcommerce), string.Empty, IsUtils.IsMiscPT.ConvertException(exc));
                            }
                        }

                        QlmLicense qlmLicense;

                        // Accumulated with OR: one action asking for mail is enough to send a
                        // single email covering every action after the loop ends.
                        sendMail |= action.sendMail;
                        // Each case compares the action name with a resource string in a when
                        // guard, and the first match wins. An action whose name matches no case is
                        // skipped without any log entry.
                        switch (action.name)
                        {
                            case string actionName when actionName == ResourcesAccessor.GetString(QlmLicenseServerResources.SUBSCRIPTION_RENEW):
                                // This case passes the action's nvc directly, unlike the cases
                                // below, which go through the query string.
                                QlmLicenseServiceRest.RenewMaintenancePlan(qlmContext, provider, action.nvc);
                                break;
                            case string actionName when actionName == ResourcesAccessor.GetString(QlmLicenseServerResources.USER_UPDATE_LICENSE):
                                QlmLicenseServiceRest.TransferNvcToQueryString(qlmContext, queryStr, action.nvc);
                                if (provider != null)
                                {
                                    // Response writing is switched off while the user update runs
                                    // and switched back on afterwards. If the update throws,
                                    // finally sets WriteResponse back to true.
                                    provider.WriteResponse = false;
                                }

                                QlmLicenseServiceRest.UpdateUserInformation(qlmContext, provider, null, false);
                                if (provider != null)
                                {
                                    provider.WriteResponse = true;
                                }

                                break;
                            case string actionName when actionName == ResourcesAccessor.GetString(QlmLicenseServerResources.LICENSE_UPDATE):
                                QlmLicenseServiceRest.TransferNvcToQueryString(qlmContext, queryStr, action.nvc);
                                // Both the merged nvc and the raw urlArgs are transferred. When
                                // urlArgs parsed successfully, its values are therefore supplied
                                // twice.
                                QlmLicenseServiceRest.TransferUrlArgsToQueryString(qlmContext, action.urlArgs);
                                QlmLicenseServiceRest.UpdateLicenseHttp(qlmContext, provider, null);
                                break;
                            case string actionName when actionName == ResourcesAccessor.GetString(QlmLicenseServerResources.LICENSE_REVOKE):
                                QlmLicenseServiceRest.TransferNvcToQueryString(qlmContext, queryStr, action.nvc);
                                QlmLicenseServiceRest.TransferUrlArgsToQueryString(qlmContext, action.urlArgs);
                                QlmLicenseServiceRest.RevokeLicenseHttp(qlmContext, provider, null);
                                break;
                            case string actionName when actionName == ResourcesAccessor.GetString(QlmLicenseServerResources.RENEW_SUBSCRIPTION):
                                QlmLicenseServiceRest.TransferNvcToQueryString(qlmContext, queryStr, action.nvc);
                                QlmLicenseServiceRest.TransferUrlArgsToQueryString(qlmContext, action.urlArgs);
                                string renewMessage = string.Empty;
                                // The routine's return value becomes actionCompleted, which a
                                // later RELATED_ACTIONS_CHECK action reads from its related
                                // actions. keys is replaced with the provider's current activation
                                // key rather than appended to.
                                action.actionCompleted = QlmLicenseServiceRest.RenewSubscriptionHttp(qlmContext, provider, null, true, out renewMessage);
                                action.message = renewMessage;
                                action.keys = provider.ActivationKey;
                                break;
                            case string actionName when actionName == ResourcesAccessor.GetString(QlmLicenseServerResources.LICENSE_CREATE):
                                QlmLicenseServiceRest.TransferNvcToQueryString(qlmContext, queryStr, action.nvc);
                                QlmLicenseServiceRest.TransferUrlArgsToQueryString(qlmContext, action.urlArgs);
                                #region license_create
                                // The amount comes from the request query string, with the
                                // action's nvc as fallback. urlCurrent is declared outside the
                                // loop, so when several create actions run, the email receives the
                                // amount from the last one.
                                urlCurrent = QlmServerHelper.QlmContext.HttpContextGetQueryKey(context, ResourcesAccessor.GetString(QlmWebService.Resources.QlmEcommerce2.amount));
                                if (string.IsNullOrEmpty(urlCurrent))
                                {
                                    urlCurrent = action.nvc[ResourcesAccessor.GetString(QlmWebService.Resources.QlmEcommerce2.amount)];
                                }

                                // The result string is parsed by a fresh QlmLicense into
                                // licenseInfo. Only when parsing succeeds is the new key appended
                                // to action.keys, with ';' as separator, and the action marked
                                // completed.
                                string activationKeyWithExpiryDate = QlmLicenseServiceRest.GetActivationKeyWithExpiryDate(qlmContext, provider, null, provider.WriteResponse);
                                qlmLicense = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
                                ILicenseInfo licenseInfo = new LicenseInfo();
                                string errorMessageC = string.Empty;
                                if (qlmLicense.ParseResults(activationKeyWithExpiryDate, ref licenseInfo, ref errorMessageC))
                                {
                                    action.keys = IsUtils.IsMiscPT.AppendString(action.keys, licenseInfo.ActivationKey, ";");
                                    action.actionCompleted = true;
                                    LogEvent(qlmContext, Category.Register, 5240, QlmEventType.CrossReference, ResourcesAccessor.GetString(QlmLicenseServerResources.QlmEcommerce), string.Empty, string.Format(ResourcesAccessor.GetString(QlmLicenseServerResources.LICENSE_CREATE_ACTION_COMPLETEDS_21_S_21_S_SS), licenseInfo.ActivationKey, errorMessageC, activationKeyWithExpiryDate, provider.WriteResponse, action.urlArgs, action.keys));
                                }

                                // The parse message is stored whether or not parsing succeeded. On
                                // failure, actionCompleted is left unchanged.
                                action.message = errorMessageC;

                                break;
                            #endregion
                            case string actionName when actionName == ResourcesAccessor.GetString(QlmLicenseServerResources.ACTIVATION_KEY_GET):
                                LogEvent(qlmContext, Category.Register, 5830, QlmEventType.Information, ResourcesAccessor.GetString(QlmLicenseServerResources.QlmEcommerce), string.Empty, string.Format(ResourcesAccessor.GetString(QlmLicenseServerResources.ACTIVATION_KEY_GET_ACTION_STARTEDS_S_S), action.name, action.nvc.Count));                                
                                // Licenses are looked up by the action's email and company. The
                                // provider formats them, and the result is written into the
                                // webhook response as a message. Failures are logged as event 5845
                                // and the loop goes on to the next action.
                                CalneLio.LicenseInfoDs.qryLicenseInfoDataTable rowsLicense = GetCustomerLicenses(qlmContext, action.email, action.company, result);
                                try
                                {
                                    // Overwrites urls with the provider's error text for this
                                    // lookup.
                                    string responseService = provider.GetLicenseData(rowsLicense, out urls);
                                    if (!string.IsNullOrEmpty(urls))
                                    {
                                        LogEvent(qlmContext, Category.Register, 5840, QlmEventType.Error, ResourcesAccessor.GetString(QlmLicenseServerResources.QlmEcommerce), string.Empty, urls);
                                    }

                                    LogEvent(qlmContext, Category.Register, 5831, QlmEventType.Information, ResourcesAccessor.GetString(QlmLicenseServerResources.QlmEcommerce), string.Empty, responseService);
                                    provider.WriteMessage(responseService);
                                }
                                catch (Exception exc)
                                {
                                    LogEvent(qlmContext, Category.Register, 5845, QlmEventType.Error, ResourcesAccessor.GetString(QlmLicenseServerResources.QlmEcommerce), string.Empty, IsUtils.IsMiscPT.ConvertException(exc));
                                }

                                break;
                            case string actionName when actionName == ResourcesAccessor.GetString(QlmLicenseServerResources.RELATED_ACTIONS_CHECK):
                                // Starts as true and is ANDed with each related action's flag, so
                                // an empty related list counts as completed. For example, with
                                // three related actions where only the second is incomplete, the
                                // result is false and events holds one line with that action's
                                // name and urlArgs.
                                bool actionCompleted = true;
                                string events = string.Empty;
                                foreach (Brilanor.WebHookAction relatedAction in action.relatedActions)
                                {
                                    actionCompleted &= relatedAction.actionCompleted;
                                    if (!relatedAction.actionCompleted)
                                    {
                                        events += string.Format(ResourcesAccessor.GetString(QlmLicenseServerResources.ActionLogEventS_21_S), relatedAction.name, relatedAction.urlArgs) + System.Environment.NewLine;
                                    }
                                }

                                if (actionCompleted)
                                {
                                    LogEvent(qlmContext, Category.Register, 6355, QlmEventType.Information, ResourcesAccessor.GetString(QlmLicenseServerResources.QlmEcommerce), string.Empty, ResourcesAccessor.GetString(QlmLicenseServerResources.ACTION_COMPLETED));
                                    // The original webhook body is sent back only when every
                                    // related action completed. On success, errorMessage holds the
                                    // response path that is logged. On failure, it holds the error
                                    // text.
                                    if (provider.SendResponse(webHookRequest, out errorMessage))
                                    {
                                        LogEvent(qlmContext, Category.Register, 6365, QlmEventType.Information, ResourcesAccessor.GetString(QlmLicenseServerResources.QlmEcommerce), string.Empty, string.Format(ResourcesAccessor.GetString(QlmLicenseServerResources.ResponsePathS), errorMessage));
                                    }
                                    else
                                    {
                                        LogEvent(qlmContext, Category.Register, 6370, QlmEventType.Error, ResourcesAccessor.GetString(QlmLicenseServerResources.QlmEcommerce), string.Empty, string.Format(ResourcesAccessor.GetString(QlmLicenseServerResources.METHOD_RESPONSEs), errorMessage));
                                    }
                                }
                                else
                                {
                                    LogEvent(qlmContext, Category.Register, 6360, QlmEventType.Error, ResourcesAccessor.GetString(QlmLicenseServerResources.QlmEcommerce), string.Empty, string.Format(ResourcesAccessor.GetString(QlmLicenseServerResources.ACTION_COMPLETED_ERRORMESSAGE_S), events));
                                }

                                break;
                        }
                    }

                    if (sendMail)
                    {
                        // The email template setting is read from the server properties. The mail
                        // manager receives the whole action list, so each action's keys and
                        // message are available to the order email, together with the amount
                        // captured by a create action.
                        string emailTemplates = QlmLicenseServiceRest.GetServerProperty(qlmContext, ResourcesAccessor.GetString(QlmLicenseServerResources.EmailTemplates), ResourcesAccessor.GetString(QlmLicenseServerResources.EmailTemplates), string.Empty);
                        QlmEmailTemplatesMgr emailTemplatesMgr = new QlmEmailTemplatesMgr(qlmContext, QlmWebService.Properties.Settings.Default.communicationEncryptionKey, emailTemplates);
                        emailTemplatesMgr.EmailOrderInformation(context, actions, urlCurrent, QlmLicenseServiceRest.GetServerProperty(qlmContext, string.Empty, ResourcesAccessor.GetString(QlmLicenseServerResources.WebServiceNameProduct), string.Empty), QlmLicenseServiceRest.GetServerProperty(qlmContext, string.Empty, ResourcesAccessor.GetString(QlmLicenseServerResources.WebServerAccount), string.Empty), QlmLicenseServiceRest.LoggingLevel);
                    }
                }
                else
                {
                    // With no actions, any error text returned by WebHookHandler is written into
                    // the response so the caller sees it. An empty queue is then logged as a
                    // warning.
                    if (!string.IsNullOrEmpty(urls))
                    {
                        provider.WriteMessage(urls);
                    }

                    LogEvent(qlmContext, Category.Register, 5545, QlmEventType.Warning, ResourcesAccessor.GetString(QlmLicenseServerResources.QlmEcommerce), string.Empty, string.Format(ResourcesAccessor.GetString(QlmLicenseServerResources.EmptyActionQueue)));
                }
            }
            catch (Exception exc)
            {
                // Exceptions are logged and not rethrown, so the caller sees a normal return.
                // Environment.StackTrace is the stack at this catch, which is added alongside the
                // converted exception text.
                LogEvent(qlmContext, Category.Register, 35, QlmEventType.Error, ResourcesAccessor.GetString(QlmLicenseServerResources.QlmEcommerce), string.Empty, string.Format(IsUtils.IsMiscPT.ConvertException(exc) + ResourcesAccessor.GetString(QlmLicenseServerResources.StackTraceS), Environment.StackTrace));
            }
            finally
            {
                if (provider != null)
                {
                    // Closes the root element before ending the provider output. WriteResponse is
                    // forced back on so WriteEnd can emit the response even if an earlier step had
                    // switched it off.
                    result.WriteFullEndElement();
                    provider.WriteResponse = true;
                    provider.WriteEnd();
                    // The provider's accumulated log is recorded as one event at the end of every
                    // call that got as far as creating a provider.
                    LogEvent(qlmContext, Category.Register, 656, QlmEventType.Information, ResourcesAccessor.GetString(QlmLicenseServerResources.QlmEcommerce), string.Empty, QlmConvert.ToString(provider.SbFullLog));
                }

                LogEvent(qlmContext, Category.Register, 655, QlmEventType.Information, ResourcesAccessor.GetString(QlmLicenseServerResources.QlmEcommerce), string.Empty, ResourcesAccessor.GetString(QlmLicenseServerResources.QlmWebHookHandlerEnd));
            }
        }

        #endregion QlmWebHookHandler
        /// -------------------------------------------------------------------------------------
        #region GetActivationKeyFromOrder

        /// <summary>
        /// get information from order include Actication key
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="eOrder"></param>
        /// <param name="response"></param>
        public static void GetActivationKeyFromOrder(QlmContext qlmContext, string eOrder, out string response)
        {
            response = string.Empty;
            Brilanor.IsResult result = new Brilanor.IsResult();
            try
            {
                // The element is opened before the license check, so an error written by
                // CheckLicense lands inside it.
                result.WriteStartElement(ResourcesAccessor.GetString(Resources.QlmString1.GetActivationKeyFromOrderResponse));
                string errorMessage = string.Empty;
                // Unlike the webhook handler, this check receives the result writer so that its
                // failure reaches the caller. The return still runs finally, which closes the
                // element and fills response.
                if (!QlmLicenseServiceRest.CheckLicense(result, out errorMessage))
                {
                    return;
                }

                string json = string.Empty;
                string urls = string.Empty;
                EServerErrorCode errorNumber;
                // The encoded request is checked using the communication encryption key. On
                // success, json is filled and used as the lookup input. On failure, urls and
                // errorNumber become the error written to the result.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eOrder, QlmLicenseServiceRest.GetCommunicationEncryptionKey(), ResourcesAccessor.GetString(Resources.QlmString1.GetActivationKeyFromOrder), ref json, ref urls, out errorNumber))
                {
                    result.WriteError(urls, (int)errorNumber);
                    return;
                }

                List<String> activationKeys = QlmLicenseServiceRest.GetActivationKeysFromOrderID(qlmContext, json);
                if (activationKeys != null && activationKeys.Count > 0)
                {
                    // The loop breaks after the first key, so only one key is returned. It is
                    // written both as the named activationKeys entry and as the plain result, even
                    // when the order has several keys.
                    foreach (string activationKey in activationKeys)
                    {
                        result.WriteResultEx(ResourcesAccessor.GetString(Resources.QlmString1.activationKeys), activationKey);
                        result.WriteResult(activationKey);
                        break;
                    }
                }
                else
                {
                    // With no keys found, empty values are written, so the response keeps the same
                    // shape as a successful lookup.
                    result.WriteResultEx(ResourcesAccessor.GetString(Resources.QlmString1.activationKeys), string.Empty);
                    result.WriteResult(string.Empty);
                }
            }
            catch (Exception exc)
            {
                // Errors are logged under event 1830 and reported to the caller as error 3000 with
                // the exception attached.
                LogEvent(qlmContext, Category.Register, 1830, QlmEventType.Error, ResourcesAccessor.GetString(Resources.QlmString1.GetActivationKeyFromOrder), string.Empty, IsUtils.IsMiscPT.ConvertException(exc));
                result.WriteError(exc, QlmLicenseServiceRest.GetResource(Resources.QlmString1.exceptionDuringTheRequestError), 3000);
            }
            finally
            {
                // Response is always ended
                result.WriteFullEndElement();
                response = result.GetResult();
            }
        }

        #endregion GetActivationKeyFromOrder
        /// -------------------------------------------------------------------------------------
        #region GetActivationKeyFromUserData

        /// <summary>
        /// get the activation key that matches the user data
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="eUserData"></param>
        /// <param name="response"></param>
        public static void GetActivationKeyFromUserData(QlmContext qlmContext, string eUserData, out string response)
        {
            response = string.Empty;
            Brilanor.IsResult result = new Brilanor.IsResult();
            try
            {
                result.WriteStartElement(ResourcesAccessor.GetString(Resources.QlmString1.GetActivationKeyFromUserDataResponse));
                string errorMessage = string.Empty;
                if (!QlmLicenseServiceRest.CheckLicense(result, out errorMessage))
                {
                    return;
                }

                string json = string.Empty;
                string urls = string.Empty;
                EServerErrorCode errorNumber;
                // Same validation as the order lookup. Here json is passed straight to the table
                // adapter query as the user data.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eUserData, QlmLicenseServiceRest.GetCommunicationEncryptionKey(), ResourcesAccessor.GetString(Resources.QlmString1.GetActivationKeyFromUserData), ref json, ref urls, out errorNumber))
                {
                    result.WriteError(urls, (int)errorNumber);
                    return;
                }

                CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter adapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                // The connection string comes from the request context, so the query runs against
                // the database configured for this call.
                adapter.Connection.ConnectionString = qlmContext.ConnectionString;
                LicenseKeysDs.LicenseKeysDataTable table = adapter.GetActivationKeyFromUserData(json);
                if (table.Rows.Count > 0)
                {
                    string activationKey = string.Empty;
                    // Picks the first row whose Disabled value is null or false. For example, with
                    // rows A (disabled) and B (enabled), the result is B. If every row is
                    // disabled, the loop never breaks, and activationKey holds the key of the last
                    // row read, which is returned.
                    foreach (LicenseKeysDs.LicenseKeysRow row in table.Rows)
                    {
                        try
                        {
                            activationKey = row.ActivationKey;
                            if (row.IsDisabledNull() || !row.Disabled)
                            {
                                break;
                            }
                        }
                        catch
                        {
                        }
                    }

                    // When no rows are found or the chosen key is empty, nothing is written, and
                    // the response is just the empty element.
                    if (!string.IsNullOrEmpty(activationKey))
                    {
                        result.WriteResult(activationKey);
                        result.WriteResultEx(ResourcesAccessor.GetString(Resources.QlmString1.activationKeys), activationKey);
                    }
                }
            }
            catch (Exception exc)
            {
                // Uses the same event number and error code as the order lookup. The two are told
                // apart by the method name passed as the log source.
                LogEvent(qlmContext, Category.Register, 1830, QlmEventType.Error, ResourcesAccessor.GetString(Resources.QlmString1.GetActivationKeyFromUserData), string.Empty, IsUtils.IsMiscPT.ConvertException(exc));
                result.WriteError(exc, QlmLicenseServiceRest.GetResource(Resources.QlmString1.exceptionDuringTheRequestError), 3000);
            }
            finally
            {
                // Response is always ended
                result.WriteFullEndElement();
                response = result.GetResult();
            }
        }

        #endregion GetActivationKeyFromUserData
    }
}
