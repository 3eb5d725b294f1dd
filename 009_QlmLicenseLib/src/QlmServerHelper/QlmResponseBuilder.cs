using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Xml;

namespace QlmServerHelper
{
    /// <summary>
    /// Metadata structure for license API responses (parity with .NET WebAPI)
    /// </summary>
    public class LicenseResponseMetadata
    {
        /// <summary>
        /// Next offset for pagination. 0 when no more data.
        /// </summary>
        public long NextOffset { get; set; }

        /// <summary>
        /// Batch size used for this request
        /// </summary>
        public int BatchSize { get; set; }

        /// <summary>
        /// Number of records in this response
        /// </summary>
        public int RecordCount { get; set; }

        /// <summary>
        /// Error message if operation failed (empty on success)
        /// </summary>
        public string Error { get; set; }
    }

    /// <summary>
    /// JSON response structure matching QLM WebAPI format.
    /// </summary>
    public class GetLicensesJsonResponse
    {
        /// <summary>
        /// The JSON names are set explicitly so the output keeps these exact camel-case keys under
        /// the serializer's default options.
        /// </summary>
        [JsonPropertyName("metadata")]
        public GetLicensesJsonMetadata Metadata { get; set; }

        [JsonPropertyName("data")]
        public object Data { get; set; }
    }

    /// <summary>
    /// JSON metadata structure matching QLM WebAPI format.
    /// </summary>
    public class GetLicensesJsonMetadata
    {
        [JsonPropertyName("nextOffset")]
        public long NextOffset { get; set; }

        [JsonPropertyName("batchSize")]
        public int BatchSize { get; set; }

        [JsonPropertyName("recordCount")]
        public int RecordCount { get; set; }

        /// <summary>
        /// On success Error stays null and the key is left out of the JSON. Error responses set it.
        /// </summary>
        [JsonPropertyName("error")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string Error { get; set; }
    }

    /// <summary>
    /// Helper class for building consistent API responses with metadata.
    /// Ensures parity with .NET WebAPI response format.
    /// </summary>
    public static class QlmResponseBuilder
    {
        #region JSON Responses

        /// <summary>
        /// Builds a JSON response with metadata wrapper matching .NET WebAPI format.
        /// </summary>
        public static string BuildJsonResponse(LicenseResponseMetadata metadata, object data)
        {
            // metadata.Error is not copied, so a JSON reply built here never carries an error even
            // when one is set.
            var response = new GetLicensesJsonResponse
            {
                Metadata = new GetLicensesJsonMetadata
                {
                    NextOffset = metadata.NextOffset,
                    BatchSize = metadata.BatchSize,
                    RecordCount = metadata.RecordCount
                },
                Data = data
            };

            return JsonSerializer.Serialize(response);
        }

        /// <summary>
        /// Builds a JSON response with metadata wrapper using explicit values.
        /// </summary>
        public static string BuildJsonResponse(long nextOffset, int batchSize, int recordCount, object data)
        {
            var metadata = new LicenseResponseMetadata
            {
                NextOffset = nextOffset,
                BatchSize = batchSize,
                RecordCount = recordCount
            };

            return BuildJsonResponse(metadata, data);
        }

        /// <summary>
        /// Builds a JSON error response.
        /// </summary>
        public static string BuildJsonErrorResponse(string errorMessage, int batchSize = -1)
        {
            // A batchSize of -1, the default, is the same value used elsewhere for "no paging".
            // The data is an empty array rather than null.
            var response = new GetLicensesJsonResponse
            {
                Metadata = new GetLicensesJsonMetadata
                {
                    NextOffset = 0,
                    BatchSize = batchSize,
                    RecordCount = 0,
                    Error = errorMessage
                },
                Data = Array.Empty<object>()
            };

            return JsonSerializer.Serialize(response);
        }

        /// <summary>
        /// Builds an empty JSON response (no data found).
        /// </summary>
        public static string BuildEmptyJsonResponse(int batchSize)
        {
            return BuildJsonResponse(new LicenseResponseMetadata
            {
                NextOffset = 0,
                BatchSize = batchSize,
                RecordCount = 0
            }, Array.Empty<object>());
        }

        #endregion

        #region XML Responses

        /// <summary>
        /// Builds an XML response with metadata element, wrapped in a QlmResponse element.
        /// </summary>
        public static string BuildXmlResponse(LicenseResponseMetadata metadata, string dataContent)
        {
            var xml = new StringBuilder();
            xml.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            xml.Append("<QlmResponse>");
            
            // Add metadata
            xml.Append("<Metadata>");
            // Numbers use the current culture's format. ApplyCulture may have changed that
            // culture, but long and int values print plain digits without group separators.
            xml.Append($"<NextOffset>{metadata.NextOffset}</NextOffset>");
            xml.Append($"<BatchSize>{metadata.BatchSize}</BatchSize>");
            xml.Append($"<RecordCount>{metadata.RecordCount}</RecordCount>");
            
            if (!string.IsNullOrEmpty(metadata.Error))
            {
                // Only the error text is escaped. dataContent below is inserted raw and must
                // already be well-formed XML.
                xml.Append($"<Error>{QlmXmlEscaper.Escape(metadata.Error)}</Error>");
            }
            
            xml.Append("</Metadata>");
            
            // Add data
            xml.Append("<Data>");
            // A second XML declaration inside <Data> would make the combined document invalid, so
            // it is removed first.
            xml.Append(StripXmlDeclaration(dataContent));
            xml.Append("</Data>");
            
            xml.Append("</QlmResponse>");

            return xml.ToString();
        }

