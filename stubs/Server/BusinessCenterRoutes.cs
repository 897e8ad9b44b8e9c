// Part of the stand-in for the platform's services: the Business Center's work queues, goals and
// work items with their statuses, actions and attachments.
using System.IO.Compression;
using System.Text;
using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Model.BusinessCenter.WorkItem;
using RenlaTo.Platform.SDK.Model.General.Entity;

namespace RenlaTo.Platform.StandIn;

public static class BusinessCenterRoutes
{
    public static void Map(RouteGroupBuilder api, State state)
    {
        var center = api.MapGroup("/BusinessCenter");

        center.MapGet("/WorkQueues/GetWorkQueueByName/{name}", (string name) =>
            Http.Found(state.WorkQueues.FirstOrDefault(q => Http.Same(q.Name, name)), $"The work queue {name}"));

        center.MapGet("/WorkGoals/GetWorkGoalByName/{name}", (string name) =>
            Http.Found(state.WorkGoals.FirstOrDefault(g => Http.Same(g.Name, name)), $"The work goal {name}"));

        center.MapGet("/WorkItemTypes/{id:guid}", (Guid id) =>
            Http.Found(state.WorkItemTypes.FirstOrDefault(t => t.Id == id), $"The work item type {id}"));

        center.MapPost("/WorkItems", async (HttpRequest request) =>
        {
            var add = await Http.Body<AddWorkItemViewModel>(request);
            var workItem = Http.Convert<WorkItem>(add ?? new AddWorkItemViewModel());
            var reasons = Http.Validate(workItem).ToList();
            if (state.WorkQueues.All(q => q.Id != workItem.WorkQueueId))
                reasons.Add($"There is no work queue {workItem.WorkQueueId}.");
            if (workItem.WorkItemTypeId != null && state.WorkItemTypes.All(t => t.Id != workItem.WorkItemTypeId))
                reasons.Add($"There is no work item type {workItem.WorkItemTypeId}.");
            if (reasons.Count > 0)
                return Http.Invalid(reasons.ToArray());
            workItem.Id = Guid.NewGuid();
            workItem.Key = state.NextWorkItemKey++;
            workItem.CreatedOn = DateTime.UtcNow;
            workItem.CreatedBy = state.UserName(request);
            state.WorkItems.Add(workItem);
            return Http.Json(workItem);
        });

        center.MapGet("/WorkItems/GetWorkItemByKey/{workItemKey}", (string workItemKey) =>
            Http.Found(state.WorkItems.FirstOrDefault(w => w.Key?.ToString() == workItemKey), $"The work item of key {workItemKey}"));

        center.MapPut("/WorkItems/{id:guid}", async (Guid id, HttpRequest request) => await WithWorkItem(state, id, async stored =>
        {
            var workItem = await Http.Body<WorkItem>(request);
            var reasons = Http.Validate(workItem);
            if (reasons.Length > 0)
                return Http.Invalid(reasons);
            stored.Name = workItem.Name;
            stored.Description = workItem.Description;
            stored.DataJson = workItem.DataJson;
            stored.WorkItemTypeId = workItem.WorkItemTypeId;
            stored.AssignedTo = workItem.AssignedTo;
            stored.UpdatedOn = DateTime.UtcNow;
            stored.UpdatedBy = state.UserName(request);
            return Http.Json(stored);
        }));

        center.MapPut("/WorkItems/{id}/UpdateAssignTo", (string id, HttpRequest request) =>
        {
            var guid = Guid.TryParse(id, out var parsed) ? parsed : (Guid?)null;
            var stored = state.WorkItems.FirstOrDefault(w => w.Id == guid || w.Key?.ToString() == id);
            if (stored == null)
                return Http.NotFound($"The work item {id}");
            var assignedTo = request.Query["AssignedTo"].ToString();
            stored.AssignedTo = assignedTo == "" ? state.UserName(request) : assignedTo;
            return Http.Json(stored);
        });

        center.MapDelete("/WorkItems/{id:guid}", async (Guid id) => await WithWorkItem(state, id, stored =>
        {
            state.WorkItems.Remove(stored);
            state.WorkItemStatuses.RemoveAll(s => s.WorkItemId == id);
            state.WorkItemActions.RemoveAll(a => a.WorkItemId == id);
            state.WorkItemAttachments.RemoveAll(a => a.WorkItemId == id);
            return Task.FromResult(Results.Ok());
        }));

        center.MapGet("/WorkItems/{id:guid}/Export", async (Guid id) => await WithWorkItem(state, id, stored =>
            Task.FromResult(Export(state, stored))));

        MapHistory(center, state, "WorkItemStatuses", "LatestStatus", state.WorkItemStatuses,
            s => s.Status, s => s.WorkItemId, (s, id) => s.WorkItemId = id);
        MapHistory(center, state, "WorkItemActions", "LatestAction", state.WorkItemActions,
            a => a.Decision, a => a.WorkItemId, (a, id) => a.WorkItemId = id);

        AttachmentRoutes.Map(center, state, "/WorkItems/{parentId:guid}/WorkItemAttachments", id => state.WorkItems.Any(w => w.Id == id),
            state.WorkItemAttachments, (id, file) => new WorkItemAttachment { WorkItemId = id, FileId = file.Id, SizeInBytes = file.Bytes.Length },
            a => a.WorkItemId, a => a.FileId);
    }

