using System.Text;
using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Api.Server;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.HelperMethods.Server;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Server.Alerts;
using RenlaTo.Platform.SDK.Model.Server.Assets;
using RenlaTo.Platform.SDK.Model.Server.Automations;
using RenlaTo.Platform.SDK.Model.Server.Emails;
using Xunit;

namespace RenlaTo.Platform.SDK.Tests;

/// <summary>
/// Alerts, assets, automations, execution logs, credentials, distributed locks, emails and
/// business events.
/// </summary>
[Collection(nameof(StandInCollection))]
public class ServerTests
{
    private const string AgentId = "a1000000-0000-4000-8000-000000000001";
    private readonly StandInFixture _fixture;
    private readonly UserInfo _userInfo;

    public ServerTests(StandInFixture fixture)
    {
        _fixture = fixture;
        _userInfo = fixture.SignIn();
    }

    private AssetsApi Assets => new AssetsApi(_fixture.Url, _userInfo.Token, true, null);

    [Fact]
    public async Task RaiseAlert()
    {
        var alert = (await new AlertsApi(_fixture.Url, _userInfo.Token, true, null).RaiseAlert(_userInfo,
            new RaiseAlertViewModel { Title = "Disk almost full", Type = AlertType.Warning, Severity = AlertSeverity.High })).Data;

        Assert.Equal("admin", alert.RaisedBy);
        Assert.Equal(AlertSeverity.High, alert.Severity);
        Assert.Contains(_fixture.Server.State.Alerts, a => a.Id == alert.Id && a.Title == "Disk almost full");

        await using var twoCookies = await StandInFixture.Answering("{}", "a=1", "b=2");
        Assert.Equal("a=1,b=2", (await new AlertsApi(twoCookies.Urls.First(), null, true, null).RaiseAlert(_userInfo,
            new RaiseAlertViewModel { Title = "Disk almost full" })).Headers["Set-Cookie"]);
    }

    [Fact]
    public async Task AssetsByNameAndArithmetic()
    {
        var created = (await Assets.Create(_userInfo, new GlobalAssetViewModel { Name = "Counter", Type = "Number", NumberValue = 10 })).Data;
        var id = created.Id.ToString();

        await Assets.AddNumber(_userInfo, id, 5);
        await Assets.SubtractNumber(_userInfo, id, 2);
        await Assets.IncrementNumber(_userInfo, id);
        await Assets.IncrementNumber(_userInfo, id);
        await Assets.DecrementNumber(_userInfo, id);

        Assert.Equal(14, (await Assets.GetAssetByName(_userInfo, "Counter", "Number")).Data.NumberValue);

        var text = (await Assets.Create(_userInfo, new GlobalAssetViewModel { Name = "Greeting", Type = "Text", TextValue = "Hello" })).Data;
        Assert.Equal("Hello, world", (await Assets.AppendText(_userInfo, text.Id.ToString(), ", world")).Data.TextValue);
        var updated = (await Assets.Update(_userInfo, new UpdateAssetViewModel { Id = text.Id, Name = "Greeting", Type = "Text", TextValue = "Hi" })).Data;
        Assert.Equal("Hi", updated.TextValue);

        _fixture.Server.State.Assets.Add(new Asset { Name = "Greeting", Type = "Text", TextValue = "Agent hello", AgentId = Guid.Parse(AgentId) });
        var forAgent = new UserInfo { ServerUrl = _fixture.Url, ApiVersion = "1", Token = _userInfo.Token, AgentId = AgentId };
        Assert.Equal("Agent hello", (await Assets.GetAssetByName(forAgent, "Greeting")).Data.TextValue);
        Assert.Equal("Hi", (await Assets.GetAssetByName(_userInfo, "Greeting")).Data.TextValue);
    }

    [Fact]
    public async Task ArithmeticOnATextAssetIsRefused()
    {
        var text = (await Assets.Create(_userInfo, new GlobalAssetViewModel { Name = "Label", Type = "Text", TextValue = "x" })).Data;

        var refused = await Assert.ThrowsAsync<ApiException>(() => Assets.IncrementNumber(_userInfo, text.Id.ToString()));

        Assert.Equal(400, refused.ErrorCode);
        Assert.Contains("not a Number asset", refused.Message);
    }

