// The start of the portal web API (written: nothing in the part called AddQlmPortalApi).
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using QLMPortal.API;
using QLMPortal.API.Handlers;
using QLMPortal.API.Helpers;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddQlmPortalApi(builder.Configuration);
// The controllers open their own data context (qlmEntity), which reads its connection from here.
qlmEntity.Initialize(builder.Configuration);
// The typed adapters (server properties, products, event log, audit trail) open their connections through the
// process-wide db engine: the configured one, as QlmCustomerSiteApp.GetConnection selects it.
ZallaTra.ZallaTraFactory.Initialize(Settings.dbEngine);
ZallaTra.ZallaTraFactory.InitializeSyntax(Settings.sqlSyntax);

var app = builder.Build();
app.UseCors();
// Each request passes through the API's message handler (it sets the request's culture) on its way on.
app.Use(async (context, next) =>
{
    using var handler = new HttpMessageInvoker(new MessageHandler { InnerHandler = new NextHandler(next) });
    await handler.SendAsync(new HttpRequestMessage(), context.RequestAborted);
});
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
app.Run();

/// <summary>Hands a request that passed the message handler on to the rest of the pipeline.</summary>
class NextHandler(Func<Task> next) : HttpMessageHandler
{
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        await next();
        return new HttpResponseMessage(HttpStatusCode.OK);
    }
}

public partial class Program { }
