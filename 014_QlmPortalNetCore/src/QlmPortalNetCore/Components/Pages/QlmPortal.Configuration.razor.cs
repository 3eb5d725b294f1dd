/*
 * Part of the QlmPortal component: it loads portal settings from configuration into the
 * component's flags, logs exceptions, finds the client address of the current HTTP request and
 * builds a query for the current user. All logging goes through LogApp and LogEvent, with
 * messages, event IDs and event types read from ResourceStrings and BlobArrayReader.
 * LoadConfiguration sets IsDebugMode, which LogException then reads, and BuildQuery stores its
 * result on the object returned by GetPortalApp.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using QlmServerUtils;
using System;
using System.Linq;
using Microsoft.AspNetCore.Components;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        #region Methods

        /// <summary>
        /// Log event.
        /// </summary>
        public void LogException(string source, int eventID, string category, string msg, Exception ex)
        {
            // The debug-only LogApp call runs even when no portal app exists, while the LogEvent
            // below needs GetPortalApp to return non-null; the event text is msg followed directly
            // by ex.Message.
            if (IsDebugMode)
            {
                LogApp(ex.Message, (QlmPortalApp.EventType)BlobArrayReader.GetInt32(1), eventID);
            }

            if (GetPortalApp() != null)
            {
                LogEvent(ResourceStrings.GetString(244615), eventID, (QlmApp.EventType)BlobArrayReader.GetInt32(1), category, "", msg + ex.Message);
            }
        }

        private void LoadConfiguration()
        {
            string debugModeText = null;
            try
            {
                // Every key is optional: a missing or empty value leaves its field as it was.
                // Convert.ToBoolean accepts only true or false text, ignoring case and surrounding
                // spaces, and throws FormatException for anything else.
                IConfigurationSection section = Configuration.GetSection(ResourceStrings.GetString(242094));

                // A bad value for this key or any of the next four jumps to the outer catch, so
                // the later keys, including debug mode, are not read and the success event is not
                // logged.
                string initializedText = section[ResourceStrings.GetString(242049)];
                if (!string.IsNullOrEmpty(initializedText))
                {
                    IsInitialized = Convert.ToBoolean(initializedText);
                }

                string productCacheText = section[ResourceStrings.GetString(242144)];
                if (!string.IsNullOrEmpty(productCacheText))
                {
                    IsProductCacheValid = Convert.ToBoolean(productCacheText);
                }

                string htmlCellPreparedText = section[ResourceStrings.GetString(241980)];
                if (!string.IsNullOrEmpty(htmlCellPreparedText))
                {
                    UseHtmlCellPrepared = Convert.ToBoolean(htmlCellPreparedText);
                }

                string previewFeaturesText = section[ResourceStrings.GetString(241936)];
                if (!string.IsNullOrEmpty(previewFeaturesText))
                {
                    showPreviewFeatures = Convert.ToBoolean(previewFeaturesText);
                }

                string tooltipText = section[ResourceStrings.GetString(242604)];
                if (!string.IsNullOrEmpty(tooltipText))
                {
                    displayTooltipForProductProperties = Convert.ToBoolean(tooltipText);
                }

                string compressResultsText = section[ResourceStrings.GetString(242643)];
                if (!string.IsNullOrEmpty(compressResultsText))
                {
                    // Unlike the keys above, a bad value here is swallowed, so CompressResults
                    // keeps its value and loading goes on.
                    try
                    {
                        CompressResults = Convert.ToBoolean(compressResultsText);
                    }
                    catch
                    {
                    }
                }

                debugModeText = section[ResourceStrings.GetString(242546)];
                if (!string.IsNullOrEmpty(debugModeText))
                {
                    try
                    {
                        IsDebugMode = Convert.ToBoolean(debugModeText);
                    }
                    catch
                    {
                    }
                }

                LogEvent(ResourceStrings.GetString(242513), BlobArrayReader.GetInt32(782), (QlmApp.EventType)BlobArrayReader.GetInt32(8), ResourceStrings.GetString(243153), "", ResourceStrings.GetString(242995));
            }
            catch (Exception ex)
            {
                // Failure is logged with a different event ID and type from the success entry,
                // carrying only the exception message.
                LogEvent(ResourceStrings.GetString(242513), BlobArrayReader.GetInt32(305), (QlmApp.EventType)BlobArrayReader.GetInt32(1), ResourceStrings.GetString(243153), "", ex.Message);
            }
        }

        private string GetClientIpAddress()
        {
            try
            {
                // With no accessor or no current context, the fallback string is returned instead
                // of throwing.
                HttpContext httpContext = HttpContextAccessor?.HttpContext;
                if (httpContext == null)
                {
                    return ResourceStrings.GetString(243394);
                }

                // The first value of this header takes precedence over the connection address; its
                // first entry after splitting, trimmed, is returned.
                string forwardedFor = httpContext.Request.Headers[ResourceStrings.GetString(243423)].FirstOrDefault();
                if (!string.IsNullOrEmpty(forwardedFor))
                {
                    string[] addresses = forwardedFor.Split((char)BlobArrayReader.GetInt32(47), (StringSplitOptions)BlobArrayReader.GetInt32(0));
                    if (addresses.Length != 0)
                    {
                        return addresses[BlobArrayReader.GetInt32(0)].Trim();
                    }
                }

                string remoteAddress = httpContext.Connection.RemoteIpAddress?.ToString();
                return remoteAddress ?? ResourceStrings.GetString(243394);
            }
            catch (ObjectDisposedException)
            {
                // A disposed context gets its own event ID and type, separate from other failures,
                // but both paths return the same fallback as a missing context.
                LogEvent(ResourceStrings.GetString(240399), BlobArrayReader.GetInt32(783), (QlmApp.EventType)BlobArrayReader.GetInt32(4), ResourceStrings.GetString(240405), "", ResourceStrings.GetString(240488));
                return ResourceStrings.GetString(243394);
            }
            catch (Exception ex)
            {
                LogEvent(ResourceStrings.GetString(240399), BlobArrayReader.GetInt32(784), (QlmApp.EventType)BlobArrayReader.GetInt32(1), ResourceStrings.GetString(240405), "", ex.Message);
                return ResourceStrings.GetString(243394);
            }
        }

        private IsQuery BuildQuery()
        {
            IsQuery isQuery = null;
            // With no current user name, null is returned and the portal app's CurrentQuery is
            // left unchanged.
            if (!string.IsNullOrEmpty(CurrentUserName))
            {
                LogEvent(ResourceStrings.GetString(238019), BlobArrayReader.GetInt32(366), (QlmApp.EventType)BlobArrayReader.GetInt32(8), ResourceStrings.GetString(237859), "", ResourceStrings.GetString(237876) + CurrentUserName);
                // The third argument formats the user name into a resource template after every
                // occurrence of a resource substring has been removed from it.
                isQuery = new IsQuery(CurrentUserName, ResourceStrings.GetString(237898), string.Format(ResourceStrings.GetString(237909), CurrentUserName.Replace(ResourceStrings.GetString(239132), "")), string.Empty, BlobArrayReader.GetInt32(0) != 0, BlobArrayReader.GetInt32(0) != 0, string.Empty, string.Empty, string.Empty);
                // GetPortalApp must be non-null here; the query is stored on it as well as
                // returned.
                GetPortalApp().CurrentQuery = isQuery;
            }

            return isQuery;
        }

        #endregion
    }
}
