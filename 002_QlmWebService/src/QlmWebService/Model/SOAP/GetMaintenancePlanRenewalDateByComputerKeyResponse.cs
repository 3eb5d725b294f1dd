/*
 * Extends XmlResponse with a maintenance renewal DateTime; because DateTime is a value type, it
 * reads DateTime.MinValue until it is assigned.
 */
using System;

namespace QlmWebService.Model.SOAP
{
  public class GetMaintenancePlanRenewalDateByComputerKeyResponse : XmlResponse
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