    [Fact]
    public async Task FileAssetExportReturnsTheUploadedBytesAndName()
    {
        var bytes = Encoding.UTF8.GetBytes("id,amount\n1,20\n");
        using var file = new FileStream(StandInFixture.TempFile("rates.csv", bytes), FileMode.Open, FileAccess.Read);
        var created = (await Assets.Create(_userInfo, new GlobalAssetViewModel { Name = "Rates", Type = "File", File = file })).Data;

        var export = (await Assets.ExportFile(_userInfo, created.Id.ToString())).Data;

        Assert.Equal("rates.csv", export.FileName);
        Assert.Equal(bytes, export.Stream.ToArray());
    }

    [Fact]
    public async Task AutomationUploadViewsParametersAndExport()
    {
        var api = new AutomationsApi(_fixture.Url, _userInfo.Token, true, null);
        var package = Encoding.UTF8.GetBytes("print('hello')");
        using var file = new FileStream(StandInFixture.TempFile("hello.py", package), FileMode.Open, FileAccess.Read);

        var automation = (await api.Upload(_userInfo, "Say-Hello", file, "Python", "Greets", "1.0.0")).Data;
        var id = automation.Id.ToString();
        await api.UpdateParameters(_userInfo, id, new List<AutomationParameter>
        {
            new AutomationParameter { Name = "Greeting", DataType = "String", Value = "hi", Direction = ParameterDirectionType.Input }
        });

        Assert.Equal("hello.py", (await api.Get(_userInfo, id)).Data.OriginalPackageName);
        var all = (await api.GetAllView(_userInfo, "Name eq 'Say-Hello'", null, 10, 0)).Data;
        Assert.Equal(AutomationEngines.Python, Assert.Single(all.Items).AutomationEngine);
        Assert.Equal("Greeting", Assert.Single((await api.GetViewById(_userInfo, id)).Data.AutomationParameters).Name);
        Assert.Equal(package, (await api.ExportAutomation(_userInfo, id)).Data.ToArray());
    }

    [Fact]
    public void ExecutionLogStartAndEnd()
    {
        var started = ExecutionLogMethods.StartAutomation(_userInfo, new AutomationExecutionLog { AgentId = Guid.Parse(AgentId) });
        Assert.NotNull(started.StartedOn);

        started.Status = "Failed";
        started.HasErrors = true;
        started.ErrorMessage = "Timed out";
        Assert.Equal(200, ExecutionLogMethods.EndAutomation(_userInfo, started));

        var stored = _fixture.Server.State.ExecutionLogs.Single(l => l.Id == started.Id);
        Assert.Equal("Timed out", stored.ErrorMessage);
        Assert.NotNull(stored.CompletedOn);
    }

    [Fact]
    public void CredentialsByNameByIdUpdateAndPasswords()
    {
        var global = CredentialMethods.GetCredentialByName(_userInfo, "Mail-Account");
        Assert.Equal("mailer", global.UserName);
        Assert.Null(global.PasswordSecret);
        var forAgent = new UserInfo { ServerUrl = _fixture.Url, ApiVersion = "1", Token = _userInfo.Token, AgentId = AgentId };
        Assert.Equal("mailer-vm01", CredentialMethods.GetCredentialByName(forAgent, "Mail-Account").UserName);

        global.Domain = "mail.renlato.example";
        CredentialMethods.PutCredential(_userInfo, global);

        Assert.Equal("mail.renlato.example", CredentialMethods.GetCredential(_userInfo, global.Id.ToString()).Domain);
        Assert.Equal("Mailer-Secret-1", CredentialMethods.GetPasswords(_userInfo, global.Id.Value).PasswordSecret);

        global.PasswordHash = "stored-hash";
        global.Certificate = "-----BEGIN EC PRIVATE KEY-----";
        Assert.DoesNotContain("stored-hash", global.ToString());
        Assert.DoesNotContain("PRIVATE KEY", global.ToString());
    }

