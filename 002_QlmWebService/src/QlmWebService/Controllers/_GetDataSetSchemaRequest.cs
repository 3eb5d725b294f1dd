/*
 * Carries one string, eSql, held in eSqlField and returned unchanged by the getter.
 */
namespace QlmWebService.Controllers
{
    public class _GetDataSetSchemaRequest
    {
        private string eSqlField;

        public string eSql
        {
            get
            {
                return this.eSqlField;
            }
            set
            {
                this.eSqlField = value;
            }
        }
    }
}
