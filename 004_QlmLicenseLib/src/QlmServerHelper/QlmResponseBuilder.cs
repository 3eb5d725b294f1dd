using System.Data;
using System.Text;
using System.Text.Json;
using System.Xml;

namespace QlmServerHelper
{
    /// <summary>
    /// Builds responses matching QLM API format specifications.
    /// </summary>
    public static class QlmResponseBuilder
    {
        #region JSON Response Building

        /// <summary>
        /// Builds a QLM-compliant JSON 2-part response structure.
        /// Part 1: { "metadata": { "nextOffset": n, "batchSize": n, "recordCount": n, "error": "..." } }
        /// Part 2: { "data": [...] }
        /// </summary>
        public static string BuildJsonResponse(LicenseResponseMetadata metadata, object data)
        {
            // Error is never copied here, so a metadata error set by the caller is dropped from
            // the JSON; only BuildJsonErrorResponse emits one.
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

            // Serialized with default options, so property names and casing come from the response
            // types as they are declared.
            return JsonSerializer.Serialize(response);
        }

        /// <summary>
        /// Builds a QLM-compliant JSON 2-part response structure with explicit parameters.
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
        /// Builds a QLM-compliant JSON error response.
        /// </summary>
        public static string BuildJsonErrorResponse(string errorMessage, int batchSize = -1)
        {
            // NextOffset 0 and RecordCount 0 mark this as a final page, so a paging client stops
            // asking for more.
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
        /// Builds an empty JSON response (no data, no error).
        /// </summary>
        public static string BuildEmptyJsonResponse(int batchSize)
        {
            // Shares the shape of a normal reply, so clients need no separate case for an empty
            // result.
            return BuildJsonResponse(new LicenseResponseMetadata
            {
                NextOffset = 0,
                BatchSize = batchSize,
                RecordCount = 0
            }, Array.Empty<object>());
        }

        #endregion

        #region XML Response Building

        /// <summary>
        /// Builds a QLM-compliant XML 2-part response structure.
        /// Part 1: &lt;metadata&gt;&lt;nextOffset&gt;...&lt;/nextOffset&gt;&lt;batchSize&gt;...&lt;/batchSize&gt;&lt;recordCount&gt;...&lt;/recordCount&gt;&lt;error&gt;...&lt;/error&gt;&lt;/metadata&gt;
        /// Part 2: &lt;data&gt;...&lt;/data&gt;
        /// </summary>
        public static string BuildXmlResponse(LicenseResponseMetadata metadata, string dataContent)
        {
            // The XML is built by appending text in a fixed order, so every opening piece must be
            // matched by its closing piece further down.
            var sb = new StringBuilder();

            // Add XML declaration
            sb.Append(ik.a(328573));

            // Build metadata section
            sb.Append(ik.a(330924));
            sb.Append(ik.a(330951));
            sb.Append(ik.a(328614));
            // Numbers are appended with the current culture's formatting; integral values print
            // plain digits with no separators.
            sb.Append(metadata.NextOffset);
            sb.Append(ik.a(330873));
            sb.Append(ik.a(330942));
            sb.Append(metadata.BatchSize);
            sb.Append(ik.a(330930));
            sb.Append(ik.a(330891));
            sb.Append(metadata.RecordCount);
            sb.Append(ik.a(330909));

            // Add error element if present
            if (!string.IsNullOrEmpty(metadata.Error))
            {
                // The error element appears only for a non-empty message, so ParseXmlResponse
                // leaves Error null when it is absent.
                sb.Append(ik.a(330970));
                // Only the error text is escaped; NextOffset, BatchSize and RecordCount are
                // numbers and need no escaping.
                sb.Append(QlmXmlEscaper.Escape(metadata.Error));
                sb.Append(ik.a(330962));
            }

            sb.Append(ik.a(330987));

            // Build data section
            sb.Append(ik.a(330999));

            // Handle the data content (strip XML declaration if present)
            string cleanData = StripXmlDeclaration(dataContent);
            // dataContent goes in as raw markup and is not escaped, so it must already be
            // well-formed XML. A null value comes back as an empty string and adds nothing.
            sb.Append(cleanData);

            // Closes the data section, then the root, in reverse order of opening.
            sb.Append(ik.a(331007));
            sb.Append(ik.a(331022));

            return sb.ToString();
        }

        /// <summary>
        /// Builds a QLM-compliant XML 2-part response structure with explicit parameters.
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
        /// Builds a QLM-compliant XML error response.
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
        /// Builds an empty XML response (no data, no error).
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
        /// Strips XML declaration from content if present.
        /// </summary>
        public static string StripXmlDeclaration(string? xmlContent)
        {
            // Null is turned into an empty string, so callers always get a non-null result.
            if (string.IsNullOrEmpty(xmlContent))
                return xmlContent ?? string.Empty;

            if (xmlContent.StartsWith(ik.a(331009), StringComparison.OrdinalIgnoreCase))
            {
                // The search is case-sensitive, while the start test above is not. If the end
                // marker is missing, the content is returned unchanged.
                int endIndex = xmlContent.IndexOf(ik.a(331035), StringComparison.Ordinal);
                if (endIndex >= 0)
                {
                    // Skips the two-character end marker, then any whitespace or line breaks that
                    // follow it.
                    return xmlContent.Substring(endIndex + 2).TrimStart();
                }
            }

            return xmlContent;
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// Calculates the next offset for pagination.
        /// Returns 0 if no more records to fetch.
        /// </summary>
        public static long CalculateNextOffset(int numRecords, int batchSize, long currentOffset)
        {
            // A batchSize of -1 means there is no paging. A short page means the last rows have
            // been read, so 0 is returned as "no next page". A full page can still be the last
            // one; the client then gets one extra, empty page.
            if (batchSize == -1 || numRecords != batchSize)
            {
                // Either all records fetched (batchSize=-1) or partial batch returned
                // Either way, no more pages
                return 0;
            }

            // Full batch returned, more pages available
            return currentOffset + numRecords;
        }

        /// <summary>
        /// Creates metadata for a response with correct nextOffset calculation.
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
        /// Build a filter string for pagination.
        /// Combines existing filter with OFFSET and FETCH NEXT clauses.
        /// </summary>
        public static string BuildFilter(string? filter, int batchSize, long offset, string orderByField = "LicenseID")
        {
            // With no filter and batchSize -1 the result is an empty string, so the query runs
            // with no clause.
            var result = string.Empty;

            // Include the WHERE clause if the filter is not empty
            if (!string.IsNullOrEmpty(filter))
            {
                // The filter is joined in as raw SQL text with no parameters, so callers must
                // build it from checked values.
                result = ik.a(331247) + filter;
            }

            // Include OFFSET and FETCH NEXT if batchSize is not -1
            if (batchSize != -1)
            {
                // orderByField is added as raw SQL text. OFFSET/FETCH needs an ORDER BY, so it is
                // always written here. Offset and batchSize are numbers, so they cannot add SQL
                // text.
                result += ik.a(331329) + orderByField +
                         ik.a(331348) + offset +
                         ik.a(331373) + batchSize +
                         ik.a(331387);
            }

            return result;
        }

        /// <summary>
        /// Converts a DataTable to a list of dictionaries with clean property names.
        /// </summary>
        public static List<Dictionary<string, object?>> ConvertDataTableToList(DataTable dt)
        {
            var result = new List<Dictionary<string, object?>>();

            foreach (DataRow row in dt.Rows)
            {
                var dict = new Dictionary<string, object?>();
                foreach (DataColumn col in dt.Columns)
                {
                    // DBNull becomes null, so serializers write JSON null rather than an object
                    // for it.
                    dict[col.ColumnName] = row[col] == DBNull.Value ? null : row[col];
                }
                result.Add(dict);
            }

            return result;
        }

        #endregion

        #region Response Parsing (for server-side processing)

        /// <summary>
        /// Parses a QLM XML response to extract metadata and data content.
        /// </summary>
        public static QlmParsedResponse ParseXmlResponse(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return new QlmParsedResponse
                {
                    Metadata = new LicenseResponseMetadata { Error = ik.a(331392) },
                    DataContent = string.Empty
                };
            }

            // A null XmlResolver stops the document from loading external entities or DTDs.
            var doc = new XmlDocument { XmlResolver = null };
            // Malformed XML throws here and is not caught, unlike ParseJsonResponse, which turns
            // parse errors into an Error value.
            doc.LoadXml(xml);

            var metadata = new LicenseResponseMetadata();

            // Parse metadata section
            var nextOffsetNode = doc.SelectSingleNode(ik.a(331513));
            if (nextOffsetNode != null)
            {
                // A missing or non-numeric node leaves the default value rather than failing the
                // parse.
                if (long.TryParse(nextOffsetNode.InnerText, out long nextOffset))
                    metadata.NextOffset = nextOffset;
            }

            var batchSizeNode = doc.SelectSingleNode(ik.a(331543));
            if (batchSizeNode != null)
            {
                if (int.TryParse(batchSizeNode.InnerText, out int batchSize))
                    metadata.BatchSize = batchSize;
            }

            var recordCountNode = doc.SelectSingleNode(ik.a(331572));
            if (recordCountNode != null)
            {
                if (int.TryParse(recordCountNode.InnerText, out int recordCount))
                    metadata.RecordCount = recordCount;
            }

            var errorNode = doc.SelectSingleNode(ik.a(331603));
            if (errorNode != null)
            {
                metadata.Error = errorNode.InnerText;
            }

            // Parse data section
            string dataContent = string.Empty;
            var dataNode = doc.SelectSingleNode(ik.a(331636));
            if (dataNode != null)
            {
                // InnerXml keeps the child markup, so the data can be parsed again as XML.
                dataContent = dataNode.InnerXml;
            }

            return new QlmParsedResponse
            {
                Metadata = metadata,
                DataContent = dataContent
            };
        }

        /// <summary>
        /// Parses a QLM JSON response to extract metadata and data content.
        /// </summary>
        public static QlmParsedResponse ParseJsonResponse(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return new QlmParsedResponse
                {
                    Metadata = new LicenseResponseMetadata { Error = ik.a(331674) },
                    DataContent = string.Empty
                };
            }

            try
            {
                // Data is typed as object, so System.Text.Json gives back a JsonElement for it.
                var response = JsonSerializer.Deserialize<GetLicensesJsonResponse>(json);

                var metadata = new LicenseResponseMetadata();
                if (response?.Metadata != null)
                {
                    metadata.NextOffset = response.Metadata.NextOffset;
                    metadata.BatchSize = response.Metadata.BatchSize;
                    metadata.RecordCount = response.Metadata.RecordCount;
                    metadata.Error = response.Metadata.Error;
                }

                string dataContent = string.Empty;
                if (response?.Data != null)
                {
                    // Handle JsonElement from deserialization
                    if (response.Data is JsonElement element)
                    {
                        // GetRawText returns the data JSON exactly as it was received, with no
                        // round trip through serialization.
                        dataContent = element.GetRawText();
                    }
                    else
                    {
                        dataContent = JsonSerializer.Serialize(response.Data);
                    }
                }

                return new QlmParsedResponse
                {
                    Metadata = metadata,
                    DataContent = dataContent
                };
            }
            catch (Exception ex)
            {
                // Any deserialization failure is turned into an error result, so this method does
                // not throw for bad JSON.
                return new QlmParsedResponse
                {
                    Metadata = new LicenseResponseMetadata { Error = QlmServerUtils.QlmAuthorizationCodeMgr.a(27521) + ex.Message },
                    DataContent = string.Empty
                };
            }
        }

