/*
 * Smallest activation request: eEmail, pcid, and the product ID with major and minor version, as
 * get/set properties with no checks; unset numbers read as 0.
 */
namespace QlmWebService.Model.SOAP
{
  public class ActivateKeyByEmailRequest
  {
    private string _eEmail;
    private string _pcid;
    private int _productID;
    private int _majorVersion;
    private int _minorVersion;

    /// <summary>
    /// eEmail is stored and returned exactly as set, and is null when never assigned.
    /// </summary>
    public string eEmail
    {
      get { return _eEmail; }
      set { _eEmail = value; }
    }
    public string pcid
    {
      get { return _pcid; }
      set { _pcid = value; }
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
  }
}
