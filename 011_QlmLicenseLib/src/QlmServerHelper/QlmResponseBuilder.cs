using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.Json;
using QlmServerHelper.Models;

namespace QlmServerHelper
{
    /// <summary>
    /// Utility class for building QLM API response strings in different formats.
    /// </summary>
    public static class QlmResponseBuilder
    {
        #region Response Construction

        /// <summary>
        /// Builds a JSON response envelope wrapping the metadata and data content.
        /// </summary>
        /// <param name="metadata">Response metadata including pagination info</param>
        /// <param name="data">The actual data payload</param>
        /// <returns>JSON string of the complete response</returns>
        public static string BuildJsonResponse(LicenseResponseMetadata metadata, object data)
        {
            var response = new GetLicensesJsonResponse();
            response.QlmLicenseResponse = new GetLicensesJsonMetadata()
            {
                BatchSize = metadata.BatchSize,
                NextOffset = metadata.NextOffset,
                NumRecords = metadata.NumRecords
            };
            response.QlmLicenseData = data;

            return System.Text.Json.JsonSerializer.Serialize(response);
        }

        /// <summary>
        /// Builds a JSON response from simple parameters.
        /// Convenience overload that constructs the metadata object internally.
        /// </summary>
        public static string BuildJsonResponse(long nextOffset, int batchSize, int recordCount, object data)
        {
            var metadata = new LicenseResponseMetadata
            {
                NextOffset = nextOffset,
                BatchSize = batchSize,
                NumRecords = recordCount
            };
            return BuildJsonResponse(metadata, data);
        }

        /// <summary>
        /// Builds a JSON response carrying an error message and no data.
        /// </summary>
        public static string BuildJsonErrorResponse(string errorMessage, int batchSize = -1)
        {
            var response = new GetLicensesJsonResponse();
            response.QlmLicenseResponse = new GetLicensesJsonMetadata()
            {
                NextOffset = 0,
                BatchSize = batchSize,
                NumRecords = 0,
                ErrorMessage = errorMessage
            };
            response.QlmLicenseData = Array.Empty<object>();

            return System.Text.Json.JsonSerializer.Serialize(response);
        }

        /// <summary>
        /// Builds a JSON response without any records.
        /// </summary>
        public static string BuildEmptyJsonResponse(int batchSize)
        {
            var metadata = new LicenseResponseMetadata
            {
                NextOffset = 0,
                BatchSize = batchSize,
                NumRecords = 0
            };
            return BuildJsonResponse(metadata, Array.Empty<object>());
        }

        /// <summary>
        /// Builds an XML response with the metadata and the data content.
        /// </summary>
        public static string BuildXmlResponse(LicenseResponseMetadata metadata, string dataContent)
        {
            var sb = new StringBuilder();

            // XML Declaration
            sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.Append("<QlmLicenseResponse>");
            sb.Append("<ProcessInfo>");

            sb.Append($"<NextOffset>{metadata.NextOffset}</NextOffset>");
            sb.Append($"<BatchSize>{metadata.BatchSize}</BatchSize>");
            sb.Append($"<NumRecords>{metadata.NumRecords}</NumRecords>");

            // Error message if present
            if (!string.IsNullOrEmpty(metadata.ErrorMessage))
            {
                sb.Append($"<ErrorMessage>{QlmXmlEscaper.Escape(metadata.ErrorMessage)}</ErrorMessage>");
            }

            sb.Append("</ProcessInfo>");

            sb.Append("<QlmLicenseData>");
            sb.Append(StripXmlDeclaration(dataContent));
            sb.Append("</QlmLicenseData>");

            sb.Append("</QlmLicenseResponse>");

            return sb.ToString();
        }

        /// <summary>
        /// Builds an XML response from simple parameters.
        /// Convenience overload that constructs the metadata object internally.
        /// </summary>
        public static string BuildXmlResponse(long nextOffset, int batchSize, int recordCount, string dataContent)
        {
            var metadata = new LicenseResponseMetadata
            {
                NextOffset = nextOffset,
                BatchSize = batchSize,
                NumRecords = recordCount
            };
            return BuildXmlResponse(metadata, dataContent);
        }

