/*
 * Carries out the confirm step of deleting a customer or a license, plus small helpers that raise
 * the error and success popups and open or close the activation-log editor. Each delete starts
 * from the item the user selected and logs the command. It then calls the license server through
 * the License object of GetPortalApp() and passes the returned result string to ParseResults. On
 * success it writes an audit trail record, shows a success popup and runs a follow-up operation.
 * On failure, on a missing email or key, or on an exception, it logs an error and shows an error
 * popup. Every path past the initial null check clears the selection and hides the confirmation
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components;

using QlmLicenseLib;
using QlmServerUtils;
using QlmUtils;

using QlmPortalNetCore.Components.Layout;
using QlmPortalNetCore.Resources;
using QlmPortalNetCore.Services;



namespace QlmPortalNetCore.Components.Pages;

public partial class QlmPortal : ComponentBase, IAsyncDisposable
{

    /// <summary>
    /// Does nothing when no customer is selected. The delete is keyed by email, so a blank or
    /// whitespace-only email is rejected before the server is called.
    /// </summary>
    async Task ConfirmDeleteCustomer()
    {
        try
        {
            if (SelectedCustomerToDelete != null)
            {
                if (!string.IsNullOrWhiteSpace(SelectedCustomerToDelete.Email))
                {
                    string email = SelectedCustomerToDelete.Email;

                    // DeleteUser fills ResultData through its out parameter. ParseResults then
                    // takes lic and ResultMsg by ref, which is why both are assigned on the next
                    // lines: C# requires a ref argument to be definitely assigned.
                    string ResultData;
                    ILicenseInfo lic;
                    string ResultMsg;

                    QlmPortal.LogEvent(QlmEvent.QlmPortalApplicationCategory, QlmEvent.DeleteCustomerCommandReceived, QlmPortalApp.EventType.Info, QlmEvent.Page, string.Empty, QlmEvent.UserEmailText + email);

                    lic = new LicenseInfo();
                    ResultMsg = string.Empty;

                    GetPortalApp().License.DeleteUser(GetPortalApp().webServiceUrl, email, out ResultData);

                    // ResultMsg is read in both branches, in the audit record and log on success
                    // and in the error popup on failure.
                    if (GetPortalApp().License.ParseResults(ResultData, ref lic, ref ResultMsg))
                    {
                        // The email was copied into a local, so the audit details can still be
                        // looked up after SelectedCustomerToDelete is cleared below.
                        GetPortalApp().AuditTrailMgr.AddAuditTrailRecord((int)AuditTrailRecordType.DeleteCustomer,
                                                                         GetPortalApp().AuditTrailMgr.GetCustomerDetailsString(email)!,
                                                                         ResultMsg,
                                                                         PortalSession?.UserProfile?.UserName);

                        // The localized template receives the email as its single argument.
                        SuccessMessage = string.Format(QlmPortalNetCore.Resources.SharedResources.GetString(SharedResources.ConfirmDeletedCustomer), email);
                        SelectedCustomerToDelete = null;
                        ShowDeleteCustomer = false;

                        QlmPortal.LogEvent(QlmEvent.QlmPortalApplicationCategory, QlmEvent.DeleteCustomer, QlmPortalApp.EventType.Info, QlmEvent.Page, string.Empty, QlmEvent.QlmLicServerServiceSource + ResultMsg);


                        ShowSuccessPopup = true;

                        // The success popup flag is set before this await, so the popup is not
                        // held back by the report operation.
                        await ReportOperationAsync(QlmPortalText.DeleteCustomerOperation, new List<string>() { email }, QlmEvent.DeleteCustomerReport);
                    }
                    else
                    {
                        QlmPortal.LogEvent(QlmEvent.QlmPortalApplicationCategory, QlmEvent.DeleteCustomerFailed, QlmPortalApp.EventType.Error, QlmEvent.Page, string.Empty, QlmEvent.QlmLicServerServiceSource + ResultMsg);

                        ErrorMessage = string.Format(QlmPortalNetCore.Resources.SharedResources.GetString(SharedResources.ErrorDeletingCustomer), ResultMsg);
                        ShowErrorPopup = true;
                        ShowDeleteCustomer = false;
                        SelectedCustomerToDelete = null;
                    }
                }
                else
                {
                    // Reached when a customer is selected but its email is blank, so no server
                    // call is made.
                    QlmPortal.LogEvent(QlmEvent.QlmPortalApplicationCategory, QlmEvent.DeleteEmailIsNotSet, QlmPortalApp.EventType.Error, QlmEvent.Page, string.Empty, string.Empty);

                    ErrorMessage = SharedResources.EmailIsRequired;
                    ShowErrorPopup = true;
                    ShowDeleteCustomer = false;
                    SelectedCustomerToDelete = null;
                }
            }
        }
        catch (Exception ex)
        {
            // Catches failures from the server call, parsing, audit writing or reporting, and
            // shows the exception message through the localized delete-error template.
            QlmPortal.LogEvent(QlmEvent.QlmPortalApplicationCategory, QlmEvent.DeleteCustomerException, QlmPortalApp.EventType.Error, QlmEvent.Page, string.Empty, QlmEvent.ExceptionText + ex.Message);

            ErrorMessage = string.Format(SharedResources.GetString(SharedResources.ErrorDeletingCustomer), ex.Message);
            ShowErrorPopup = true;
            ShowDeleteCustomer = false;
            SelectedCustomerToDelete = null;
        }
    }


    /// <summary>
    /// Unlike the customer delete, this sets IsDeactivated for the whole operation. The finally
    /// block resets it, but only for paths that pass the null check below, because the early return
    /// happens before the try.
    /// </summary>
    async Task ConfirmDeleteLicense()
    {
        if (SelectedLicenseToDelete == null)
        {
            return;
        }

        // StateHasChanged followed by Task.Yield lets Blazor render the IsDeactivated state before
        // the server call runs. Without the yield, the render could wait until the method
        // completes.
        IsDeactivated = true;
        this.StateHasChanged();

        await Task.Yield();

        try
        {
            string ActivationKey;
            // The key is copied into a local because SelectedLicenseToDelete is set to null before
            // the key's last uses.
            ActivationKey = SelectedLicenseToDelete.ActivationKey;

            if (!string.IsNullOrEmpty(ActivationKey))
            {
                QlmPortal.LogEvent(QlmEvent.QlmPortalApplicationCategory, QlmEvent.LicCtrDeleteLicenseWithActKeyCommandReceived, QlmApp.EventType.Info, QlmEvent.Page, string.Empty, QlmEvent.UserActKeyText + ActivationKey);

                string ResultData = string.Empty;
                ILicenseInfo lic = new LicenseInfo();
                string ResultMsg = string.Empty;

                GetPortalApp().License.DeleteLicense(GetPortalApp().webServiceUrl, ActivationKey, string.Empty, string.Empty, false, false, out ResultData);

                if (GetPortalApp().License.ParseResults(ResultData, ref lic, ref ResultMsg))
                {
                    GetPortalApp().AuditTrailMgr.AddAuditTrailRecord((int)AuditTrailRecordType.DeleteLicensesFromLicenseGrid,
                                                                     GetPortalApp().AuditTrailMgr.GetLicenseDetailsString(ActivationKey)!,
                                                                     ResultMsg,
                                                                     PortalSession?.UserProfile?.UserName);

                    SelectedLicenseToDelete = null;

                    // The template gets two arguments: the localized word for License and the
                    // activation key.
                    SuccessMessage = string.Format(QlmPortalNetCore.Resources.SharedResources.GetString(SharedResources.ConfirmDeletedItem), Resources.SharedResources.GetString(SharedResources.License), ActivationKey);
                    ShowSuccessPopup = true;

                    QlmPortal.LogEvent(QlmEvent.QlmPortalApplicationCategory, QlmEvent.DeleteLicense, QlmApp.EventType.Info, QlmEvent.Page, string.Empty, QlmPortalText.LicenseWithAKText + ActivationKey);

                    ShowDeleteLicense = false;

                    // The follow-up operation runs first and RemoveActivationKeyAsync second, both
                    // with the same key.
                    await RunOperationAsync(QlmPortalText.DeleteLicenseOperation, new List<string>() { ActivationKey }, QlmEvent.LicCtrDeleteLicenseWithActKeyCommandReceived);

                    await RemoveActivationKeyAsync(ActivationKey);
                }
                else
                {
                    QlmPortal.LogEvent(QlmEvent.QlmPortalApplicationCategory, QlmEvent.DeleteLicenseFailed, QlmApp.EventType.Error, QlmEvent.Page, string.Empty, QlmPortalText.ErrorDeletingLicenseWithAKText + ActivationKey + QlmPortalText.ListErrorMessageText + ResultMsg);

                    // The popup shows only the key, while the server's ResultMsg goes to the log
                    // line above.
                    ErrorMessage = string.Format(Resources.SharedResources.GetString(SharedResources.ErrorDeletingItem), Resources.SharedResources.GetString(SharedResources.License), ActivationKey);
                    ShowErrorPopup = true;
                    ShowDeleteLicense = false;
                    SelectedLicenseToDelete = null;

                    this.StateHasChanged();
                }
            }
            else
            {
                // A missing key is logged as a warning, not an error, and no server call is made.
                QlmPortal.LogEvent(QlmEvent.QlmPortalApplicationCategory, QlmEvent.DeleteLicenseCustomerIacAlKMissing, QlmApp.EventType.Warning, QlmEvent.Page, string.Empty, QlmPortalText.ActivationKeyIsMissing);

                ErrorMessage = QlmPortalText.ErrorMissingActivationKeyMsg;
                ShowErrorPopup = true;
                ShowDeleteLicense = false;
                SelectedLicenseToDelete = null;

                this.StateHasChanged();
            }
        }
        catch (Exception ex)
        {
            QlmPortal.LogEvent(QlmEvent.QlmPortalApplicationCategory, QlmEvent.DeleteLicenseException, QlmApp.EventType.Error, QlmEvent.Page, string.Empty, QlmEvent.ExceptionText + ex.Message);

            // Unlike the customer path, the popup shows the raw exception text rather than a
            // localized template.
            ErrorMessage = QlmEvent.ExceptionText + ex.Message;
            ShowErrorPopup = true;
            ShowDeleteLicense = false;
            SelectedLicenseToDelete = null;

            this.StateHasChanged();
        }
        finally
        {
            // Runs after success, failure or exception, so controls disabled by IsDeactivated come
            // back.
            IsDeactivated = false;
            this.StateHasChanged();
        }
    }


    /// <summary>
    /// Contains no await, so it runs synchronously. It logs the message, then shows it in the error
    /// popup and re-renders.
    /// </summary>
    async Task SetErrorMessage(string data)
    {
        QlmPortal.LogEvent(QlmEvent.QlmPortalApplicationCategory, QlmEvent.ErrorEncountered, QlmApp.EventType.Error, QlmEvent.Page, string.Empty, QlmPortalText.ErrorMessageText + data);
        ErrorMessage = data;
        ShowErrorPopup = true;
        StateHasChanged();
    }

    /// <summary>
    /// The success counterpart of SetErrorMessage: it logs at Info level and shows the success
    /// popup.
    /// </summary>
    async Task SetOKMessage(string data)
    {
        QlmPortal.LogEvent(QlmEvent.QlmPortalApplicationCategory, QlmEvent.PageMsgEncountered, QlmApp.EventType.Info, QlmEvent.Page, string.Empty, QlmPortalText.SuccessMessageText + data);
        SuccessMessage = data;
        ShowSuccessPopup = true;
        StateHasChanged();
    }

    /// <summary>
    /// Closing the editor clears SelectedActivationLogToEdit, so a stale entry is not carried into
    /// the next time it opens.
    /// </summary>
    async Task ToggleEditActivationLogDetails(bool data)
    {
        ShowEditLicenseDetails = data;
        if (!ShowEditLicenseDetails)
        {
            SelectedActivationLogToEdit = null;
        }
        StateHasChanged();
    }

}