    [Fact]
    public void UnknownCredentialNameReachesTheCallerNamingTheCall()
    {
        var failure = Assert.Throws<InvalidOperationException>(() => CredentialMethods.GetCredentialByName(_userInfo, "No-Such-Credential"));

        Assert.Contains("Error calling GetCredentialByName", failure.Message);
        Assert.Contains("No-Such-Credential was not found", failure.Message);
    }

    [Fact]
    public void DistributedLockAcquireStatusRenewRelease()
    {
        var acquired = DistributedLockMethods.AcquireDistributedLock(_userInfo, "Report-Lock");
        Assert.NotNull(acquired.LockTransactionKey);
        var key = acquired.LockTransactionKey.ToString();

        Assert.True(DistributedLockMethods.GetLatestStatus(_userInfo, acquired.DistributedLockId.ToString()).IsLocked);
        var renewed = DistributedLockMethods.RenewDistributedLock(_userInfo, key);
        Assert.True(renewed.LockedUntilUTC >= acquired.LockedUntilUTC);
        var released = DistributedLockMethods.ReleaseDistributedLock(_userInfo, key);

        Assert.False(released.IsLocked);
    }

    [Fact]
    public void LockHeldByAnotherIsNotGrantedUntilReleased()
    {
        var other = _fixture.SignIn();
        var held = DistributedLockMethods.AcquireDistributedLock(other, "Shared-Lock");

        var refused = DistributedLockMethods.AcquireDistributedLock(_userInfo, "Shared-Lock");
        Assert.True(refused.IsLocked);
        Assert.Null(refused.LockTransactionKey);
        Assert.Throws<InvalidOperationException>(() => DistributedLockMethods.ReleaseDistributedLock(_userInfo, Guid.NewGuid().ToString()));

        DistributedLockMethods.ReleaseDistributedLock(other, held.LockTransactionKey.ToString());
        Assert.NotNull(DistributedLockMethods.AcquireDistributedLock(_userInfo, "Shared-Lock").LockTransactionKey);
    }

    [Fact]
    public async Task SendEmailWithAttachments()
    {
        var message = new EmailMessage
        {
            To = new List<EmailAddress> { new EmailAddress { Name = "Finance", Address = "finance@renlato.example" } },
            Subject = "Monthly report",
            Body = "<p>Attached.</p>"
        };
        using var report = new FileStream(StandInFixture.TempFile("report.txt", Encoding.UTF8.GetBytes("totals")), FileMode.Open, FileAccess.Read);
        using var chart = new FileStream(StandInFixture.TempFile("chart.csv", Encoding.UTF8.GetBytes("a,b")), FileMode.Open, FileAccess.Read);

        var email = (await new EmailsApi(_fixture.Url, _userInfo.Token, true, null)
            .Send(_userInfo, JsonConvert.SerializeObject(message), new List<FileStream> { report, chart }, "Reports")).Data;

        Assert.Equal(new[] { "report.txt", "chart.csv" }, email.Attachments.Select(a => a.Name));
        var sent = _fixture.Server.State.Outbox.Single(e => e.Email.Id == email.Id);
        Assert.Equal("Reports", sent.AccountName);
        Assert.Equal("finance@renlato.example", Assert.Single(sent.Message.To).Address);
        Assert.Equal("totals", Encoding.UTF8.GetString(sent.Files[0].Bytes));
    }

    [Fact]
    public async Task BusinessEventByNameAndRaise()
    {
        var businessEvent = BusinessEventMethods.GetBusinessEventByName(_userInfo, "Invoice-Approved");
        Assert.Equal("Invoice", businessEvent.EntityType);

        await BusinessEventMethods.RaiseBusinessEvent(_userInfo, "Invoice", "INV-42", "Approved by finance", "{\"amount\": 120}", businessEvent);

        var raised = _fixture.Server.State.RaisedEvents.Last();
        Assert.Equal(businessEvent.Id, raised.EventId);
        Assert.Equal("INV-42", raised.Raised.EntityId);
        Assert.Equal("{\"amount\": 120}", raised.Raised.PayloadJSON);
    }
}
