/*
 * Reads and writes files on Google Drive through a service-account credential built from a
 * certificate, and downloads files from public URLs in HTTP range segments. Init must run first,
 * because every Drive call builds a fresh DriveService from the credential field and the AppName
 * it sets. Writes first save the content to a local file, upload that file into a given Drive
 * folder and then delete the local copy. Reads either treat the given string as a Drive file ID or
 * search one listing for an untrashed file with a matching name. Download progress is reported
 * through the DownloadProgress and CompleteProgress handlers.
 */
using System;
using System.Collections.Generic;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v3;
using Google.Apis.Services;
using System.IO;
using System.Threading.Tasks;
using Google.Apis.Download;
using Google.Apis.Upload;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using File = Google.Apis.Drive.v3.Data.File;

namespace OblaTor
{
    public class LordenexGoogleDrive : OblaTor
    {
        /// <summary>
        /// Stays null until Init gets past its early return, and every DriveService in this class
        /// is created with it as its HttpClientInitializer.
        /// </summary>
        ServiceAccountCredential credential;
        /// <summary>
        /// Static, so every instance shares one HttpClient for the range requests in
        /// ReadBytesFromPublicUrlAsync.
        /// </summary>
        static readonly HttpClient s_HttpClient = new HttpClient();

        string  m_AppName;
        /// <summary>
        /// Passed as ApplicationName to each DriveService this class creates. Init also sets it.
        /// </summary>
        public string AppName
        {
            get { return m_AppName; }
            set { m_AppName = value; }
        }
        public LordenexGoogleDrive()
        {
        }
        /// <summary>
        /// Builds the credential from a certificate key file. With an empty key path or an empty
        /// account email it returns without setting anything, including AppName.
        /// </summary>
        public void Init(string appName, string keyFilePath, string serviceAccountEmail)
        {
            if (String.IsNullOrEmpty(keyFilePath) || String.IsNullOrEmpty(serviceAccountEmail))
                return;

            m_AppName = appName;
            string[] scopes = new string[] { DriveService.Scope.Drive };  // Full access

            byte[] bytes = null;
            X509Certificate2 certificate = null;
            if (!String.IsNullOrEmpty(keyFilePath))
            {
                // Environment variables are expanded first, so a path such as %APPDATA%\key.p12 is
                // resolved before the rooted-path check.
                keyFilePath = Environment.ExpandEnvironmentVariables(keyFilePath);
                // A rooted path is read from disk only if the file exists. Any other path is
                // passed to ReadResourceBytes.
                if (Path.IsPathRooted(keyFilePath))
                {
                    if (System.IO.File.Exists(keyFilePath))
                        bytes = System.IO.File.ReadAllBytes(keyFilePath);
                }
                else
                    bytes = ReadResourceBytes(keyFilePath);

                // The certificate password comes from StringResources.GetString(4353). Exportable
                // lets the credential read the private key for signing.
                certificate = new X509Certificate2(bytes, StringResources.GetString(4353), X509KeyStorageFlags.Exportable);
                // The credential gets the full Drive scope set above and is kept for all later
                // Drive calls.
                credential = new ServiceAccountCredential(
                   new ServiceAccountCredential.Initializer(serviceAccountEmail)
                   {
                       Scopes = scopes
                   }.FromCertificate(certificate));
            }
        }
        /// <summary>
        /// Downloads synchronously with a new WebClient, blocking until the whole body is in
        /// memory.
        /// </summary>
        byte[] DownloadData(string url)
        {
            return new WebClient().DownloadData(new Uri(url));
        }
        /// <summary>
        /// Uploads xmlContent as a new Drive file named after the last segment of filename. It
        /// returns true only if the upload status is Completed.
        /// </summary>
        public override async Task<bool> WriteTextFileAsync(string filename, string folder, string xmlContent)
        {
            var Service = new DriveService(new BaseClientService.Initializer()
            {
                HttpClientInitializer = this.credential,
                ApplicationName = this.AppName,
            });

            // The content is staged as a local file at filename, relative to the current directory
            // when not rooted, and overwrites any file already there.
            System.IO.File.WriteAllText(filename, xmlContent);
            string localPath = Path.GetFullPath(filename);

            File fileMetadata = new File();
            fileMetadata.Name = Path.GetFileName(filename);
            // The MIME type is looked up from the file extension and is used both as metadata and
            // as the upload content type.
            fileMetadata.MimeType = MimeMapping.GetMimeMapping(localPath);
            // folder is used as the ID of the parent folder the new file is created in.
            fileMetadata.Parents = new List<string>() { folder };

            // The upload opens the file at the full path of filename.
            bool uploaded;
            // The using block closes the stream before the delete below, so the local file is no
            // longer held open when it is removed.
            using (var fileStream = new FileStream(localPath, FileMode.Open))
            {
                var request = Service.Files.Create(fileMetadata, fileStream, fileMetadata.MimeType);
                // Only the new file's id is requested back from the create call.
                request.Fields = "id";
                uploaded = (await request.UploadAsync()).Status == UploadStatus.Completed;
            }
            // Failures while deleting the local copy are ignored, so they never change the
            // returned upload result.
            try
            {
                System.IO.File.Delete(filename);
            }
            catch (Exception)
            {
            }
            return uploaded;
        }
        /// <summary>
        /// Same staging, upload and cleanup steps as WriteTextFileAsync, but the local file is
        /// written from raw bytes.
        /// </summary>
        public override async Task<bool> WriteBinaryFileAsync(string filename, string folder,byte[] content)
        {
            var Service = new DriveService(new BaseClientService.Initializer()
            {
                HttpClientInitializer = this.credential,
                ApplicationName = this.AppName,
            });

            System.IO.File.WriteAllBytes(filename, content);
            string localPath = Path.GetFullPath(filename);

            File fileMetadata = new File();
            fileMetadata.Name = Path.GetFileName(filename);
            fileMetadata.MimeType = MimeMapping.GetMimeMapping(localPath);
            fileMetadata.Parents = new List<string>() { folder };

            bool uploaded;
            using (var fileStream = new FileStream(localPath, FileMode.Open))
            {
                var request = Service.Files.Create(fileMetadata, fileStream, fileMetadata.MimeType);
                request.Fields = "id";
                uploaded = (await request.UploadAsync()).Status == UploadStatus.Completed;
            }
            try 
            {
                System.IO.File.Delete(filename);
            }
            catch(Exception)
            { 
            }
            return uploaded;
        }
        /// <summary>
        /// Finds an untrashed Drive file whose name equals filename exactly, downloads it and
        /// returns its content decoded as UTF-8.
        /// </summary>
        public override async Task<string> ReadTextAsync(string filename)
        {

            // Define parameter of request.
            var Service = new DriveService(new BaseClientService.Initializer()
            {
                HttpClientInitializer = this.credential,
                ApplicationName = this.AppName,
                
            });
            var hParm = new FolderChildFilter()
            {
                Name = filename,
            };
            try
            {
                // One List call is made with no paging, so only the files in that one response are
                // searched.
                var listRequest = Service.Files.List();
                var ret = await listRequest.ExecuteAsync();

                var files = ret.Files.Where(hParm.IsMatch).ToList();
                if (files.Count > 0)
                {
                    // Only interested in the first one
                    foreach (var file in files)
                    {
                        // The loop returns on its first pass, so only the first matching file is
                        // downloaded.
                        var req = Service.Files.Get(file.Id);
                        using (var stream1 = new MemoryStream())
                        {
                            var progress = await req.DownloadAsync(stream1);
                            // A download that does not finish as Completed throws its own
                            // exception, or an IOException that names the status.
                            if (progress.Status != DownloadStatus.Completed)
                                throw progress.Exception ?? new IOException(progress.Status.ToString());
                            byte[] readbyte = stream1.ToArray();
                            Encoding utf8 = Encoding.UTF8;
                            return utf8.GetString(readbyte);
                        }
                    }
                }
                else
                {
                    // With no match, an Exception with a not-found message is thrown and then
                    // rethrown by the catch below.
                    throw new Exception(@"파일을 찾지 못하였습니다");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return "";
        }

        /// <summary>
        /// Returns a file's bytes. A non-file URI string is used directly as a Drive file ID, and a
        /// file path is looked up by its file name.
        /// </summary>
        public override async Task<byte[]> ReadBinaryAsync(string filename)
        {
            // Define parameter of request.
            var Service = new DriveService(new BaseClientService.Initializer()
            {
                HttpClientInitializer = this.credential,
                ApplicationName = this.AppName,

            });
            // The filter compares this last path segment with each listed file's Name.
            var hParm = new ParentNameFilter()
            {
                ParentName = Path.GetFileName(filename),
            };
            try
            {
                // A relative path or plain text is not a valid absolute URI, so this constructor
                // throws and the catch rethrows it.
                Uri uri = new Uri(filename);
                string fileId = string.Empty;
                // GetFileUrl returns its input unchanged, so for an https URI the whole string
                // becomes the file ID.
                if (!uri.IsFile)
                    fileId = GetFileUrl(filename);

                if (!string.IsNullOrEmpty(fileId))
                    return await ReadAsync(Service, fileId, null);

                // Reached for file URIs. For C:\data\key.bin, Drive is searched for an untrashed
                // file named key.bin.
                var listRequest = Service.Files.List();
                var ret = await listRequest.ExecuteAsync();

                var files = ret.Files.Where(hParm.IsMatch).ToList();
                if (files.Count > 0)
                {
                    // Only interested in the first one
                    foreach (var file in files)
                    {
                        var req = Service.Files.Get(file.Id);
                        using (var stream1 = new MemoryStream())
                        {
                            var progress = await req.DownloadAsync(stream1);
                            if (progress.Status != DownloadStatus.Completed)
                                throw progress.Exception ?? new IOException(progress.Status.ToString());
                            return stream1.ToArray();
                        }
                    }
                }
                else
                {
                    throw new Exception(@"파일을 찾지 못하였습니다");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return null;
        }
        string GetFileId(string url)
        {
            string id = Regex.Match(url, @"/d/(.+)[/]", RegexOptions.IgnoreCase).Value.TrimStart('/', 'd').TrimEnd('/');
            if (string.IsNullOrEmpty(id))
            {
                // If no /d/ segment matched, the id query parameter is used instead, so
                // open?id=XYZ yields XYZ. A URL with neither gives null.
                System.Collections.Specialized.NameValueCollection q = System.Web.HttpUtility.ParseQueryString(new Uri(url).Query);
                try
                {
                    id = q.Get("id");
                }
                catch
                {
                }
            }
            return id;
        }


        /// <summary>
        /// Because GetFileUrl returns url unchanged, the url itself is passed to ReadAsync as the
        /// Drive file ID.
        /// </summary>
        public override async Task<byte[]> ReadBytesFromUrlAsync(string url)
        {
            string id = GetFileUrl(url);
            var Service = new DriveService(new BaseClientService.Initializer()
            {
                HttpClientInitializer = this.credential,
                ApplicationName = this.AppName
            });

            return await ReadAsync(Service, id, null);
        }

        /// <summary>
        /// Asks Drive only for the size field and returns 0 when Drive reports no size.
        /// </summary>
        async Task<long> getFileSize(DriveService Service, string fileId)
        {
            var request = Service.Files.Get(GetFileUrl(fileId));
            request.Fields = "size";
            var file = await request.ExecuteAsync();
            return file.Size ?? 0;
        }
        /// <summary>
        /// Downloads in 1 MiB chunks. NotStarted and Downloading raise DownloadProgress, and
        /// Completed raises CompleteProgress. Failed raises nothing, and the download's exception
        /// is thrown.
        /// </summary>
        async Task<byte[]> ReadAsync(DriveService Service, string fileId, string fileName)
        {
            var request = Service.Files.Get(fileId);
            request.MediaDownloader.ChunkSize = 1024 * 1024;
            var fileStream = new System.IO.MemoryStream();
            // Runs on each progress change. fileName is used only as EventMessage, and the callers
            // shown pass null.
            request.MediaDownloader.ProgressChanged += (IDownloadProgress mediaDownload) =>
            {
                switch (mediaDownload.Status)
                {
                    case DownloadStatus.NotStarted:
                        {
                            CloudDriveEventArgs m_OutArg = new CloudDriveEventArgs
                            {
                                Progress = (int)mediaDownload.BytesDownloaded,
                                State = mediaDownload.Status.ToString(),
                                EventMessage = fileName,
                            };
                            if (DownloadProgress != null)
                                DownloadProgress(this, m_OutArg);
                        }
                        break;
                    case DownloadStatus.Downloading:
                        {
                            CloudDriveEventArgs m_OutArg = new CloudDriveEventArgs
                            {
                                Progress = (int)mediaDownload.BytesDownloaded,
                                State = mediaDownload.Status.ToString(),
                                EventMessage = fileName,
                            };
                            if (DownloadProgress != null)
                                DownloadProgress(this, m_OutArg);
                        }
                        break;
                    case DownloadStatus.Completed:
                        {
                            CloudDriveEventArgs m_OutArg = new CloudDriveEventArgs
                            {
                                Progress = (int)mediaDownload.BytesDownloaded,
                                State = mediaDownload.Status.ToString(),
                                EventMessage = fileName,
                            };
                            if (CompleteProgress != null)
                                CompleteProgress(this, m_OutArg);
                        }
                        break;
                    default:
                        break;
                }
            };

            var downloadProgress = await request.DownloadAsync(fileStream);
            if (downloadProgress.Status != DownloadStatus.Completed)
                throw downloadProgress.Exception ?? new IOException(downloadProgress.Status.ToString());
            // Runs only after the Completed check above, so the returned array holds the whole
            // file.
            return fileStream.ToArray();
        }

        /// <summary>
        /// Fills name and length for a file ID. Every failure is swallowed, so callers get an info
        /// object with whatever was set before the error.
        /// </summary>
        public override LordenexCloudFileInfo GetFileInfo(string url)
        {
            LordenexCloudFileInfo ret = new LordenexCloudFileInfo();
            try
            {
                var service = new DriveService(new BaseClientService.Initializer()
                {
                    HttpClientInitializer = this.credential,
                    ApplicationName = this.AppName,
                });
                string fileId = GetFileUrl(url);
                if (!String.IsNullOrEmpty(fileId))
                {
                    var request = service.Files.Get(fileId);
                    if (request != null)
                    {
                        // The requested field list comes from StringResources.GetString(2069).
                        request.Fields = StringResources.GetString(2069);
                        // A blocking call, unlike the async requests elsewhere in this class.
                        var file = request.Execute();
                        if (file != null)
                        {
                            ret.FullName = file.Name;
                            // A missing size gives Length 0, which ReadBytesFromPublicUrlAsync
                            // treats as an unknown length.
                            ret.Length = file.Size.GetValueOrDefault();
                        }
                    }
                }
            }
            catch
            {
            }

            return ret;
        }

        /// <summary>
        /// Returns its argument unchanged. Every caller in this class therefore treats the string
        /// it is given as a Drive file ID.
        /// </summary>
        public override string GetFileUrl(string url)
        {
            return url;
        }

        /// <summary>
        /// Builds an absolute Uri from path, which throws for relative paths, and passes it to
        /// isGoogleDriveUrl.
        /// </summary>
        static bool isGooglePath(string path)
        {
            return isGoogleDriveUrl(new Uri(path));
        }

        #region download and media list
        /// <summary>
        /// Matches files whose Name equals Name exactly, with ordinal and case-sensitive
        /// comparison.
        /// </summary>
        internal sealed class FolderChildFilter
        {
            public string Name;
            internal bool IsMatch(File item)
            {
                if (item.Name == Name)
                {
                    // A file counts as not trashed when ExplicitlyTrashed is null or false.
                    return (item.ExplicitlyTrashed == null || !((bool)(item.ExplicitlyTrashed)));
                }
                return false;
            }
        }
        /// <summary>
        /// Despite its field name, this filter also compares against the item's own Name, and it
        /// has the same trashed rule as FolderChildFilter.
        /// </summary>
        internal sealed class ParentNameFilter
        {
            public string ParentName;
            internal bool IsMatch(File item)
            {
                if (item.Name == ParentName)
                {
                    return (item.ExplicitlyTrashed == null || !((bool)(item.ExplicitlyTrashed)));
                }
                return false;
            }
        }
        #endregion
        #region read

        /// <summary>
        /// Downloads a URL's content with HTTP range requests sized from GetFileInfo, appends each
        /// body to one stream and raises a progress event after each request.
        /// </summary>
        public async Task<Byte[]> ReadBytesFromPublicUrlAsync(string url)
        {
            long offset = 0;
            LordenexCloudFileInfo info = GetFileInfo(url);
            long segmentSize = 0;
            int segmentsTotal = -1;
            int remainder = -1;
            if (info.Length > 0)
            {
                // The file is split into about five segments. For Length 13: segmentSize 2, 13/2 =
                // 6 segments, remainder 1, so 7 segments in all.
                segmentSize = info.Length / 5;
                // For files shorter than 5 bytes, Length/5 is 0, so a 5 MiB segment is used
                // instead. Length 3 then gives 0 full segments plus the remainder, which makes 1.
                if (segmentSize == 0)
                    segmentSize = 5242880L;

                segmentsTotal = Convert.ToInt32(info.Length / segmentSize);
                remainder = Convert.ToInt32(info.Length % segmentSize);
                if (remainder > 0)
                {
                    segmentsTotal += 1;
                }
            }
            else
            {
                // With no known length, up to 1000 segments of 5 MiB are tried. The 416 status or
                // an empty body ends the loop early.
                segmentsTotal = 1000;
                segmentSize = 5242880L;
            }
            // Every range request goes to the URL returned by GetDownloadUrl, not to url itself.
            string destUrl = GetDownloadUrl(url);
            using (var mergeStream = new MemoryStream())
            {
                for (int i = 0; i < segmentsTotal; i++)
                {
                    // On the last planned segment, a nonzero remainder becomes the segment size.
                    if (i == segmentsTotal - 1)
                    {
                        if (remainder != 0)
                            segmentSize = remainder;
                    }

                    var request = new HttpRequestMessage(HttpMethod.Get, destUrl);
                    // HTTP range ends are inclusive. With offset 0 and segmentSize 2 the header is
                    // bytes=0-2, three bytes, which matches offset then advancing to 3.
                    request.Headers.Range = new RangeHeaderValue(offset, segmentSize + offset);
                    using (var response = await s_HttpClient.SendAsync(request))
                    using (var stream = await response.Content.ReadAsStreamAsync())
                    {
                        // A range starting past the end means all data has been read.
                        if (response.StatusCode == HttpStatusCode.RequestedRangeNotSatisfiable)
                            break;
                        response.EnsureSuccessStatusCode();
                        // The buffer holds segmentSize bytes. The inner loop keeps reading until
                        // the body ends, so a larger body is still copied in full.
                        byte[] buffer = new byte[segmentSize];
                        int read;
                        long bodyRead = 0;
                        do
                        {
                            // A read of 0 bytes ends this body. If the body was empty, setting
                            // segmentsTotal to i makes the outer loop stop after the current iteration.
                            read = stream.Read(buffer, 0, buffer.Length);
                            if (read > 0)
                            {
                                mergeStream.Write(buffer, 0, read);
                                bodyRead += read;
                            }
                            else if (bodyRead == 0)
                                segmentsTotal = i;
                        } while (read > 0);
                    }
                    // Moves past the inclusive end of the range just requested.
                    offset += segmentSize + 1L;

                    // offset - 1 is the last byte index requested. Convert.ToInt32 throws
                    // OverflowException once it passes int.MaxValue.
                    int progress = Convert.ToInt32(offset - 1L);
                    // When Length is 0, as when it is unknown, every request counts as complete
                    // and raises CompleteProgress instead of DownloadProgress.
                    if (progress >= info.Length)
                    {
                        CloudDriveEventArgs completeArgs = new CloudDriveEventArgs
                        {
                            Progress = progress,
                            State = StringResources.GetString(4313),
                        };
                        if (CompleteProgress != null)
                            CompleteProgress(this, completeArgs);
                    }
                    else
                    {
                        CloudDriveEventArgs progressArgs = new CloudDriveEventArgs
                        {
                            Progress = progress,
                            State = StringResources.GetString(4302),
                        };
                        if (DownloadProgress != null)
                            DownloadProgress(this, progressArgs);
                    }
                    // Writes the last requested byte index to the console after each request.
                    Console.WriteLine(offset - 1L);
                }

                // Returns everything appended so far, including when the loop ended early on a 416
                // status or an empty body.
                return mergeStream.ToArray();
            }
        }
        #endregion
    }
}
