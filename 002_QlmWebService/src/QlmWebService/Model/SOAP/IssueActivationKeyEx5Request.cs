/*
 * Request holder for issuing activation keys: the customer eEmail, the product and version, how
 * many keys, seats and floating seats, maintenance and license expiry, flags for generic and
 * multiple-activation keys, order details, license model and product properties. Twenty values are
 * wrapped as get/set properties with no checks, and features alone is a public int array field
 * with no property around it. No value is derived or cross-checked, so a caller may send
 * expiryDate together with expiryDuration, or a numKeysToIssue of 0, and this class keeps them as
 * sent.
 */
namespace QlmWebService.Model.SOAP
{
  using System;

  public class IssueActivationKeyEx5Request
  {
    private string _eEmail;
    private int _productId;
    private int _majorVersion;
    private int _minorVersion;
    private int _numKeysToIssue;
    private int _numSeats;
    private int _numFloatingSeats;
    /// <summary>
    /// DateTime is a value type, so an unset date reads as DateTime.MinValue and never as null;
    /// there is no separate no-date state.
    /// </summary>
    private DateTime _maintenancePlanExpiryDate;
    private bool _generic;
    private bool _multipleActivationsKey;
    private string _qlmVersion;
    /// <summary>
    /// features is a public field, so XmlSerializer includes it just like the properties. It is
    /// null until assigned, and an empty array is a different value from null.
    /// </summary>
    public int[] features;
    private string _userData1;
    private string _affiliateID;
    private DateTime _expiryDate;
    private int _expiryDuration;
    private string _orderID;
    private int _orderStatus;
    private string _comment;
    private int _licenseModel;
    private string _productProperties;

    public string eEmail
    {
      get { return _eEmail; }
      set { _eEmail = value; }
    }
    /// <summary>
    /// Spelled productId here, while the other requests use productID; XML element names are
    /// case-sensitive, so a name-based serializer treats the two as different elements.
    /// </summary>
    public int productId
    {
      get { return _productId; }
      set { _productId = value; }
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
    public int numKeysToIssue
    {
      get { return _numKeysToIssue; }
      set { _numKeysToIssue = value; }
    }
    public int numSeats
    {
      get { return _numSeats; }
      set { _numSeats = value; }
    }
    public int numFloatingSeats
    {
      get { return _numFloatingSeats; }
      set { _numFloatingSeats = value; }
    }
    public DateTime maintenancePlanExpiryDate
    {
      get { return _maintenancePlanExpiryDate; }
      set { _maintenancePlanExpiryDate = value; }
    }
    public bool generic
    {
      get { return _generic; }
      set { _generic = value; }
    }
    public bool multipleActivationsKey
    {
      get { return _multipleActivationsKey; }
      set { _multipleActivationsKey = value; }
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
    public DateTime expiryDate
    {
      get { return _expiryDate; }
      set { _expiryDate = value; }
    }
    /// <summary>
    /// expiryDuration is a bare int, and this class fixes no unit for it.
    /// </summary>
    public int expiryDuration
    {
      get { return _expiryDuration; }
      set { _expiryDuration = value; }
    }
    public string orderID
    {
      get { return _orderID; }
      set { _orderID = value; }
    }
    public int orderStatus
    {
      get { return _orderStatus; }
      set { _orderStatus = value; }
    }
    public string comment
    {
      get { return _comment; }
      set { _comment = value; }
    }
    public int licenseModel
    {
      get { return _licenseModel; }
      set { _licenseModel = value; }
    }
    public string productProperties
    {
      get { return _productProperties; }
      set { _productProperties = value; }
    }
  }
}
