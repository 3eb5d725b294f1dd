/*
 * An empty class with no explicit base, so it derives directly from object.
 */
namespace QlmWebService.Model.SOAP
{
    public class CancelMaintenancePlanResponse
    {
    }
}
