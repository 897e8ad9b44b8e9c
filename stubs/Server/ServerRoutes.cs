// Part of the stand-in for the platform's services: alerts, assets, automations, execution logs,
// credentials, distributed locks, emails and business events.
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenlaTo.Platform.SDK.Model.Server.Alerts;
using RenlaTo.Platform.SDK.Model.Server.Assets;
using RenlaTo.Platform.SDK.Model.Server.Automations;
using RenlaTo.Platform.SDK.Model.Server.Credentials;
using RenlaTo.Platform.SDK.Model.Server.DistributedLocks;
using RenlaTo.Platform.SDK.Model.Server.Emails;
using RenlaTo.Platform.SDK.Model.Server.IntegrationEvents;

namespace RenlaTo.Platform.StandIn;

public static class ServerRoutes
{
    private static readonly string[] AssetTypes = { "Text", "Number", "Json", "File" };

    public static void Map(RouteGroupBuilder api, State state)
    {
        api.MapPost("/Alerts/RaiseAlert", async (HttpRequest request) =>
        {
            var raise = await Http.Body<RaiseAlertViewModel>(request);
            var reasons = Http.Validate(raise);
            if (reasons.Length > 0)
                return Http.Invalid(reasons);
            var alert = Http.Convert<Alert>(raise);
            alert.Id = Guid.NewGuid();
            alert.RaisedBy = alert.CreatedBy = state.UserName(request);
            alert.RaisedOn = alert.CreatedOn = DateTime.UtcNow;
            state.Alerts.Add(alert);
            return Http.Json(alert);
        });

        MapAssets(api, state);
        MapAutomations(api, state);
        MapCredentials(api, state);
        MapLocks(api, state);

        api.MapPost("/Emails/send", async (HttpRequest request) =>
        {
            var form = await Http.Form(request);
            EmailMessage message;
            try
            {
                message = JsonConvert.DeserializeObject<EmailMessage>(form["EmailMessageJson"].ToString());
            }
            catch (JsonException)
            {
                return Http.Invalid("EmailMessageJson is not an email message.");
            }
            if (message?.To == null || message.To.Count == 0)
                return Http.Invalid("An email needs at least one recipient.");
            var files = form.Files.Select(state.Store).ToList();
            var email = new EmailViewModel
            {
                Id = Guid.NewGuid(),
                Subject = message.Subject,
                Status = "Sent",
                EmailObjectJson = form["EmailMessageJson"]
            };
            email.Attachments = files.Select(file => new EmailAttachment
            {
                Name = file.Name,
                SizeInBytes = file.Bytes.Length,
                FileId = file.Id,
                EmailId = email.Id
            }).ToList();
            state.Outbox.Add(new SentEmail { AccountName = request.Query["accountName"], Message = message, Email = email, Files = files });
            return Http.Json(email);
        });

        api.MapGet("/IntegrationEvents/GetBusinessEventByName/{businessEventName}", (string businessEventName) =>
            Http.Found(state.BusinessEvents.FirstOrDefault(e => Http.Same(e.Name, businessEventName)), $"The business event {businessEventName}"));

        api.MapPost("/IntegrationEvents/BusinessEvents/RaiseEvent/{id:guid}", async (Guid id, HttpRequest request) =>
        {
            var businessEvent = state.BusinessEvents.FirstOrDefault(e => e.Id == id);
            if (businessEvent == null)
                return Http.NotFound($"The business event {id}");
            var raise = await Http.Body<RaiseBusinessEventViewModel>(request) ?? new RaiseBusinessEventViewModel();
            if (!string.IsNullOrEmpty(raise.PayloadJSON) && !IsJson(raise.PayloadJSON))
                return Http.Invalid("PayloadJSON is not JSON.");
            state.RaisedEvents.Add(new RaisedEvent { EventId = id, Raised = raise, RaisedBy = state.UserName(request), RaisedOn = DateTime.UtcNow });
            return Http.Json(businessEvent);
        });
    }

