using System;
using QlmServerHelper;
using QlmServerUtils;
using Xunit;
using static QlmServerUtils.QlmAuthorizationCodeMgr;

namespace Qlm.Tests.Server
{
    [Collection("ZallaTraEngine")]
    public class AuthorizationCodeMgrTests
    {
        // Two-step activation: an authorization code sent by e-mail or SMS gives back its activation key while it is
        // valid; an expired code, or one past its failed attempts, is refused and removed.
        [Fact]
        public void CodeGivesItsKeyUntilItExpiresOrFailsTooOften()
        {
            ServerDb.LoadSchema(odbc: true);
            string id = Guid.NewGuid().ToString("N").Substring(0, 10);
            const string insert = "INSERT INTO AuthTempCodes (AuthCode, ActivationKey, ExpiryDate, FailedAttempts) VALUES (@c, @k, @d, @f)";
            ServerDb.Scalar(insert, ("@c", "ok" + id), ("@k", "AK-" + id), ("@d", DateTime.UtcNow.AddMinutes(10)), ("@f", 0));
            ServerDb.Scalar(insert, ("@c", "old" + id), ("@k", "AK-" + id), ("@d", DateTime.UtcNow.AddMinutes(-10)), ("@f", 0));
            ServerDb.Scalar(insert, ("@c", "bad" + id), ("@k", "AK-" + id), ("@d", DateTime.UtcNow.AddMinutes(10)), ("@f", 6));
            var mgr = new QlmAuthorizationCodeMgr(new QlmContext(ServerDb.OdbcConnectionString), 5, 3);

            Assert.Equal(EAuthorizationCodeResult.Expired, mgr.GetActivationKey("old" + id, out _, out _));
            Assert.Equal(EAuthorizationCodeResult.TooManyFailedAttempts, mgr.GetActivationKey("bad" + id, out _, out _));
            Assert.Equal(EAuthorizationCodeResult.Success, mgr.GetActivationKey("ok" + id, out string key, out _));
            Assert.Equal("AK-" + id, key);
            Assert.Equal(0L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM AuthTempCodes WHERE AuthCode IN (@a, @b)", ("@a", "old" + id), ("@b", "bad" + id))));
        }
    }
}
