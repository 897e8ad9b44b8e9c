// Part of the stand-in for the platform's services: its state, in memory and seeded from
// seed.json. Tests may read it and add to it.
using System.Security.Cryptography;
using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Model;
using RenlaTo.Platform.SDK.Model.BusinessCenter.WorkGoal;
using RenlaTo.Platform.SDK.Model.BusinessCenter.WorkItem;
using RenlaTo.Platform.SDK.Model.BusinessCenter.WorkQueue;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Server.Agents;
using RenlaTo.Platform.SDK.Model.Server.Alerts;
using RenlaTo.Platform.SDK.Model.Server.Assets;
using RenlaTo.Platform.SDK.Model.Server.Automations;
using RenlaTo.Platform.SDK.Model.Server.Credentials;
using RenlaTo.Platform.SDK.Model.Server.DistributedLocks;
using RenlaTo.Platform.SDK.Model.Server.Emails;
using RenlaTo.Platform.SDK.Model.Server.IntegrationEvents;
using RenlaTo.Platform.SDK.Model.Server.Jobs;
using RenlaTo.Platform.SDK.Model.Server.Organizations;
using RenlaTo.Platform.SDK.Model.Server.Queues;
using RenlaTo.Platform.SDK.Model.Server.Schedules;
using RenlaTo.Platform.SDK.Model.Server.Storage;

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

/// <summary>
/// An uploaded file's name and bytes.
/// </summary>
public class StoredFile
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Name { get; set; }
    public byte[] Bytes { get; set; }
}

/// <summary>
/// An email the stand-in was asked to send; it keeps it here instead.
/// </summary>
public class SentEmail
{
    public string AccountName { get; set; }
    public EmailMessage Message { get; set; }
    public EmailViewModel Email { get; set; }
    public List<StoredFile> Files { get; set; }
}

/// <summary>
/// An agent with the settings it is handed when it connects.
/// </summary>
public class AgentRecord : AgentViewModel
{
    public AgentSettingViewModel AgentSetting { get; set; }
}

public class RaisedEvent
{
    public Guid EventId { get; set; }
    public RaiseBusinessEventViewModel Raised { get; set; }
    public string RaisedBy { get; set; }
    public DateTime RaisedOn { get; set; }
}

/// <summary>
/// An address and its point, for the Lighthouse geocoding functions.
/// </summary>
public class GeocodingPair
{
    public string Address { get; set; }
    public string Lat { get; set; }
    public string Lng { get; set; }
}

/// <summary>
/// Each list of seed.json fills the property of the same name.
/// </summary>
public class State
{
    private readonly List<Session> _sessions = new();

    public List<SeedUser> Users { get; } = new();

    public List<ServiceRegistration> ServiceRegistrations { get; } = new();

    public List<Queue> Queues { get; } = new();

    public List<QueueItem> QueueItems { get; } = new();

    public List<QueueItemAttachment> QueueItemAttachments { get; } = new();

    public List<AgentRecord> Agents { get; } = new();

    public List<Job> Jobs { get; } = new();

    public List<JobParameter> JobParameters { get; } = new();

    public List<JobCheckpoint> JobCheckpoints { get; } = new();

    public List<ScheduleViewModel> Schedules { get; } = new();

    public List<StorageDrive> Drives { get; } = new();

    /// <summary>
    /// The files and folders of every drive; a file's bytes are in Files under the same id.
    /// </summary>
    public List<FileFolderViewModel> StorageItems { get; } = new();

    public Dictionary<Guid, StoredFile> Files { get; } = new();

    public List<Alert> Alerts { get; } = new();

    public List<Asset> Assets { get; } = new();

    public List<Automation> Automations { get; } = new();

    public List<AutomationParameter> AutomationParameters { get; } = new();

    public List<AutomationExecutionLog> ExecutionLogs { get; } = new();

    public List<Credential> Credentials { get; } = new();

    public List<DistributedLock> DistributedLocks { get; } = new();

    public List<DistributedLockStatus> LockStatuses { get; } = new();

    /// <summary>
    /// How long an acquired or renewed lock, or a dequeued queue item, is held.
    /// </summary>
    public TimeSpan LockDuration { get; set; } = TimeSpan.FromMinutes(5);

    public List<SentEmail> Outbox { get; } = new();

    public List<WorkQueue> WorkQueues { get; } = new();

    public List<WorkGoal> WorkGoals { get; } = new();

    public List<WorkItemType> WorkItemTypes { get; } = new();

    public List<WorkItem> WorkItems { get; } = new();

    /// <summary>
    /// The key the next work item gets; keys are never given twice.
    /// </summary>
    public int NextWorkItemKey { get; set; } = 1;

    public List<WorkItemStatus> WorkItemStatuses { get; } = new();

    public List<WorkItemAction> WorkItemActions { get; } = new();

    public List<WorkItemAttachment> WorkItemAttachments { get; } = new();

    public List<GeocodingPair> Geocoding { get; } = new();

    public List<IntegrationEvent> BusinessEvents { get; } = new();

    public List<RaisedEvent> RaisedEvents { get; } = new();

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
        var state = new State();
        JsonConvert.PopulateObject(reader.ReadToEnd(), state);
        return state;
    }

    /// <summary>
    /// The user with this name or email and this password; null when there is none.
    /// </summary>
    public SeedUser UserOf(Login login) => Users.FirstOrDefault(user =>
        (Http.Same(user.UserName, login?.UserName)
         || Http.Same(user.Email, login?.UserName))
        && user.Password == login.Password);

    public string UserName(HttpRequest request) => SessionOf(request).User.UserName;

    public StoredFile Store(IFormFile file)
    {
        using var bytes = new MemoryStream();
        file.CopyTo(bytes);
        var stored = new StoredFile { Name = file.FileName, Bytes = bytes.ToArray() };
        Files[stored.Id] = stored;
        return stored;
    }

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
