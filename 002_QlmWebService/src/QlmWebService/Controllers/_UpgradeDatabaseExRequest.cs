/*
 * Extends _UpgradeDatabaseRequest with an integer repairOptions, 0 unless set, so it carries both
 * qlmVersion and repairOptions.
 */
namespace QlmWebService.Controllers
{
    public class _UpgradeDatabaseExRequest : _UpgradeDatabaseRequest
    {
        private int repairOptionsField;

        public int repairOptions
        {
            get
            {
                return this.repairOptionsField;
            }
            set
            {
                this.repairOptionsField = value;
            }
        }
    }
}
