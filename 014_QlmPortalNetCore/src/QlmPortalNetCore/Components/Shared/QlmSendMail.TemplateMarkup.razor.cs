/*
 * Helpers for the QlmSendMail component that load email templates from the database and turn a
 * chosen template into a mail body. LoadTemplates fills the Templates name list and the
 * TemplatesData table. PreprocessTemplate passes a name to GetTemplateHtmlByName, cuts out the
 * title and subject sections, and rewrites each double-quoted src attribute as a base64 data URI
 * whose type GetMimeType picks from the file extension. The static helpers walk HTML for img tags
 * inside quoted attribute values, strip <| |> markers, and recognise mailto, tel and sms links.
 */
using Microsoft.AspNetCore.Components;
using static QlmServerUtils.QlmApp;
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Match = System.Text.RegularExpressions.Match;

namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmSendMail : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Chooses an image MIME type from the path's extension, compared in lower case, so
        /// "Logo.PNG" gives image/png; unknown extensions and a path with none give image/jpeg.
        /// </summary>
        string GetMimeType(string url)
        {
            // A null url makes ToLowerInvariant throw on the null extension, and this catch turns
            // that, like any other exception, into image/jpeg.
            try
            {
                string fileExtension = Path.GetExtension(url).ToLowerInvariant();
                switch (fileExtension)
                {
                    case ".jpg":
                    case ".jpeg":
                        return "image/jpeg";
                    case ".png":
                        return "image/png";
                    case ".gif":
                        return "image/gif";
                    case ".bmp":
                        return "image/bmp";
                    default:
                        return "image/jpeg";
                }
            }
            catch
            {
                return "image/jpeg";
            }
        }
        
        /// <summary>
        /// Picks an image MIME type from the leading signature bytes rather than from a name;
        /// anything unrecognised gives image/jpeg.
        /// </summary>
        string DetectFileType(byte[] bytes)
        {
            // Requiring four bytes lets the checks below read indexes 0 to 3 without going out of
            // range.
            if (bytes == null || bytes.Length < 4)
                return $"image/jpeg";
            
            if (bytes[0] == 0xFF && bytes[1] == 0xD8 && bytes[2] == 0xFF)
                return $"image/jpeg";
            
            if (bytes[0] == 0x89 && bytes[1] == 0x50 && bytes[2] == 0x4E && bytes[3] == 0x47)
                return $"image/png";
            
            if (bytes[0] == 0x47 && bytes[1] == 0x49 && bytes[2] == 0x46)
                return $"image/gif";
            
            // BMP is tested after the longer signatures because it matches on only two bytes.
            if (bytes[0] == 0x42 && bytes[1] == 0x4D)
                return $"image/bmp";
            
            // The WebP marker sits at offsets 8 to 11, so it needs its own 12-byte length check.
            if (bytes.Length >= 12 && bytes[8] == 0x57 && bytes[9] == 0x45 && bytes[10] == 0x42 && bytes[11] == 0x50)
                return $"image/webp";
            
            return $"image/jpeg"; // fallback
        }
        
        // load Template data from database
        bool LoadTemplates()
        {
            bool blResult = false;
    
            try
            {
                // The list is cleared first, so a failed or empty load leaves no names from an
                // earlier call.
                Templates.Clear();
    
                DataTable dt = LoadTemplateTable("");
                if (dt != null && dt.Rows.Count > 0)
                {
                    // TemplatesData is only assigned when the table has rows.
                    TemplatesData = dt;
    
                    foreach (DataRow dr in dt.Rows)
                    {
                        object templateNameValue = dr[SendMail.TemplateName];
                        if (templateNameValue != null)
                        {
                            // Blank names are skipped and the rest are trimmed; duplicate names
                            // are added again.
                            if (!string.IsNullOrWhiteSpace(templateNameValue.ToString()))
                            {
                                string name = templateNameValue.ToString().Trim();
                                Templates.Add(name);
                            }
                        }
                    }
                    // trace
                    LogPortalEvent("View", 21, EventType.Information, "QlmSendMail", "", string.Format("LoadTemplates done. Total loaded = {0} OK.", Templates.Count));
                }
                else
                {
                    LogPortalEvent("View", 21, EventType.Warning, "QlmSendMail", "", "LoadTemplates => No Templates found ...");
    
                    // An empty table still counts as success below, but it ends the editor loading
                    // state here.
                    _isLoadingEditor = false;
                }

                // The result is false only when an exception is caught, not when no templates
                // exist.
                blResult = true;
            }
            catch (Exception ex) 
            { 
                LogPortalEvent("View", 3, EventType.Error, "QlmSendMail", "", "InitializeAsync: error = " + ex.Message);
                LogPortalEvent("View", 3, EventType.Error, "QlmSendMail", "", ex.Message);
                _isLoadingEditor = false;
                blResult = false;
            }
    
            return blResult;
        }
        
        /// <summary>
        /// Returns the subject wrapped in a &lt;subject&gt; tag followed by the body HTML, or an
        /// empty string when no template HTML is found.
        /// </summary>
        public string PreprocessTemplate(string selectedTemplate)
        {
            string bodyHtmlString = string.Empty;
    
            string htmlTemplateFile = GetTemplateHtmlByName(selectedTemplate);
            if (string.IsNullOrWhiteSpace(htmlTemplateFile))
            {
                LogPortalEvent("View", 30, EventType.Warning, "QlmSendMail", "", $"common_Mail_TemplateDataNotFoundFormat {selectedTemplate}");
                return string.Empty; // failed
            }
    
            // The lazy, single-line match takes the first <title>...</title> span, newlines
            // included, as the body; without it the whole file is used.
            Match titleMatch = Regex.Match(htmlTemplateFile, @"<title>(.*?)</title>", RegexOptions.Singleline);
            string pureHtmlContent = titleMatch.Success ? titleMatch.Groups[1].Value : htmlTemplateFile;
    
            // The subject is searched for in the whole file, not just the title span, and is
            // re-wrapped and put in front only when it is not blank.
            Match subjectMatch = Regex.Match(htmlTemplateFile, @"<subject>(.*?)</subject>", RegexOptions.Singleline);
            string subjectSuffix = subjectMatch.Success ? subjectMatch.Groups[1].Value : string.Empty;
    
            string subjectInHeader = string.Empty;
    
            if (!string.IsNullOrWhiteSpace(subjectSuffix))
                subjectInHeader = "<subject>" + subjectSuffix + "</subject>";
    
            // Each src="path" becomes an inline data URI; for example src="logo.png" turns into
            // src="data:image/png;base64,..." with the text from Base64String. Single-quoted or
            // unquoted src values are not matched.
            pureHtmlContent = Regex.Replace(pureHtmlContent, "src=\"(.*?)\"", m =>
            {
                string imgPath = m.Groups[1].Value;
                string type = GetMimeType(imgPath);
                return $"src=\"data:{type};base64,{Base64String(imgPath)}\"";
            }, RegexOptions.IgnoreCase);
    
            bodyHtmlString = subjectInHeader + pureHtmlContent;
    
            LogPortalEvent("View", 35, EventType.Information, "QlmSendMail", "", $"PreprocessTemplate => selectedTemplate: {selectedTemplate} length: {bodyHtmlString.Length}");
            
            return bodyHtmlString;
        }
        
        /// <summary>
        /// Copies html character by character while tracking whether it is inside a tag and inside
        /// a quoted attribute value; input without "data:image/" is returned as is.
        /// </summary>
        static string SanitizeHtml2(string html)
        {
            if (string.IsNullOrEmpty(html) || !html.Contains("data:image/"))
                return html;
    
            StringBuilder sb = new StringBuilder();
            int i = 0;
            bool inTag = false;
            bool inAttributeVal = false;
            char quote = '\0';
    
            string tagName = string.Empty;
        
            while (i < html.Length)
            {
                char c = html[i];

                // A '<' or '>' inside a quoted value is not a tag boundary, so these branches only
                // run outside values.
                if (c == '<' && !inAttributeVal)
                {
                    inTag = true;
                    tagName = string.Empty;
                    sb.Append(c);
                    i += 1;
                    continue;
                }

                if (c == '>' && !inAttributeVal)
                {
                    inTag = false;
                    tagName = string.Empty;
                    sb.Append(c);
                    i += 1;
                    continue;
                }
    
                if (inTag && !inAttributeVal && (c == '"' || c == '\''))
                {
                    inAttributeVal = true;
                    quote = c;

                    // On an opening quote, the nearest '=' already written is found and the name
                    // made of letters, digits, '-' or ':' before it is stored in lower case in
                    // tagName, so for href="x" it holds "href".
                    int eq = sb.Length - 1;
                    while (eq >= 0 && sb[eq] != '=')
                        eq--;

                    if (eq >= 0)
                    {
                        int start = eq - 1;
                        while (start >= 0 && (char.IsLetterOrDigit(sb[start]) || sb[start] == '-' || sb[start] == ':'))
                            start--;
                        start++;

                        if (start < eq)
                            tagName = sb.ToString(start, eq - start).ToLower();
                    }

                    sb.Append(c);
                    i += 1;
                    continue;
                }

                // Only the same quote character that opened the value closes it, so an apostrophe
                // inside a double-quoted value is copied as text.
                if (inAttributeVal && c == quote)
                {
                    inAttributeVal = false;
                    quote = '\0';
                    tagName = string.Empty;
                    sb.Append(c);
                    i += 1;
                    continue;
                }
    
                // Because the earlier branch takes every '<' outside a value, this point is
                // reached only for a '<' inside a quoted value.
                if (c == '<')
                {
                    Match tagMatch = Regex.Match(html.Substring(i), @"^<(img|IMG)\b");
                    if (tagMatch.Success)
                    {
                        bool skipWatermark = false;
                        if (inAttributeVal)
                        {
                            // For these names, when the last non-space character written is a
                            // digit or '/', skipWatermark is set and the '<' is copied as a single
                            // character.
                            if (tagName == "a" || tagName == "defs"  || tagName == "g" || tagName == "clippath" || tagName == "font-face")
                            {
                                int j = sb.Length - 1;
                                while (j >= 0 && char.IsWhiteSpace(sb[j]))
                                    j--;
    
                                if (j >= 0 && (char.IsDigit(sb[j]) || sb[j] == '/'))
                                    skipWatermark = true;
                            }
                        }
    
                        if (skipWatermark == false)
                        {
                            // Otherwise the matched "<img" or "<IMG" is appended as found and the
                            // index jumps past it.
                            string htmlP1 = tagMatch.Groups[1].Value;
                            sb.Append($"<{htmlP1}");
                            i += tagMatch.Length;
                            continue;
                        }
                    }
                }
    
                sb.Append(c);
                i += 1;
            }
    
            return sb.ToString();
        }
        
        /// <summary>
        /// Replaces each &lt;|name|&gt; marker with its inner text, so "Hi &lt;|FirstName|&gt;"
        /// becomes "Hi FirstName"; the inner part cannot contain '|' or '&gt;'.
        /// </summary>
        static string ReplaceMarkup(string text)
        {
            if (string.IsNullOrEmpty(text) || !text.Contains("<|"))
                return text;
    
            // remove tag <| and |> in the text
            return Regex.Replace(text, @"<\|([^|>]+)\|>", m => m.Groups[1].Value);
        }        
        
        /// <summary>
        /// True when the trimmed text starts with mailto:, tel: or sms:, ignoring case; null or
        /// blank gives false.
        /// </summary>
        static bool IsInlineContent(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return false;
            s = s.Trim();
            if (s.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase)) return true;
            if (s.StartsWith("tel:", StringComparison.OrdinalIgnoreCase)) return true;
            if (s.StartsWith("sms:", StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }
    }
}