        /// <summary>
        /// Auto-detects response format and parses accordingly.
        /// </summary>
        public static QlmParsedResponse ParseResponse(string response)
        {
            if (string.IsNullOrEmpty(response))
            {
                return new QlmParsedResponse
                {
                    Metadata = new LicenseResponseMetadata { Error = ik.a(331754) },
                    DataContent = string.Empty
                };
            }

            // Check if XML or JSON
            if (response.TrimStart().StartsWith(ik.a(331773), StringComparison.Ordinal))
            {
                return ParseXmlResponse(response);
            }

            return ParseJsonResponse(response);
        }

        #endregion

        #region Helper Classes

        /// <summary>
        /// Result of parsing a QLM response (both XML and JSON formats).
        /// </summary>
        public class QlmParsedResponse
        {
            /// <summary>
            /// Holds the metadata and the data part as a raw string in the format that was
            /// received.
            /// </summary>
            public LicenseResponseMetadata Metadata { get; set; }
            public string DataContent { get; set; }
        }

        #endregion
    }

    /// <summary>
    /// XML escaping utility for response generation.
    /// </summary>
    public static class QlmXmlEscaper
    {
        /// <summary>
        /// Escapes special XML characters in a string.
        /// </summary>
        public static string Escape(string str)
        {
            // Null or empty input is returned as it is, so null stays null.
            if (string.IsNullOrEmpty(str))
                return str;

            // Replacements run in order on the output of the one before. The entity-start
            // character must be replaced first, or the entities added by later replacements would
            // be escaped twice.
            return str
                .Replace(ik.a(326541), ik.a(326587))
                .Replace(ik.a(326581), ik.a(326579))
                .Replace(ik.a(326604), ik.a(326619))
                .Replace(ik.a(320984), ik.a(321243))
                .Replace(ik.a(321260), ik.a(322718));
        }
    }
}
