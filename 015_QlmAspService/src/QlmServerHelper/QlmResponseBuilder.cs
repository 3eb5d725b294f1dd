/*
 * Builds and reads paged license-list responses in two formats: JSON, as a metadata object plus a
 * data array, and XML, as a License element holding metadata elements and then the row content.
 * The builders take either a LicenseResponseMetadata or raw values, and CreateMetadata uses
 * CalculateNextOffset to derive the next page's offset. BuildFilter produces the query-string
 * fragment that requests a page. ParseResponse picks XML or JSON from the first non-blank
 * character, and returns a QlmParsedResponse instead of throwing when the input is empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.Json;
using System.Xml;

namespace QlmServerHelper
{
    public static class QlmResponseBuilder
    {
        public static string BuildJsonResponse(LicenseResponseMetadata metadata, object data)
        {
            var response = new GetLicensesJsonResponse
            {
                Metadata = new GetLicensesJsonMetadata
                {
                    NextOffset = metadata.NextOffset,
                    BatchSize = metadata.BatchSize,
                    Count = metadata.Count
                },
                Data = data
            };

            return JsonSerializer.Serialize(response);
        }

        public static string BuildJsonResponse(long nextOffset, int batchSize, int recordCount, object data)
        {
            var metadata = new LicenseResponseMetadata
            {
                NextOffset = nextOffset,
                BatchSize = batchSize,
                Count = recordCount
            };
            return BuildJsonResponse(metadata, data);
        }

        /// <summary>
        /// NextOffset 0 tells the caller there is no next page, and Data is an empty array rather
        /// than null, so readers always find an array.
        /// </summary>
        public static string BuildJsonErrorResponse(string errorMessage, int batchSize = -1)
        {
            var response = new GetLicensesJsonResponse
            {
                Metadata = new GetLicensesJsonMetadata
                {
                    NextOffset = 0,
                    BatchSize = batchSize,
                    Count = 0,
                    ErrorMessage = errorMessage
                },
                Data = Array.Empty<object>()
            };

            return JsonSerializer.Serialize(response);
        }

        public static string BuildEmptyJsonResponse(int batchSize)
        {
            // This differs from the error response only in having no ErrorMessage.
            var metadata = new LicenseResponseMetadata { NextOffset = 0, BatchSize = batchSize, Count = 0 };
            return BuildJsonResponse(metadata, Array.Empty<object>());
        }

        /// <summary>
        /// The XML is built by appending strings, and only the error text is escaped. The numbers
        /// need no escaping, and dataContent is inserted as raw XML.
        /// </summary>
        public static string BuildXmlResponse(LicenseResponseMetadata metadata, string dataContent)
        {
            var sb = new StringBuilder();
            sb.AppendLine($"<License>");
            sb.AppendLine(ResourceStrings.GetMessage(369231));
            sb.AppendLine(ResourceStrings.GetMessage(372779));
            sb.AppendLine($"<NextOffset>{metadata.NextOffset}</NextOffset>");
            sb.AppendLine($"<BatchSize>{metadata.BatchSize}</BatchSize>");
            sb.AppendLine($"<RecordCount>{metadata.Count}</RecordCount>");

            // The Error element is written only for a non-empty message, so when it is absent,
            // ParseXmlResponse leaves MetadataErrorMessage unset.
            if (!string.IsNullOrEmpty(metadata.MetadataErrorMessage))
            {
                sb.AppendLine($"<Error>{QlmXmlEscaper.Escape(metadata.MetadataErrorMessage)}</Error>");
            }

            sb.AppendLine(ResourceStrings.GetMessage(415144));
            sb.AppendLine(ResourceStrings.GetMessage(415215));
            // An XML declaration is only valid at the very start of a document, so embedding one
            // inside License would make the output malformed.
            sb.AppendLine(StripXmlDeclaration(dataContent));
            sb.AppendLine(ResourceStrings.GetMessage(415155));
            sb.AppendLine("</License>");

            return sb.ToString();
        }

        public static string BuildXmlResponse(long nextOffset, int batchSize, int recordCount, string dataContent)
        {
            var metadata = new LicenseResponseMetadata
            {
                NextOffset = nextOffset,
                BatchSize = batchSize,
                Count = recordCount
            };
            return BuildXmlResponse(metadata, dataContent);
        }

        public static string BuildXmlErrorResponse(string errorMessage, int batchSize = -1)
        {
            var metadata = new LicenseResponseMetadata
            {
                NextOffset = 0,
                BatchSize = batchSize,
                Count = 0,
                MetadataErrorMessage = errorMessage
            };
            // Empty data passes through StripXmlDeclaration unchanged, so an empty line is written
            // between the resource lines.
            return BuildXmlResponse(metadata, string.Empty);
        }

        public static string BuildEmptyXmlResponse(int batchSize)
        {
            var metadata = new LicenseResponseMetadata { NextOffset = 0, BatchSize = batchSize, Count = 0 };
            return BuildXmlResponse(metadata, string.Empty);
        }

        /// <summary>
        /// Example: "&lt;?xml version=\"1.0\"?&gt;\n&lt;Rows/&gt;" becomes "&lt;Rows/&gt;". Null
        /// becomes "". Input that starts with whitespace, or whose declaration has no "?&gt;", is
        /// returned unchanged.
        /// </summary>
        public static string StripXmlDeclaration(string xmlContent)
        {
            if (string.IsNullOrEmpty(xmlContent))
                return xmlContent ?? string.Empty;

            if (xmlContent.StartsWith("<?xml", StringComparison.OrdinalIgnoreCase))
            {
                var endIndex = xmlContent.IndexOf("?>", StringComparison.Ordinal);
                if (endIndex >= 0)
                    return xmlContent.Substring(endIndex + 2).TrimStart();
            }

            return xmlContent;
        }

        /// <summary>
        /// An offset is only produced when a full batch came back, since more rows may follow.
        /// Example: batchSize 100, numRecords 100, currentOffset 200 gives 300, while 37 records
        /// give 0. A batchSize of -1 means unpaged and always gives 0.
        /// </summary>
        public static long CalculateNextOffset(int numRecords, int batchSize, long currentOffset)
        {
            return (batchSize != -1 && numRecords == batchSize)
                ? currentOffset + numRecords
                : 0;
        }

        /// <summary>
        /// Example: 50 records, batchSize 50, currentOffset 0 gives NextOffset 50 and Count 50.
        /// </summary>
        public static LicenseResponseMetadata CreateMetadata(int numRecords, int batchSize, long currentOffset)
        {
            return new LicenseResponseMetadata
            {
                NextOffset = CalculateNextOffset(numRecords, batchSize, currentOffset),
                BatchSize = batchSize,
                Count = numRecords
            };
        }

        /// <summary>Exact filter with optional pagination.</summary>
        public static string BuildFilter(string filter, int batchSize, long offset, string orderByField = "LicenseID")
        {
            // The separators are written as "&amp;", and the filter is appended without escaping.
            // Example: filter "X=1", batchSize 50, offset 0 gives
            // "&amp;Filter=X=1&amp;Order=LicenseID&amp;Offset=0&amp;MaxRecords=50" followed by a
            // resource string. A batchSize of -1 drops every paging parameter.
            string queryString = string.Empty;

            if (!string.IsNullOrEmpty(filter))
                queryString = "&amp;Filter=" + filter;

            if (batchSize != -1)
            {
                queryString += $"&amp;Order={orderByField}&amp;Offset={offset}&amp;MaxRecords={batchSize}{ResourceStrings.GetMessage(414587)}";
            }

            return queryString;
        }

        /// <summary>
        /// Each row becomes a new dictionary keyed by column name. DBNull is turned into null so
        /// that a serializer writes null instead of a DBNull object.
        /// </summary>
        public static List<Dictionary<string, object>> ConvertDataTableToList(DataTable dt)
        {
            var list = new List<Dictionary<string, object>>();
            foreach (DataRow row in dt.Rows)
            {
                var dict = new Dictionary<string, object>();
                foreach (DataColumn col in dt.Columns)
                    dict[col.ColumnName] = row[col] == DBNull.Value ? null! : row[col];
                list.Add(dict);
            }
            return list;
        }

        // Returns a structured result instead of throwing for empty/null input,
        // preserving callers' "empty safe" behavior.
        public class QlmParsedResponse
        {
            /// <summary>
            /// None of the parse methods ever leave this null. Fields that are missing from the
            /// input keep their defaults.
            /// </summary>
            public LicenseResponseMetadata Metadata { get; set; }
            public string DataContent { get; set; }
        }

        public static QlmParsedResponse ParseXmlResponse(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return new QlmParsedResponse
                {
                    Metadata = new LicenseResponseMetadata { MetadataErrorMessage = "Empty response" },
                    DataContent = string.Empty
                };
            }

            // Setting XmlResolver to null stops external DTDs and entities from being fetched.
            // Malformed XML still makes LoadXml throw XmlException, so only empty input is handled
            // without throwing.
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);

            var metadata = new LicenseResponseMetadata();
            // "//" returns the first match anywhere in the document. The builder writes metadata
            // before the data, so its own elements are the ones found.
            var nextOffsetNode = doc.SelectSingleNode("//NextOffset");
            if (nextOffsetNode != null && long.TryParse(nextOffsetNode.InnerText, out var nextOffsetVal))
                metadata.NextOffset = nextOffsetVal;

            // Reads the RecordCount element that the builder writes.
            var countNode = doc.SelectSingleNode("//RecordCount");
            if (countNode != null && int.TryParse(countNode.InnerText, out var countVal))
                metadata.Count = countVal;

            var batchSizeNode = doc.SelectSingleNode("//BatchSize");
            if (batchSizeNode != null && int.TryParse(batchSizeNode.InnerText, out var batchSizeVal))
                metadata.BatchSize = batchSizeVal;

            var errorNode = doc.SelectSingleNode("//Error");
            if (errorNode != null)
                metadata.MetadataErrorMessage = errorNode.InnerText;

            var dataContent = string.Empty;
            // InnerXml covers everything inside License, including the metadata elements and
            // resource lines, not just the rows.
            var licenseNode = doc.SelectSingleNode("//License");
            if (licenseNode != null)
                dataContent = licenseNode.InnerXml;

            return new QlmParsedResponse { Metadata = metadata, DataContent = dataContent };
        }

        public static QlmParsedResponse ParseJsonResponse(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return new QlmParsedResponse
                {
                    Metadata = new LicenseResponseMetadata { MetadataErrorMessage = "Empty response" },
                    DataContent = string.Empty
                };
            }

            // Malformed JSON throws JsonException. The literal null deserializes to null, which
            // the null-conditional checks below absorb, leaving default metadata.
            var jsonResponse = JsonSerializer.Deserialize<GetLicensesJsonResponse>(json);
            var metadata = new LicenseResponseMetadata();

            if (jsonResponse?.Metadata is not null)
            {
                metadata.NextOffset = jsonResponse.Metadata.NextOffset;
                metadata.BatchSize = jsonResponse.Metadata.BatchSize;
                metadata.Count = jsonResponse.Metadata.Count;
                metadata.MetadataErrorMessage = jsonResponse.Metadata.ErrorMessage;
            }

            string dataContent = string.Empty;
            if (jsonResponse?.Data is not null)
            {
                // An object-typed member is deserialized as a JsonElement, and GetRawText returns
                // its JSON text exactly as received. Any other value is serialized again.
                if (jsonResponse.Data is JsonElement element)
                    dataContent = element.GetRawText();
                else
                    dataContent = JsonSerializer.Serialize(jsonResponse.Data);
            }

            return new QlmParsedResponse { Metadata = metadata, DataContent = dataContent };
        }

        public static QlmParsedResponse ParseResponse(string response)
        {
            if (string.IsNullOrEmpty(response))
            {
                return new QlmParsedResponse
                {
                    Metadata = new LicenseResponseMetadata { MetadataErrorMessage = "Empty response" },
                    DataContent = string.Empty
                };
            }

            // Leading whitespace is skipped before the check. Anything that does not start with
            // '<' goes to the JSON parser, which throws if the text is not valid JSON.
            return response.TrimStart().StartsWith("<", StringComparison.Ordinal)
                ? ParseXmlResponse(response)
                : ParseJsonResponse(response);
        }
    }
}
