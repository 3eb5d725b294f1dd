/*
 * Resets the mail composer when a template is chosen, releases its JavaScript interop resources on
 * disposal, and rewrites template HTML so matching image URLs are replaced with downloaded
 * content. DisplaySelectedTemplateContent clears the editor, preview and address state, then
 * clears document bytes on a background thread. DisposeAsync releases resources in order: it
 * unregisters the observer through the JS module, then disposes the observer, the module and
 * finally the .NET object reference. ConvertHtmlAsync finds image URLs with a regex and downloads
 * them in parallel over one HttpClient. It substitutes each successful result into the HTML and
 * stores any base64 data in ImageUrlToBase64.
 */
using Microsoft.JSInterop;
using QlmServerUtils;
using System.Text.RegularExpressions;

namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmSendMail : IAsyncDisposable
    {
        private async Task DisplaySelectedTemplateContent()
        {
            SelectedTemplate = ResourceStrings.GetString(27448);
            OriginalTemplateSubject = String.Empty;
            OriginalTemplateBody = String.Empty;
            _isLoadingPreview = false;
            CCAddresses = String.Empty;
            BCCAddresses = String.Empty;
            ToAddresses = String.Empty;
            Subject = String.Empty;
            mailTitle = String.Empty;
            mailBody = String.Empty;
            _message = String.Empty;
            ActiveEditorTab = 0;
            _previousTab = 0;
            HtmlContent = String.Empty;
            _isProcessingTemplate = false;
            _isError = false;
            // The editor is flagged as loading while every other flag is reset to false, so the UI
            // starts from a blank state for the new template.
            _isLoadingEditor = true;
            _hasAppliedTableWidths = false;
            // Clearing the map keeps base64 data from a previous template's images from carrying
            // over.
            ImageUrlToBase64.Clear();

            try
            {
                // ClearDocumentBytes runs off the calling thread; if it throws, a warning is
                // logged and attachmentBytes is set to null so no earlier attachment remains.
                await Task.Run(() => ClearDocumentBytes());
            }
            catch (Exception ex)
            {
                LogPortalEvent(ResourceStrings.GetString(27398), BlobArrayReader.GetInt32(649), QlmApp.EventType.Warning, ResourceStrings.GetString(27798), "", ResourceStrings.GetString(27804) + ex.Message);
                attachmentBytes = null;
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Each interop step has its own try block, so disconnection, cancellation or
        /// already-disposed errors in one step don't stop the later steps; any other exception is
        /// logged as an error.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            try
            {
                // Unregistering the observer goes through the module, so this happens only when
                // both objects exist.
                if (_mutationObserver != null && _jsModule != null)
                {
                    try
                    {
                        await _jsModule.InvokeVoidAsync(ResourceStrings.GetString(24974), _mutationObserver);
                    }
                    catch (Microsoft.JSInterop.JSDisconnectedException) { }
                    catch (TaskCanceledException) { }
                    catch (ObjectDisposedException) { }

                    try
                    {
                        await _mutationObserver.DisposeAsync();
                    }
                    catch (Microsoft.JSInterop.JSDisconnectedException) { }
                    catch (TaskCanceledException) { }
                    catch (ObjectDisposedException) { }
                }

                try
                {
                    if (_jsModule != null)
                    {
                        // The module is disposed only after the observer call above, which still
                        // needs it.
                        await _jsModule.DisposeAsync();
                    }
                }
                catch (Microsoft.JSInterop.JSDisconnectedException) { }
                catch (TaskCanceledException) { }
                catch (ObjectDisposedException) { }

                DotNetObjectReference<QlmSendMail>? dotNetRef = _dotNetRef;
                if (dotNetRef == null)
                {
                    return;
                }
                dotNetRef.Dispose();
            }
            catch (Exception ex)
            {
                LogPortalEvent(ResourceStrings.GetString(25084), BlobArrayReader.GetInt32(96), QlmApp.EventType.Error, ResourceStrings.GetString(25905), "", ResourceStrings.GetString(25860) + ex.Message);
            }
        }

        /// <summary>
        /// Returns the input unchanged when it is null or whitespace, when nothing matches, when no
        /// match passes IsImageFileUrl, or when any exception occurs.
        /// </summary>
        private async Task<string> ConvertHtmlAsync(string htmlContent)
        {
            if (String.IsNullOrWhiteSpace(htmlContent))
                return htmlContent;

            try
            {
                string regexPattern = ResourceStrings.GetString(25329);
                MatchCollection matchesImage = Regex.Matches(htmlContent, regexPattern, RegexOptions.IgnoreCase);

                if (matchesImage.Count == 0)
                {
                    QlmSendMail.LogPortalEvent(ResourceStrings.GetString(26342), BlobArrayReader.GetInt32(106), QlmApp.EventType.Information, ResourceStrings.GetString(26304), "", ResourceStrings.GetString(26330));
                    return htmlContent;
                }

                // Utiliser ToList() pour forcer l'évaluation immédiate (pas de lazy evaluation)
                var imageMatches = matchesImage.Cast<Match>()
                    .Where(m => IsImageFileUrl(m.Value))
                    .ToList();

                if (imageMatches.Count == 0)
                {
                    QlmSendMail.LogPortalEvent(ResourceStrings.GetString(26342), BlobArrayReader.GetInt32(650), QlmApp.EventType.Information, ResourceStrings.GetString(26304), "", ResourceStrings.GetString(26235));
                    return htmlContent;
                }

                QlmSendMail.LogPortalEvent(ResourceStrings.GetString(26342), BlobArrayReader.GetInt32(107), QlmApp.EventType.Information, ResourceStrings.GetString(26304), "", ResourceStrings.GetString(26197) + imageMatches.Count + ResourceStrings.GetString(26500));

                string result = htmlContent;
                // Cleared here so the map holds only images from this conversion.
                ImageUrlToBase64.Clear();

                // One client serves every parallel download, with a timeout in seconds taken from
                // the configured value; it is disposed only after WhenAll completes.
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = TimeSpan.FromSeconds(BlobArrayReader.GetInt32(141));

                    httpClient.DefaultRequestHeaders.Add(ResourceStrings.GetString(26435), ResourceStrings.GetString(104614));
                    httpClient.DefaultRequestHeaders.Add(ResourceStrings.GetString(26407), ResourceStrings.GetString(26370));
                    httpClient.DefaultRequestHeaders.Add(ResourceStrings.GetString(26599), ResourceStrings.GetString(26620));

                    // Télécharger toutes les images en parallèle
                    var imageTasks = imageMatches.Select(match => DownloadImageAsync(httpClient, match)).ToList();
                    // WhenAll waits for every download; failed ones are filtered out below and
                    // their URLs stay in the HTML untouched.
                    var downloadResults = await Task.WhenAll(imageTasks);
                    var images = downloadResults.Where(r => r.Success);
                    foreach (var img in images)
                    {
                        // Replace swaps every occurrence of the URL. If the same URL matches
                        // twice, it is downloaded twice, the first replacement changes both
                        // occurrences, and the second finds nothing to replace.
                        result = result.Replace(img.OriginalUrl, img.NewSrc);
                        if (img.base64Img != null)
                        {
                            // A later result with the same Method key overwrites an earlier one.
                            ImageUrlToBase64[img.Method] = img.base64Img;
                        }
                        QlmSendMail.LogPortalEvent(ResourceStrings.GetString(26342), BlobArrayReader.GetInt32(651), QlmApp.EventType.Information, ResourceStrings.GetString(26304), "", ResourceStrings.GetString(104485) + img.Method + ResourceStrings.GetString(104479) + img.ImageId + ResourceStrings.GetString(104546));
                    }

                    // Logged against the number of image matches, for example 3 succeeded out of
                    // 4.
                    var successCount = downloadResults.Count(r => r.Success);

                    QlmSendMail.LogPortalEvent(ResourceStrings.GetString(26342), BlobArrayReader.GetInt32(652), QlmApp.EventType.Information, ResourceStrings.GetString(26304), "", ResourceStrings.GetString(104554) + successCount + ResourceStrings.GetString(104528) + imageMatches.Count + ResourceStrings.GetString(104534));

                    return result;
                }
            }
            catch (Exception ex)
            {
                // Any partial replacements are discarded and the original HTML is returned, though
                // ImageUrlToBase64 may already be cleared or partly filled.
                QlmSendMail.LogPortalEvent(ResourceStrings.GetString(26342), BlobArrayReader.GetInt32(654), QlmApp.EventType.Error, ResourceStrings.GetString(26304), "", ResourceStrings.GetString(104868) + ex.Message);
                return htmlContent;
            }
        }
    }
}