        /// <summary>
        /// Builds an XML response carrying an error message and no data.
        /// </summary>
        public static string BuildXmlErrorResponse(string errorMessage, int batchSize = -1)
        {
            var metadata = new LicenseResponseMetadata
            {
                NextOffset = 0,
                BatchSize = batchSize,
                NumRecords = 0,
                ErrorMessage = errorMessage
            };
            return BuildXmlResponse(metadata, string.Empty);
        }

        /// <summary>
        /// Builds an XML response without any records.
        /// </summary>
        public static string BuildEmptyXmlResponse(int batchSize)
        {
            var metadata = new LicenseResponseMetadata
            {
                NextOffset = 0,
                BatchSize = batchSize,
                NumRecords = 0
            };
            return BuildXmlResponse(metadata, string.Empty);
        }

        #endregion

        #region Convenience Methods

        /// <summary>
        /// Strips the XML declaration tag from an XML string if present.
        /// Used when embedding one XML fragment inside another.
        /// </summary>
        public static string StripXmlDeclaration(string xmlContent)
        {
            if (!string.IsNullOrWhiteSpace(xmlContent))
            {
                if (xmlContent.StartsWith("<?xml", StringComparison.OrdinalIgnoreCase))
                {
                    var index = xmlContent.IndexOf("?>", StringComparison.Ordinal);
                    if (index >= 0)
                        return xmlContent[(index + 2)..].Trim();
                }
                return xmlContent;
            }
            return xmlContent ?? string.Empty;
        }

        /// <summary>
        /// Determines the correct NextOffset value based on whether we fetched a full batch.
        /// </summary>
        /// <param name="numRecords">Number of records actually fetched</param>
        /// <param name="batchSize">Requested batch size (-1 for unlimited)</param>
        /// <param name="currentOffset">Current query offset</param>
        /// <returns>Next offset to use for pagination (0 if no more data)</returns>
        public static long CalculateNextOffset(int numRecords, int batchSize, long currentOffset)
        {
            // Only increment offset if we fetched a full batch
            // If we fetched fewer records than requested, we've reached the end
            return (batchSize != -1 && numRecords == batchSize) 
                ? currentOffset + numRecords 
                : 0;
        }

        /// <summary>
        /// Creates a metadata object with calculated NextOffset based on batch size.
        /// Automatically determines if there's more data to fetch.
        /// </summary>
        public static LicenseResponseMetadata CreateMetadata(int numRecords, int batchSize, long currentOffset)
        {
            return new LicenseResponseMetadata
            {
                NextOffset = CalculateNextOffset(numRecords, batchSize, currentOffset),
                BatchSize = batchSize,
                NumRecords = numRecords
            };
        }

        /// <summary>
        /// Builds the WHERE clause for a batched SQL query including user filter and pagination.
        /// </summary>
        public static string BuildFilter(string filter, int batchSize, long offset, string orderByField = "LicenseID")
        {
            var retVal = string.Empty;
            if (string.IsNullOrWhiteSpace(filter) == false)
            {
                retVal = "WHERE " + filter;
            }

            if (batchSize != -1)
            {
                retVal = $"{retVal} ORDER BY {orderByField} OFFSET {offset} ROWS FETCH NEXT {batchSize} ROWS ONLY";
            }

            return retVal;
        }

        /// <summary>
        /// Converts data using column names as dictionary keys.
        /// </summary>
        public static List<Dictionary<string, object>> ConvertDataTableToList(System.Data.DataTable dt)
        {
            var result = new List<Dictionary<string, object>>();
            
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                var row = new Dictionary<string, object>();
                
                foreach (System.Data.DataColumn col in dt.Columns)
                {
                    // Use column name as key instead of ordinal position (1,2,3,4...)
                    row[col.ColumnName] = dr[col] == DBNull.Value ? null : dr[col];
                }
                
                result.Add(row);
            }
            
            return result;
        }

