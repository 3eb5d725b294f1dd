/*
 * Has no members at all, so an instance carries no request data.
 */
using System.ServiceModel;

namespace QlmWebService.Model.SOAP
{
    public class GetServerInfoRequest
    {
    }
}