    /// <summary>
    /// Adding a status or an action to a work item, and reading the one added last.
    /// </summary>
    private static void MapHistory<T>(RouteGroupBuilder center, State state, string route, string latest, List<T> records,
        Func<T, string> value, Func<T, Guid?> workItemOf, Action<T, Guid> attach) where T : Entity
    {
        center.MapPost($"/WorkItems/{{workItemId:guid}}/{route}", async (Guid workItemId, HttpRequest request) =>
            await WithWorkItem(state, workItemId, async stored =>
            {
                var record = await Http.Body<T>(request);
                if (record == null || string.IsNullOrEmpty(value(record)))
                    return Http.Invalid($"{route} need a value.");
                record.Id = Guid.NewGuid();
                attach(record, workItemId);
                record.CreatedOn = DateTime.UtcNow;
                record.CreatedBy = state.UserName(request);
                records.Add(record);
                return Http.Json(record);
            }));

        center.MapGet($"/WorkItems/{{workItemId:guid}}/{route}/{latest}", (Guid workItemId) =>
            Http.Found(records.LastOrDefault(r => workItemOf(r) == workItemId), $"The latest of the {route} of the work item {workItemId}"));
    }

    private static async Task<IResult> WithWorkItem(State state, Guid id, Func<WorkItem, Task<IResult>> use)
    {
        var workItem = state.WorkItems.FirstOrDefault(w => w.Id == id);
        return workItem == null ? Http.NotFound($"The work item {id}") : await use(workItem);
    }

    /// <summary>
    /// The work item as a JSON file; with attachments, a zip holding that file and theirs.
    /// </summary>
    private static IResult Export(State state, WorkItem workItem)
    {
        var name = $"WorkItem-{workItem.Key}";
        var json = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(workItem, Formatting.Indented));
        var files = state.WorkItemAttachments.Where(a => a.WorkItemId == workItem.Id).Select(a => state.Files[a.FileId.Value]).ToList();
        if (files.Count == 0)
            return Http.File(new StoredFile { Name = name + ".json", Bytes = json });
        using var zip = new MemoryStream();
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create))
        {
            foreach (var file in files.Prepend(new StoredFile { Name = name + ".json", Bytes = json }))
            {
                using var entry = archive.CreateEntry(file.Name).Open();
                entry.Write(file.Bytes);
            }
        }
        return Http.File(new StoredFile { Name = name + ".zip", Bytes = zip.ToArray() });
    }
}
