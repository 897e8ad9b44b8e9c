using System.Text;
using Microsoft.AspNetCore.Mvc;
using RenlaTo.Platform.SDK.Api.Server;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.HelperMethods.Server;
using RenlaTo.Platform.SDK.Model.General.API;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Server.Agents;
using RenlaTo.Platform.SDK.Model.Server.Jobs;
using RenlaTo.Platform.SDK.Model.Server.Queues;
using Xunit;

namespace RenlaTo.Platform.SDK.Tests;

/// <summary>
/// Agents, jobs, queue items and their attachments, schedules and storage.
/// </summary>
[Collection(nameof(StandInCollection))]
public class AgentWorkTests
{
    private const string Agent01 = "a1000000-0000-4000-8000-000000000001";
    private const string Agent02 = "a1000000-0000-4000-8000-000000000002";
    private readonly StandInFixture _fixture;
    private readonly UserInfo _userInfo;

    public AgentWorkTests(StandInFixture fixture)
    {
        _fixture = fixture;
        _userInfo = fixture.SignIn();
        _userInfo.AgentId = Agent01;
    }

    private AgentsApi Agents => new AgentsApi(_fixture.Url, _userInfo.Token, true, null);
    private JobsApi Jobs => new JobsApi(_fixture.Url, _userInfo.Token, true, null);
    private QueueItemsApi QueueItems => new QueueItemsApi(_fixture.Url, _userInfo.Token, true, null);

    [Fact]
    public async Task AgentConnectHeartbeatResolveAndDisconnect()
    {
        var connected = (await Agents.Connect(_userInfo, Agent01, new ConnectAgentViewModel { MachineName = "renlato-vm01", MacAddresses = "00-15-5D-0A-0B-0C" })).Data;
        Assert.Equal("Agent-01", connected.AgentName);
        Assert.Equal(30, connected.AgentSetting.HeartbeatInterval);
        await Assert.ThrowsAsync<ApiException>(() => Agents.Connect(_userInfo, Agent01, new ConnectAgentViewModel { MachineName = "ELSEWHERE" }));

        var beat = (await Agents.AddHeartbeat(_userInfo, Agent01, new HeartbeatViewModel { LastReportedStatus = "Idle", IsHealthy = true })).Data;
        Assert.Equal(Guid.Parse(Agent01), beat.AgentId);
        Assert.Equal(Guid.Parse(Agent01), (await Agents.Resolve(_userInfo, new ResolveAgentViewModel { HostMachineName = "RENLATO-VM01" })).Data.AgentId);
        Assert.Equal(200, (await Agents.Disconnect(_userInfo, Agent01, new ConnectAgentViewModel { MachineName = "RENLATO-VM01" })).StatusCode);

        var agent = (await Agents.GetAgent(_userInfo, Agent01)).Data;
        Assert.Equal("Idle", agent.LastReportedStatus);
        Assert.Equal("00-15-5D-0A-0B-0C", agent.MacAddresses);
        Assert.False(agent.IsConnected);

        await using var elsewhere = await StandInFixture.Answering("{}", "a=1", "b=2");
        _userInfo.HeartbeatUrl = elsewhere.Urls.First();
        var agents = Agents;
        await agents.AddHeartbeat(_userInfo, Agent01);
        Assert.Equal(Guid.Parse(Agent01), (await agents.Resolve(_userInfo, new ResolveAgentViewModel { HostMachineName = "RENLATO-VM01" })).Data.AgentId);
        var other = new AgentsApi(elsewhere.Urls.First(), null, true, null);
        Assert.Equal("a=1,b=2", (await other.Connect(_userInfo, Agent01, new ConnectAgentViewModel { MachineName = "renlato-vm01" })).Headers["Set-Cookie"]);
        Assert.IsType<ObjectResult>((await other.Disconnect(_userInfo, Agent01, new ConnectAgentViewModel { MachineName = "renlato-vm01" })).Data);
    }

