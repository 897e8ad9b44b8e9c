// Stand-in for the platform's services (server, Business Center, sign-in and Lighthouse), for the
// library's tests and example only. It keeps its state in memory, seeded from seed.json, answers
// on the address it is given and never calls out.
namespace RenlaTo.Platform.StandIn;

public class StandInServer
{
    private StandInServer(WebApplication app, State state)
    {
        App = app;
        State = state;
    }

    public WebApplication App { get; }

    public State State { get; }

    /// <summary>
    /// Builds the stand-in; args take ASP.NET Core's settings, such as --urls.
    /// </summary>
    public static StandInServer Create(params string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var app = builder.Build();
        var state = State.FromSeed();

        // One request at a time, so each route sees and changes the state alone.
        var gate = new SemaphoreSlim(1);
        app.Use(async (context, next) =>
        {
            await gate.WaitAsync();
            try
            {
                state.Requests.Add($"{context.Request.Method} {context.Request.Path}");
                await next();
            }
            finally
            {
                gate.Release();
            }
        });

        var open = app.MapGroup("/api/v{apiVersion}");
        var signedIn = app.MapGroup("/api/v{apiVersion}").AddEndpointFilter(async (context, next) =>
            state.SessionOf(context.HttpContext.Request) == null ? Results.StatusCode(401) : await next(context));
        AuthRoutes.Map(open, signedIn, state);
        QueueRoutes.Map(signedIn, state);
        ServerRoutes.Map(signedIn, state);
        WorkRoutes.Map(signedIn, state);
        BusinessCenterRoutes.Map(signedIn, state);
        LighthouseRoutes.Map(signedIn, state);
        return new StandInServer(app, state);
    }

    /// <summary>
    /// Starts listening and returns the first address, with the port the system chose for port 0.
    /// </summary>
    public async Task<string> StartAsync()
    {
        await App.StartAsync();
        return App.Urls.First();
    }
}
