/*
 * SOAP header data: culture name, user, password and an optional UTC offset.
 */
namespace SOAP.Model
{
    public class QlmSoapHeader
    {
        public string CultureName { get; set; }

        public string User { get; set; }

        public string Password { get; set; }
        public int? UtcOffset { get; set; }
    }
}
