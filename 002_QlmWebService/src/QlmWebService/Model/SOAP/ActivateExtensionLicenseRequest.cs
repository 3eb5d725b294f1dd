/*
 * Plain request holder for activating an extension license: six values, each a private field
 * behind a public get/set property with no checks, so unset strings stay null and unset numbers
 * stay 0.
 */
namespace QlmWebService.Model.SOAP
{
  public class ActivateExtensionLicenseRequest
  {
    private string _eLicenseKey;
    private string _extensionName;
    private int _productID;
    private int _majorVersion;
    private int _minorVersion;
    private string _publicKey;

    /// <summary>
    /// Property names are lowerCamel; a serializer that uses member names, such as XmlSerializer,
    /// writes them as element names, so renaming one changes what goes over the wire.
    /// </summary>
    public string eLicenseKey
    {
      get { return _eLicenseKey; }
      set { _eLicenseKey = value; }
    }
    public string extensionName
    {
      get { return _extensionName; }
      set { _extensionName = value; }
    }
    public int productID
    {
      get { return _productID; }
      set { _productID = value; }
    }
    public int majorVersion
    {
      get { return _majorVersion; }
      set { _majorVersion = value; }
    }
    public int minorVersion
    {
      get { return _minorVersion; }
      set { _minorVersion = value; }
    }
    public string publicKey
    {
      get { return _publicKey; }
      set { _publicKey = value; }
    }
  }
}
