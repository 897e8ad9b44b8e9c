// Part of the stand-in for the platform's services: queues, queue items and their attachments.
using System.Globalization;
using RenlaTo.Platform.SDK.Model.Server.Queues;

namespace RenlaTo.Platform.StandIn;

public static class QueueRoutes
{
    public static void Map(RouteGroupBuilder api, State state)
    {
        api.MapPost("/Queues", async (HttpRequest request) =>
        {
            var queue = await Http.Body<Queue>(request);
            var reasons = Http.Validate(queue);
            if (reasons.Length > 0)
                return Http.Invalid(reasons);
            if (state.Queues.Any(q => Http.Same(q.Name, queue.Name)))
                return Http.Invalid($"A queue named {queue.Name} already exists.");
            queue.Id = Guid.NewGuid();
            queue.CreatedOn = DateTime.UtcNow;
            queue.CreatedBy = state.UserName(request);
            state.Queues.Add(queue);
            return Http.Json(queue);
        });

        api.MapGet("/Queues/GetQueueByName/{queueName}", (string queueName) =>
            Http.Found(state.Queues.FirstOrDefault(q => Http.Same(q.Name, queueName)), $"The queue {queueName}"));

        api.MapPost("/QueueItems/Enqueue", async (HttpRequest request) =>
        {
            var item = await Http.Body<QueueItem>(request);
            var reasons = EnqueueReasons(state, item);
            if (reasons.Length > 0)
                return Http.Invalid(reasons);
            return Http.Json(Http.Convert<QueueItemViewModel>(Enqueue(state, request, item)));
        });

        api.MapPost("/QueueItems/EnqueueMany", async (HttpRequest request) =>
        {
            var items = await Http.Body<List<QueueItem>>(request) ?? new List<QueueItem>();
            var reasons = items.SelectMany(item => EnqueueReasons(state, item)).ToArray();
            if (reasons.Length > 0)
                return Http.Invalid(reasons);
            return Http.Json(items.Select(item => Http.Convert<QueueItemViewModel>(Enqueue(state, request, item))).ToList());
        });

        api.MapGet("/QueueItems/Dequeue", (HttpRequest request) =>
        {
            var queueId = request.Query["queueId"].ToString();
            var queueItemId = request.Query["queueItemId"].ToString();
            if (queueId == "" && queueItemId == "")
                return Http.Invalid("A queueId or a queueItemId is required.");
            var now = DateTime.UtcNow;
            var item = state.QueueItems
                .Where(i => i.State == "New" && i.IsArchived != true && (i.PostponeUntilUTC == null || i.PostponeUntilUTC <= now))
                .Where(i => queueItemId != "" ? i.Id.ToString() == queueItemId : i.QueueId.ToString() == queueId)
                .OrderBy(i => i.CreatedOn)
                .FirstOrDefault();
            if (item == null)
                return Results.Ok();
            item.State = "InProgress";
            item.IsLocked = true;
            item.LockedOnUTC = now;
            item.LockedUntilUTC = now + state.LockDuration;
            item.LockedEndTimeUTC = null;
            item.LockedBy = Guid.TryParse(request.Query["agentId"], out var agentId) ? agentId : null;
            item.LockTransactionKey = Guid.NewGuid();
            return Http.Json(Http.Convert<QueueItemViewModel>(item));
        });

        api.MapPut("/QueueItems/Commit", (HttpRequest request) => WithLockedItem(state, request, item =>
        {
            Unlock(item, "Success");
            item.ResultJSON = request.Query["resultJson"];
        }));

        api.MapPut("/QueueItems/Extend", (HttpRequest request) => WithLockedItem(state, request, item =>
            item.LockedUntilUTC = DateTime.UtcNow + state.LockDuration));

        api.MapPut("/QueueItems/Postpone", (HttpRequest request) =>
        {
            if (!DateTime.TryParse(request.Query["postponeUntil"], CultureInfo.InvariantCulture,
                    DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var until))
                return Http.Invalid("postponeUntil is not a date.");
            return WithLockedItem(state, request, item =>
            {
                Unlock(item, "New");
                item.PostponeUntilUTC = until;
            });
        });

        api.MapPut("/QueueItems/Rollback", (HttpRequest request) => WithLockedItem(state, request, item =>
        {
            var maxRetryCount = state.Queues.FirstOrDefault(q => q.Id == item.QueueId)?.MaxRetryCount ?? 0;
            var fatal = bool.TryParse(request.Query["isFatal"], out var isFatal) && isFatal;
            var retries = item.RetryCount ?? 0;
            Unlock(item, fatal || retries >= maxRetryCount ? "Failed" : "New");
            if (item.State == "New")
                item.RetryCount = retries + 1;
            item.ErrorCode = request.Query["errorCode"];
            item.ErrorMessage = request.Query["errorMessage"];
            item.ResultJSON = request.Query["resultJson"];
        }));

        api.MapGet("/QueueItems", (HttpRequest request) => Http.Page(state.QueueItems, request));

        api.MapGet("/QueueItems/{id:guid}", (Guid id) => Http.One(state.QueueItems.FirstOrDefault(i => i.Id == id), $"The queue item {id}"));

        api.MapGet("/QueueItems/GetQueueItemByKey/{queueItemKey}", (string queueItemKey) =>
            Http.Found(state.QueueItems.FirstOrDefault(i => i.LockTransactionKey?.ToString() == queueItemKey), $"The queue item of key {queueItemKey}"));

        api.MapPatch("/QueueItems/{id:guid}", async (Guid id, HttpRequest request) =>
            await Http.Patch(state.QueueItems.FirstOrDefault(i => i.Id == id), request, $"The queue item {id}"));

        api.MapPut("/QueueItems/{id:guid}/Archive", (Guid id) =>
        {
            var item = state.QueueItems.FirstOrDefault(i => i.Id == id);
            if (item == null)
                return Http.NotFound($"The queue item {id}");
            item.IsArchived = true;
            return Http.Json(item);
        });

        AttachmentRoutes.Map(api, state, "/QueueItems/{parentId:guid}/QueueItemAttachments", id => state.QueueItems.Any(i => i.Id == id),
            state.QueueItemAttachments, (id, file) => new QueueItemAttachment { QueueItemId = id, FileId = file.Id, SizeInBytes = file.Bytes.Length },
            a => a.QueueItemId, a => a.FileId);
    }

