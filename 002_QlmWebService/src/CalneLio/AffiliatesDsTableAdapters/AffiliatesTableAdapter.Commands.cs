// Written for part 002: the generated piece of AffiliatesTableAdapter that holds its connection and commands is missing (the
// Insert/Update/Delete pieces stand beside this file). The connection comes from ZallaTraFactory; the commands follow
// the parameters of those pieces (CalneLio/QlmTypedData.cs, QlmAdapterCommands). '?' parameters.
using System.Data.Common;
using ZallaTra;

namespace CalneLio.AffiliatesDsTableAdapters
{
    public partial class AffiliatesTableAdapter
    {
        private DbConnection connection;
        private DbDataAdapter adapter;
        private QlmTableAdapter query;

        public DbConnection Connection
        {
            get { return connection ??= ZallaTraFactory.CreateConnection(""); }
            set { connection = value; adapter = null; query = null; }
        }

        public bool ClearBeforeFill { get; set; } = true;

        protected internal DbDataAdapter Adapter => adapter ??= QlmAdapterCommands.CreateAdapter(GetType(), "Affiliates", "AffiliateID", Connection);

        private QlmTableAdapter Query => query ??= new QlmTableAdapter("Affiliates", "AffiliateID", false) { Connection = Connection };
    }
}
