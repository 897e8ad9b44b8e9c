// Part of the stand-in for the platform's services: sign-in, enterprise and cloud.
using RenlaTo.Platform.SDK.Model.General.Auth;

namespace RenlaTo.Platform.StandIn;

public static class AuthRoutes
{
    public static void Map(RouteGroupBuilder open, RouteGroupBuilder signedIn, State state)
    {
        open.MapGet("/Auth/Ping", () => Results.Text("Pong"));

        open.MapPost("/Auth/token", async (HttpRequest request) =>
        {
            var login = await Http.Body<Login>(request);
            var user = state.Users.FirstOrDefault(u =>
                (string.Equals(u.UserName, login?.UserName, StringComparison.OrdinalIgnoreCase)
                 || string.Equals(u.Email, login?.UserName, StringComparison.OrdinalIgnoreCase))
                && u.Password == login.Password);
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
}
