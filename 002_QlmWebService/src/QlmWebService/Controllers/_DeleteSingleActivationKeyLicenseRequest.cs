/*
 * Inherits every member of _DeleteMultipleActivationsKeyLicenseRequest and declares none of its
 * own.
 */
namespace QlmWebService.Controllers
{
    public class _DeleteSingleActivationKeyLicenseRequest : _DeleteMultipleActivationsKeyLicenseRequest
    {
    }
}
