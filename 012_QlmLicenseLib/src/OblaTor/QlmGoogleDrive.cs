/*
 * Stores files on Google Drive and reads them back through a service account, and can also fetch a
 * file from a link in ranged HTTP requests. Init must run first: it loads a PKCS#12 key from a
 * rooted local path or downloads it from a URL, then builds the credential that the Drive calls
 * use. Each Drive method builds its own DriveService from that credential and the app name.
 * Uploads go through a temporary file in the application base directory. Reads find a file by an
 * ID parsed from a share link or by its name in the file list, then DownloadFile fetches it in 1
 * MB chunks and raises DownloadProgress and CompleteProgress.
 */
using Google.Apis.Auth.OAuth2;
using Google.Apis.Download;
using Google.Apis.Drive.v3;
using Google.Apis.Drive.v3.Data;
using Google.Apis.Services;
using Google.Apis.Upload;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;

namespace OblaTor
{
    public partial class QlmGoogleDrive : OblaTor
    {
        /// <summary>
        /// Set only by Init and null until Init reaches its end; each Drive request passes it as
        /// the HTTP client initializer.
        /// </summary>
        private ServiceAccountCredential _credential;
        private string _appName;
        /// <summary>
        /// One static instance shared by all objects; ReadBytesFromPublicUrlAsync sends every range
        /// request through it.
        /// </summary>
        private static readonly HttpClient s_httpClient = new HttpClient();

        public string AppName
        {
            get => _appName;
            set => _appName = value;
        }

        public QlmGoogleDrive() { }

        /// <summary>
        /// When the key path or the email is null or empty, Init returns at once and leaves both
        /// the credential and the app name as they were.
        /// </summary>
        public void Init(string appName, string keyFilePath, string serviceAccountEmail)
        {
            if (string.IsNullOrEmpty(keyFilePath) || string.IsNullOrEmpty(serviceAccountEmail)) return;

            _appName = appName;

            // The full Drive scope lets the service account read and write any file it can reach,
            // not only files it created.
            string[] scopes = new string[] { DriveService.Scope.Drive };
            byte[] keyBytes = null;

            // Expanding first lets a value such as %APPDATA%\key.p12 become a rooted path. A
            // result that is still not rooted is treated as a URL, not as a path relative to the
            // working directory.
            keyFilePath = Environment.ExpandEnvironmentVariables(keyFilePath);
            if (System.IO.Path.IsPathRooted(keyFilePath))
            {
                if (System.IO.File.Exists(keyFilePath))
                {
                    keyBytes = System.IO.File.ReadAllBytes(keyFilePath);
                }
            }
            else
            {
                keyBytes = DownloadKeyBytes(keyFilePath);
            }

            // The certificate is opened with its fixed PKCS#12 password and marked Exportable.
            // FromCertificate takes its private key to sign the account's token requests.
            X509Certificate2 certificate = new X509Certificate2(keyBytes, "notasecret", X509KeyStorageFlags.Exportable);

            _credential = new ServiceAccountCredential(new ServiceAccountCredential.Initializer(serviceAccountEmail)
            {
                Scopes = scopes
            }.FromCertificate(certificate));
        }

        /// <summary>
        /// The key is fetched in one blocking request. new Uri throws UriFormatException when the
        /// non-rooted value is not an absolute URI.
        /// </summary>
        private byte[] DownloadKeyBytes(string url)
        {
            return new WebClient().DownloadData(new Uri(url));
        }

