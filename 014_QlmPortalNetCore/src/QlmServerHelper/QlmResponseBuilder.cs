/*
 * Wraps license query results in an envelope of paging metadata (next offset, batch size, record
 * count, optional error) plus data, serialized either as JSON through GetLicensesJsonResponse or
 * as hand-built XML, and parses either form back into a QlmParsedResponse. The paging helpers fit
 * together: BuildFilter appends an ORDER BY/OFFSET/FETCH clause to a filter, and CreateMetadata
 * derives the next offset from how many rows came back. A batch size of -1 means unpaged in both:
 * no clause is added and the next offset is 0. ParseResponse chooses the parser from the first
 * non-blank character.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.Json;
using System.Xml;

namespace QlmServerHelper;

/// <summary>
/// Builds Qlm API response payloads in both JSON and XML formats.
/// </summary>
public static class QlmResponseBuilder
{
  public static string BuildJsonResponse(LicenseResponseMetadata metadata, object data)
  {
    GetLicensesJsonResponse payload = new GetLicensesJsonResponse
    {
      Metadata = new GetLicensesJsonMetadata
      {
        NextOffset = metadata.NextOffset,
        BatchSize = metadata.BatchSize,
        RecordCount = metadata.RecordCount
      },
      Data = data
    };
    return JsonSerializer.Serialize(payload);
  }


  public static string BuildJsonResponse(long nextOffset, int batchSize, int recordCount, object data)
  {
    return BuildJsonResponse(new LicenseResponseMetadata
    {
      NextOffset = nextOffset,
      BatchSize = batchSize,
      RecordCount = recordCount
    }, data);
  }


  /// <summary>
  /// Errors carry an empty data array with zero offset and count, so a client following NextOffset
  /// stops paging.
  /// </summary>
  public static string BuildJsonErrorResponse(string errorMessage, int batchSize = -1)
  {
    GetLicensesJsonResponse payload = new GetLicensesJsonResponse
    {
      Metadata = new GetLicensesJsonMetadata
      {
        NextOffset = 0L,
        BatchSize = batchSize,
        RecordCount = 0,
        Error = errorMessage
      },
      Data = Array.Empty<object>()
    };
    return JsonSerializer.Serialize(payload);
  }


  public static string BuildEmptyJsonResponse(int batchSize)
  {
    return BuildJsonResponse(new LicenseResponseMetadata
    {
      NextOffset = 0L,
      BatchSize = batchSize,
      RecordCount = 0
    }, Array.Empty<object>());
  }


  public static string BuildXmlResponse(LicenseResponseMetadata metadata, string dataContent)
  {
    StringBuilder xml;
    xml = new StringBuilder();
    xml.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n");
    xml.Append("<response>\r\n");
    xml.Append("<metadata>\r\n");
    // Numeric values need no escaping; only the free-text error at 135 goes through QlmXmlEscaper,
    // so characters such as '<' or '&' in a message cannot break the document.
    xml.Append("<nextOffset>" + metadata.NextOffset + "</nextOffset>\r\n");
    xml.Append("<batchSize>" + metadata.BatchSize + "</batchSize>\r\n");
    xml.Append("<recordCount>" + metadata.RecordCount + "</recordCount>\r\n");
    if (!string.IsNullOrEmpty(metadata.Error))
    {
      xml.Append("<error>" + QlmXmlEscaper.Escape(metadata.Error) + "</error>\r\n");
    }
    xml.Append("</metadata>\r\n");
    xml.Append("<data>\r\n");
    // The prolog is already written at 127, so a prolog at the start of dataContent is removed to
    // avoid a second declaration inside <data>. The rest is inserted unescaped and must already be
    // well-formed XML.
    xml.Append(StripXmlDeclaration(dataContent));
    xml.Append("</data>\r\n");
    xml.Append("</response>");
    return xml.ToString();
  }

  public static string BuildXmlResponse(long nextOffset, int batchSize, int recordCount, string dataContent)
  {
    return BuildXmlResponse(new LicenseResponseMetadata
    {
      NextOffset = nextOffset,
      BatchSize = batchSize,
      RecordCount = recordCount
    }, dataContent);
  }


  /// <summary>
  /// Passing string.Empty leaves &lt;data&gt; empty, matching the empty array used by the JSON
  /// error form.
  /// </summary>
  public static string BuildXmlErrorResponse(string errorMessage, int batchSize = -1)
  {
    return BuildXmlResponse(new LicenseResponseMetadata
    {
      NextOffset = 0L,
      BatchSize = batchSize,
      RecordCount = 0,
      Error = errorMessage
    }, string.Empty);
  }


  public static string BuildEmptyXmlResponse(int batchSize)
  {
    return BuildXmlResponse(new LicenseResponseMetadata
    {
      NextOffset = 0L,
      BatchSize = batchSize,
      RecordCount = 0
    }, string.Empty);
  }


  /// <summary>Strips the XML declaration prolog from raw XML content.</summary>
  public static string StripXmlDeclaration(string xmlContent)
  {
    int num;
    // A null input comes back as an empty string, so callers always get a non-null result.
    if (string.IsNullOrEmpty(xmlContent))
    {
      return xmlContent ?? string.Empty;
    }
    if (xmlContent.StartsWith("<?xml", StringComparison.OrdinalIgnoreCase))
    {
      // Only the first "?>" ends the prolog; "<?xml version=\"1.0\"?>\r\n<licenses/>" becomes
      // "<licenses/>". Without a closing "?>" the input is returned unchanged.
      num = xmlContent.IndexOf("?>", StringComparison.Ordinal);
      if (num >= 0)
      {
        return xmlContent.Substring(num + 2).TrimStart();
      }
    }
    return xmlContent;
  }

  /// <summary>Calculates the next offset for pagination.</summary>
  public static long CalculateNextOffset(int numRecords, int batchSize, long currentOffset)
  {
    // Only a full page implies more rows. With batchSize 50 and offset 100, 50 rows give 150 and
    // 30 rows give 0. A full final page yields one more request that returns no rows and then 0.
    if (batchSize != -1 && numRecords == batchSize)
    {
      return currentOffset + numRecords;
    }
    return 0L;
  }

  /// <summary>Creates pagination metadata from query results.</summary>
  public static LicenseResponseMetadata CreateMetadata(int numRecords, int batchSize, long currentOffset)
  {
    return new LicenseResponseMetadata
    {
      NextOffset = CalculateNextOffset(numRecords, batchSize, currentOffset),
      BatchSize = batchSize,
      RecordCount = numRecords
    };
  }

  /// <summary>Builds a standard Qlm filter string with ordering and paging.</summary>
  public static string BuildFilter(string filter, int batchSize, long offset, string orderByField = "LicenseID")
  {
    string result = string.Empty;
    if (string.IsNullOrEmpty(filter) == false)
    {
      result = filter;
    }
    if (batchSize != -1)
    {
      // The clause follows the filter with no separator: filter "ProductID=1", batch 50, offset
      // 100 gives "ProductID=1(ORDER BY LicenseID OFFSET 100 ROWS FETCH NEXT 50 ROWS ONLY)".
      // orderByField is inserted verbatim.
      result += $"(ORDER BY {orderByField} OFFSET {offset} ROWS FETCH NEXT {batchSize} ROWS ONLY)";
    }
    return result;
  }

  /// <summary>Converts DataTable rows to list of dictionaries preserving all columns.</summary>
  public static List<Dictionary<string, object?>> ConvertDataTableToList(DataTable dt)
  {
    List<Dictionary<string, object?>> list = new List<Dictionary<string, object?>>();
    foreach (DataRow dataRow in dt.Rows)
    {
      Dictionary<string, object?> dictionary = new Dictionary<string, object?>();
      foreach (DataColumn dataColumn in dt.Columns)
      {
        // DBNull.Value becomes null so consumers of the dictionaries get a plain null for database
        // nulls.
        dictionary[dataColumn.ColumnName] = dataRow[dataColumn] == DBNull.Value ? null : dataRow[dataColumn];
      }
      list.Add(dictionary);
    }
    return list;
  }

  /// <summary>Parses an XML response back into a structured object.</summary>
  public static QlmParsedResponse ParseXmlResponse(string xml)
  {
    if (string.IsNullOrEmpty(xml))
    {
      return new QlmParsedResponse
      {
        Metadata = new LicenseResponseMetadata
        {
          Error = "Empty response"
        },
        DataContent = string.Empty
      };
    }
    XmlDocument doc;
    // With no resolver, external DTDs and entities referenced by the input are not fetched.
    doc = new XmlDocument
    {
      XmlResolver = null
    };
    // Malformed XML makes LoadXml throw an XmlException, which is not caught here.
    doc.LoadXml(xml);
    LicenseResponseMetadata metadata;
    metadata = new LicenseResponseMetadata();
    // Each metadata element is optional; a missing or non-numeric value leaves that property as
    // constructed instead of failing the parse.
    XmlNode xmlNode = doc.SelectSingleNode("//response/metadata/nextOffset");
    if (xmlNode != null && long.TryParse(xmlNode.InnerText, out long result))
    {
      metadata.NextOffset = result;
    }
    XmlNode xmlNode2 = doc.SelectSingleNode("//response/metadata/batchSize");
    if (xmlNode2 != null && int.TryParse(xmlNode2.InnerText, out int result2))
    {
      metadata.BatchSize = result2;
    }
    XmlNode xmlNode3 = doc.SelectSingleNode("//response/metadata/recordCount");
    if (xmlNode3 != null && int.TryParse(xmlNode3.InnerText, out int result3))
    {
      metadata.RecordCount = result3;
    }
    XmlNode xmlNode4 = doc.SelectSingleNode("//response/metadata/error");
    if (xmlNode4 != null)
    {
      // InnerText undoes the entity escaping applied at 135, so the original message text comes
      // back.
      metadata.Error = xmlNode4.InnerText;
    }
    string dataContent;
    dataContent = string.Empty;
    XmlNode xmlNode5 = doc.SelectSingleNode("//response/data");
    if (xmlNode5 != null)
    {
      // InnerXml returns the markup inside <data>, the same kind of fragment that BuildXmlResponse
      // inserted.
      dataContent = xmlNode5.InnerXml;
    }
    return new QlmParsedResponse
    {
      Metadata = metadata,
      DataContent = dataContent
    };
  }

  /// <summary>Parses a JSON response back into a structured object.</summary>
  public static QlmParsedResponse ParseJsonResponse(string json)
  {
    if (string.IsNullOrEmpty(json))
    {
      return new QlmParsedResponse
      {
        Metadata = new LicenseResponseMetadata
        {
          Error = "Empty response"
        },
        DataContent = string.Empty
      };
    }
    GetLicensesJsonResponse response;
    // Malformed JSON throws a JsonException here; the literal "null" yields a null response, which
    // the checks below turn into default metadata and empty data.
    response = JsonSerializer.Deserialize<GetLicensesJsonResponse>(json);
    LicenseResponseMetadata metadata;
    metadata = new LicenseResponseMetadata();
    if (response?.Metadata != null)
    {
      metadata.NextOffset = response.Metadata.NextOffset;
      metadata.BatchSize = response.Metadata.BatchSize;
      metadata.RecordCount = response.Metadata.RecordCount;
      metadata.Error = response.Metadata.Error;
    }
    string dataContent;
    dataContent = string.Empty;
    if (response != null && response.Data != null)
    {
      // A JsonElement keeps the data's original JSON text; any other value is serialized again so
      // DataContent is always a JSON string.
      if (response.Data is JsonElement element)
      {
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

  /// <summary>Parses a response that could be either JSON or XML.</summary>
  public static QlmParsedResponse ParseResponse(string response)
  {
    if (string.IsNullOrEmpty(response))
    {
      return new QlmParsedResponse
      {
        Metadata = new LicenseResponseMetadata
        {
          Error = "Empty response"
        },
        DataContent = string.Empty
      };
    }
    // Leading whitespace is ignored, and only a '<' selects XML; everything else, including text
    // that is neither format, goes to the JSON parser.
    if (response.TrimStart().StartsWith("<", StringComparison.Ordinal))
    {
      return ParseXmlResponse(response);
    }
    return ParseJsonResponse(response);
  }

  /// <summary>Represents a parsed Qlm response with metadata and data content.</summary>
  public class QlmParsedResponse
  {
    /// <summary>Gets or sets the pagination metadata.</summary>
    /// <value>The metadata.</value>
    public LicenseResponseMetadata Metadata { get; set; }

    /// <summary>Gets or sets the data content as a raw string (JSON array or XML fragment).</summary>
    /// <value>The data content.</value>
    public string DataContent { get; set; }
  }
}
