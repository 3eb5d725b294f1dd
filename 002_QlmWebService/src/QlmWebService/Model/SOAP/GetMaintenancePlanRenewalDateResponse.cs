/*
 * Adds a maintenanceRenewalDate to XmlResponse; the field is a DateTime struct, so an unset value
 * reads as DateTime.MinValue rather than null.
 */
namespace QlmWebService.Model.SOAP
{
  using System;
  using System.CodeDom.Compiler;
  using System.Xml.Serialization;

  public class GetMaintenancePlanRenewalDateResponse : XmlResponse
  {
    private DateTime _maintenanceRenewalDate;

    public DateTime maintenanceRenewalDate
    {
      get
      {
        return _maintenanceRenewalDate;
      }
      set
      {
        _maintenanceRenewalDate = value;
      }
    }
  }
}