        /// <summary>
        /// Writes xmlContent to a local file, uploads it with folder as the Drive parent ID, then
        /// deletes the local copy. Each call creates a new Drive file, so writing the same name
        /// twice leaves two files of that name.
        /// </summary>
        public override async Task<bool> WriteTextFileAsync(string filename, string folder, string xmlContent)
        {
            try
            {
                BaseClientService.Initializer clientService = new BaseClientService.Initializer();
                clientService.HttpClientInitializer = _credential;
                clientService.ApplicationName = _appName;
                DriveService service = new DriveService(clientService);

                // The local copy overwrites any existing file of that name in the base directory.
                // The Drive name is only the last path part of filename.
                string localFileName = AppDomain.CurrentDomain.BaseDirectory + filename;
                System.IO.File.WriteAllText(localFileName, xmlContent);

                var newFile = new Google.Apis.Drive.v3.Data.File();
                newFile.Name = System.IO.Path.GetFileName(filename);
                // The value from GetMimeType serves both as the file's metadata type and as the
                // content type of the upload.
                newFile.MimeType = GetMimeType(localFileName);
                newFile.Parents = new List<string> { folder };

                bool uploaded;
                using (var fileStream = new FileStream(localFileName, FileMode.Open))
                {
                    var request = service.Files.Create(newFile, fileStream, newFile.MimeType);
                    // Fields only chooses which properties of the created file come back in the
                    // response; it does not change what is uploaded.
                    request.Fields = StringTable.Resolve(35125);
                    // A failed upload shows up as a status other than Completed, which gives
                    // false.
                    uploaded = (await request.UploadAsync()).Status == UploadStatus.Completed;
                }

                // A failed delete is ignored so that an upload which already succeeded still
                // returns true; a failed upload returns false.
                try
                {
                    System.IO.File.Delete(localFileName);
                }
                catch
                {
                }

                return uploaded;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same flow as WriteTextFileAsync but with raw bytes. Here the response is limited to the
        /// new file's ID.
        /// </summary>
        public override async Task<bool> WriteBinaryFileAsync(string filename, string folder, byte[] content)
        {
            try
            {
                BaseClientService.Initializer clientService = new BaseClientService.Initializer();
                clientService.HttpClientInitializer = _credential;
                clientService.ApplicationName = _appName;
                DriveService service = new DriveService(clientService);

                string localFileName = AppDomain.CurrentDomain.BaseDirectory + filename;
                System.IO.File.WriteAllBytes(localFileName, content);

                var newFile = new Google.Apis.Drive.v3.Data.File();
                newFile.Name = System.IO.Path.GetFileName(filename);
                newFile.MimeType = GetMimeType(localFileName);
                newFile.Parents = new List<string> { folder };

                bool uploaded;
                using (var fileStream = new FileStream(localFileName, FileMode.Open))
                {
                    var request = service.Files.Create(newFile, fileStream, newFile.MimeType);
                    request.Fields = "id";
                    uploaded = (await request.UploadAsync()).Status == UploadStatus.Completed;
                }

                try
                {
                    System.IO.File.Delete(localFileName);
                }
                catch
                {
                }

                return uploaded;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Searches the account's file list for an exact name match that is not in the trash, and
        /// decodes the first match as UTF-8.
        /// </summary>
        public override async Task<string> ReadTextAsync(string filename)
        {
            try
            {
                String result = "";
                BaseClientService.Initializer clientService = new BaseClientService.Initializer();
                clientService.HttpClientInitializer = _credential;
                clientService.ApplicationName = _appName;
                DriveService service = new DriveService(clientService);

                var request = service.Files.List();
                // No page token is followed, so only the first page of the listing is searched.
                // Trashed is a nullable bool, so != true keeps entries whose value is false or
                // missing.
                var files = (await request.ExecuteAsync()).Files.Where(o => o.Name == filename && o.Trashed != true).ToList();
                if (files.Count > 0)
                {
                    // The loop returns on its first pass. When several files share the name, only
                    // the first in list order is read.
                    foreach (var file in files)
                    {
                        Encoding enc = Encoding.UTF8;
                        // A failed download yields an empty array, which decodes to an empty
                        // string. A failed read and an empty file therefore look the same here.
                        byte[] content = await DownloadFile(service, file.Id, filename);
                        result = enc.GetString(content);
                        return result;
                    }
                    return result;
                }
                // When no file has that name, an exception is thrown rather than an empty string
                // returned.
                throw new Exception("DriveService is null");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Accepts a Drive share link, a local path or a plain file name, and tries an ID lookup
        /// before a search by name.
        /// </summary>
        public override async Task<byte[]> ReadBinaryAsync(string filename)
        {
            try
            {
                BaseClientService.Initializer clientService = new BaseClientService.Initializer();
                clientService.HttpClientInitializer = _credential;
                clientService.ApplicationName = _appName;
                DriveService service = new DriveService(clientService);

                Uri uri;
                // TryCreate leaves uri null for a string that is not an absolute URI, such as
                // "license.lic".
                Uri.TryCreate(filename, UriKind.Absolute, out uri);
                string fileId = string.Empty;
                // Uri.IsFile is true for local paths, which skip the link parse and go straight to
                // the search by their file name. A plain name that is not an absolute URI is also
                // searched by name.
                if (uri != null && !uri.IsFile)
                {
                    // A web link with neither a "/d/" segment nor an "id" parameter yields null.
                    // The method then falls through to the name search, using the whole link as
                    // the name.
                    fileId = GetFileId(filename);
                }

                if (!string.IsNullOrEmpty(fileId))
                {
                    return await DownloadFile(service, fileId, null);
                }

                MemoryStream stream = new MemoryStream();
                var request = service.Files.List();
                // For a local path only the last part is compared: "C:\data\app.lic" is searched
                // as "app.lic".
                var files = (await request.ExecuteAsync()).Files.Where(o => o.Name == (uri != null && uri.IsFile ? System.IO.Path.GetFileName(filename) : filename) && o.Trashed != true).ToList();
                if (files.Count > 0)
                {
                    foreach (var file in files)
                    {
                        byte[] content = await DownloadFile(service, file.Id, filename);
                        return content;
                    }
                    return stream.ToArray();
                }
                throw new Exception("DriveService is null");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// id selects the file. fileName only fills FileId in the progress events and is null when
        /// the caller downloaded by link. A Failed status raises no event.
        /// </summary>
        private async Task<byte[]> DownloadFile(DriveService service, string id, string fileName)
        {
            var request = service.Files.Get(id);
            // With 1 MB chunks, ProgressChanged fires about once per megabyte received.
            request.MediaDownloader.ChunkSize = 1024 * 1024;
            MemoryStream stream = new MemoryStream();
            request.MediaDownloader.ProgressChanged += (IDownloadProgress progress) =>
            {
                switch (progress.Status)
                {
                    case DownloadStatus.NotStarted:
                        {
                            CloudDriveEventArgs e = new CloudDriveEventArgs();
                            e.Status = progress.Status.ToString();
                            e.DownloadBytes = progress.BytesDownloaded;
                            e.FileId = fileName;
                            DownloadProgress?.Invoke(this, e);
                            break;
                        }
                    case DownloadStatus.Downloading:
                        {
                            CloudDriveEventArgs e = new CloudDriveEventArgs();
                            e.Status = progress.Status.ToString();
                            e.DownloadBytes = progress.BytesDownloaded;
                            e.FileId = fileName;
                            DownloadProgress?.Invoke(this, e);
                            break;
                        }
                    case DownloadStatus.Completed:
                        {
                            CloudDriveEventArgs e = new CloudDriveEventArgs();
                            e.Status = progress.Status.ToString();
                            e.DownloadBytes = progress.BytesDownloaded;
                            e.FileId = fileName;
                            CompleteProgress?.Invoke(this, e);
                            break;
                        }
                }
            };
            // All chunks collect in the memory stream, so the whole file is held in memory before
            // it is returned.
            var result = await request.DownloadAsync(stream);
            // A failed download gives no bytes, not the part read before the failure; callers
            // such as the update dialog take no bytes as a failed download.
            if (result.Status != DownloadStatus.Completed)
                return new byte[0];
            return stream.ToArray();
        }

        /// <summary>
        /// Returns name and length for a Drive link. Any failure, such as a bad link, no access or
        /// a network error, is swallowed and returns the info object with its default values.
        /// </summary>
        public override QlmCloudFileInfo GetFileInfo(string url)
        {
            Google.Apis.Drive.v3.Data.File file = null;
            QlmCloudFileInfo info = new QlmCloudFileInfo();

            try
            {
                BaseClientService.Initializer clientService = new BaseClientService.Initializer();
                clientService.HttpClientInitializer = _credential;
                clientService.ApplicationName = _appName;
                DriveService service = new DriveService(clientService);

                string fileId = GetFileId(url);
                if (string.IsNullOrEmpty(fileId) == false)
                {
                    var request = service.Files.Get(fileId);
                    if (request != null)
                    {
                        // Asking only for id, name and size keeps the response small. Drive leaves
                        // size empty for some file types, and FileLength then keeps its default.
                        request.Fields = "id, name, size";
                        // Execute runs synchronously, so this call blocks the calling thread until
                        // Drive answers.
                        file = request.Execute();
                        if (file != null)
                        {
                            info.FileName = file.Name;
                            if (file.Size.HasValue) info.FileLength = (long)file.Size.Value;
                        }
                    }
                }
            }
            catch
            {
            }

            return info;
        }

        /// <summary>
        /// Returns the link unchanged, so public downloads request exactly the URL the caller gave.
        /// </summary>
        public override string GetFileUrl(string url)
        {
            return url;
        }

        private string GetFileId(string url)
        {
            // The lookbehind takes the path segment after the first "/d/", up to the next '/', '?'
            // or '#'. For example, ".../file/d/ABC/" gives "ABC".
            // When the URL has no "/d/" segment, the value of the "id" query parameter is used
            // instead.
            string result = new Regex(@"(?<=/d/)([^/?#]+)", RegexOptions.IgnoreCase).Match(url).Value;
            if (string.IsNullOrEmpty(result))
            {
                // new Uri throws for a string that is not an absolute URI. It sits outside the
                // try, so that exception reaches the caller.
                var uri = new Uri(url);
                var query = HttpUtility.ParseQueryString(uri.Query);
                try
                {
                    // The collection indexer returns null for a missing key, so a link without
                    // "id" gives null.
                    result = query["id"];
                }
                catch
                {
                }
            }

            return result;
        }

        /// <summary>
        /// Downloads a link in roughly five ranged GET requests, sized from the length GetFileInfo
        /// reports. Progress events are raised after each range.
        /// </summary>
        public async Task<byte[]> ReadBytesFromPublicUrlAsync(string url)
        {
            try
            {
                long bytesCompleted = 0;
                QlmCloudFileInfo fileInfo = GetFileInfo(url);
                long chunksize = 0;
                int req_count = -1;
                int rem = -1;
                int parts = 5;

                if (fileInfo.FileLength > 0)
                {
                    chunksize = fileInfo.FileLength / parts;
                    // chunksize is 0 only for files shorter than five bytes. For a 3-byte file,
                    // chunksize becomes 5 MB, req_count 0 and rem 3, so req_count becomes 1. That
                    // single pass shrinks chunksize to 3 and requests bytes 0-3.
                    if (chunksize == 0) chunksize = 1024 * 1024 * 5;
                    req_count = Convert.ToInt32(fileInfo.FileLength / chunksize);
                    rem = Convert.ToInt32(fileInfo.FileLength % chunksize);

                    if (rem > 0) req_count++;
                }
                else
                {
                    // With no known length, up to 1000 ranges of 5 MB are requested, and the loop
                    // relies on a 416 response or an empty body to stop early.
                    req_count = 1000;
                    chunksize = 1024 * 1024 * 5;
                }

                string FileUrl = GetFileUrl(url);

                using (MemoryStream output = new MemoryStream())
                {
                    for (int i = 0; i < req_count; i++)
                    {
                        if ((i == req_count - 1) && (rem != 0))
                        {
                            chunksize = rem;
                        }

                        HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, FileUrl);
                        // Both ends of a Range header are inclusive, so each request asks for
                        // chunksize + 1 bytes. A server clips a range that runs past the end to
                        // the bytes that exist.
                        request.Headers.Range = new System.Net.Http.Headers.RangeHeaderValue(bytesCompleted, chunksize + bytesCompleted);
                        using (HttpResponseMessage res = await s_httpClient.SendAsync(request))
                        using (var response = await res.Content.ReadAsStreamAsync())
                        {
                            // A range starting past the end means all data has been read; any
                            // other error status throws instead of adding its body to the file.
                            if (res.StatusCode == HttpStatusCode.RequestedRangeNotSatisfiable)
                                break;
                            res.EnsureSuccessStatusCode();
                            byte[] buffer = new byte[chunksize];
                            int bytesRead;
                            long bodyRead = 0;
                            do
                            {
                                bytesRead = response.Read(buffer, 0, buffer.Length);

                                if (bytesRead > 0)
                                {
                                    output.Write(buffer, 0, bytesRead);
                                    bodyRead += bytesRead;
                                }
                                else if (bodyRead == 0)
                                {
                                    // An empty body sets req_count to i, which makes the loop
                                    // condition fail after this iteration, so no further ranges
                                    // are requested.
                                    req_count = i;
                                }
                            } while (bytesRead > 0);
                        }

                        // The next range starts just past this one's inclusive end. For a
                        // 1000-byte file, chunksize is 200 and the ranges are 0-200, 201-401,
                        // 402-602, 603-803 and 804-1004. The last returns bytes 804-999, giving
                        // 1000 bytes in all.
                        bytesCompleted += chunksize + 1;

                        // offsetChunk is the last byte index requested. In the 1000-byte example
                        // it runs 200, 401, 602, 803, 1004, and only 1004 raises CompleteProgress.
                        // With an unknown length, FileLength is 0, so every range raises
                        // CompleteProgress.
                        int offsetChunk = Convert.ToInt32(bytesCompleted - 1);
                        CloudDriveEventArgs e;
                        if (offsetChunk >= fileInfo.FileLength)
                        {
                            e = new CloudDriveEventArgs();
                            e.Status = "Downloaded";
                            e.DownloadBytes = offsetChunk;
                            CompleteProgress?.Invoke(this, e);
                        }
                        else
                        {
                            e = new CloudDriveEventArgs();
                            e.Status = "Downloading";
                            e.DownloadBytes = offsetChunk;
                            DownloadProgress?.Invoke(this, e);
                        }
                        // Prints the last requested byte index to the console after each range.
                        Console.WriteLine(bytesCompleted - 1);
                    }

                    var bytes = output.ToArray();
                    return bytes;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Downloads by the ID parsed from the link through the authenticated Drive API rather than
        /// a plain GET, so it reaches files the service account can open even if they are not
        /// public. A failed download returns an empty array.
        /// </summary>
        public override async Task<byte[]> ReadBytesFromUrlAsync(string url)
        {
            try
            {
                byte[] result = null;

                string fileId = GetFileId(url);

                BaseClientService.Initializer clientService = new BaseClientService.Initializer();
                clientService.HttpClientInitializer = _credential;
                clientService.ApplicationName = _appName;
                DriveService service = new DriveService(clientService);

                result = await DownloadFile(service, fileId, null);
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
