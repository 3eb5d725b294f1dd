/*
 * Signs a user in to a personal Microsoft account through MSAL and uses the resulting access token
 * to read and write OneDrive files through Microsoft Graph and plain HTTP range requests. The
 * constructor blocks until a token is obtained and stores it in authResult, which every read and
 * write method then relies on. The MSAL token cache is kept in a file beside the assembly,
 * encrypted with DPAPI for the current Windows user and guarded by one static lock. Reads resolve
 * a download address, pull the file into memory chunk by chunk and raise progress events after
 * each chunk. Writes stage the content in a local file, upload it to a path under the drive root,
 * then delete the local copy.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

using Microsoft.Graph;
using DriveItem = Microsoft.Graph.Models.DriveItem;
using Microsoft.Identity.Client;
using System.Web;
using System.Net.Http;

namespace OblaTor
{
    public partial class QlmOneDrive : OblaTor
    {
        /// <summary>
        /// BeforeAccessNotification and AfterAccessNotification are static and share a single cache
        /// file, so one lock for all instances serializes every read and write of that file.
        /// </summary>
        private static readonly object _cacheLock = new object();  // lock must be a static field
        /// <summary>
        /// The path is the executing assembly's full path plus a suffix, so the cache sits in the
        /// assembly's folder and that folder must be writable.
        /// </summary>
        public static readonly string CacheFilePath = System.Reflection.Assembly.GetExecutingAssembly().Location + ".msalcache.bin3";

        /// <summary>
        /// Stays null when the constructor runs with readOnly set or when both silent and
        /// interactive sign-in fail; ReadTextAsync and the write methods test for null before using
        /// it.
        /// </summary>
        public AuthenticationResult authResult = null;

        public QlmOneDrive(string oneDriveClientID, bool readOnly)
        {
            // Blocks the constructor on the asynchronous sign-in, so constructing an instance may
            // open a browser window and wait for the user.
            authResult = GetUserAccessToken(oneDriveClientID, readOnly).Result;
        }

        /// <summary>
        /// Performs the authorization and authentication of the user as well as consent flow
        /// </summary>
        /// <returns>An authentication token to be used when authorizing users</returns>
        private async Task<AuthenticationResult> GetUserAccessToken(string ClientId, bool readOnly)
        {
            // The "consumers" authority admits personal Microsoft accounts, and the loopback
            // redirect lets interactive sign-in return its result to this process.
            var publicClientApplication = PublicClientApplicationBuilder.Create(ClientId)
                .WithRedirectUri("http://localhost")
                .WithAuthority(AzureCloudInstance.AzurePublic, "consumers", true)
                .Build();

            // Its important that you persist the cache across sessions, otherwise the user would need to sign-in everytime your app runs
            publicClientApplication.UserTokenCache.SetBeforeAccess(BeforeAccessNotification);
            // Both handlers are registered before any account lookup or token call, so the cache
            // is loaded from disk before MSAL reads it and saved after MSAL changes it.
            publicClientApplication.UserTokenCache.SetAfterAccess(AfterAccessNotification);

            // Returns the field's current value without contacting MSAL; during construction that
            // value is still null.
            if (readOnly)
                return authResult;

            string[] scopes = { "Files.ReadWrite.All" };

            var accounts = await publicClientApplication.GetAccountsAsync();
            // Picks the first cached account, or null when the cache is empty; MSAL answers a null
            // account with MsalUiRequiredException, which moves control to interactive sign-in.
            var firstAccount = accounts.FirstOrDefault();

            try
            {
                // Uses a cached or refreshed token without showing any UI.
                authResult = await publicClientApplication.AcquireTokenSilent(scopes, firstAccount).ExecuteAsync();
            }
            catch (MsalUiRequiredException)
            {
                try
                {
                    // Opens the system browser with an account picker; an MsalException from that
                    // step is swallowed, leaving authResult unchanged.
                    authResult = await publicClientApplication.AcquireTokenInteractive(scopes)
                        .WithAccount(accounts.FirstOrDefault())
                        .WithPrompt(Prompt.SelectAccount)
                        .ExecuteAsync();
                }
                catch (MsalException)
                {
                }
            }
            catch (Exception)
            {
            }

            // Any other exception from the silent step is also swallowed, so callers can receive
            // null instead of an exception.
            return authResult;
        }

        /// <summary>
        /// Loads the cache file and decrypts it with DPAPI for the current user; when no file
        /// exists it passes null to the deserializer.
        /// </summary>
        public static void BeforeAccessNotification(TokenCacheNotificationArgs args)
        {
            lock (_cacheLock)
            {
                byte[] cacheFileData = System.IO.File.Exists(CacheFilePath) ? ProtectedData.Unprotect(System.IO.File.ReadAllBytes(CacheFilePath), null, DataProtectionScope.CurrentUser) : null;
                args.TokenCache.DeserializeMsalV3(cacheFileData);
            }
        }

        /// <summary>
        /// Writes only when MSAL reports that the cache changed, replacing the whole file with
        /// freshly encrypted content.
        /// </summary>
        public static void AfterAccessNotification(TokenCacheNotificationArgs args)
        {
            // if the access operation resulted in a cache update
            if (args.HasStateChanged)
            {
                lock (_cacheLock)
                {
                    System.IO.File.WriteAllBytes(CacheFilePath, ProtectedData.Protect(args.TokenCache.SerializeMsalV3(), null, DataProtectionScope.CurrentUser));
                }
            }
        }

        /// <summary>
        /// Reads authResult at the moment each request is sent, which is why the write methods
        /// check it for null before building the Graph client.
        /// </summary>
        private Task AuthenticateRequestAsync(HttpRequestMessage request)
        {
            string accessToken = authResult.AccessToken;
            request.Headers.Authorization = new AuthenticationHeaderValue("bearer", accessToken);
            return Task.FromResult(0);
        }

        /// <summary>
        /// Does the same as AuthenticateRequestAsync and is the handler that WriteBinaryFileAsync
        /// passes to its Graph client.
        /// </summary>
        private Task AuthenticateRequestTokenAsync(HttpRequestMessage request)
        {
            string accessToken = authResult.AccessToken;
            request.Headers.Authorization = new AuthenticationHeaderValue("bearer", accessToken);
            return Task.FromResult(0);
        }

        /// <summary>
        /// True only when the address contains both markers inherited from the base class;
        /// GetFileUrl and GetFileInfo use it to pick the folder-id handling.
        /// </summary>
        private bool IsDataSourceFolderId(string dataSource)
        {
            if (dataSource.Contains(OblaTorSchemeId) && dataSource.Contains(OblaTorSchemeFolderId))
                return true;

            return false;
        }

        /// <summary>
        /// Scans the path segments from last to first and returns the first one that contains a
        /// dot, unescaped, skipping the "v1.0" version segment. For
        /// "/v1.0/drives/D/items/I/My%20File.xml" it returns "My File.xml". Returns "" when no
        /// segment qualifies or the address is not a valid URI.
        /// </summary>
        private string GetDataSourceFolderFilename(string dataSource)
        {
            try
            {
                string[] segs = new Uri(dataSource).AbsolutePath.Split(new char[] { '/' });
                for (int i = segs.Length - 1; i >= 0; i--)
                {
                    string seg = segs[i];
                    if (seg.Contains('.') && !seg.Contains("v1.0"))
                        return Uri.UnescapeDataString(seg);
                }

                return "";
            }
            catch
            {
                return "";
            }
        }

        private string GetDataSourceFolderParms(string dataSource)
        {
            string driveId, itemId, returnUrl;
            try
            {
                Uri ds = new Uri(dataSource);
                string host = ds.Host;
                string[] segs = ds.AbsolutePath.Split(new char[] { '/' });
                int pos = Array.IndexOf(segs, "drives");
                // AbsolutePath starts with "/", so segs[0] is empty and a real "drives" segment
                // sits at index 1 or later; the upper bound guarantees that the drive and item
                // segments both exist.
                if (pos > 0 && pos < segs.Length - 2)
                {
                    driveId = segs[pos + 1];
                    itemId = segs[pos + 2];
                }
                else
                {
                    return dataSource;
                }

                // The scheme is always https, and any path segments after the item id are dropped.
                returnUrl = String.Concat(new string[] { "https://", host, "/v1.0/drives/", driveId, "/items/", itemId });

                NameValueCollection queryString = HttpUtility.ParseQueryString(ds.Query);
                if (!String.IsNullOrEmpty(queryString["download"]))
                {
                    returnUrl = String.Concat(returnUrl, "?download=", queryString["download"]);
                }
            }
            catch
            {
                returnUrl = dataSource;
            }

            return returnUrl;
        }

        /// <summary>
        /// Folder-id addresses are normalized; any other address is turned into a sharing id, the
        /// base64url form of its UTF-8 bytes with padding removed and a "u!" prefix, then appended
        /// to the inherited scheme prefix. For "ab" the base64 is "YWI=", which becomes "u!YWI".
        /// </summary>
        public override string GetFileUrl(string url)
        {
            // if url is dataSource of a folderId
            if (IsDataSourceFolderId(url))
                return GetDataSourceFolderParms(url);

            // old style 
            string id = Convert.ToBase64String(Encoding.UTF8.GetBytes(url));
            string b64id = "u!" + id.TrimEnd('=').Replace('/', '_').Replace('+', '-');

            return String.Concat(OblaTorSchemeId, b64id);
        }

        /// <summary>
        /// Sends a GET to the resolved address with the bearer token and reads only the response
        /// headers, closing the stream without reading the body. Any failure, including a null
        /// authResult, lands in the inner catch; for folder-id addresses the file name then comes
        /// from the URL and the length is set to 0, while other addresses return an empty info
        /// object.
        /// </summary>
        public override QlmCloudFileInfo GetFileInfo(string url)
        {
            QlmCloudFileInfo fileInfo = new QlmCloudFileInfo();

            string filename = GetFileUrl(url);

            WebClient client = new WebClient();

            try
            {
                Stream resp = null;
                try
                {
                    client.Headers.Add("authorization", "Bearer " + authResult.AccessToken);

                    // OpenRead sends the request; ResponseHeaders holds the server's headers only
                    // after this call returns.
                    resp = client.OpenRead(filename);

                    string contentType = null;
                    string contentLength = null;

                    System.Net.WebHeaderCollection fileHeader = client.ResponseHeaders;
                    contentType = fileHeader["Content-Type"];
                    contentLength = fileHeader["Content-Length"];

                    if (!String.IsNullOrEmpty(contentType))
                        fileInfo.ContentType = ContentType(contentType);

                    if (!String.IsNullOrEmpty(contentLength))
                        fileInfo.FileLength = Convert.ToInt64(contentLength);

                    // A missing content type is taken to mean the response did not describe the
                    // file, so for folder-id addresses the name is taken from the URL path
                    // instead.
                    if (String.IsNullOrEmpty(fileInfo.ContentType))
                    {
                        if (IsDataSourceFolderId(url))
                            fileInfo.FileName = GetDataSourceFolderFilename(url);
                    }
                }
                catch (Exception)
                {
                    if (IsDataSourceFolderId(url))
                    {
                        fileInfo.FileName = GetDataSourceFolderFilename(url);
                        fileInfo.FileLength = 0;
                    }
                }
                finally
                {
                    if (resp != null)
                        resp.Close();
                }

                return fileInfo;
            }
            finally
            {
                if (client != null)
                    client.Dispose();
            }
        }

        /// <summary>
        /// Looks for the file by name among the drive root's children, downloads it in ranged
        /// requests into memory and decodes the bytes as UTF-8. Progress events fire after every
        /// chunk.
        /// </summary>
        public override async Task<String> ReadTextAsync(String filename)
        {
            Int64 progress;
            Int64 ContentLength = 1024; // size in bytes of one chunk

            MemoryStream memStream = null;
            try
            {
                Int64 fileSize;
                byte[] buff;

                progress = 0;

                // Without a token there is nothing to authorize Graph calls with, so the method
                // fails before making any request.
                if (authResult == null) throw new FileNotFoundException();

                // Authentication provider 
                DelegateAuthenticationProvider authenticationProvider = new DelegateAuthenticationProvider(request =>
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("bearer", authResult.AccessToken);
                    return Task.FromResult(0);
                });

                var graphClient = new GraphServiceClient(authenticationProvider);
                string driveId = graphClient.Me.Drive.GetAsync().Result.Id;
                // Only the page of root children returned by this call is searched, with an
                // ordinal, case-sensitive name match; files in subfolders are not found.
                var driveItem = graphClient.Drives[driveId].Items["root"].Children.GetAsync().Result.Value.FirstOrDefault(x => String.Equals(x.Name, filename));

                if (driveItem == null)
                    throw new FileNotFoundException("file could not be found");

                string itemId = driveItem.Id;
                DriveItem item = graphClient.Drives[driveId].Items[itemId].GetAsync().Result;

                object downloadUrl;
                // The downloadUrl entry is a pre-authenticated address, so the range requests
                // below carry no Authorization header.
                item.AdditionalData.TryGetValue("@microsoft.graph.downloadUrl", out downloadUrl);
                fileSize = (long)item.Size;

                // Splits the size into 1024-byte chunks plus a final partial one; a 2500-byte file
                // gives 2 full chunks, a remainder of 452 and therefore 3 requests.
                int numtimes = Convert.ToInt32(fileSize / 1024);
                int remainder = Convert.ToInt32(fileSize % 1024);
                if (remainder > 0) { numtimes++; }

                memStream = new MemoryStream();

                for (int i = 0; i < numtimes; i++)
                {
                    // Only the last request is shortened, and only when the size is not a multiple
                    // of 1024.
                    if (i == numtimes - 1 && remainder != 0) { ContentLength = remainder; }
                    var downloadReq = new HttpRequestMessage(HttpMethod.Get, (string)downloadUrl);
                    // Range ends are inclusive, so each request asks for bytes progress through
                    // progress+ContentLength.
                    downloadReq.Headers.Range = new RangeHeaderValue(progress, ContentLength + progress);

                    HttpResponseMessage response = await new HttpClient().SendAsync(downloadReq);

                    using (Stream stream = await response.Content.ReadAsStreamAsync())
                    {
                        // The read loop keeps going until the response body ends, so everything
                        // the server returns for this range is appended, whatever the buffer size.
                        buff = new byte[ContentLength];
                        int len;

                        do
                        {
                            len = stream.Read(buff, 0, buff.Length);
                            if (len > 0)
                            {
                                memStream.Write(buff, 0, len);
                            }
                        } while (len > 0);
                    }
                    // Moves the start one past the inclusive end of the range just requested.
                    progress += ContentLength + 1;

                    // progressBytes is the end offset of the range just requested. For a 2500-byte
                    // file it reads 1024, 2049, then 2502, and only that last value reaches the
                    // size and raises CompleteProgress.
                    int progressBytes = Convert.ToInt32(progress - 1);
                    if (progressBytes >= fileSize)
                    {
                        CloudDriveEventArgs eventArgs = new CloudDriveEventArgs
                        {
                            DownloadBytes = progressBytes,
                            Status = QlmCultures.TransferProgress,
                            FileId = filename,
                        };
                        CompleteProgress?.Invoke(this, eventArgs);
                    }
                    else
                    {
                        CloudDriveEventArgs eventArgs = new CloudDriveEventArgs
                        {
                            DownloadBytes = progressBytes,
                            Status = QlmCultures.TransferWithProgress,
                            FileId = filename,
                        };
                        DownloadProgress?.Invoke(this, eventArgs);
                    }
                    // Listeners of CloudDriveEventKB receive the same offset as a long after every
                    // chunk, whether the download is finished or not.
                    CloudDriveEventKB?.Invoke(progress - 1);
                }
                return Encoding.UTF8.GetString(memStream.ToArray());
            }
            finally
            {
                if (memStream != null)
                    memStream.Dispose();
            }
        }

        /// <summary>
        /// Follows the same lookup, chunking and progress steps as ReadTextAsync but returns the
        /// raw bytes. It does not fail early when authResult is null; it hands a null provider to
        /// the Graph client instead.
        /// </summary>
        public override async Task<Byte[]> ReadBinaryAsync(String filename)
        {
            Int64 progress;
            Int64 ContentLength = 1024; // size in bytes of one chunk

            MemoryStream memStream = null;
            try
            {
                Int64 fileSize;
                byte[] buff;

                progress = 0;

                // Authentication provider 
                DelegateAuthenticationProvider authenticationProvider = null;
                if (authResult != null)
                {
                    authenticationProvider = new DelegateAuthenticationProvider(request =>
                    {
                        request.Headers.Authorization = new AuthenticationHeaderValue("bearer", authResult.AccessToken);
                        return Task.FromResult(0);
                    });
                }

                var graphClient = new GraphServiceClient(authenticationProvider);
                string driveId = graphClient.Me.Drive.GetAsync().Result.Id;
                // Like ReadTextAsync, this searches only the returned page of root children, by
                // exact name.
                var driveItem = graphClient.Drives[driveId].Items["root"].Children.GetAsync().Result.Value.FirstOrDefault(x => String.Equals(x.Name, filename));

                if (driveItem == null)
                    throw new FileNotFoundException("file could not be found");

                string itemId = driveItem.Id;
                DriveItem item = graphClient.Drives[driveId].Items[itemId].GetAsync().Result;

                object downloadUrl;
                item.AdditionalData.TryGetValue("@microsoft.graph.downloadUrl", out downloadUrl);
                fileSize = (long)item.Size;

                // Uses the same 1024-byte chunk arithmetic as ReadTextAsync.
                int numtimes = Convert.ToInt32(fileSize / 1024);
                int remainder = Convert.ToInt32(fileSize % 1024);
                if (remainder > 0) { numtimes++; }

                memStream = new MemoryStream();

                for (int i = 0; i < numtimes; i++)
                {
                    if (i == numtimes - 1 && remainder != 0) { ContentLength = remainder; }
                    var downloadReq = new HttpRequestMessage(HttpMethod.Get, (string)downloadUrl);
                    downloadReq.Headers.Range = new RangeHeaderValue(progress, ContentLength + progress);

                    HttpResponseMessage response = await new HttpClient().SendAsync(downloadReq);

                    using (Stream stream = await response.Content.ReadAsStreamAsync())
                    {
                        buff = new byte[ContentLength];
                        int len;

                        do
                        {
                            len = stream.Read(buff, 0, buff.Length);
                            if (len > 0)
                            {
                                memStream.Write(buff, 0, len);
                            }
                        } while (len > 0);
                    }
                    // Advances past the inclusive range end, as in ReadTextAsync.
                    progress += ContentLength + 1;

                    int progressBytes = Convert.ToInt32(progress - 1);
                    if (progressBytes >= fileSize)
                    {
                        CloudDriveEventArgs eventArgs = new CloudDriveEventArgs
                        {
                            DownloadBytes = progressBytes,
                            Status = QlmCultures.TransferProgress,
                            FileId = filename,
                        };
                        CompleteProgress?.Invoke(this, eventArgs);
                    }
                    else
                    {
                        CloudDriveEventArgs eventArgs = new CloudDriveEventArgs
                        {
                            DownloadBytes = progressBytes,
                            Status = QlmCultures.TransferWithProgress,
                            FileId = filename,
                        };
                        DownloadProgress?.Invoke(this, eventArgs);
                    }
                    CloudDriveEventKB?.Invoke(progress - 1);
                }
                return memStream.ToArray();
            }
            finally
            {
                if (memStream != null)
                    memStream.Dispose();
            }
        }

        /// <summary>
        /// Stages the text in a local file, uploads it to the folder under the drive root, then
        /// deletes the local file. Upload errors propagate to the caller; only a failed delete is
        /// ignored.
        /// </summary>
        public override async Task<bool> WriteTextFileAsync(String filename, string folder, string xmlContent)
        {
            if (authResult == null) throw new FileNotFoundException();

            // The file is written under filename as given, and the upload below reads it back from
            // the application base directory joined with that same name.
            System.IO.File.WriteAllText(filename, xmlContent);

            string localPath = String.Concat(AppDomain.CurrentDomain.BaseDirectory, filename);
            // Only the name part of filename is used, escaped; folder "Licenses" and filename "a
            // b.xml" give "/Licenses/a%20b.xml".
            string uploadPath = String.Concat("/", folder, "/", Uri.EscapeDataString(Path.GetFileName(filename)));

            // Authentication provider 
            DelegateAuthenticationProvider authenticationProvider = new DelegateAuthenticationProvider(AuthenticateRequestAsync);
            var graphClient = new GraphServiceClient(authenticationProvider);

            Stream stream = new MemoryStream(System.IO.File.ReadAllBytes(localPath));
            // Resolves the user's drive id and uploads the whole content in a single PUT to that
            // path.
            await graphClient.Drives[graphClient.Me.Drive.GetAsync().Result.Id].Root.ItemWithPath(uploadPath).Content.PutAsync(stream);

            try
            {
                // Cleanup is best effort; a failed delete still returns true.
                System.IO.File.Delete(filename);
            }
            catch
            {
            }
            return true;
        }

        /// <summary>
        /// Has the same staging, upload and cleanup steps as WriteTextFileAsync, for a byte array.
        /// </summary>
        public override async Task<bool> WriteBinaryFileAsync(String filename, string folder, Byte[] content)
        {
            if (authResult == null) throw new FileNotFoundException();

            System.IO.File.WriteAllBytes(filename, content);

            string localPath = String.Concat(AppDomain.CurrentDomain.BaseDirectory, filename);
            string uploadPath = String.Concat("/", folder, "/", Uri.EscapeDataString(Path.GetFileName(filename)));

            // Authentication provider 
            DelegateAuthenticationProvider authenticationProvider = new DelegateAuthenticationProvider(AuthenticateRequestTokenAsync);

            var graphClient = new GraphServiceClient(authenticationProvider);

            Stream stream = new MemoryStream(System.IO.File.ReadAllBytes(localPath));
            // Sends the whole file in one PUT, as WriteTextFileAsync does.
            await graphClient.Drives[graphClient.Me.Drive.GetAsync().Result.Id].Root.ItemWithPath(uploadPath).Content.PutAsync(stream);

            try
            {
                System.IO.File.Delete(filename);
            }
            catch
            {
            }
            return true;
        }

        /// <summary>
        /// Downloads the file at a URL in about five ranged parts, sized from the length that
        /// GetFileInfo reports. When that length is unknown it requests 5 MiB ranges until one
        /// comes back short.
        /// </summary>
        public override async Task<byte[]> ReadBytesFromUrlAsync(String url)
        {
            Int64 progress;
            Int64 ContentLength; // size in bytes of one chunk
            int parts = 5;
            int numtimes;
            int remainder;

            MemoryStream memStream = null;
            try
            {
                byte[] buff;

                progress = 0;

                QlmCloudFileInfo fileInfo = GetFileInfo(url);
                ContentLength = 0;
                numtimes = -1;
                remainder = -1;

                // A 1003-byte file gives ContentLength 200, numtimes 5 and a remainder of 3, so a
                // sixth request of 3 bytes follows. A 3-byte file gives ContentLength 0, which is
                // replaced by 5 MiB, then numtimes 0 and a remainder of 3, leading to a single
                // 3-byte request.
                if (fileInfo.FileLength > 0)
                {
                    ContentLength = fileInfo.FileLength / parts;
                    if (ContentLength == 0)
                        ContentLength = 5 * 1024 * 1024; // Default 5 MiB

                    numtimes = Convert.ToInt32(fileInfo.FileLength / ContentLength);
                    remainder = Convert.ToInt32(fileInfo.FileLength % ContentLength);
                    if (remainder > 0) { numtimes++; }
                }
                else
                {
                    // With no known length, the loop allows up to 1000 requests and relies on the
                    // short-read check below to stop earlier.
                    numtimes = 1000;
                    ContentLength = 5 * 1024 * 1024; // Default 5 MiB
                }

                // The same resolution as GetFileInfo, so folder-id addresses become drives/items
                // URLs and others become sharing-id addresses.
                string fileUrl = GetFileUrl(url);

                memStream = new MemoryStream();

                for (int i = 0; i < numtimes; i++)
                {
                    if (i == numtimes - 1 && remainder != 0) { ContentLength = remainder; }
                    var downloadReq = new HttpRequestMessage(HttpMethod.Get, fileUrl);
                    downloadReq.Headers.Range = new RangeHeaderValue(progress, ContentLength + progress);

                    HttpResponseMessage response = await new HttpClient().SendAsync(downloadReq);

                    using (Stream stream = await response.Content.ReadAsStreamAsync())
                    {
                        buff = new byte[ContentLength];
                        int len, all = 0;

                        do
                        {
                            len = stream.Read(buff, 0, buff.Length);
                            all += len;
                            if (len > 0)
                            {
                                memStream.Write(buff, 0, len);
                            }
                            else
                            {
                                // A response shorter than the requested length means the file has
                                // ended; setting numtimes to the current index makes this
                                // iteration the last.
                                if (all < ContentLength) numtimes = i;
                            }
                        } while (len > 0);
                    }
                    progress += ContentLength + 1;

                    int progressBytes = Convert.ToInt32(progress - 1);
                    // When FileLength is 0 every progressBytes value is at least 0, so
                    // CompleteProgress is raised after each chunk. These events carry no FileId.
                    if (progressBytes >= fileInfo.FileLength)
                    {
                        CloudDriveEventArgs eventArgs = new CloudDriveEventArgs
                        {
                            DownloadBytes = progressBytes,
                            Status = QlmCultures.TransferProgress,
                        };
                        CompleteProgress?.Invoke(this, eventArgs);
                    }
                    else
                    {
                        CloudDriveEventArgs eventArgs = new CloudDriveEventArgs
                        {
                            DownloadBytes = progressBytes,
                            Status = QlmCultures.TransferWithProgress,
                        };
                        DownloadProgress?.Invoke(this, eventArgs);
                    }
                    CloudDriveEventKB?.Invoke(progress - 1);
                }

                return memStream.ToArray();
            }
            finally
            {
                if (memStream != null)
                    memStream.Dispose();
            }
        }
    }
}
