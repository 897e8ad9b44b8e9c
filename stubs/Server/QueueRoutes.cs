// Part of the stand-in for the platform's services: queues.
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
            if (state.Queues.Any(q => string.Equals(q.Name, queue.Name, StringComparison.OrdinalIgnoreCase)))
                return Http.Invalid($"A queue named {queue.Name} already exists.");
            queue.Id = Guid.NewGuid();
            queue.CreatedOn = DateTime.UtcNow;
            queue.CreatedBy = state.SessionOf(request).User.UserName;
            state.Queues.Add(queue);
            return Http.Json(queue);
        });

        api.MapGet("/Queues/GetQueueByName/{queueName}", (string queueName) =>
        {
            var queue = state.Queues.FirstOrDefault(q => string.Equals(q.Name, queueName, StringComparison.OrdinalIgnoreCase));
            return queue == null ? Http.NotFound($"The queue {queueName}") : Http.Json(queue);
        });
    }
}
