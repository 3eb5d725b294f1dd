// Stand-in for DevExpress Office (not served by NuGet): the URI provider interface that the e-mail composer's
// CustomUriProvider (011 IsOutlook) implements for HTML export, and the image it is handed with its custom properties.
using System.Collections.Generic;

namespace DevExpress.Office.Utils
{
    public class OfficeCustomProperties : Dictionary<string, string>
    {
        public string GetOrDefault(string name, string defaultValue)
        {
            return TryGetValue(name, out string value) ? value : defaultValue;
        }
    }

    public class OfficeImage
    {
        public OfficeCustomProperties CustomProperties { get; } = new OfficeCustomProperties();
    }
}

namespace DevExpress.Office.Services
{
    using DevExpress.Office.Utils;

    public interface IUriProvider
    {
        string CreateCssUri(string rootUri, string styleText, string relativeUri);
        string CreateImageUri(string rootUri, OfficeImage image, string relativeUri);
    }
}