        /// <summary>
        /// Builds an XML response with metadata element using explicit values.
        /// </summary>
        public static string BuildXmlResponse(long nextOffset, int batchSize, int recordCount, string dataContent)
        {
            var metadata = new LicenseResponseMetadata
            {
                NextOffset = nextOffset,
                BatchSize = batchSize,
                RecordCount = recordCount
            };

            return BuildXmlResponse(metadata, dataContent);
        }

        /// <summary>
        /// Builds an XML error response.
        /// </summary>
        public static string BuildXmlErrorResponse(string errorMessage, int batchSize = -1)
        {
            return BuildXmlResponse(new LicenseResponseMetadata
            {
                NextOffset = 0,
                BatchSize = batchSize,
                RecordCount = 0,
                Error = errorMessage
            }, string.Empty);
        }

        /// <summary>
        /// Builds an empty XML response (no data found).
        /// </summary>
        public static string BuildEmptyXmlResponse(int batchSize)
        {
            return BuildXmlResponse(new LicenseResponseMetadata
            {
                NextOffset = 0,
                BatchSize = batchSize,
                RecordCount = 0
            }, string.Empty);
        }

        /// <summary>
        /// Strips XML declaration from content (e.g., &lt;?xml version="1.0"?&gt;).
        /// Needed when embedding XML content into QlmResponse wrapper.
        /// </summary>
        public static string StripXmlDeclaration(string xmlContent)
        {
            if (string.IsNullOrEmpty(xmlContent))
                return xmlContent ?? string.Empty;

            // Remove <?xml ...?> declaration at the beginning
            if (xmlContent.StartsWith("<?xml", StringComparison.OrdinalIgnoreCase))
            {
                // Looks for the first "?>" anywhere in the content. A declaration with no closing
                // "?>" leaves the content unchanged.
                int endIndex = xmlContent.IndexOf("?>", StringComparison.Ordinal);
                if (endIndex >= 0)
                {
                    // Whitespace after the declaration is trimmed, e.g. "<?xml
                    // version=\"1.0\"?>\r\n<Licenses/>" becomes "<Licenses/>".
                    return xmlContent.Substring(endIndex + 2).TrimStart();
                }
            }

            return xmlContent;
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Calculates the next offset for pagination.
        /// Returns 0 if no more records available.
        /// </summary>
        public static long CalculateNextOffset(int numRecords, int batchSize, long currentOffset)
        {
            // If we got fewer records than batch size, we've reached the end
            // Also treat batchSize=-1 (unlimited) as no pagination needed
            if (batchSize != -1 && numRecords == batchSize)
            {
                // A full batch means more rows may follow, e.g. offset 200 with 50 of 50 rows
                // gives 250. When the rows run out exactly at a batch boundary, the client makes
                // one more request and gets an empty page.
                return currentOffset + numRecords;
            }
            // 0 means no further page, so a caller cannot tell it apart from a real offset of 0.
            return 0; // No more data
        }

        /// <summary>
        /// Creates metadata from filter result values.
        /// </summary>
        public static LicenseResponseMetadata CreateMetadata(int numRecords, int batchSize, long currentOffset)
        {
            return new LicenseResponseMetadata
            {
                NextOffset = CalculateNextOffset(numRecords, batchSize, currentOffset),
                BatchSize = batchSize,
                RecordCount = numRecords
            };
        }

        /// <summary>
        /// Builds SQL filter with pagination and ordering.
        /// </summary>
        public static string BuildFilter(string filter, int batchSize, long offset, string orderByField = "LicenseID")
        {
            string result = string.Empty;

            if (!string.IsNullOrEmpty(filter))
            {
                result = "WHERE " + filter;
            }

            if (batchSize != -1)
            {
                // OFFSET/FETCH needs an ORDER BY, so ordering is added only when paging. The
                // filter, field and values are joined into SQL text as given, so the caller must
                // supply valid SQL.
                result += $" Order by {orderByField} Offset {offset} ROWS FETCH NEXT {batchSize} ROWS ONLY";
            }

            return result;
        }

        /// <summary>
        /// Converts DataTable to List of Dictionary with proper DBNull handling.
        /// </summary>
        public static List<Dictionary<string, object>> ConvertDataTableToList(DataTable dt)
        {
            var resultList = new List<Dictionary<string, object>>();

            foreach (DataRow row in dt.Rows)
            {
                var rowData = new Dictionary<string, object>();
                foreach (DataColumn col in dt.Columns)
                {
                    var cellValue = row[col];
                    // DBNull is turned into null, so JSON serialization writes null and not an
                    // empty object.
                    rowData[col.ColumnName] = (cellValue == DBNull.Value || cellValue == null) ? null : cellValue;
                }
                resultList.Add(rowData);
            }

            return resultList;
        }

        #endregion

        #region Response Parsing

        /// <summary>
        /// Result of parsing a QLM license API response.
        /// </summary>
        public class QlmParsedResponse
        {
            public LicenseResponseMetadata Metadata { get; set; }
            public string DataContent { get; set; }
        }

        /// <summary>
        /// Parses XML response and extracts metadata and data content.
        /// </summary>
        public static QlmParsedResponse ParseXmlResponse(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return new QlmParsedResponse
                {
                    Metadata = new LicenseResponseMetadata { Error = "Empty response" },
                    DataContent = string.Empty
                };
            }

            var xmlDoc = new XmlDocument();
            // A null resolver stops external entities and DTDs from being fetched while loading.
            xmlDoc.XmlResolver = null; // Prevent XXE (CWE-611)
            // Malformed XML throws XmlException. Unlike an empty input, this is not reported
            // through Error.
            xmlDoc.LoadXml(xml);

            var metadata = new LicenseResponseMetadata();

            // Parse metadata
            var nextOffsetNode = xmlDoc.SelectSingleNode("//QlmResponse/Metadata/NextOffset");
            // A missing or non-numeric element leaves that field at 0.
            if (nextOffsetNode != null && long.TryParse(nextOffsetNode.InnerText, out var nextOffset))
                metadata.NextOffset = nextOffset;

            var batchSizeNode = xmlDoc.SelectSingleNode("//QlmResponse/Metadata/BatchSize");
            if (batchSizeNode != null && int.TryParse(batchSizeNode.InnerText, out var batchSize))
                metadata.BatchSize = batchSize;

            var recordCountNode = xmlDoc.SelectSingleNode("//QlmResponse/Metadata/RecordCount");
            if (recordCountNode != null && int.TryParse(recordCountNode.InnerText, out var recordCount))
                metadata.RecordCount = recordCount;

            var errorNode = xmlDoc.SelectSingleNode("//QlmResponse/Metadata/Error");
            if (errorNode != null)
                metadata.Error = errorNode.InnerText;

            // Extract data content (inner XML of Data element)
            string dataContent = string.Empty;
            var dataNode = xmlDoc.SelectSingleNode("//QlmResponse/Data");
            if (dataNode != null)
            {
                // InnerXml returns the child markup without the <Data> wrapper, matching what
                // BuildXmlResponse was given.
                dataContent = dataNode.InnerXml;
            }

            return new QlmParsedResponse
            {
                Metadata = metadata,
                DataContent = dataContent
            };
        }

