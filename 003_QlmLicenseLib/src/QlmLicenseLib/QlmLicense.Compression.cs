/*
 * Logs a mobile app session out through a license web service, and provides helpers for parsing
 * XML replies and for GZip compression. MobileAppLogout encrypts the user value and sends it by
 * REST when the availability check passes, otherwise through a generated service client. The
 * reply, or a handled WebException, then becomes a result string that a parser reads into a
 * license info object. The two Parse*Result methods read an error text and a typed value from an
 * XML reply and fall back to a default. The in-memory compress and decompress helpers share
 * CopyStream as their copy loop.
 */
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Xml;

namespace QlmLicenseLib;

public partial class QlmLicense
{
  /// <summary>
  /// Returns true when the parser accepts the reply. On false, errorCode is read from the parsed
  /// license info. Only WebException is caught, so any other exception reaches the caller.
  /// </summary>
  public bool MobileAppLogout(
    string webServiceUrl,
    string user,
    string deviceId,
    string sessionToken,
    out string errorMessage,
    out EServerErrorCode errorCode)
  {
    errorMessage = string.Empty;
    errorCode = EServerErrorCode.NoError;
    var aExceptionString = string.Empty;
    try
    {
      var passwordEncrypted = ValueEncryptor.Encrypt(this.wsUtils, user, EncryptionKeyProvider.GetKey(this.wsUtils), this.encryptionEncoding);
      // The availability check chooses the transport: true calls REST at the resolved endpoint,
      // false builds a client with a freshly created binding.
      if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
      {
        aExceptionString = MobileAppLogoutRest(ServiceEndpointResolver.Resolve(this, webServiceUrl), passwordEncrypted, deviceId, sessionToken);
      }
      else
      {
        var service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), this.enableSoapExtension);
        aExceptionString = ServiceResultConverter.ToResultString(service.MobileAppLogout(passwordEncrypted, deviceId, sessionToken));
      }
    }
    catch (WebException ex)
    {
      // Turning a WebException into a result string means the parse below still runs and reports
      // the failure through errorMessage.
      aExceptionString = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
    }
    ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
    var flag = LicenseInfoParser.Parse(this, aExceptionString, ref licenseInfo, ref errorMessage);
    if (!flag)
      errorCode = LicenseErrorReader.GetErrorCode(licenseInfo);
    return flag;
  }

  /// <summary>
  /// Returns defaultValue when results is null, the XML fails to load, the outer node is missing,
  /// or the tag text is not a boolean. Every exception is swallowed. errorMsg stays empty unless
  /// the error child node exists.
  /// </summary>
  protected bool ParseBooleanResult(string results, string tag, bool defaultValue, out string errorMsg)
  {
    var booleanResult = defaultValue;
    errorMsg = string.Empty;
    try
    {
      if (results != null)
      {
        var doc = new XmlDocument();
        // A null resolver keeps LoadXml from fetching external resources such as DTDs.
        doc.XmlResolver = null;
        doc.LoadXml(results);
        if (doc.SelectSingleNode(ResourceStringLookup.Get(75174)) is XmlNode xmlNode2)
        {
          var xmlNode1 = xmlNode2.SelectSingleNode(ResourceStringLookup.Get(75186));
          if (xmlNode1 != null)
            errorMsg = xmlNode1.InnerText;
          if (bool.TryParse(xmlNode2.SelectSingleNode(tag)?.InnerText, out var result))
            booleanResult = result;
        }
      }
    }
    catch
    {
    }
    return booleanResult;
  }

  /// <summary>
  /// Works like ParseBooleanResult but with its own lookup paths and int.TryParse. For example, tag
  /// text "42" gives 42, while "abc" leaves defaultValue.
  /// </summary>
  protected int ParseIntResult(string results, string tag, int defaultValue, out string errorMsg)
  {
    var intResult = defaultValue;
    errorMsg = string.Empty;
    try
    {
      if (results != null)
      {
        var doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml(results);
        if (doc.SelectSingleNode(ResourceStringLookup.Get(75080)) is XmlNode xmlNode2)
        {
          var xmlNode1 = xmlNode2.SelectSingleNode(ResourceStringLookup.Get(75092));
          if (xmlNode1 != null)
            errorMsg = xmlNode1.InnerText;
          if (int.TryParse(xmlNode2.SelectSingleNode(tag)?.InnerText, out var result))
            intResult = result;
        }
      }
    }
    catch
    {
    }
    return intResult;
  }

  /// <summary>
  /// Reads 100-byte chunks at the running offset and doubles the buffer once fewer than 100 free
  /// bytes would remain. With a 256-byte buffer, 100 bytes read leaves it alone (200 &lt; 256), but
  /// 200 bytes read grows it to 512. Returns the byte count, which can be smaller than the resized
  /// buffer's length.
  /// </summary>
  private static int ReadDecompressedBytes(GZipStream stream, ref byte[] buffer)
  {
    var num = 0;
    var index = 0;
    var size = buffer.Length;
    int length;
    while ((length = stream.Read(buffer, num, 100)) != 0)
    {
      num += length;
      index += length;
      if (index + 100 < size)
        continue;
      size *= 2;
      Array.Resize(ref buffer, size);
    }
    return index;
  }

  private DataSet LoadDataSetFromXml(string aXmlFieldDefs)
  {
    var nameTable = new NameTable();
    var namespaceManager = new XmlNamespaceManager(nameTable);
    namespaceManager.AddNamespace(ResourceStringLookup.Get(75090), ResourceStringLookup.Get(75119));
    // The context carries the namespace manager, so the prefix registered above resolves while the
    // XML is read.
    var context = new XmlParserContext((XmlNameTable)null, namespaceManager, (string)null, XmlSpace.None);
    var reader = new XmlTextReader(aXmlFieldDefs, XmlNodeType.Document, context);
    reader.XmlResolver = null;
    var dataSet = new DataSet();
    dataSet.ReadXml(reader, XmlReadMode.Auto);
    return dataSet;
  }

  /// <summary>
  /// Reinterprets the bytes as UTF-16 code units in machine byte order, two bytes per char, so 4
  /// bytes yield a 2-char string.
  /// </summary>
  private string BytesToString(byte[] d)
  {
    var numArray = new char[d.Length / 2];
    Buffer.BlockCopy(d, 0, numArray, 0, d.Length);
    return new string(numArray);
  }

  private void CopyStream(Stream input, Stream output)
  {
    var buffer = new byte[4096];
    int length;
    while ((length = input.Read(buffer, 0, buffer.Length)) != 0)
      output.Write(buffer, 0, length);
  }

  private void DecompressFile(string aInputFileName, string aOutputFileName)
  {
    using (var fileStream1 = new FileStream(aInputFileName, FileMode.Open, FileAccess.Read))
    {
      using (var fileStream2 = new FileStream(aOutputFileName, FileMode.Create, FileAccess.Write))
      {
        // The using blocks close both files even when decompression throws. FileMode.Create
        // overwrites any existing output file.
        using (var gzipStream = new GZipStream(fileStream1, CompressionMode.Decompress))
          gzipStream.CopyTo(fileStream2);
      }
    }
  }

  private string DecompressToString(byte[] aCompressedData)
  {
    string str;
    using (var input = new MemoryStream(aCompressedData))
    {
      using (var memoryStream = new MemoryStream())
      {
        using (var gzipStream = new GZipStream(input, CompressionMode.Decompress))
          CopyStream(gzipStream, memoryStream);
        str = Base64Encoder.GetString(AppPathProvider.GetEncoding(), MemoryStreamReader.ReadBytes(memoryStream));
      }
    }
    return str;
  }

  private byte[] CompressToBytes(string strToBeCompressed)
  {
    var bytes = MessageHasher.GetBytes(AppPathProvider.GetEncoding(), strToBeCompressed);
    byte[] result;
    using (var input = new MemoryStream(bytes))
    {
      using (var memoryStream = new MemoryStream())
      {
        // Disposing the GZip stream writes the final block and footer, which must happen before
        // the compressed bytes are read out below.
        using (var gzipStream = new GZipStream(memoryStream, CompressionMode.Compress))
          CopyStream(input, gzipStream);
        result = MemoryStreamReader.ReadBytes(memoryStream);
      }
    }
    return result;
  }
}
