// IOblaTor (missing): the cloud-drive interface that OblaTor implements, written from its one implementer
// (012 OblaTor/OblaTor.cs): the file operations a drive provider offers.
using System.Threading.Tasks;

namespace OblaTor
{
    public interface IOblaTor
    {
        Task<bool> WriteTextFileAsync(string filename, string folder, string xmlContent);
        Task<bool> WriteBinaryFileAsync(string filename, string folder, byte[] content);
        Task<string> ReadTextAsync(string filename);
        Task<byte[]> ReadBinaryAsync(string filename);
        QlmCloudFileInfo GetFileInfo(string url);
        string GetFileUrl(string url);
        Task<byte[]> ReadBytesFromUrlAsync(string url);
    }
}