    private static string[] EnqueueReasons(State state, QueueItem item)
    {
        var reasons = Http.Validate(item).ToList();
        if (item != null && state.Queues.All(q => q.Id != item.QueueId))
            reasons.Add($"There is no queue {item.QueueId}.");
        return reasons.ToArray();
    }

    private static QueueItem Enqueue(State state, HttpRequest request, QueueItem item)
    {
        item.Id = Guid.NewGuid();
        item.State = "New";
        item.IsLocked = false;
        item.RetryCount = 0;
        item.LockTransactionKey = null;
        item.CreatedOn = DateTime.UtcNow;
        item.CreatedBy = state.UserName(request);
        state.QueueItems.Add(item);
        return item;
    }

    /// <summary>
    /// Changes the item locked under the query's transactionKey; any other key is refused.
    /// </summary>
    private static IResult WithLockedItem(State state, HttpRequest request, Action<QueueItem> change)
    {
        var key = request.Query["transactionKey"].ToString();
        var item = state.QueueItems.FirstOrDefault(i => i.IsLocked == true && i.LockTransactionKey?.ToString() == key);
        if (item == null)
            return Http.Invalid($"No queue item is locked under the transaction key {key}.");
        change(item);
        return Http.Json(item);
    }

    private static void Unlock(QueueItem item, string newState)
    {
        item.State = newState;
        item.IsLocked = false;
        item.LockedEndTimeUTC = DateTime.UtcNow;
    }
}
