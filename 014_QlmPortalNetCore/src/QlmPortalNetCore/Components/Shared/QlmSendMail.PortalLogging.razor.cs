/*
 * Part of the QlmSendMail component that records a chosen email template in the portal session and
 * reports each outcome through the portal page's static event logger. ApplyTemplate does the
 * session write, and every branch logs through LogPortalEvent.
 */
using ClosedXML.Excel;
using global::QlmLicenseLib;
using global::QlmServerUtils;
using global::QlmUtils;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using QlmPortalNetCore.Components.Pages;
using QlmPortalNetCore.Services;
using System;

namespace QlmPortalNetCore.Components.Shared
{
    using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;
    /// <summary>
    /// Composant d'envoi d'email avec éditeur RichEdit.
    /// </summary>
    public partial class QlmSendMail
    {
        #region Event Logging Helper Methods

        /// <summary>
        /// Gets the PortalApp instance.
        /// </summary>
        private QlmPortalApp GetPortalApp()
        {
            return PortalApp;
        }

        /// <summary>
        /// Logs an event through the portal page's event logger.
        /// </summary>
        private static void LogPortalEvent(string source, int eventID, global::QlmServerUtils.QlmApp.EventType eventType, string category, string user, string details)
        {
            // Static forwarder, so logging needs no component instance state.
            QlmPortal.LogEvent(source, eventID, eventType, category, user, details);
        }

        #endregion

        private void ApplyTemplate(string templateName)
        {
            try
            {
                // Without a session there is nowhere to keep the choice, so the call logs and
                // returns without storing anything.
                if (PortalSession == null)
                {
                    LogPortalEvent(ResourceStrings.GetString(77229), BlobArrayReader.GetInt32(71), (global::QlmServerUtils.QlmApp.EventType)BlobArrayReader.GetInt32(26), ResourceStrings.GetString(77241), "", ResourceStrings.GetString(77206));
                    return;
                }

                // Stores the template name under a key taken from the resource strings.
                PortalSession.Set<string>(ResourceStrings.GetString(77255), templateName);
                // The success message ends with the template name.
                LogPortalEvent(ResourceStrings.GetString(77229), BlobArrayReader.GetInt32(73), (global::QlmServerUtils.QlmApp.EventType)BlobArrayReader.GetInt32(26), ResourceStrings.GetString(77241), "", ResourceStrings.GetString(77089) + templateName);
            }
            catch (Exception ex)
            {
                // Exceptions from the session write or the success log are caught and logged with
                // their message, using a different event ID and type, instead of propagating.
                LogPortalEvent(ResourceStrings.GetString(77229), BlobArrayReader.GetInt32(264), (global::QlmServerUtils.QlmApp.EventType)BlobArrayReader.GetInt32(4), ResourceStrings.GetString(77241), "", ResourceStrings.GetString(77071) + ex.Message);
            }
        }
    }
}