    [Fact]
    public async Task JobLifecycleWithCheckpoints()
    {
        var job = (await Jobs.Create(_userInfo, new CreateJobViewModel
        {
            AgentId = Guid.Parse(Agent01),
            AutomationId = Guid.NewGuid(),
            JobParameters = new List<JobParameter> { new JobParameter { Name = "Invoice", DataType = "String", Value = "INV-7" } }
        })).Data;
        var id = job.Id.ToString();
        Assert.Equal(JobStatusType.New, job.JobStatus);

        var view = (await Jobs.GetJobView(_userInfo, id)).Data;
        Assert.Equal("Agent-01", view.AgentName);
        Assert.Equal("INV-7", Assert.Single(view.JobParameters).Value);

        var updated = (await Jobs.Update(_userInfo, id, new CreateJobViewModel { AgentId = job.AgentId, AutomationId = job.AutomationId, JobStatus = JobStatusType.Assigned })).Data;
        Assert.Equal(JobStatusType.Assigned, updated.JobStatus);
        await Jobs.Patch(_userInfo, id, new List<Operation> { new Operation { op = "replace", path = "/Message", value = "Patched" } });
        Assert.Equal("Patched", (await Jobs.Get(_userInfo, id)).Data.Message);

        var failed = (await Jobs.UpdateStatus(_userInfo, id, JobStatusType.Failed, new JobsStatusReportViewModel { Message = "Stopped", ErrorCode = "E42" })).Data;
        Assert.Equal("E42", failed.ErrorCode);
        Assert.False(failed.IsSuccessful);
        var withEntity = (await Jobs.UpdateJobWithBusinessEntity(_userInfo, id, new JobBusinessEntityViewModel { BusinessEntity = "Invoice", BusinessEntityIdentifier = "INV-7" })).Data;
        Assert.Equal("INV-7", withEntity.BusinessEntityIdentifier);

        var checkpoint = (await Jobs.AddCheckpoint(_userInfo, id, new JobCheckpoint { Name = "Downloaded", Message = "3 files" })).Data;
        await Jobs.AddCheckpoint(_userInfo, id, new JobCheckpoint { Name = "Uploaded", Message = "done" });
        var page = (await Jobs.GetCheckpoints(_userInfo, id, null, null, 1, 1)).Data;
        Assert.Equal(2, page.TotalCount);
        Assert.Equal("Uploaded", Assert.Single(page.Items).Name);
        Assert.Equal("3 files", (await Jobs.GetCheckpoint(_userInfo, checkpoint.Id.ToString())).Data.Message);
    }

    private Queue NewQueue(string name, int maxRetryCount) =>
        QueueMethods.CreateQueue(_userInfo, new Queue { Name = name, MaxRetryCount = maxRetryCount });

    [Fact]
    public async Task QueueItemsEnqueueDequeueCommitAndLookups()
    {
        var queue = NewQueue("Claims", 2);
        var first = (await QueueItems.Enqueue(_userInfo, new QueueItem { Name = "Claim-1", QueueId = queue.Id, DataJson = "{\"claim\": 1}" })).Data;
        var many = (await QueueItems.EnqueueMany(_userInfo, new List<QueueItem>
        {
            new QueueItem { Name = "Claim-2", QueueId = queue.Id },
            new QueueItem { Name = "Claim-3", QueueId = queue.Id }
        })).Data;
        Assert.Equal(2, many.Count);

        var dequeued = (await QueueItems.Dequeue(_userInfo, queue.Id.ToString())).Data;
        Assert.Equal(first.Id, dequeued.Id);
        Assert.Equal("InProgress", dequeued.State);
        var key = dequeued.LockTransactionKey.ToString();
        Assert.True((await QueueItems.Extend(_userInfo, key)).Data.LockedUntilUTC >= dequeued.LockedUntilUTC);
        await QueueItems.Commit(_userInfo, key, "{\"paid\": true}");

        Assert.Equal("Success", (await QueueItems.GetByTransactionKey(_userInfo, key)).Data.State);
        var inQueue = (await QueueItems.GetAll(_userInfo, $"QueueId eq '{queue.Id}'", null, 10, 0)).Data;
        Assert.Equal(3, inQueue.TotalCount);
        await QueueItems.Patch(_userInfo, many[0].Id, new List<Operation> { new Operation { op = "replace", path = "/Priority", value = 5 } });
        Assert.Equal(5, Assert.Single((await QueueItems.GetById(_userInfo, many[0].Id)).Data.Items).Priority);
        Assert.True((await QueueItems.Archive(_userInfo, many[1].Id)).Data.IsArchived);
    }

    [Fact]
    public async Task QueueItemRollbacksAndRefusals()
    {
        var queue = NewQueue("Retries", 1);
        Assert.Null((await QueueItems.Dequeue(_userInfo, queue.Id.ToString())).Data);

        var item = (await QueueItems.Enqueue(_userInfo, new QueueItem { Name = "Retried", QueueId = queue.Id })).Data;
        var firstTry = (await QueueItems.Dequeue(_userInfo, queue.Id.ToString())).Data.LockTransactionKey.ToString();
        Assert.Equal(400, (await Assert.ThrowsAsync<ApiException>(() => QueueItems.Commit(_userInfo, Guid.NewGuid().ToString()))).ErrorCode);
        var retried = (await QueueItems.Rollback(_userInfo, firstTry, "E1", "Timeout")).Data;
        Assert.Equal(("New", 1), (retried.State, retried.RetryCount));

        var secondTry = (await QueueItems.Dequeue(_userInfo, null, item.Id)).Data.LockTransactionKey.ToString();
        var failed = (await QueueItems.Rollback(_userInfo, secondTry, "E1", "Timeout again")).Data;
        Assert.Equal("Failed", failed.State);

        await QueueItems.Enqueue(_userInfo, new QueueItem { Name = "Fatal", QueueId = queue.Id });
        var fatalTry = (await QueueItems.Dequeue(_userInfo, queue.Id.ToString())).Data.LockTransactionKey.ToString();
        Assert.Equal("Failed", (await QueueItems.Rollback(_userInfo, fatalTry, "E2", "Bad data", isFatal: true)).Data.State);
    }

