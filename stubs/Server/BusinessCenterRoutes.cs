// Part of the stand-in for the platform's services: the Business Center's work queues, goals and
// work items with their statuses, actions and attachments.
using System.IO.Compression;
using System.Text;
using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Model.BusinessCenter.WorkItem;

namespace RenlaTo.Platform.StandIn;

public static class BusinessCenterRoutes
{
    public static void Map(RouteGroupBuilder api, State state)
    {
        var center = api.MapGroup("/BusinessCenter");

        center.MapGet("/WorkQueues/GetWorkQueueByName/{name}", (string name) =>
        {
            var workQueue = state.WorkQueues.FirstOrDefault(q => Http.Same(q.Name, name));
            return workQueue == null ? Http.NotFound($"The work queue {name}") : Http.Json(workQueue);
        });

        center.MapGet("/WorkGoals/GetWorkGoalByName/{name}", (string name) =>
        {
            var workGoal = state.WorkGoals.FirstOrDefault(g => Http.Same(g.Name, name));
            return workGoal == null ? Http.NotFound($"The work goal {name}") : Http.Json(workGoal);
        });

        center.MapGet("/WorkItemTypes/{id:guid}", (Guid id) =>
        {
            var type = state.WorkItemTypes.FirstOrDefault(t => t.Id == id);
            return type == null ? Http.NotFound($"The work item type {id}") : Http.Json(type);
        });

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
        {
            var workItem = state.WorkItems.FirstOrDefault(w => w.Key?.ToString() == workItemKey);
            return workItem == null ? Http.NotFound($"The work item of key {workItemKey}") : Http.Json(workItem);
        });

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

        center.MapPut("/WorkItems/{id:guid}/UpdateAssignTo", async (Guid id, HttpRequest request) => await WithWorkItem(state, id, stored =>
        {
            var assignedTo = request.Query["AssignedTo"].ToString();
            stored.AssignedTo = assignedTo == "" ? state.UserName(request) : assignedTo;
            return Task.FromResult(Http.Json(stored));
        }));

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

        center.MapPost("/WorkItems/{workItemId:guid}/WorkItemStatuses", async (Guid workItemId, HttpRequest request) =>
            await WithWorkItem(state, workItemId, async stored =>
            {
                var status = await Http.Body<WorkItemStatus>(request);
                if (string.IsNullOrEmpty(status?.Status))
                    return Http.Invalid("A status is required.");
                status.Id = Guid.NewGuid();
                status.WorkItemId = workItemId;
                status.CreatedOn = DateTime.UtcNow;
                status.CreatedBy = state.UserName(request);
                state.WorkItemStatuses.Add(status);
                return Http.Json(status);
            }));

        center.MapGet("/WorkItems/{workItemId:guid}/WorkItemStatuses/LatestStatus", (Guid workItemId) =>
        {
            var status = state.WorkItemStatuses.LastOrDefault(s => s.WorkItemId == workItemId);
            return status == null ? Http.NotFound($"A status of the work item {workItemId}") : Http.Json(status);
        });

        center.MapPost("/WorkItems/{workItemId:guid}/WorkItemActions", async (Guid workItemId, HttpRequest request) =>
            await WithWorkItem(state, workItemId, async stored =>
            {
                var action = await Http.Body<WorkItemAction>(request);
                if (string.IsNullOrEmpty(action?.Decision))
                    return Http.Invalid("A decision is required.");
                action.Id = Guid.NewGuid();
                action.WorkItemId = workItemId;
                action.CreatedOn = DateTime.UtcNow;
                action.CreatedBy = state.UserName(request);
                state.WorkItemActions.Add(action);
                return Http.Json(action);
            }));

        center.MapGet("/WorkItems/{workItemId:guid}/WorkItemActions/LatestAction", (Guid workItemId) =>
        {
            var action = state.WorkItemActions.LastOrDefault(a => a.WorkItemId == workItemId);
            return action == null ? Http.NotFound($"An action of the work item {workItemId}") : Http.Json(action);
        });

        center.MapPost("/WorkItems/{workItemId:guid}/WorkItemAttachments", async (Guid workItemId, HttpRequest request) =>
            await WithWorkItem(state, workItemId, async stored =>
            {
                var form = await request.ReadFormAsync();
                var attachments = form.Files.Select(state.Store).Select(file => new WorkItemAttachment
                {
                    WorkItemId = workItemId,
                    FileId = file.Id,
                    SizeInBytes = file.Bytes.Length,
                    CreatedOn = DateTime.UtcNow,
                    CreatedBy = state.UserName(request)
                }).ToList();
                state.WorkItemAttachments.AddRange(attachments);
                return Http.Json(attachments);
            }));

        center.MapGet("/WorkItems/{workItemId:guid}/WorkItemAttachments", (Guid workItemId, HttpRequest request) =>
            Http.Page(state.WorkItemAttachments.Where(a => a.WorkItemId == workItemId), request));

        center.MapGet("/WorkItems/{workItemId:guid}/WorkItemAttachments/{id:guid}/Export", (Guid workItemId, Guid id) =>
        {
            var attachment = state.WorkItemAttachments.FirstOrDefault(a => a.Id == id && a.WorkItemId == workItemId);
            return attachment == null ? Http.NotFound($"The attachment {id}") : Http.File(state.Files[attachment.FileId.Value]);
        });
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