        /// <summary>
        /// Parses an XML response string back into metadata and data content.
        /// </summary>
        public static QlmParsedResponse ParseXmlResponse(string xml)
        {
            // If empty or null, return empty result
            if (string.IsNullOrWhiteSpace(xml))
            {
                return new QlmParsedResponse
                {
                    Metadata = new LicenseResponseMetadata { ErrorMessage = "Empty XML response" },
                    DataContent = string.Empty
                };
            }

            var doc = new System.Xml.XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);

            var metadata = new LicenseResponseMetadata();

            var nextOffsetNode = doc.SelectSingleNode("//NextOffset");
            if (nextOffsetNode != null && long.TryParse(nextOffsetNode.InnerText, out long nextOffsetVal))
                metadata.NextOffset = nextOffsetVal;

            var batchSizeNode = doc.SelectSingleNode("//BatchSize");
            if (batchSizeNode != null && int.TryParse(batchSizeNode.InnerText, out int batchSizeVal))
                metadata.BatchSize = batchSizeVal;

            var numRecordsNode = doc.SelectSingleNode("//NumRecords");
            if (numRecordsNode != null && int.TryParse(numRecordsNode.InnerText, out int numRecordsVal))
                metadata.NumRecords = numRecordsVal;

            var errorNode = doc.SelectSingleNode("//ErrorMessage");
            if (errorNode != null)
                metadata.ErrorMessage = errorNode.InnerText;

            var dataContent = string.Empty;
            var dataContentNode = doc.SelectSingleNode("//QlmLicenseData");
            if (dataContentNode != null)
                dataContent = dataContentNode.InnerXml;

            return new QlmParsedResponse
            {
                Metadata = metadata,
                DataContent = dataContent
            };
        }

        /// <summary>
        /// Parses a JSON response string back into metadata and data content.
        /// </summary>
        public static QlmParsedResponse ParseJsonResponse(string json)
        {
            // If empty or null, return empty result
            if (string.IsNullOrWhiteSpace(json))
            {
                return new QlmParsedResponse
                {
                    Metadata = new LicenseResponseMetadata { ErrorMessage = "Empty JSON response" },
                    DataContent = string.Empty
                };
            }

            var obj = System.Text.Json.JsonSerializer.Deserialize<GetLicensesJsonResponse>(json);
            var metadata = new LicenseResponseMetadata();
            if (obj?.QlmLicenseResponse != null)
            {
                metadata.NextOffset = obj.QlmLicenseResponse.NextOffset;
                metadata.BatchSize = obj.QlmLicenseResponse.BatchSize;
                metadata.NumRecords = obj.QlmLicenseResponse.NumRecords;
                metadata.ErrorMessage = obj.QlmLicenseResponse.ErrorMessage;
            }

            string dataContent = string.Empty;
            if (obj?.QlmLicenseData != null)
            {
                 var dataObj = obj.QlmLicenseData;
                 if (dataObj is System.Text.Json.JsonElement element)
                 {
                     dataContent = element.GetRawText();
                 }
                 else
                 {
                     dataContent = System.Text.Json.JsonSerializer.Serialize(obj.QlmLicenseData);
                 }
            }

            return new QlmParsedResponse
            {
                Metadata = metadata,
                DataContent = dataContent
            };
        }
        
        /// <summary>
        /// Parses the response as JSON when it starts with '{', otherwise as XML.
        /// </summary>
        public static QlmParsedResponse ParseResponse(string response)
        {
            if (string.IsNullOrWhiteSpace(response))
            {
                return new QlmParsedResponse
                {
                    Metadata = new LicenseResponseMetadata { ErrorMessage = "Empty response" },
                    DataContent = string.Empty
                };
            }

            var cleanResponse = response.Trim();

            // Check if it's JSON (starts with '{')
            if (cleanResponse.StartsWith("{", StringComparison.Ordinal))
            {
                return ParseJsonResponse(response);
            }

            // Otherwise assume XML
            return ParseXmlResponse(response);
        }

        /// <summary>
        /// Represents a parsed response containing metadata and content.
        /// </summary>
        public class QlmParsedResponse
        {
            public LicenseResponseMetadata Metadata { get; set; }
            public string DataContent { get; set; }
        }

        #endregion
    }
}
