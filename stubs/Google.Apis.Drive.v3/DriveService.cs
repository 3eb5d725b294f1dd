// Stand-in for the Drive API client library (Google.Apis.Drive.v3), which NuGet does not serve here. Only the members
// that OblaTor.QlmGoogleDrive calls, written from those calls. There is no Google service here: the drive is a folder
// on this machine (setting GOOGLE_DRIVE_ROOT, else <temp>/GoogleDrive), each file stored under its id with its name,
// type and parent folders in a "<id>.meta" file beside it. The client's credentials are not checked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Google.Apis.Download;
using Google.Apis.Services;
using Google.Apis.Upload;

namespace Google.Apis.Drive.v3
{
    public class DriveService
    {
        public DriveService(BaseClientService.Initializer initializer)
        {
            Files = new FilesResource(Root);
        }

        public FilesResource Files { get; }

        /// <summary>The folder that holds the drive's files.</summary>
        public static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("GOOGLE_DRIVE_ROOT");
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(Path.GetTempPath(), "GoogleDrive");
                Directory.CreateDirectory(root);
                return root;
            }
        }

        public static class Scope
        {
            public const string Drive = "https://www.googleapis.com/auth/drive";
        }
    }

    public class FilesResource
    {
        private readonly string root;

        internal FilesResource(string root)
        {
            this.root = root;
        }

        public CreateMediaUpload Create(Data.File body, Stream stream, string contentType) => new CreateMediaUpload(root, body, stream, contentType);

        public ListRequest List() => new ListRequest(root);

        public GetRequest Get(string fileId) => new GetRequest(root, fileId);

        internal static Data.File Read(string root, string id)
        {
            string meta = Path.Combine(root, id + ".meta");
            if (!File.Exists(meta))
                throw new FileNotFoundException("File not found: " + id);
            string[] lines = File.ReadAllLines(meta);
            return new Data.File
            {
                Id = id,
                Name = lines.Length > 0 ? lines[0] : null,
                MimeType = lines.Length > 1 ? lines[1] : null,
                Parents = lines.Skip(2).ToList(),
                Trashed = false,
                Size = new FileInfo(Path.Combine(root, id)).Length,
            };
        }

        public class CreateMediaUpload
        {
            private readonly string root;
            private readonly Data.File body;
            private readonly Stream stream;
            private readonly string contentType;

            internal CreateMediaUpload(string root, Data.File body, Stream stream, string contentType)
            {
                this.root = root;
                this.body = body;
                this.stream = stream;
                this.contentType = contentType;
            }

            public string Fields { get; set; }

            /// <summary>Stores the stream's content as a new file (a new id each time, as Drive keeps same-named files apart).</summary>
            public async Task<IUploadProgress> UploadAsync()
            {
                string id = Guid.NewGuid().ToString("N");
                using (FileStream target = File.Create(Path.Combine(root, id)))
                    await stream.CopyToAsync(target);
                var meta = new List<string> { body.Name ?? string.Empty, body.MimeType ?? contentType ?? string.Empty };
                if (body.Parents != null)
                    meta.AddRange(body.Parents);
                File.WriteAllLines(Path.Combine(root, id + ".meta"), meta);
                body.Id = id;
                return new Progress { Status = UploadStatus.Completed, BytesSent = stream.Length };
            }

            private class Progress : IUploadProgress
            {
                public UploadStatus Status { get; set; }
                public long BytesSent { get; set; }
                public Exception Exception { get; set; }
            }
        }

        public class ListRequest
        {
            private readonly string root;

            internal ListRequest(string root)
            {
                this.root = root;
            }

            public string Fields { get; set; }

            public string Q { get; set; }

            public Task<Data.FileList> ExecuteAsync()
            {
                var list = new Data.FileList { Files = new List<Data.File>() };
                foreach (string meta in Directory.GetFiles(root, "*.meta"))
                    list.Files.Add(Read(root, Path.GetFileNameWithoutExtension(meta)));
                return Task.FromResult(list);
            }
        }

        public class GetRequest
        {
            private readonly string root;
            private readonly string fileId;

            internal GetRequest(string root, string fileId)
            {
                this.root = root;
                this.fileId = fileId;
            }

            public string Fields { get; set; }

            public Downloader MediaDownloader { get; } = new Downloader();

            public Data.File Execute() => Read(root, fileId);

            /// <summary>Copies the file's content to the stream in chunks of MediaDownloader.ChunkSize, reporting the progress.</summary>
            public async Task<IDownloadProgress> DownloadAsync(Stream stream)
            {
                var progress = new Progress { Status = DownloadStatus.NotStarted };
                MediaDownloader.Report(progress);
                try
                {
                    using (FileStream source = File.OpenRead(Path.Combine(root, fileId)))
                    {
                        byte[] buffer = new byte[Math.Max(1, MediaDownloader.ChunkSize)];
                        int read;
                        while ((read = await source.ReadAsync(buffer, 0, buffer.Length)) > 0)
                        {
                            await stream.WriteAsync(buffer, 0, read);
                            progress.BytesDownloaded += read;
                            progress.Status = DownloadStatus.Downloading;
                            MediaDownloader.Report(progress);
                        }
                    }
                    progress.Status = DownloadStatus.Completed;
                }
                catch (Exception ex)
                {
                    progress.Status = DownloadStatus.Failed;
                    progress.Exception = ex;
                }
                MediaDownloader.Report(progress);
                return progress;
            }

            private class Progress : IDownloadProgress
            {
                public DownloadStatus Status { get; set; }
                public long BytesDownloaded { get; set; }
                public Exception Exception { get; set; }
            }
        }

        /// <summary>The download settings and progress event of a GetRequest.</summary>
        public class Downloader
        {
            public int ChunkSize { get; set; } = 10 * 1024 * 1024;

            public event Action<IDownloadProgress> ProgressChanged;

            internal void Report(IDownloadProgress progress) => ProgressChanged?.Invoke(progress);
        }
    }
}

namespace Google.Apis.Drive.v3.Data
{
    public class File
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string MimeType { get; set; }
        public IList<string> Parents { get; set; }
        public bool? Trashed { get; set; }
        public long? Size { get; set; }
    }

    public class FileList
    {
        public IList<File> Files { get; set; }
    }
}
