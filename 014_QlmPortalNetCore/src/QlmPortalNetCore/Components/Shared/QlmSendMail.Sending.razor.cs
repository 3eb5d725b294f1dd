/*
 * Sends the email composed in this dialog and guards editor tab changes. SendMailAsync first
 * exports the rich-editor document when the editor tab is active, then validates recipients,
 * subject and body. It merges BCC addresses from the customer record and server properties,
 * substitutes content variables, and adds licence text or attachments when marker strings appear
 * in the body. It then sends through mailUtils, records an audit entry and a log event, runs
 * renewal processing and notifies the parent. Any failure reaching the outer handler is logged and
 * shown through _message and _isError. OnTabChangedAsync drops tab requests while the editor,
 * preview or an earlier switch is still busy.
 */
using DevExpress.Blazor.RichEdit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Http;
using Microsoft.JSInterop;
using QlmPortal;
using QlmPortalNetCore.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace QlmPortalNetCore.Components.Shared
{
    /// <summary>
    /// Modal dialog for sending an email with a Rich Text Editor template.
    /// </summary>
    public partial class QlmSendMail : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// A failed check returns early with _message set and the dialog left open. Only a
        /// completed send raises OnMailSent and closes the dialog through IsVisibleChanged(false).
        /// </summary>
        private async Task SendMailAsync()
        {
            // The bundle carries the exported DOCX bytes and is converted from them; Owner links
            // it back to this component.
            var bundle = new AttachmentBundle();
            bundle.Owner = this;

            try
            {
                // Export happens only on tab 0 with a live editor; on other tabs HtmlContent is
                // used as it stands.
                if (ActiveEditorTab == 0 && richEditor != null)
                {
                    // Export or conversion errors are logged and swallowed, so sending continues
                    // with the current HtmlContent.
                    try
                    {
                        bundle.DocxBytes = await richEditor.ExportDocumentAsync(DevExpress.Blazor.RichEdit.DocumentFormat.OpenXml);
                        // Conversion is skipped for a null or zero-length export, and Task.Run
                        // moves it off the render thread.
                        if (bundle.DocxBytes != null && bundle.DocxBytes.Length != 0)
                            await Task.Run(() => bundle.ConvertFromDocx());
                    }
                    catch (Exception ex)
                    {
                        LogPortalEvent(ResourceStrings.GetString(103355), BlobArrayReader.GetInt32(657),
                            QlmServerUtils.QlmApp.EventType.Error, ResourceStrings.GetString(103315), "",
                            ResourceStrings.GetString(103410) + ex.Message);
                    }
                }

                // Besides blank input, a To value equal to one specific resource string is also
                // rejected.
                if (string.IsNullOrWhiteSpace(ToAddresses) || ToAddresses == ResourceStrings.GetString(103380))
                {
                    _message = ResourceStrings.GetString(103385);
                    _isError = true;
                    StateHasChanged();
                    return;
                }

                if (string.IsNullOrWhiteSpace(Subject))
                {
                    _message = ResourceStrings.GetString(103268);
                    _isError = true;
                    StateHasChanged();
                    return;
                }

                if (string.IsNullOrWhiteSpace(HtmlContent))
                {
                    _message = ResourceStrings.GetString(103439);
                    _isError = true;
                    StateHasChanged();
                    return;
                }

                // Local copies let the BCC list be replaced or extended below without touching the
                // bound BCCAddresses property.
                string toAddresses = ToAddresses;
                string ccAddresses = CCAddresses;
                string bccAddresses = BCCAddresses;

                try
                {
                    // The BCC lookup is best effort: any exception here is logged as a warning and
                    // the mail goes out with the BCC built so far.
                    var userGroup = ResolveAffiliate();
                    GetPortalApp().spMgr.InitServerProperties();
                    HttpContext httpContext = HttpContextAccessor?.HttpContext;

                    // A customer BCC is looked up only when the user group maps to a real customer
                    // (CustomerID not -1) and the boolean server property is true.
                    if (userGroup != null && userGroup.CustomerID != -1
                        && GetPortalApp().spMgr.GetServerProperty(httpContext, ResourceStrings.GetString(103531), ResourceStrings.GetString(103538), false))
                    {
                        int customerId = userGroup.CustomerID;
                        var emails = new QlmPortal.QlmEmails(GetPortalApp(), userGroup);
                        DataTable emailTable = emails.GetEmailRecordById(customerId);
                        if (emailTable != null && emailTable.Rows.Count != 0
                            && emailTable.Rows[0][ResourceStrings.GetString(103498)] != null)
                        {
                            // The `as string` cast gives null for DBNull or non-string values,
                            // which keeps the typed BCC; a non-empty customer value replaces it
                            // instead of appending.
                            string customerBcc = emailTable.Rows[0][ResourceStrings.GetString(103498)] as string;
                            if (!string.IsNullOrEmpty(customerBcc))
                                bccAddresses = customerBcc;
                        }
                    }

                    // The server-level BCC property is used alone when no BCC exists, otherwise
                    // appended after a separator string, e.g. typed "a@x" and property "b@y" give
                    // "a@x", separator, "b@y".
                    if (string.IsNullOrEmpty(bccAddresses))
                        bccAddresses = GetPortalApp().spMgr.GetServerProperty(httpContext, ResourceStrings.GetString(103531), ResourceStrings.GetString(103517), "");
                    else
                        bccAddresses = bccAddresses + ResourceStrings.GetString(103914)
                            + GetPortalApp().spMgr.GetServerProperty(httpContext, ResourceStrings.GetString(103531), ResourceStrings.GetString(103517), "");
                }
                catch (Exception ex)
                {
                    LogPortalEvent(ResourceStrings.GetString(103355), BlobArrayReader.GetInt32(62),
                        QlmServerUtils.QlmApp.EventType.Warning, ResourceStrings.GetString(103315), "",
                        ResourceStrings.GetString(103912) + ex.Message);
                }

                if (string.IsNullOrEmpty(toAddresses))
                {
                    _message = ResourceStrings.GetString(103724);
                    _isError = true;
                    StateHasChanged();
                    return;
                }

                // The content is wrapped as a full HTML document before variables are substituted;
                // subject and body are processed separately.
                string htmlDocument = EnsureHtmlDocument(HtmlContent);
                string subject = Subject;
                string body = ProcessContentVariables(htmlDocument);
                string processedSubject = ProcessContentVariables(subject);
                // The three markers are searched in the already processed body, so a marker
                // produced by variable substitution also triggers licence handling.
                bool hasLicenseMessage = body.Contains(ResourceStrings.GetString(103803));
                bool hasLicenseAttachment = body.Contains(ResourceStrings.GetString(103774));
                bool hasLicenseAltMessage = body.Contains(ResourceStrings.GetString(104104));
                var attachments = new List<string>();

                // Only the first selected licence supplies keys. A null or empty selection or a null
                // entry gives empty strings.
                string activationKey = SelectedLicenses?.FirstOrDefault()?.ActivationKey ?? string.Empty;

                // Licence keys come from the first selected licence, while the web service URL and
                // encryption key come from the portal's own licence.
                if (hasLicenseAttachment || hasLicenseMessage || hasLicenseAltMessage)
                {
                    LogPortalEvent(ResourceStrings.GetString(103355), BlobArrayReader.GetInt32(48),
                        QlmServerUtils.QlmApp.EventType.Information, ResourceStrings.GetString(103315), "",
                        $"{ResourceStrings.GetString(104117)}{hasLicenseAttachment}{ResourceStrings.GetString(104005)}{hasLicenseMessage}{ResourceStrings.GetString(100537)}{hasLicenseAltMessage}");

                    QlmPortalApp portalApp = GetPortalApp();
                    string webServiceUrl = portalApp.License.DefaultWebServiceUrl;
                    string encryptionKey = portalApp.License.CommunicationEncryptionKey;

                    string computerKey = SelectedLicenses?.FirstOrDefault()?.ComputerKey ?? string.Empty;
                    string computerId = SelectedLicenses?.FirstOrDefault()?.ComputerId ?? string.Empty;

                    if (hasLicenseMessage || hasLicenseAltMessage)
                    {
                        // BuildLicenseMessage may rewrite body through ref and add attachments;
                        // the message marker is then removed from the body.
                        BuildLicenseMessage(webServiceUrl, encryptionKey, activationKey, hasLicenseMessage, hasLicenseAltMessage, ref body, attachments);
                        body = body.Replace(ResourceStrings.GetString(103803), "");
                        LogPortalEvent(ResourceStrings.GetString(103355), BlobArrayReader.GetInt32(20),
                            QlmServerUtils.QlmApp.EventType.Information, ResourceStrings.GetString(103315), "",
                            $"{ResourceStrings.GetString(100770)}{attachments.Count}");
                    }

                    if (hasLicenseAttachment)
                    {
                        // WriteLicenseAttachment adds its files to the same list, so the logged
                        // count includes any attachments from the message step.
                        WriteLicenseAttachment(webServiceUrl, encryptionKey, activationKey, computerKey, computerId, attachments);
                        body = body.Replace(ResourceStrings.GetString(103774), "");
                        LogPortalEvent(ResourceStrings.GetString(103355), BlobArrayReader.GetInt32(265),
                            QlmServerUtils.QlmApp.EventType.Information, ResourceStrings.GetString(103315), "",
                            $"{ResourceStrings.GetString(100759)}{attachments.Count}");
                    }
                }

                // A failed send is turned into an exception so the outer catch reports
                // errorMessage; auditing, renewal and the callbacks are then skipped.
                var sendResult = mailUtils.SendMail(GetPortalApp().spMgr, null, "", "", toAddresses, ccAddresses, bccAddresses, processedSubject, body, attachments);
                if (!sendResult.result)
                    throw new Exception(sendResult.errorMessage);

                // Each audit line is formatted with its value and a newline; the CC and BCC lines
                // are left out when blank. With no session profile, a fallback resource string
                // stands in for the user name.
                var auditTrailMgr = GetPortalApp().AuditTrailMgr;
                if (auditTrailMgr != null)
                {
                    var details = new StringBuilder();
                    details.AppendFormat(ResourceStrings.GetString(101050), (object)activationKey, (object)Environment.NewLine);
                    details.AppendFormat(ResourceStrings.GetString(100830), (object)SelectedTemplate, (object)Environment.NewLine);
                    if (!string.IsNullOrWhiteSpace(toAddresses))
                        details.AppendFormat(ResourceStrings.GetString(101020), (object)toAddresses, (object)Environment.NewLine);
                    if (!string.IsNullOrWhiteSpace(ccAddresses))
                        details.AppendFormat(ResourceStrings.GetString(98563), (object)ccAddresses, (object)Environment.NewLine);
                    if (!string.IsNullOrWhiteSpace(bccAddresses))
                        details.AppendFormat(ResourceStrings.GetString(100234), (object)bccAddresses, (object)Environment.NewLine);

                    auditTrailMgr.AddAuditTrailRecord(BlobArrayReader.GetInt32(172), ResourceStrings.GetString(100254), details.ToString(),
                        PortalSession?.UserProfile?.UserName ?? ResourceStrings.GetString(100314));
                }

                LogPortalEvent(ResourceStrings.GetString(103355), BlobArrayReader.GetInt32(658),
                    QlmServerUtils.QlmApp.EventType.Information, ResourceStrings.GetString(103315), "",
                    ResourceStrings.GetString(112793) + toAddresses + ResourceStrings.GetString(112857) + processedSubject);

                // Renewal runs only after a successful send; an exception from it still reaches
                // the outer catch and shows an error although the mail was sent.
                await ProcessRenewalAsync();
                StateHasChanged();
                await OnMailSent.InvokeAsync();
                await IsVisibleChanged.InvokeAsync(false);
            }
            catch (Exception ex)
            {
                // The log entry adds the inner exception message, while the user sees only the
                // outer message.
                LogPortalEvent(ResourceStrings.GetString(103355), BlobArrayReader.GetInt32(55),
                    QlmServerUtils.QlmApp.EventType.Error, ResourceStrings.GetString(103315), "",
                    ResourceStrings.GetString(112662) + ex.Message + ResourceStrings.GetString(112754) + ex.InnerException?.Message);
                _message = ResourceStrings.GetString(112662) + ex.Message;
                _isError = true;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Requests arriving while any busy flag is set are dropped, not queued, so the caller must
        /// trigger the change again later.
        /// </summary>
        private async Task OnTabChangedAsync(int tabIndex)
        {
            if (_isLoadingEditor || _isLoadingPreview || _isSwitchingTabs)
            {
                // The warning records the requested index and all three flag states to help trace
                // dropped switches.
                LogPortalEvent(ResourceStrings.GetString(104974), BlobArrayReader.GetInt32(659),
                    QlmServerUtils.QlmApp.EventType.Warning, ResourceStrings.GetString(105082), "",
                    $"{ResourceStrings.GetString(105031)}{tabIndex}{ResourceStrings.GetString(105055)}{_isLoadingEditor}{ResourceStrings.GetString(105384)}{_isLoadingPreview}{ResourceStrings.GetString(105396)}{_isSwitchingTabs}");
                return;
            }

            // Clearing the flag once SwitchTabAsync completes lets later tab changes through.
            await SwitchTabAsync(tabIndex);
            _isSwitchingTabs = false;
        }
    }
}