    private static void MapAssets(RouteGroupBuilder api, State state)
    {
        api.MapGet("/Assets/GetAssetByName/{assetName}", (string assetName, HttpRequest request) =>
        {
            var agentId = request.Query["agentId"].ToString();
            var assetType = request.Query["assetType"].ToString();
            var named = state.Assets.Where(a => Http.Same(a.Name, assetName) && (assetType == "" || Http.Same(a.Type, assetType))).ToList();
            var asset = named.FirstOrDefault(a => agentId != "" && Http.Same(a.AgentId?.ToString(), agentId))
                ?? named.FirstOrDefault(a => a.AgentId == null);
            return Http.Found(asset, $"The asset {assetName}");
        });

        api.MapPut("/Assets/{id:guid}/Add", (Guid id, HttpRequest request) => Calculate(state, request, id, "Number", true, (a, v) => a.NumberValue += v));
        api.MapPut("/Assets/{id:guid}/Subtract", (Guid id, HttpRequest request) => Calculate(state, request, id, "Number", true, (a, v) => a.NumberValue -= v));
        api.MapPut("/Assets/{id:guid}/Increment", (Guid id, HttpRequest request) => Calculate(state, request, id, "Number", false, (a, v) => a.NumberValue += 1));
        api.MapPut("/Assets/{id:guid}/Decrement", (Guid id, HttpRequest request) => Calculate(state, request, id, "Number", false, (a, v) => a.NumberValue -= 1));
        api.MapPut("/Assets/{id:guid}/Append", (Guid id, HttpRequest request) => Calculate(state, request, id, "Text", false,
            (a, v) => a.TextValue += request.Query["value"]));

        api.MapPost("/Assets", async (HttpRequest request) =>
        {
            var form = await Http.Form(request);
            var asset = new Asset { CreatedOn = DateTime.UtcNow, CreatedBy = state.UserName(request) };
            var reasons = FillAsset(asset, form, state);
            if (state.Assets.Any(a => a.AgentId == null && Http.Same(a.Name, asset.Name)))
                reasons = reasons.Append($"An asset named {asset.Name} already exists.").ToArray();
            if (reasons.Length > 0)
                return Http.Invalid(reasons);
            state.Assets.Add(asset);
            return Http.Json(asset);
        });

        api.MapPut("/Assets/{id:guid}", async (Guid id, HttpRequest request) =>
        {
            var stored = state.Assets.FirstOrDefault(a => a.Id == id);
            if (stored == null)
                return Http.NotFound($"The asset {id}");
            var asset = Http.Convert<Asset>(stored);
            asset.UpdatedOn = DateTime.UtcNow;
            asset.UpdatedBy = state.UserName(request);
            var reasons = FillAsset(asset, await Http.Form(request), state);
            if (reasons.Length > 0)
                return Http.Invalid(reasons);
            state.Assets[state.Assets.IndexOf(stored)] = asset;
            return Http.Json(asset);
        });

        api.MapGet("/Assets/{id:guid}/Export", (Guid id) =>
        {
            var asset = state.Assets.FirstOrDefault(a => a.Id == id);
            if (asset == null)
                return Http.NotFound($"The asset {id}");
            return asset.FileId != null && state.Files.TryGetValue(asset.FileId.Value, out var file)
                ? Http.File(file)
                : Http.Invalid($"The asset {asset.Name} holds no file.");
        });
    }

