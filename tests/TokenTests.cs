using RenlaTo.Platform.SDK.Api.General;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.HelperMethods.Server;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Server.Queues;
using Xunit;

namespace RenlaTo.Platform.SDK.Tests;

[Collection(nameof(StandInCollection))]
public class TokenTests
{
    private readonly StandInFixture _fixture;

    public TokenTests(StandInFixture fixture)
    {
        _fixture = fixture;
    }

    private Task<ApiResponse<ServerInfo>> ServerInfoWith(string token) =>
        new AuthApi(_fixture.Url, null, true, null).GetServerInfo(new UserInfo { ApiVersion = "1", Token = token });

    [Fact]
    public async Task EnterpriseRefreshRetiresTheOldToken()
    {
        var userInfo = _fixture.SignIn();

        var refreshed = (await new AuthApi(_fixture.Url, null, true, null).RefreshEnterpriseToken("1",
            new RefreshModel { Token = userInfo.Token, RefreshToken = userInfo.RefreshToken })).Data;

        Assert.NotEqual(userInfo.Token, refreshed.Token);
        Assert.Equal("admin", (await ServerInfoWith(refreshed.Token)).Data.UserName);
        // The old token must now get 401, so a refresh retires the token it replaces.
        Assert.Equal(401, (await Assert.ThrowsAsync<ApiException>(() => ServerInfoWith(userInfo.Token))).ErrorCode);

        // This server answers every request with this body, and the assert shows that the refresh
        // maps the "jwt" field to Token; await using stops the server when the test ends.
        await using var server = await StandInFixture.Answering("{\"jwt\": \"new-token\", \"refreshToken\": \"new-refresh\"}");
        Assert.Equal("new-token", (await new AuthApi(server.Urls.First(), null, true, null).RefreshEnterpriseToken("1")).Data.Token);
    }

    [Fact]
    public async Task CloudSignInAndRefresh()
    {
        var cloud = (await new AuthApi(_fixture.Url, null, true, null).GetCloudToken(_fixture.Url, "admin", StandInFixture.Password)).Data;
        Assert.Equal("admin", (await ServerInfoWith(cloud.AccessToken)).Data.UserName);

        var refreshed = (await new AuthApi(_fixture.Url, null, true, null).RefreshCloudToken(_fixture.Url, cloud.RefreshToken)).Data;
        Assert.Equal("admin", (await ServerInfoWith(refreshed.Token)).Data.UserName);
        // Reusing a refresh token that has already been spent must throw.
        await Assert.ThrowsAsync<ApiException>(() => new AuthApi(_fixture.Url, null, true, null).RefreshCloudToken(_fixture.Url, cloud.RefreshToken));

    }

    [Fact]
    public async Task HelperRefreshesACloudSignInAtTheLoginUrl()
    {
        var cloud = (await new AuthApi(_fixture.Url, null, true, null).GetCloudToken(_fixture.Url, "admin", StandInFixture.Password)).Data;
        var userInfo = new UserInfo { ServerUrl = _fixture.Url, LoginUrl = _fixture.Url, ApiVersion = "1", Token = cloud.AccessToken, RefreshToken = cloud.RefreshToken };
        var state = _fixture.Server.State;
        // An expired access token makes the helper refresh before it retries.
        state.Expire(cloud.AccessToken);
        var before = state.Requests.Count;

        Assert.Equal("Cloud-Queue", QueueMethods.CreateQueue(userInfo, new Queue { Name = "Cloud-Queue" }).Name);

        var requests = state.Requests.Skip(before).ToList();
        // Exactly one cloud machine refresh and no enterprise refresh is expected, and
        // userInfo.Token must change afterwards, so the helper writes the new token back into the
        // caller's object.
        Assert.Single(requests, r => r.StartsWith("GET /api/v1/Auth/machine/RefreshToken/"));
        Assert.DoesNotContain(requests, r => r.EndsWith("/Auth/Refresh"));
        Assert.NotEqual(cloud.AccessToken, userInfo.Token);
    }

    [Fact]
    public void HelperRefreshesAnExpiredTokenAndRetries()
    {
        var userInfo = _fixture.SignIn();
        QueueMethods.CreateQueue(userInfo, new Queue { Name = "Refresh-Queue" });
        var expired = userInfo.Token;
        _fixture.Server.State.Expire(expired);

        var queue = QueueMethods.GetQueueByName(userInfo, "Refresh-Queue");

        Assert.Equal("Refresh-Queue", queue.Name);
        Assert.NotEqual(expired, userInfo.Token);
    }

    [Fact]
    public void HelperGivesUpAfterThreeRefusedRequests()
    {
        var state = _fixture.Server.State;
        // With a lifetime of zero, every token issued is already expired, refreshed ones included,
        // so each retry is refused too; the finally block restores one hour so later tests get
        // usable tokens.
        state.TokenLifetime = TimeSpan.Zero;
        try
        {
            var userInfo = _fixture.SignIn();
            var before = state.Requests.Count(r => r.Contains("GetQueueByName"));

            var failure = Assert.Throws<InvalidOperationException>(() => QueueMethods.GetQueueByName(userInfo, "Any-Queue"));

            Assert.Equal("Error calling GetQueueByName: 401 Unauthorized", failure.Message);
            // The helper gives up after exactly three refused GetQueueByName requests.
            Assert.Equal(3, state.Requests.Count(r => r.Contains("GetQueueByName")) - before);
        }
        finally
        {
            state.TokenLifetime = TimeSpan.FromHours(1);
        }
    }

    [Fact]
    public void HelperWhoseRefreshIsRefusedNamesTheRefreshCall()
    {
        var userInfo = _fixture.SignIn();
        _fixture.Server.State.Expire(userInfo.Token);
        userInfo.RefreshToken = "spent";

        var failure = Assert.Throws<InvalidOperationException>(() => QueueMethods.GetQueueByName(userInfo, "Any-Queue"));

        Assert.StartsWith("Exception when calling AuthApi.RefreshEnterpriseToken: Error calling EnterpriseRefreshToken:", failure.Message);
    }

    [Fact]
    public async Task ServiceRegistrationsOfOneEnvironmentOnly()
    {
        Environment.SetEnvironmentVariable("RENLATO_SERVICE_REGISTRATION_URL", _fixture.Url);
        try
        {
            var authApi = new AuthApi(_fixture.Url, null, true, null);

            var dev = (await authApi.GetServiceRegistration("dev")).Data;
            var lab = (await authApi.GetServiceRegistration("customer's lab")).Data;

            // The names are sorted so the order of the reply does not matter, and every entry must
            // belong to dev.
            Assert.Equal(new[] { "Lighthouse", "Server" }, dev.Select(r => r.Name).OrderBy(n => n));
            Assert.All(dev, r => Assert.Equal("dev", r.Environment));
            Assert.Equal("https://server.lab.renlato.example", Assert.Single(lab).ServiceBaseUri);
        }
        finally
        {
            Environment.SetEnvironmentVariable("RENLATO_SERVICE_REGISTRATION_URL", null);
        }
    }
}
