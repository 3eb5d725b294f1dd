#pragma warning disable 1591

using System;

namespace QlmPortalNetCore.Components.Pages
{
    #line hidden
    public partial class QlmPortal : global::Microsoft.AspNetCore.Components.ComponentBase
    {

        private async global::System.Threading.Tasks.Task OnRestoreLayoutChanged(bool restoreLayout)
        {
            ShowRestoreLayout = restoreLayout;
            StateHasChanged();
        }

        private async global::System.Threading.Tasks.Task OnSendMailChanged(bool sendMail)
        {
            ShowSendMail = sendMail;
            StateHasChanged();
        }

        private async global::System.Threading.Tasks.Task CloseSuccessPopup()
        {
            ShowSuccessPopup = BlobArrayReader.GetInt32(0) != 0;
            StateHasChanged();
        }
        #pragma warning restore 1998

        private async global::System.Threading.Tasks.Task StartSidebarResize(global::Microsoft.AspNetCore.Components.Web.MouseEventArgs e)
        {
            try
            {
                var args = new object[BlobArrayReader.GetInt32(6)];
                args[BlobArrayReader.GetInt32(0)] = e.ClientX;
                args[BlobArrayReader.GetInt32(1)] = SidebarWidth;
                args[BlobArrayReader.GetInt32(4)] = global::Microsoft.JSInterop.DotNetObjectReference.Create(this);
                args[BlobArrayReader.GetInt32(7)] = BlobArrayReader.GetInt32(44);
                args[BlobArrayReader.GetInt32(8)] = BlobArrayReader.GetInt32(81);
                await global::Microsoft.JSInterop.JSRuntimeExtensions.InvokeVoidAsync(JS, ResourceStrings.GetString(66337), args);
            }
            catch (global::Microsoft.JSInterop.JSDisconnectedException)
            {
            }
        }

        private async global::System.Threading.Tasks.Task OnPageSizeChanged(int pageSize)
        {
            try
            {
                // Update the current page size
                CurrentPageSize = pageSize;
                CurrentCustomerPageSize = pageSize;
                await ApplyPageSizeAsync(pageSize);
                await InvokeAsync(StateHasChanged);
                LogEvent(ResourceStrings.GetString(66359), BlobArrayReader.GetInt32(1004), (QlmPortalApp.EventType)BlobArrayReader.GetInt32(8), ResourceStrings.GetString(66365), "", ResourceStrings.GetString(80533) + pageSize + ResourceStrings.GetString(80971));
            }
            catch (Exception ex)
            {
                LogEvent(ResourceStrings.GetString(66359), BlobArrayReader.GetInt32(1005), (QlmPortalApp.EventType)BlobArrayReader.GetInt32(1), ResourceStrings.GetString(66365), "", ResourceStrings.GetString(81312) + ex.Message);
            }
        }

