/*
 * Uses auto-properties rather than explicit backing fields: three strings and a historyTable flag
 * that is false by default.
 */
namespace QlmWebService.Controllers
{
    public class _GetLicenseInfoRequest
    {
        public string fieldName { get; set; }

        public string fieldOperator { get; set; }

        public string fieldValue { get; set; }

        public bool historyTable { get; set; }
    }
}
