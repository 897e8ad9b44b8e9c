using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using RenlaTo.Platform.SDK.Api.General;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.StandIn;
using Xunit;

namespace RenlaTo.Platform.SDK.Tests;

/// <summary>
/// One stand-in for all tests, on a free port of 127.0.0.1. The tests run one at a time, since
/// some change the stand-in's token lifetime.
/// </summary>
public class StandInFixture : IAsyncLifetime
{
    public const string UserName = "admin";
    public const string Password = "Admin-Passw0rd";

    public StandInServer Server { get; private set; }

    public string Url { get; private set; }

    public async Task InitializeAsync()
    {
        Server = StandInServer.Create("--urls", "http://127.0.0.1:0");
        Url = await Server.StartAsync();
    }

    public Task DisposeAsync() => Server.App.StopAsync();

    /// <summary>
    /// A new empty folder of the test's own.
    /// </summary>
    public static string NewFolder() => Directory.CreateTempSubdirectory("renlato-").FullName;

    /// <summary>
    /// Writes a file of this name into a new folder of its own and returns its path.
    /// </summary>
    public static string TempFile(string name, byte[] bytes)
    {
        var path = Path.Combine(NewFolder(), name);
        File.WriteAllBytes(path, bytes);
        return path;
    }

    /// <summary>
    /// A server of the test's own on a free port of 127.0.0.1 that answers every request with
    /// this JSON body and sets these cookies, each in a Set-Cookie header of its own.
    /// </summary>
    public static async Task<WebApplication> Answering(string body, params string[] cookies)
    {
        var builder = WebApplication.CreateBuilder(new[] { "--urls", "http://127.0.0.1:0" });
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var app = builder.Build();
        app.Run(context =>
        {
            foreach (var cookie in cookies)
                context.Response.Headers.Append("Set-Cookie", cookie);
            context.Response.ContentType = "application/json";
            return context.Response.WriteAsync(body);
        });
        await app.StartAsync();
        return app;
    }

    /// <summary>
    /// Signs the seeded user in anew, so the test has a session of its own.
    /// </summary>
    public UserInfo SignIn()
    {
        var result = new AuthApi(Url, null, true, null)
            .GetEnterpriseToken("1", new Login { UserName = UserName, Password = Password }).Result.Data;
        return new UserInfo
        {
            ServerUrl = Url,
            LighthouseUrl = Url,
            HeartbeatUrl = Url,
            ApiVersion = "1",
            Token = result.Token,
            RefreshToken = result.RefreshToken
        };
    }
}

[CollectionDefinition(nameof(StandInCollection), DisableParallelization = true)]
public class StandInCollection : ICollectionFixture<StandInFixture>
{
}
