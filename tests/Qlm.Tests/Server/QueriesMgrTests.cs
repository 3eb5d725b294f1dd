using System;
using QlmServerHelper;
using QlmServerUtils;
using Xunit;

namespace Qlm.Tests.Server
{
    [Collection("ZallaTraEngine")]
    public class QueriesMgrTests
    {
        // The saved queries that the management tools and the agent's scheduled tasks run: IsQueriesMgr loads them from
        // the Queries table on MariaDB, and formats a condition in the syntax of the database engine it is set to.
        [Fact]
        public void SavedQueryIsLoadedAndConditionsFormattedForMySql()
        {
            ServerDb.LoadSchema(odbc: true);
            string name = "Revoked keys " + Guid.NewGuid().ToString("N").Substring(0, 8);
            ServerDb.Scalar("INSERT INTO Queries (queryName, tableName, sqlStatement, tooltip, favorite, `separator`, image, visibleToUserGroups, localizedCaptions) " +
                "VALUES (@n, 'LicenseKeys', 'Revoked = 1', 'Lists revoked keys', 1, 0, '', '', '')", ("@n", name));

            var mgr = new IsQueriesMgr(new QlmContext(ServerDb.OdbcConnectionString));
            Assert.True(mgr.LoadQueriesFromDb(out string error), error);
            IsQuery query = mgr.GetQuery(name);
            Assert.NotNull(query);
            Assert.Equal("Revoked = 1", query.Sql);

            mgr.InitializeSqlSettings("MySql");
            Assert.Equal(" Revoked = 1", mgr.FormatSql("System.Boolean", "Revoked", "=", "true"));
            Assert.Equal(" Email like '%o''brien%'", mgr.FormatSql("System.String", "Email", "like", "o'brien"));
        }

        // The repair of saved searches (RepairQueries) gives a column name its declared casing where it stands as a name,
        // and leaves a literal value that holds the same word (every occurrence was replaced: 'ann@Email.example').
        [Fact]
        public void SearchCasingFixLeavesLiteralValues()
        {
            var query = new IsQuery("By mail", "qryLicenseInfo", "email = 'ann@email.example'", "", false, false, "", "", "");
            Assert.True(new IsQueriesMgr().FixSearchCasing(query, new System.Collections.Hashtable { ["email"] = "Email" }));
            Assert.Equal("Email = 'ann@email.example'", query.Sql);
        }

        // The server's sqlSyntax setting "msaccess" (the value its Access branches compare with) selects the Access
        // syntax of the SQL the server builds; every value selected Sql.
        [Fact]
        public void MsAccessSyntaxSettingSelectsAccessSyntax()
        {
            var kept = ZallaTra.ZallaTraFactory.Syntax;
            try
            {
                ZallaTra.ZallaTraFactory.InitializeSyntax("msaccess");
                Assert.Equal(ZallaTra.ZallaTraFactory.SqlSyntax.MsAccess, ZallaTra.ZallaTraFactory.Syntax);
            }
            finally
            {
                ZallaTra.ZallaTraFactory.InitializeSyntax(kept == ZallaTra.ZallaTraFactory.SqlSyntax.MsAccess ? "msaccess" : "Sql");
            }
        }
    }
}
