namespace QlmWebService.Model.SOAP
{
  using System;
  using System.CodeDom.Compiler;
  using System.Xml.Serialization;

  /// <summary>
  /// Adds a subscription expiry DateTime to XmlResponse; being a struct, it reads DateTime.MinValue
  /// rather than null when never assigned.
  /// </summary>
  public class GetSubscriptionExpiryDateResponse : XmlResponse
  {
    private DateTime _subscriptionExpiryDate;

    public DateTime subscriptionExpiryDate
    {
      get
      {
        return _subscriptionExpiryDate;
      }
      set
      {
        _subscriptionExpiryDate = value;
      }
    }
  }
}