        /// <summary>
        /// Parses JSON response and extracts metadata and data content.
        /// </summary>
        public static QlmParsedResponse ParseJsonResponse(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return new QlmParsedResponse
                {
                    Metadata = new LicenseResponseMetadata { Error = "Empty response" },
                    DataContent = string.Empty
                };
            }

            // Property names are matched case-sensitively against the JsonPropertyName values, so
            // differently cased keys are ignored. Invalid JSON throws JsonException.
            var jsonResponse = JsonSerializer.Deserialize<GetLicensesJsonResponse>(json);
            
            var metadata = new LicenseResponseMetadata();
            if (jsonResponse?.Metadata != null)
            {
                metadata.NextOffset = jsonResponse.Metadata.NextOffset;
                metadata.BatchSize = jsonResponse.Metadata.BatchSize;
                metadata.RecordCount = jsonResponse.Metadata.RecordCount;
                metadata.Error = jsonResponse.Metadata.Error;
            }

            // Serialize Data back to string for return; handle JsonElement (from deserialization)
            string dataContent = string.Empty;
            if (jsonResponse?.Data != null)
            {
                // Data is typed object, so the deserializer yields a JsonElement. GetRawText
                // returns the original JSON text, e.g. "[]" for an empty reply.
                if (jsonResponse.Data is JsonElement element)
                    dataContent = element.GetRawText();
                else
                    dataContent = JsonSerializer.Serialize(jsonResponse.Data);
            }

            return new QlmParsedResponse
            {
                Metadata = metadata,
                DataContent = dataContent
            };
        }

        /// <summary>
        /// Auto-detects format and parses response accordingly.
        /// </summary>
        public static QlmParsedResponse ParseResponse(string response)
        {
            if (string.IsNullOrEmpty(response))
            {
                return new QlmParsedResponse
                {
                    Metadata = new LicenseResponseMetadata { Error = "Empty response" },
                    DataContent = string.Empty
                };
            }

            // Auto-detect: XML starts with <, JSON starts with {
            if (response.TrimStart().StartsWith("<", StringComparison.Ordinal))
            {
                return ParseXmlResponse(response);
            }
            else
            {
                return ParseJsonResponse(response);
            }
        }

        #endregion
    }
}
