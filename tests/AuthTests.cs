using RenlaTo.Platform.SDK.Api.General;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.General.Auth;
using Xunit;

namespace RenlaTo.Platform.SDK.Tests;

[Collection(nameof(StandInCollection))]
public class AuthTests
{
    private readonly StandInFixture _fixture;

    public AuthTests(StandInFixture fixture)
    {
        _fixture = fixture;
    }

    [Fact]
    public async Task EnterpriseSignInGivesTheSeededUsersServerInfo()
    {
        var authApi = new AuthApi(_fixture.Url, null, true, null);

        Assert.Equal(200, (await authApi.Ping("1")).StatusCode);
        var signIn = (await authApi.GetEnterpriseToken("1", new Login { UserName = "admin", Password = StandInFixture.Password })).Data;
        Assert.Equal("admin@renlato.example", signIn.Email);
        Assert.Equal("RenlaTo Demo", Assert.Single(signIn.MyOrganizations).Name);

        var userInfo = new UserInfo { ServerUrl = _fixture.Url, ApiVersion = "1", Token = signIn.Token };
        var serverInfo = (await new AuthApi(_fixture.Url, null, true, null).GetServerInfo(userInfo)).Data;
        Assert.Equal(signIn.PersonId, serverInfo.PersonId);
        Assert.Equal("admin", serverInfo.UserName);
        Assert.True(Assert.Single(serverInfo.MyOrganizations).IsAdministrator);

        await using var twoCookies = await StandInFixture.Answering("Pong", "a=1", "b=2");
        Assert.Equal("a=1,b=2", (await new AuthApi(twoCookies.Urls.First(), null, true, null).Ping("1")).Headers["Set-Cookie"]);
    }

    [Fact]
    public async Task WrongPasswordIsRefused()
    {
        var authApi = new AuthApi(_fixture.Url, null, true, null);

        var refused = await Assert.ThrowsAsync<ApiException>(() =>
            authApi.GetEnterpriseToken("1", new Login { UserName = "admin", Password = "wrong" }));

        Assert.Equal(401, refused.ErrorCode);
    }

    [Fact]
    public async Task RequestWithoutValidTokenArrivesAsApiException401()
    {
        var userInfo = new UserInfo { ServerUrl = _fixture.Url, ApiVersion = "1", Token = "not-a-token" };

        var refused = await Assert.ThrowsAsync<ApiException>(() => new AuthApi(_fixture.Url, null, true, null).GetServerInfo(userInfo));

        Assert.Equal(401, refused.ErrorCode);
        Assert.Equal("Error calling GetServerInfo: 401 Unauthorized", refused.Message);
    }
}
