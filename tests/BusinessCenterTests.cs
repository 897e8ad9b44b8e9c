using System.IO.Compression;
using System.Text;
using Microsoft.AspNetCore.Mvc;
using RenlaTo.Platform.SDK.Api.BusinessCenter;
using RenlaTo.Platform.SDK.HelperMethods.BusinessCenter;
using RenlaTo.Platform.SDK.Model.BusinessCenter.WorkItem;
using RenlaTo.Platform.SDK.Model.General.Auth;
using Xunit;

namespace RenlaTo.Platform.SDK.Tests;

/// <summary>
/// Work queues and goals, work items, their statuses, actions and attachments.
/// </summary>
[Collection(nameof(StandInCollection))]
public class BusinessCenterTests
{
    private static readonly Guid InvoiceType = Guid.Parse("f3000000-0000-4000-8000-000000000001");
    private readonly UserInfo _userInfo;

    public BusinessCenterTests(StandInFixture fixture)
    {
        _userInfo = fixture.SignIn();
    }

    private WorkItem NewWorkItem(string name)
    {
        var workQueue = BusinessCenterMethods.GetWorkQueueByName(_userInfo, "Invoice-Review");
        return BusinessCenterMethods.AddWorkItem(_userInfo, new AddWorkItemViewModel
        {
            Name = name,
            WorkQueueId = workQueue.Id,
            WorkItemTypeId = InvoiceType,
            DataJson = "{\"amount\": 120}"
        });
    }

    [Fact]
    public void WorkQueueAndWorkGoalByName()
    {
        Assert.Equal(Guid.Parse("f1000000-0000-4000-8000-000000000001"), BusinessCenterMethods.GetWorkQueueByName(_userInfo, "Invoice-Review").Id);
        Assert.Equal(Guid.Parse("f2000000-0000-4000-8000-000000000001"), BusinessCenterMethods.GetWorkGoalByName(_userInfo, "Close-Month").Id);
    }

    [Fact]
    public async Task WorkItemAddFindUpdateAssignExportAndDelete()
    {
        var added = NewWorkItem("Invoice 1001");
        var found = BusinessCenterMethods.GetWorkItemByKey(_userInfo, added.Key.ToString());
        Assert.Equal(added.Id, found.Id);
        Assert.Equal("Invoice", BusinessCenterMethods.GetWorkItemType(_userInfo, found.WorkItemTypeId.Value));

        found.Description = "Checked";
        Assert.Equal("Checked", BusinessCenterMethods.UpdateWorkItem(_userInfo, found).Description);
        await BusinessCenterMethods.AssignWorkItem(_userInfo, found.Id.ToString(), "clerk");
        Assert.Equal("clerk", BusinessCenterMethods.GetWorkItemByKey(_userInfo, added.Key.ToString()).AssignedTo);
        await BusinessCenterMethods.AssignWorkItem(_userInfo, added.Key.ToString(), "auditor");
        Assert.Equal("auditor", BusinessCenterMethods.GetWorkItemByKey(_userInfo, added.Key.ToString()).AssignedTo);

        var folder = StandInFixture.NewFolder();
        BusinessCenterMethods.ExportWorkItem(_userInfo, found.Id.ToString(), found.Name, found.WorkQueueId.ToString(), folder);
        Assert.Contains("\"Description\": \"Checked\"", File.ReadAllText(Path.Combine(folder, $"WorkItem-{added.Key}.json")));

        await BusinessCenterMethods.DeleteWorkItem(_userInfo, found.Id.ToString());
        Assert.Throws<InvalidOperationException>(() => BusinessCenterMethods.GetWorkItemByKey(_userInfo, added.Key.ToString()));

        await using var server = await StandInFixture.Answering("{\"message\": \"Deleted\"}");
        var deleted = (await new WorkItemsApi(server.Urls.First(), null, true, null).DeleteWorkItem(_userInfo, found.Id.ToString())).Data;
        Assert.Contains("Deleted", Assert.IsType<ObjectResult>(deleted).Value.ToString());
    }

    [Fact]
    public async Task LatestStatusAndActionAreTheOnesAddedLast()
    {
        var workItem = NewWorkItem("Invoice 1002");
        var id = workItem.Id.ToString();

        Assert.Equal("Pending", BusinessCenterMethods.AddWorkItemStatus(_userInfo, id, new WorkItemStatus { Status = "Pending" }));
        BusinessCenterMethods.AddWorkItemStatus(_userInfo, id, new WorkItemStatus { Status = "Completed" });
        await BusinessCenterMethods.AddWorkItemAction(_userInfo, id, new WorkItemAction { Decision = "Approve" });
        await BusinessCenterMethods.AddWorkItemAction(_userInfo, id, new WorkItemAction { Decision = "Reject" });

        Assert.Equal("Completed", BusinessCenterMethods.GetWorkItemStatus(_userInfo, id));
        Assert.Equal("Reject", BusinessCenterMethods.GetLatestWorkItemAction(_userInfo, id));
    }

    [Fact]
    public async Task AttachmentsAttachListDownloadAndZipExport()
    {
        var workItem = NewWorkItem("Invoice 1003");
        var scan = StandInFixture.TempFile("invoice-1003.pdf", Encoding.UTF8.GetBytes("%PDF-1.4 invoice"));
        var note = StandInFixture.TempFile("note.txt", Encoding.UTF8.GetBytes("call back"));

        await BusinessCenterMethods.AttachFiles(_userInfo, workItem.Id, new List<string> { scan, note });
        var attachments = BusinessCenterMethods.GetAttachments(_userInfo, workItem.Id.ToString());
        var folder = StandInFixture.NewFolder();
        BusinessCenterMethods.DownloadFile(_userInfo, attachments[0], folder);
        BusinessCenterMethods.ExportWorkItem(_userInfo, workItem.Id.ToString(), workItem.Name, workItem.WorkQueueId.ToString(), folder);

        Assert.Equal(2, attachments.Count);
        Assert.Equal("%PDF-1.4 invoice", File.ReadAllText(Path.Combine(folder, "invoice-1003.pdf")));
        using var zip = ZipFile.OpenRead(Path.Combine(folder, $"WorkItem-{workItem.Key}.zip"));
        Assert.Equal(new[] { $"WorkItem-{workItem.Key}.json", "invoice-1003.pdf", "note.txt" }, zip.Entries.Select(e => e.Name));

        await Assert.ThrowsAsync<InvalidOperationException>(() =>
            BusinessCenterMethods.AttachFiles(_userInfo, workItem.Id, new List<string> { scan, Path.Combine(folder, "missing.txt") }));
        new FileStream(scan, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
    }

    [Fact]
    public void UnknownWorkItemTypeNamesTheCall()
    {
        var failure = Assert.Throws<InvalidOperationException>(() => BusinessCenterMethods.GetWorkItemType(_userInfo, Guid.NewGuid()));

        Assert.StartsWith("Error calling GetWorkItemType:", failure.Message);
    }
}
