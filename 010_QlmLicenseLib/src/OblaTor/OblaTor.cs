using DevExpress.XtraEditors;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace OblaTor
{
  /// <summary>
  /// Base provider that stores nothing. Every operation is virtual and returns a "failed" value, so
  /// a subclass only needs to override the operations its cloud service supports.
  /// </summary>
  public class OblaTor : IOblaTor
  {
    /// <summary>
    /// Plain public delegate fields, not events, so any caller can replace or invoke them. Nothing
    /// in this class raises them.
    /// </summary>
    public EventHandler<CloudDriveEventArgs> DownloadProgress;
    public EventHandler<CloudDriveEventArgs> CompleteProgress;

    /// <summary>
    /// Write a new file in the specified folder in the cloud
    /// </summary>
    /// <param name="filename">File name</param>
    /// <param name="folder">Folder (use "/" for root folder)</param>
    /// <param name="xmlContent">File content</param>
    /// <returns>True if the file is written, or false in case of error</returns>
    public virtual Task<bool> WriteTextFileAsync(string filename, string folder, string xmlContent)
    {
      // Reports "not written" without throwing, which matches the documented false-on-error
      // result.
      return Task.FromResult(false);
    }

    /// <summary>
    /// Write a new file in the specified folder in the cloud
    /// </summary>
    /// <param name="filename">File name</param>
    /// <param name="folder">Folder (use "/" for root folder)</param>
    /// <param name="content">File content</param>
    /// <returns>True if the file is written, or false in case of error</returns>
    public virtual Task<bool> WriteBinaryFileAsync(string filename, string folder, byte[] content)
    {
      return Task.FromResult(false);
    }

    /// <summary>
    /// Read the content of a text file in the cloud
    /// </summary>
    /// <param name="filename">File name (with path)</param>
    /// <returns>Content of the file, or an empty string in case of error</returns>
    public virtual Task<string> ReadTextAsync(string filename)
    {
      // Already completed, yielding the documented empty string for "nothing read".
      return Task.FromResult(string.Empty);
    }

    /// <summary>
    /// Read the content of a file in the cloud
    /// </summary>
    /// <param name="filename">File name (with path)</param>
    /// <returns>Content of the file, or an null in case of error</returns>
    public virtual Task<byte[]> ReadBinaryAsync(string filename)
    {
      // Already completed, yielding the documented null content for "nothing read".
      return Task.FromResult<byte[]>(null);
    }

    /// <summary>
    /// Gets information about a file based on its URL.
    /// </summary>
    /// <param name="url">The file URL to query.</param>
    /// <returns>A <see cref="QlmCloudFileInfo"/> object with details about the file.
    /// If no information can be retrieved, return <c>null</c>.
    /// </returns>
    public virtual QlmCloudFileInfo GetFileInfo(string url)
    {
      return null;
    }

    /// <summary>
    /// Get the file URL that has been stored in the specified file in the cloud
    /// </summary>
    /// <param name="url">File URL</param>
    /// <returns>The file URL stored in the file</returns>
    public virtual string GetFileUrl(string url)
    {
      // An empty string means no URL is stored.
      return string.Empty;
    }

    /// <summary>
    /// Read the content of a file in a URL in the cloud
    /// </summary>
    /// <param name="url">File url (with path)</param>
    /// <returns>Content of the file, or an null in case of error</returns>
    public virtual Task<byte[]> ReadBytesFromUrlAsync(string url)
    {
      // Same as ReadBinaryAsync: the result is null, not the task itself.
      return Task.FromResult<byte[]>(null);
    }
  }
}
