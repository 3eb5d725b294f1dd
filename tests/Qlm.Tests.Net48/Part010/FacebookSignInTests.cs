using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Qlm.Tests.Server;
using Xunit;

// Part 010, job 5: sign in with Facebook. The sign-in's user lookup (EvveVex.Facebook.FacebookAuth.GetUserDetails)
// reads the user from the Graph API through the Facebook SDK stand-in (stubs/Facebook), pointed here at a small
// Graph answer served on this machine; when the Graph API cannot be reached the sign-in gets no user.
[Collection("FacebookGraphUrl")]
public class FacebookSignInTests
{
    [Fact]
    public void UserLookupReadsTheSignedInUserFromTheGraph()
    {
        int port = OnThisMachine.FreePort();
        var server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        string query = null;
        Task serving = Task.Run(() =>
        {
            HttpListenerContext context = server.GetContext();
            query = context.Request.Url.PathAndQuery;
            byte[] body = Encoding.UTF8.GetBytes("{\"id\":\"1001\",\"email\":\"ann@example.org\",\"first_name\":\"Ann\",\"last_name\":\"Lee\"}");
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        });
        Environment.SetEnvironmentVariable("FACEBOOK_GRAPH_URL", "http://127.0.0.1:" + port + "/");
        try
        {
            var user = EvveVex.Facebook.FacebookAuth.GetUserDetails("token-1").Result;

            Assert.True(serving.Wait(10000));
            Assert.Equal("/me?fields=id,email,first_name,last_name&access_token=token-1", query);
            Assert.Equal("1001", user.UserId);
            Assert.Equal("ann@example.org", user.Email);
            Assert.Equal("Ann", user.FirstName);
            Assert.Equal("Lee", user.LastName);
        }
        finally
        {
            Environment.SetEnvironmentVariable("FACEBOOK_GRAPH_URL", null);
            server.Close();
        }
    }

    [Fact]
    public void UnreachableGraphGivesNoUser()
    {
        Environment.SetEnvironmentVariable("FACEBOOK_GRAPH_URL", "http://127.0.0.1:" + OnThisMachine.FreePort() + "/");
        try
        {
            var user = EvveVex.Facebook.FacebookAuth.GetUserDetails("token-1").Result;

            Assert.Null(user);
        }
        finally
        {
            Environment.SetEnvironmentVariable("FACEBOOK_GRAPH_URL", null);
        }
    }
}
