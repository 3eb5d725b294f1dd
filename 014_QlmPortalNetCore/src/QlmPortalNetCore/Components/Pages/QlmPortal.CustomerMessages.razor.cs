/*
 * Shows the portal page's success, error, password-change and create-customer popups. Each handler
 * sets a message and a visibility flag that the markup reads, asks Blazor to re-render, and
 * records the outcome through LogEvent. After a customer is created, the success handler turns off
 * email-loading optimization on the session if there is one, reports the operation, and filters
 * the customer grid to the new email. The failure handlers pick the error text from the argument
 * or from a localized template. The create-customer popup is reopened when the success path gets
 * no email or throws.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Localization;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Blazor;
using QlmPortalNetCore.Models;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Threading.Tasks;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        
        /// <summary>
        /// The text is assigned before the flag so the popup renders with its message.
        /// StateHasChanged is called directly, so this must run on the component's synchronization
        /// context.
        /// </summary>
        private async Task ShowSuccessMessage(string message)
        {
            SuccessMessage = message;
            ShowSuccessPopup = true;
            StateHasChanged();
            LogEvent("QlmPortal/ShowSuccessMessage", 
                BlobArrayReader.GetInt32(941), 
                QlmPortalApp.EventType.Info, 
                "show success", "", "QlmPortal - Success: " + message);
        }
        
        /// <summary>
        /// Toggles the change-password dialog and re-renders so it opens or closes at once.
        /// </summary>
        private async Task SetShowChangePassword(bool visible)
        {
            ShowChangePassword = visible;
            StateHasChanged();
        }
        
        /// <summary>
        /// Closes the create popup and shows a success popup. It then either reopens creation when
        /// no email came back, or reports the operation and filters the grid to that one customer.
        /// </summary>
        private async Task HandleCreateCustomerSuccess(string email)
        {
            try
            {
                LogEvent("CreateCustomerPopup/HandleCreateCustomerSuccess", 
                    BlobArrayReader.GetInt32(800), 
                    QlmPortalApp.EventType.Info, 
                    "handle success", "", "CreateCustomerPopup - Customer created: " + email);
                
                // The create popup is hidden first so the success popup is not shown on top of it.
                ShowCreateCustomer = false;
                
                SuccessMessage = "Customer '" + email + "' created successfully.";
                ShowSuccessPopup = true;
                
                // Without an email there is nothing to filter on: reopen the create customer popup
                if (string.IsNullOrWhiteSpace(email))
                {
                    // An empty or whitespace email leaves nothing to report or filter on. The
                    // warning is logged and the create popup reopens while the success popup flags
                    // stay set.
                    LogEvent("CreateCustomerPopup/HandleCreateCustomerSuccess", 
                        BlobArrayReader.GetInt32(830), 
                        QlmPortalApp.EventType.Warning, 
                        "handle success", "", "CreateCustomerPopup - No customer email returned");
                    await ShowCreateCustomerAsync();
                    return;
                }
                
                // With no session, the optimization flag is left alone and the rest of the flow
                // still runs.
                if (PortalSession != null)
                {
                    PortalSession.OptimizeEmailLoading = false;
                    LogEvent("CreateCustomerPopup/HandleCreateCustomerSuccess", 
                        BlobArrayReader.GetInt32(946), 
                        QlmPortalApp.EventType.Info, 
                        "handle success", "", "CreateCustomerPopup - Email loading optimization disabled");
                }
                
                await ReportOperationAsync("Create Customer", new List<string> { email }, BlobArrayReader.GetInt32(947));
                
                // Show the new customer in the grid
                filterCriteria = CriteriaOperator.Parse("[Email] = ?", email);
                // The "?" parameter keeps the email as a value rather than criteria syntax. The
                // criteria are kept in both the field and the property, and the grid is
                // null-checked, so before it exists only the stored values are set.
                CustomerFilterCriteria = filterCriteria;
                grid?.SetFilterCriteria(filterCriteria);
                
                LogEvent("CreateCustomerPopup/HandleCreateCustomerSuccess", 
                    BlobArrayReader.GetInt32(948), 
                    QlmPortalApp.EventType.Info, 
                    "handle success", "", "CreateCustomerPopup - Filter applied for: " + email);
                StateHasChanged();
            }
            catch (Exception ex)
            {
                // If even the success handler fails, at least log it
                LogEvent("CreateCustomerPopup/HandleCreateCustomerSuccess", 
                    BlobArrayReader.GetInt32(927), 
                    QlmPortalApp.EventType.Error, 
                    "handle success", "", "CreateCustomerPopup - Success handler failed: " + ex.Message);
                // An exception after the popup flags were set can leave the success popup showing
                // while creation reopens for another try.
                await ShowCreateCustomerAsync();
            }
        }
        
        private async Task HandleCreateCustomerFailure(string message)
        {
            try
            {
                ShowCreateCustomer = false;
                
                string formatTemplate = GetLocalizedText("CustomerEmailCreateFailed", "Customer Email '{0}' created failed.");
                if (string.IsNullOrWhiteSpace(message))
                {
                    ErrorMessage = GetLocalizedText("CustomerCreateFailed", "Customer Email created failed.");
                }
                else if (message.Contains("@") && !message.Contains(" "))
                {
                    // Only an email was passed - use translation format
                    ErrorMessage = string.Format(formatTemplate, message);
                }
                else
                {
                    ErrorMessage = message;
                }
                // Set after ErrorMessage so the log line and popup use the final text.
                ShowErrorPopup = true;
                
                // Log the failure
                LogEvent("CreateCustomerPopup/HandleCreateCustomerFailure", 
                    BlobArrayReader.GetInt32(942), 
                    QlmPortalApp.EventType.Error, 
                    "handle failure", "", $"CreateCustomerPopup - Creation failed: {ErrorMessage}");
                
                // Force UI update immediately to show error
                // Wrap in InvokeAsync to ensure we're on the Blazor synchronization context
                await InvokeAsync(() => StateHasChanged());
                
            }
            catch (Exception ex)
            {
                // If even the error handler fails, at least log it
                LogEvent("CreateCustomerPopup/HandleCreateCustomerFailure", 
                    BlobArrayReader.GetInt32(943), 
                    QlmPortalApp.EventType.Warning, 
                    "handle failure", "", "CreateCustomerPopup - Failure handler failed: " + ex.Message);
            }
        }
        
        /// <summary>
        /// A null result yields null email and error, so the localized default is used. When both
        /// are present, the email template wins and the error text is dropped.
        /// </summary>
        private async Task HandleCreateCustomerResultFailure(CreateCustomerResult result)
        {
            string email = result?.Email;
            string error = result?.Error;
            
            if (!string.IsNullOrWhiteSpace(email))
            {
                string formatTemplate = GetLocalizedText("CreateCustomerEmailFailed", "Customer Email '{0}' created failed.");
                ErrorMessage = string.Format(formatTemplate, email);
            }
            else if (!string.IsNullOrWhiteSpace(error))
            {
                ErrorMessage = error;
            }
            else
            {
                ErrorMessage = GetLocalizedText("CreateCustomerFailed", "Customer Email created failed.");
            }
            ShowErrorPopup = true;
            
            LogEvent("CreateCustomerPopup/HandleCreateCustomerResultFailure", 
                BlobArrayReader.GetInt32(944), 
                QlmPortalApp.EventType.Error, 
                "handle result failure", "", $"CreateCustomerPopup - Creation failed: {ErrorMessage}");
            
            // InvokeAsync moves the re-render onto the renderer's context, since the result may
            // arrive from another thread.
            await InvokeAsync(() => StateHasChanged());
        }
        
        /// <summary>
        /// The error counterpart of ShowSuccessMessage: it sets the text and flag, re-renders
        /// directly and logs at Error level.
        /// </summary>
        private async Task ShowErrorMessage(string message)
        {
            ErrorMessage = message;
            ShowErrorPopup = true;
            StateHasChanged();
            LogEvent("QlmPortal/ShowErrorMessage", 
                BlobArrayReader.GetInt32(945), 
                QlmPortalApp.EventType.Error, 
                "show error", string.Empty, "QlmPortal - Error: " + message);
        }
    }
}