    [Fact]
    public async Task PostponedItemIsNotDequeuedBeforeItsTime()
    {
        var queue = NewQueue("Later", 0);
        await QueueItems.Enqueue(_userInfo, new QueueItem { Name = "Later-1", QueueId = queue.Id });
        var key = (await QueueItems.Dequeue(_userInfo, queue.Id.ToString())).Data.LockTransactionKey.ToString();

        var postponed = (await QueueItems.Postpone(_userInfo, DateTime.UtcNow.AddHours(1), key)).Data;

        Assert.Equal("New", postponed.State);
        Assert.Null((await QueueItems.Dequeue(_userInfo, queue.Id.ToString())).Data);
    }

    [Fact]
    public async Task QueueItemAttachmentsAttachListAndExport()
    {
        var queue = NewQueue("Scans", 0);
        var item = (await QueueItems.Enqueue(_userInfo, new QueueItem { Name = "Scan-1", QueueId = queue.Id })).Data;
        var api = new QueueItemAttachmentsApi(_fixture.Url, _userInfo.Token, true, null);
        using var scan = new FileStream(StandInFixture.TempFile("scan.pdf", Encoding.UTF8.GetBytes("%PDF-1.4 scan")), FileMode.Open, FileAccess.Read);
        using var note = new FileStream(StandInFixture.TempFile("note.txt", Encoding.UTF8.GetBytes("see scan")), FileMode.Open, FileAccess.Read);

        await api.AttachFiles(_userInfo, item.Id, new List<FileStream> { scan, note });
        var attachments = (await api.GetAll(_userInfo, item.Id)).Data.Items;
        var export = (await api.Export(_userInfo, attachments[0].Id.ToString(), item.Id)).Data;

        Assert.Equal(new long?[] { 13, 8 }, attachments.Select(a => a.SizeInBytes));
        Assert.Equal("scan.pdf", export.FileName);
        Assert.Equal("%PDF-1.4 scan", Encoding.UTF8.GetString(export.Stream.ToArray()));
    }

    [Fact]
    public async Task RunScheduleGivesTheAgentItsJobOnTheNextHeartbeat()
    {
        var all = (await new SchedulesApi(_fixture.Url, _userInfo.Token, true, null).GetAll(_userInfo, null, null, 1, 0)).Data;
        Assert.Equal(2, all.TotalCount);
        var schedule = ScheduleMethods.GetScheduleViewByName(_userInfo, "Nightly-Report");

        await ScheduleMethods.RunSchedule(_userInfo, schedule);
        var beat = (await Agents.AddHeartbeat(_userInfo, Agent02, new HeartbeatViewModel { GetNextJob = true })).Data;

        Assert.True(beat.NextJob.IsJobAvailable);
        Assert.Equal(schedule.Id, beat.NextJob.AssignedJob.ScheduleId);
        Assert.Equal(JobStatusType.Assigned, beat.NextJob.AssignedJob.JobStatus);
        Assert.Equal(new[] { "ReportDate", "Recipients" }, beat.NextJob.JobParameters.Select(p => p.Name));
    }

    [Fact]
    public async Task StorageUploadThenDownloadTheSameBytes()
    {
        var drive = (await new StorageDrivesApi(_fixture.Url, _userInfo.Token, true, null).GetDefaultDrive(_userInfo)).Data;
        Assert.Equal(drive.Id, StorageMethods.GetDriveByName(_userInfo, "Files").Id);
        var bytes = Encoding.UTF8.GetBytes("quarterly numbers");

        await StorageMethods.UploadFile(_userInfo, drive, "Reports\\2026", StandInFixture.TempFile("q4.txt", bytes));
        var file = StorageMethods.GetFileByStoragePath(_userInfo, "Files", "Reports/2026/q4.txt");
        var byId = (await new StorageFilesApi(_fixture.Url, _userInfo.Token, true, null).GetFileFolder(_userInfo, file.Id.ToString(), drive.Id.ToString())).Data;
        var download = StorageMethods.DownloadFile(_userInfo, drive, file.Id.ToString());

        Assert.Equal("Reports/2026", byId.StoragePath);
        Assert.Equal("q4.txt", download.FileName);
        Assert.Equal(bytes, download.Stream.ToArray());
        Assert.False(StorageMethods.GetFileByStoragePath(_userInfo, "Files", "Reports").IsFile);
    }
}
