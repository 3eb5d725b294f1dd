/*
 * Bundles the parameters eTable, filter and maxRecords as plain properties with no checks.
 */
using System.ServiceModel;

namespace QlmWebService.Model.SOAP
{
    public class GetTableDataForBackupRequest
    {
        private string _eTable;
        private string _filter;
        private int _maxRecords;


        public string eTable
        {
            get { return this._eTable; }
            set { this._eTable = value; }
        }

        public string filter
        {
            get { return this._filter; }
            set { this._filter = value; }
        }

        /// <summary>
        /// maxRecords is an int that defaults to 0. The setter only copies the value, so it also
        /// accepts negative numbers.
        /// </summary>
        public int maxRecords
        {
            get { return this._maxRecords; }
            set { this._maxRecords = value; }
        }
    }
}
