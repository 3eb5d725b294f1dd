// QlmGoogleDrive's GetMimeType (missing): the content type of the staged local file its uploads give Drive, taken from
// the file's extension as part 010's drive provider does (MimeMapping on .NET Framework; ASP.NET Core's extension table
// on .NET), "application/octet-stream" when the extension is unknown.
namespace OblaTor
{
    public partial class QlmGoogleDrive
    {
        private static string GetMimeType(string fileName)
        {
#if NETFRAMEWORK
            return System.Web.MimeMapping.GetMimeMapping(fileName);
#else
            string contentType;
            return new Microsoft.AspNetCore.StaticFiles.FileExtensionContentTypeProvider().TryGetContentType(fileName, out contentType)
                ? contentType : "application/octet-stream";
#endif
        }
    }
}
