/*
 * Defines a storage base whose virtual read, write and lookup members return placeholder results
 * (false, an empty string or null) until a subclass overrides them, plus the data types those
 * members pass around. CloudDriveEventArgs carries per-file progress through two handler fields.
 * FileSystemBase, with its nested From and SharedWith, holds a drive item's metadata.
 * QlmCloudFileInfo describes one file looked up by URL.
 */
using System;
using System.Threading.Tasks;
using QlmAuthentication.Azure;

namespace OblaTor
{
    /// <summary>
    /// Carries progress for one file. DownloadBytes counts up toward Size; for example, 512 of
    /// 2048 bytes is 25 percent.
    /// </summary>
    public class CloudDriveEventArgs : EventArgs
    {
        public long Size { get; set; }
        public long DownloadBytes { get; set; }
        public string Status { get; set; }
        public string FileId { get; set; }
    }

    public class From
    {
        public string id { get; set; }
    }
    public class SharedWith
    {
        public string access { get; set; }
    }
    /// <summary>
    /// Property names are lower-case with underscores, so a serializer that matches by name needs
    /// keys spelled exactly this way; any missing DateTime key stays at DateTime.MinValue.
    /// </summary>
    public class FileSystemBase
    {
        public string id { get; set; }
        public From from { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string parent_id { get; set; }
        public int size { get; set; }
        public string upload_location { get; set; }
        public int comments_count { get; set; }
        public bool comments_enabled { get; set; }
        public bool is_embeddable { get; set; }
        public int count { get; set; }
        public string link { get; set; }
        public string type { get; set; }
        public SharedWith shared_with { get; set; }
        public DateTime created_time { get; set; }
        public DateTime updated_time { get; set; }
        public DateTime client_updated_time { get; set; }
    }

    public class OblaTor : IOblaTor
    {
        /// <summary>
        /// These are plain delegate fields rather than events, so any code holding the object can
        /// replace or invoke them; each call passes a CloudDriveEventArgs that names the file by
        /// FileId.
        /// </summary>
        public EventHandler<CloudDriveEventArgs> DownloadProgress;
        public EventHandler<CloudDriveEventArgs> CompleteProgress;
        public virtual Task<bool> WriteTextFileAsync(string filename, string folder, string xmlContent) => Task.FromResult(false);
        public virtual Task<bool> WriteBinaryFileAsync(string filename, string folder, byte[] content) => Task.FromResult(false);
        public virtual Task<string> ReadTextAsync(string filename) => Task.FromResult(string.Empty);
        /// <summary>
        /// This returns a completed Task holding null content, so it can be awaited unless
        /// overridden.
        /// </summary>
        public virtual Task<byte[]> ReadBinaryAsync(string filename) => Task.FromResult<byte[]>(null);
        /// <summary>
        /// The base returns null, so callers must check the result before reading FileName or
        /// FileLength.
        /// </summary>
        public virtual QlmCloudFileInfo GetFileInfo(string url) => null;
        public virtual string GetFileUrl(string url) => string.Empty;
        /// <summary>
        /// This also returns a Task holding null content unless overridden.
        /// </summary>
        public virtual Task<byte[]> ReadBytesFromUrlAsync(string url) => Task.FromResult<byte[]>(null);
    }
}

/// <summary>
/// It is declared after the namespace block closes, so it lives in the global namespace.
/// </summary>
public class QlmCloudFileInfo
{
    public string FileName { get; set; }
    public long FileLength { get; set; }
    public string ContentType { get; set; }
}
