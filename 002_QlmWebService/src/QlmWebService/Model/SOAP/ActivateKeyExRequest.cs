/*
 * Request holder for activation by eActivationKey, with pcid, computer name, product and version
 * numbers, qlmVersion, userData1 and affiliateID. It has nine values and, unlike the
 * authorization-code requests, no computerType. Every property is a plain get/set over a private
 * field, so strings default to null and ints to 0.
 */
namespace QlmWebService.Model.SOAP
{
  public class ActivateKeyExRequest
  {
    private string _eActivationKey;
    private string _pcid;
    private string _computerName;
    private int _productID;
    private int _majorVersion;
    private int _minorVersion;
    private string _qlmVersion;
    private string _userData1;
    private string _affiliateID;

    /// <summary>
    /// eActivationKey is stored as given; no format or length check happens in this class.
    /// </summary>
    public string eActivationKey
    {
      get { return _eActivationKey; }
      set { _eActivationKey = value; }
    }
    public string pcid
    {
      get { return _pcid; }
      set { _pcid = value; }
    }
    public string computerName
    {
      get { return _computerName; }
      set { _computerName = value; }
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
    public string qlmVersion
    {
      get { return _qlmVersion; }
      set { _qlmVersion = value; }
    }
    public string userData1
    {
      get { return _userData1; }
      set { _userData1 = value; }
    }
    public string affiliateID
    {
      get { return _affiliateID; }
      set { _affiliateID = value; }
    }
  }
}
