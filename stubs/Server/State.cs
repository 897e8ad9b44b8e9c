// Part of the stand-in for the platform's services: its state, in memory and seeded from
// seed.json. Tests may read it and add to it.
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using RenlaTo.Platform.SDK.Model;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Server.Organizations;
using RenlaTo.Platform.SDK.Model.Server.Queues;

namespace RenlaTo.Platform.StandIn;

public class SeedUser
{
    public string UserName { get; set; }
    public string Email { get; set; }
    public string Password { get; set; }
    public Guid PersonId { get; set; }
    public List<OrganizationListing> Organizations { get; set; }
}

/// <summary>
/// A signed-in user's token and the refresh token that belongs with it.
/// </summary>
public class Session
{
    public SeedUser User { get; set; }
    public string Token { get; set; }
    public string RefreshToken { get; set; }
    public DateTime ExpiresOnUtc { get; set; }
}

public class State
{
    private readonly List<Session> _sessions = new();

    public List<SeedUser> Users { get; set; } = new();

    public List<ServiceRegistration> ServiceRegistrations { get; set; } = new();

    public List<Queue> Queues { get; } = new();

    /// <summary>
    /// Method and path of every request, in the order they came.
    /// </summary>
    public List<string> Requests { get; } = new();

    /// <summary>
    /// How long a token issued from now on is valid; zero issues tokens that are expired at once.
    /// </summary>
    public TimeSpan TokenLifetime { get; set; } = TimeSpan.FromHours(1);

    public static State FromSeed()
    {
        using var stream = typeof(State).Assembly.GetManifestResourceStream("seed.json");
        using var reader = new StreamReader(stream);
        var seed = JObject.Parse(reader.ReadToEnd());
        var state = new State();
        state.Users = seed["users"].ToObject<List<SeedUser>>();
        state.ServiceRegistrations = seed["serviceRegistrations"].ToObject<List<ServiceRegistration>>();
        return state;
    }

    /// <summary>
    /// The user with this name or email and this password; null when there is none.
    /// </summary>
    public SeedUser UserOf(Login login) => Users.FirstOrDefault(user =>
        (string.Equals(user.UserName, login?.UserName, StringComparison.OrdinalIgnoreCase)
         || string.Equals(user.Email, login?.UserName, StringComparison.OrdinalIgnoreCase))
        && user.Password == login.Password);

    public Session Issue(SeedUser user)
    {
        var session = new Session
        {
            User = user,
            Token = NewSecret(),
            RefreshToken = NewSecret(),
            ExpiresOnUtc = DateTime.UtcNow + TokenLifetime
        };
        _sessions.Add(session);
        return session;
    }

    /// <summary>
    /// The session of the request's bearer token, while that token is valid.
    /// </summary>
    public Session SessionOf(HttpRequest request)
    {
        var header = request.Headers.Authorization.ToString();
        if (!header.StartsWith("Bearer "))
            return null;
        var token = header.Substring("Bearer ".Length);
        return _sessions.FirstOrDefault(session => session.Token == token && session.ExpiresOnUtc > DateTime.UtcNow);
    }

    /// <summary>
    /// Makes the token invalid from now on; its refresh token still works.
    /// </summary>
    public void Expire(string token)
    {
        foreach (var session in _sessions.Where(session => session.Token == token))
            session.ExpiresOnUtc = DateTime.UtcNow.AddSeconds(-1);
    }

    /// <summary>
    /// Issues a new pair for the session that holds this refresh token (and this token, when one
    /// is given) and retires the old pair; null when no session holds them.
    /// </summary>
    public Session Refresh(string refreshToken, string token = null)
    {
        var session = _sessions.FirstOrDefault(s => s.RefreshToken == refreshToken && (token == null || s.Token == token));
        if (session == null)
            return null;
        _sessions.Remove(session);
        return Issue(session.User);
    }

    private static string NewSecret() => Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
}
