/*
 * Empty request type with no fields or properties to set.
 */
namespace QlmWebService.Model.SOAP
{
  public class ValidateDbConnectionRequest
  {
  }
}
