// Written for part 002: QlmLicenseServiceRest.GetDbInfo, which the server's operations (QlmLicenseService .Downloads, .ServerInfo, .ExtensionLicenses,
// .PortalLicenses, .EventCleanup, .Archiving, .InstallHelpers; QlmLicenseServiceRest .ServerSettings, Global.asax.cs) call and no file holds, written from their calls: the server's
// DbInfo row (its licence keys, logging level, versions) read from the request's database.
using QlmServerHelper;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        /// <summary>The DbInfo row of the request's database, or null when the table holds none.</summary>
        public static CalneLio.DbInfoDs.DbInfoRow GetDbInfo(QlmContext qlmContext)
        {
            var adapter = new CalneLio.DbInfoDsTableAdapters.DbInfoTableAdapter();
            if (qlmContext != null && !string.IsNullOrEmpty(qlmContext.ConnectionString))
                adapter.Connection.ConnectionString = qlmContext.ConnectionString;
            CalneLio.DbInfoDs.DbInfoDataTable table = adapter.GetData();
            return table.Rows.Count > 0 ? table[0] : null;
        }
    }
}