        private async global::System.Threading.Tasks.Task HandleDeleteSelected(global::System.Collections.Generic.List<string> selectedItems)
        {
            IsActivationPending = BlobArrayReader.GetInt32(1) != 0;
            StateHasChanged();
            try
            {
                var portalApp = GetPortalApp();
                // Create QlmAnalytics instance to handle the deletion
                var analytics = new global::QlmLicenseLib.QlmAnalytics(portalApp.License);
                var deletedCount = BlobArrayReader.GetInt32(0);
                var failedCount = BlobArrayReader.GetInt32(0);
                var failedItems = new global::System.Collections.Generic.List<string>();
                var deletedItems = new global::System.Collections.Generic.List<string>();
                
                // Process each selected item
                foreach (var item in selectedItems)
                {
                    try
                    {
                        // Attempt to delete the installation
                        string error;
                        var success = analytics.DeleteInstall(item, out error);
                        if (success)
                        {
                            deletedCount++;
                            deletedItems.Add(item);
                            LogEvent(ResourceStrings.GetString(81417), BlobArrayReader.GetInt32(1006), (QlmPortalApp.EventType)BlobArrayReader.GetInt32(8), ResourceStrings.GetString(81535), "", ResourceStrings.GetString(81834) + item);
                        }
                        else
                        {
                            failedCount++;
                            failedItems.Add(ResourceStrings.GetString(81717) + item + ResourceStrings.GetString(81678) + error);
                            LogEvent(ResourceStrings.GetString(81417), BlobArrayReader.GetInt32(1007), (QlmPortalApp.EventType)BlobArrayReader.GetInt32(1), ResourceStrings.GetString(81535), "", ResourceStrings.GetString(75993) + item + ResourceStrings.GetString(81678) + error);
                        }
                    }
                    catch (Exception ex)
                    {
                        failedCount++;
                        failedItems.Add(ResourceStrings.GetString(81717) + item + ResourceStrings.GetString(81678) + ex.Message);
                        LogEvent(ResourceStrings.GetString(81417), BlobArrayReader.GetInt32(1008), (QlmPortalApp.EventType)BlobArrayReader.GetInt32(1), ResourceStrings.GetString(81535), "", ResourceStrings.GetString(75832) + item + ResourceStrings.GetString(81678) + ex.Message);
                    }
                }
                // Update data view records to remove successfully deleted items
                if (deletedCount > BlobArrayReader.GetInt32(0))
                {
                    var removedCount = BlobArrayReader.GetInt32(0);
                    foreach (var item in deletedItems)
                    {
                        // Find the matching record in DataViewRecords
                        var foundIndex = DataViewRecords?.FindIndex(r => r.InstallID == item);
                        if (foundIndex >= BlobArrayReader.GetInt32(0))
                        {
                            if (DataViewRecords != null)
                            {
                                DataViewRecords.RemoveAt(foundIndex.Value);
                                removedCount++;

                                LogEvent(ResourceStrings.GetString(81417), BlobArrayReader.GetInt32(1009), (QlmPortalApp.EventType)BlobArrayReader.GetInt32(8), ResourceStrings.GetString(81535), "", ResourceStrings.GetString(77701) + foundIndex + ResourceStrings.GetString(81678) + item);
                            }
                        }
                        else
                        {
                            LogEvent(ResourceStrings.GetString(81417), BlobArrayReader.GetInt32(1010), (QlmPortalApp.EventType)BlobArrayReader.GetInt32(4), ResourceStrings.GetString(81535), "", ResourceStrings.GetString(77650) + item);
                        }
                    }
                    
                    // Clear selection after successful deletion
                    SelectedDataViewItems = null;
                    
                    LogEvent(ResourceStrings.GetString(81417), BlobArrayReader.GetInt32(1011), (QlmPortalApp.EventType)BlobArrayReader.GetInt32(8), ResourceStrings.GetString(81535), "", ResourceStrings.GetString(73862) + removedCount + ResourceStrings.GetString(75742));
                }
                // Show success or error message
                if (failedCount == BlobArrayReader.GetInt32(0))
                {
                    SuccessMessage = deletedCount != BlobArrayReader.GetInt32(1) ? ResourceStrings.GetString(75614) + deletedCount + ResourceStrings.GetString(88209) : ResourceStrings.GetString(88298);
                    ShowSuccessPopup = BlobArrayReader.GetInt32(1) != 0;
                }
                else if (deletedCount == BlobArrayReader.GetInt32(0))
                {
                    ErrorMessage = ResourceStrings.GetString(88096) + string.Join(ResourceStrings.GetString(88165), failedItems);
                    ShowErrorPopup = BlobArrayReader.GetInt32(1) != 0;
                }
                else
                {
                    ErrorMessage = ResourceStrings.GetString(89927) + deletedCount + ResourceStrings.GetString(89946) + failedCount + ResourceStrings.GetString(86215) + string.Join(ResourceStrings.GetString(88165), failedItems);
                    ShowErrorPopup = BlobArrayReader.GetInt32(1) != 0;
                }
                LogEvent(ResourceStrings.GetString(81417), BlobArrayReader.GetInt32(1012), (QlmPortalApp.EventType)BlobArrayReader.GetInt32(8), ResourceStrings.GetString(81535), "", ResourceStrings.GetString(86317) + deletedCount + ResourceStrings.GetString(86339) + failedCount);
            }
            catch (Exception ex)
            {
                LogEvent(ResourceStrings.GetString(81417), BlobArrayReader.GetInt32(1013), (QlmPortalApp.EventType)BlobArrayReader.GetInt32(1), ResourceStrings.GetString(81535), "", ResourceStrings.GetString(86967) + ex.Message);
                ErrorMessage = ResourceStrings.GetString(86932) + ex.Message;
                ShowErrorPopup = BlobArrayReader.GetInt32(1) != 0;
            }
            finally
            {
                IsActivationPending = BlobArrayReader.GetInt32(0) != 0;
                StateHasChanged();
            }
        }
    }
}
#pragma warning restore 1591
