using RenlaTo.Platform.SDK.Api.General;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.HelperMethods.General;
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
        Assert.Equal(401, (await Assert.ThrowsAsync<ApiException>(() => ServerInfoWith(userInfo.Token))).ErrorCode);
    }

    [Fact]
    public async Task CloudSignInAndRefresh()
    {
        var cloud = (await new AuthApi(_fixture.Url, null, true, null).GetCloudToken(_fixture.Url, "admin", StandInFixture.Password)).Data;
        Assert.Equal("admin", (await ServerInfoWith(cloud.AccessToken)).Data.UserName);

        var refreshed = (await new AuthApi(_fixture.Url, null, true, null).RefreshCloudToken(_fixture.Url, cloud.RefreshToken)).Data;
        Assert.Equal("admin", (await ServerInfoWith(refreshed.Token)).Data.UserName);
        await Assert.ThrowsAsync<ApiException>(() => new AuthApi(_fixture.Url, null, true, null).RefreshCloudToken(_fixture.Url, cloud.RefreshToken));

        var userInfo = new UserInfo { LoginUrl = _fixture.Url, Token = refreshed.Token, RefreshToken = refreshed.RefreshToken };
        AuthManager.Instance.GetAuthMethods(userInfo, true).RefreshToken(userInfo);
        Assert.NotEqual(refreshed.Token, userInfo.Token);
        Assert.Equal("admin", (await ServerInfoWith(userInfo.Token)).Data.UserName);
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
        state.TokenLifetime = TimeSpan.Zero;
        try
        {
            var userInfo = _fixture.SignIn();
            var before = state.Requests.Count(r => r.Contains("GetQueueByName"));

            var failure = Assert.Throws<InvalidOperationException>(() => QueueMethods.GetQueueByName(userInfo, "Any-Queue"));

            Assert.Contains("QueuesApi.GetQueueByName", failure.Message);
            Assert.Equal(3, state.Requests.Count(r => r.Contains("GetQueueByName")) - before);
        }
        finally
        {
            state.TokenLifetime = TimeSpan.FromHours(1);
        }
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