    /// <summary>
    /// Changes an asset of the given type; with needsValue, by the number in the query's value.
    /// </summary>
    private static IResult Calculate(State state, HttpRequest request, Guid id, string type, bool needsValue, Action<Asset, double> change)
    {
        var asset = state.Assets.FirstOrDefault(a => a.Id == id);
        if (asset == null)
            return Http.NotFound($"The asset {id}");
        if (!Http.Same(asset.Type, type))
            return Http.Invalid($"The asset {asset.Name} is a {asset.Type} asset, not a {type} asset.");
        var value = 0d;
        if (needsValue && !double.TryParse(request.Query["value"], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            return Http.Invalid("A number value is required.");
        change(asset, value);
        asset.UpdatedOn = DateTime.UtcNow;
        asset.UpdatedBy = state.UserName(request);
        return Http.Json(asset);
    }

    /// <summary>
    /// Sets the asset's fields from those the form holds, stores its file, and gives the reasons
    /// the result is not a valid asset.
    /// </summary>
    private static string[] FillAsset(Asset asset, IFormCollection form, State state)
    {
        var reasons = new List<string>();
        if (form.ContainsKey("Name")) asset.Name = form["Name"];
        if (form.ContainsKey("Type")) asset.Type = AssetTypes.FirstOrDefault(t => Http.Same(t, form["Type"])) ?? form["Type"];
        if (form.ContainsKey("TextValue")) asset.TextValue = form["TextValue"];
        if (form.ContainsKey("JsonValue")) asset.JsonValue = form["JsonValue"];
        if (form.ContainsKey("NumberValue"))
        {
            if (double.TryParse(form["NumberValue"], NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                asset.NumberValue = number;
            else
                reasons.Add("NumberValue is not a number.");
        }
        var file = form.Files.GetFile("File");
        if (file != null)
        {
            var stored = state.Store(file);
            asset.FileId = stored.Id;
            asset.SizeInBytes = stored.Bytes.Length;
        }

        reasons.AddRange(Http.Validate(asset));
        if (!AssetTypes.Contains(asset.Type))
            reasons.Add("Type must be Text, Number, Json or File.");
        if (asset.Type == "Number" && asset.NumberValue == null)
            reasons.Add("A Number asset needs a NumberValue.");
        if (asset.Type == "Json" && !IsJson(asset.JsonValue))
            reasons.Add("A Json asset needs JSON in JsonValue.");
        if (asset.Type == "File" && asset.FileId == null)
            reasons.Add("A File asset needs a file.");
        return reasons.ToArray();
    }

    private static bool IsJson(string text)
    {
        try
        {
            JToken.Parse(text ?? "");
            return true;
        }
        catch (JsonException)
        {
            return false;
        }
    }

    private static void MapAutomations(RouteGroupBuilder api, State state)
    {
        api.MapPost("/Automations", async (HttpRequest request) =>
        {
            var form = await Http.Form(request);
            var automation = new Automation
            {
                Name = form["Name"],
                AutomationEngine = form["AutomationEngine"],
                Description = form["Description"],
                BuildVersion = form["BuildVersion"],
                CreatedOn = DateTime.UtcNow,
                CreatedBy = state.UserName(request)
            };
            var reasons = Http.Validate(automation).ToList();
            if (!Enum.TryParse<AutomationEngines>(automation.AutomationEngine, true, out _))
                reasons.Add($"AutomationEngine must be one of {string.Join(", ", Enum.GetNames<AutomationEngines>())}.");
            var file = form.Files.GetFile("File");
            if (file == null)
                reasons.Add("An automation needs its file.");
            if (reasons.Count > 0)
                return Http.Invalid(reasons.ToArray());
            var stored = state.Store(file);
            automation.FileId = stored.Id;
            automation.OriginalPackageName = stored.Name;
            state.Automations.Add(automation);
            return Http.Json(automation);
        });

        api.MapGet("/Automations/{id:guid}", (Guid id) => Http.Found(state.Automations.FirstOrDefault(a => a.Id == id), $"The automation {id}"));

        api.MapGet("/Automations/view", (HttpRequest request) =>
            Http.Page(state.Automations.Select(Http.Convert<AllAutomationsViewModel>), request));

        api.MapGet("/Automations/view/{id:guid}", (Guid id) =>
        {
            var automation = state.Automations.FirstOrDefault(a => a.Id == id);
            if (automation == null)
                return Http.NotFound($"The automation {id}");
            var view = Http.Convert<AutomationViewModel>(automation);
            view.AutomationParameters = state.AutomationParameters.Where(p => p.AutomationId == id).ToList();
            return Http.Json(view);
        });

        api.MapGet("/Automations/{id:guid}/Export", (Guid id) =>
        {
            var automation = state.Automations.FirstOrDefault(a => a.Id == id);
            return automation == null ? Http.NotFound($"The automation {id}") : Http.File(state.Files[automation.FileId.Value]);
        });

        api.MapPost("/Automations/{automationId:guid}/UpdateParameters", async (Guid automationId, HttpRequest request) =>
        {
            if (state.Automations.All(a => a.Id != automationId))
                return Http.NotFound($"The automation {automationId}");
            var parameters = await Http.Body<List<AutomationParameter>>(request) ?? new List<AutomationParameter>();
            var reasons = parameters.SelectMany(Http.Validate).ToArray();
            if (reasons.Length > 0)
                return Http.Invalid(reasons);
            foreach (var parameter in parameters)
            {
                parameter.Id = Guid.NewGuid();
                parameter.AutomationId = automationId;
            }
            state.AutomationParameters.RemoveAll(p => p.AutomationId == automationId);
            state.AutomationParameters.AddRange(parameters);
            return Http.Json(parameters);
        });

        api.MapPost("/AutomationExecutionLogs/StartAutomation", async (HttpRequest request) =>
        {
            var log = await Http.Body<AutomationExecutionLog>(request) ?? new AutomationExecutionLog();
            log.Id = Guid.NewGuid();
            log.StartedOn ??= DateTime.UtcNow;
            log.Status ??= "Started";
            state.ExecutionLogs.Add(log);
            return Http.Json(log);
        });

        api.MapPut("/AutomationExecutionLogs/{id:guid}/EndAutomation", async (Guid id, HttpRequest request) =>
        {
            var log = state.ExecutionLogs.FirstOrDefault(l => l.Id == id);
            if (log == null)
                return Http.NotFound($"The execution log {id}");
            var end = await Http.Body<AutomationExecutionLog>(request) ?? new AutomationExecutionLog();
            log.CompletedOn = end.CompletedOn ?? DateTime.UtcNow;
            log.Status = end.Status ?? "Completed";
            log.HasErrors = end.HasErrors ?? false;
            log.ErrorMessage = end.ErrorMessage;
            return Http.Json(log);
        });
    }

    private static void MapCredentials(RouteGroupBuilder api, State state)
    {
        api.MapGet("/Credentials/GetCredentialByName/{credentialName}", (string credentialName, HttpRequest request) =>
        {
            var agentId = request.Query["agentId"].ToString();
            var named = state.Credentials.Where(c => Http.Same(c.Name, credentialName)).ToList();
            var credential = named.FirstOrDefault(c => agentId != "" && Http.Same(c.AgentId?.ToString(), agentId))
                ?? named.FirstOrDefault(c => c.AgentId == null);
            return credential == null ? Http.NotFound($"The credential {credentialName}") : Http.Json(WithoutSecrets(credential));
        });

        api.MapGet("/Credentials/{id:guid}", (Guid id) =>
        {
            var credential = state.Credentials.FirstOrDefault(c => c.Id == id);
            return credential == null ? Http.NotFound($"The credential {id}") : Http.Json(WithoutSecrets(credential));
        });

        api.MapPut("/Credentials/{id:guid}", async (Guid id, HttpRequest request) =>
        {
            var stored = state.Credentials.FirstOrDefault(c => c.Id == id);
            if (stored == null)
                return Http.NotFound($"The credential {id}");
            var credential = await Http.Body<Credential>(request);
            var reasons = Http.Validate(credential);
            if (reasons.Length > 0)
                return Http.Invalid(reasons);
            credential.Id = id;
            credential.CreatedOn = stored.CreatedOn;
            credential.CreatedBy = stored.CreatedBy;
            credential.UpdatedOn = DateTime.UtcNow;
            credential.UpdatedBy = state.UserName(request);
            credential.PasswordSecret ??= stored.PasswordSecret;
            credential.NextRotationPassword ??= stored.NextRotationPassword;
            credential.PrivateKey ??= stored.PrivateKey;
            state.Credentials[state.Credentials.IndexOf(stored)] = credential;
            return Http.Json(WithoutSecrets(credential));
        });

        api.MapGet("/Credentials/Password/{id:guid}", (Guid id) =>
        {
            var credential = state.Credentials.FirstOrDefault(c => c.Id == id);
            return credential == null ? Http.NotFound($"The credential {id}") : Http.Json(Http.Convert<GetCredentialPasswordViewModel>(credential));
        });
    }

    private static Credential WithoutSecrets(Credential credential)
    {
        var copy = Http.Convert<Credential>(credential);
        copy.PasswordSecret = copy.NextRotationPassword = copy.PrivateKey = null;
        return copy;
    }

    private static void MapLocks(RouteGroupBuilder api, State state)
    {
        api.MapPut("/DistributedLocks/Acquire", (HttpRequest request) =>
        {
            var name = request.Query["name"].ToString();
            if (name == "")
                return Http.Invalid("A lock name is required.");
            var distributedLock = state.DistributedLocks.FirstOrDefault(l => Http.Same(l.Name, name));
            if (distributedLock == null)
            {
                distributedLock = new DistributedLock { Name = name, CreatedOn = DateTime.UtcNow, CreatedBy = state.UserName(request) };
                state.DistributedLocks.Add(distributedLock);
                state.LockStatuses.Add(new DistributedLockStatus { DistributedLockId = distributedLock.Id, IsLocked = false });
            }
            var status = state.LockStatuses.First(s => s.DistributedLockId == distributedLock.Id);
            var now = DateTime.UtcNow;
            if (status.IsLocked == true && status.LockedUntilUTC > now)
                return Http.Json(WithoutKey(status));
            status.IsLocked = true;
            status.LockedOnUTC = now;
            status.LockedUntilUTC = now + state.LockDuration;
            status.LockedEndTimeUTC = null;
            status.LockedBy = state.UserName(request);
            status.LockTransactionKey = Guid.NewGuid();
            return Http.Json(status);
        });

        api.MapPut("/DistributedLocks/Renew", (HttpRequest request) => WithHeldLock(state, request, status =>
            status.LockedUntilUTC = DateTime.UtcNow + state.LockDuration));

        api.MapPut("/DistributedLocks/Release", (HttpRequest request) => WithHeldLock(state, request, status =>
        {
            status.IsLocked = false;
            status.LockedEndTimeUTC = DateTime.UtcNow;
            status.LockTransactionKey = null;
        }));

        api.MapGet("/DistributedLocks/{id:guid}/Status", (Guid id) =>
        {
            var status = state.LockStatuses.FirstOrDefault(s => s.DistributedLockId == id);
            return status == null ? Http.NotFound($"The lock {id}") : Http.Json(WithoutKey(status));
        });
    }

    /// <summary>
    /// Changes the lock held under the query's lockTransactionKey; any other key is refused.
    /// </summary>
    private static IResult WithHeldLock(State state, HttpRequest request, Action<DistributedLockStatus> change)
    {
        var key = request.Query["lockTransactionKey"].ToString();
        var status = state.LockStatuses.FirstOrDefault(s => s.IsLocked == true && s.LockTransactionKey?.ToString() == key);
        if (status == null)
            return Http.Invalid($"No lock is held under the transaction key {key}.");
        change(status);
        return Http.Json(status);
    }

    private static DistributedLockStatus WithoutKey(DistributedLockStatus status)
    {
        var copy = Http.Convert<DistributedLockStatus>(status);
        copy.LockTransactionKey = null;
        return copy;
    }
}
