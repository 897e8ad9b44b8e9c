// Part of the stand-in for the platform's services: sign-in, enterprise and cloud, and the
// service registrations.
using RenlaTo.Platform.SDK.Model.General.Auth;

namespace RenlaTo.Platform.StandIn;

public static class AuthRoutes
{
    public static void Map(RouteGroupBuilder open, RouteGroupBuilder signedIn, State state)
    {
        open.MapGet("/Auth/Ping", () => Results.Text("Pong"));

        open.MapPost("/Auth/token", async (HttpRequest request) =>
        {
            var user = state.UserOf(await Http.Body<Login>(request));
            if (user == null)
                return Results.StatusCode(401);
            var session = state.Issue(user);
            return Http.Json(new LocalAuthTokenResultViewModel
            {
                PersonId = user.PersonId,
                Email = user.Email,
                Username = user.UserName,
                Token = session.Token,
                RefreshToken = session.RefreshToken,
                MyOrganizations = Http.Convert<List<MyOrganization>>(user.Organizations)
            });
        });

        open.MapPost("/Auth/Refresh", async (HttpRequest request) =>
        {
            var pair = await Http.Body<RefreshModel>(request);
            var session = state.Refresh(pair?.RefreshToken, pair?.Token ?? "");
            return session == null ? Results.StatusCode(401) : Http.Json(new { jwt = session.Token, refreshToken = session.RefreshToken });
        });

        open.MapPost("/auth/machine/token", async (HttpRequest request) =>
        {
            var user = state.UserOf(await Http.Body<Login>(request));
            return user == null ? Results.StatusCode(401) : CloudTokens(state.Issue(user));
        });

        open.MapGet("/Auth/machine/RefreshToken/{refreshToken}", (string refreshToken) =>
        {
            var session = state.Refresh(refreshToken);
            return session == null ? Results.StatusCode(401) : CloudTokens(session);
        });

        open.MapGet("/ServiceRegistration", (HttpRequest request) => Http.Page(state.ServiceRegistrations, request));

        signedIn.MapGet("/Auth/GetUserInfo", (HttpRequest request) =>
        {
            var session = state.SessionOf(request);
            return Http.Json(new ServerInfo
            {
                PersonId = session.User.PersonId,
                Email = session.User.Email,
                UserName = session.User.UserName,
                Token = session.Token,
                MyOrganizations = session.User.Organizations
            });
        });
    }

    private static IResult CloudTokens(Session session) =>
        Http.Json(new AuthTokenViewModel { AccessToken = session.Token, RefreshToken = session.RefreshToken });
}
