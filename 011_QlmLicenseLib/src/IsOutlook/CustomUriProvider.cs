/*
 * Supplies URIs to DevExpress office export: stylesheets get no URI, and each image reuses the URI
 * stored in its "src" custom property.
 */
using DevExpress.Office.Services;
using DevExpress.Office.Utils;
using System;

namespace IsOutlook
{
    public class CustomUriProvider : IUriProvider
    {
        public string CreateCssUri(string rootUri, string styleText, string relativeUri)
        {
            return string.Empty;
        }

        public string CreateImageUri(string rootUri, OfficeImage image, string relativeUri)
        {
            // An image without a "src" property gets an empty URI.
            return image.CustomProperties.GetOrDefault("src", String.Empty);
        }
    }
}
