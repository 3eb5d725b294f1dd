using System;
using Xunit;

namespace Qlm.Tests.Part002
{
    public class UpdateSqlFilterTests
    {
        // The server's UPDATE builder (ZallaTra.WelteVik, as UpdateUserEx4 fills it): a filter whose value is missing
        // (the customer's previous e-mail not sent) was dropped in silence, so the UPDATE changed every customer.
        [Fact]
        public void AMissingFilterValueIsNotDropped()
        {
            var build = new ZallaTra.WelteVik(ZallaTra.ZallaTraFactory.SqlSyntax.Sql);
            build.AddEntry("Email", "new@example.com", ZallaTra.WelteVik.SqlType.SqlNVarChar, false);
            Assert.ThrowsAny<Exception>(() => build.AddWhereEntry("Email", null, string.Empty, ZallaTra.WelteVik.SqlType.SqlNVarChar, false, "="));
        }
    }
}
