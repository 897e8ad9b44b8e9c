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
            if (state.Queues.Any(q => Http.Same(q.Name, queue.Name)))
                return Http.Invalid($"A queue named {queue.Name} already exists.");
            queue.Id = Guid.NewGuid();
            queue.CreatedOn = DateTime.UtcNow;
            queue.CreatedBy = state.UserName(request);
            state.Queues.Add(queue);
            return Http.Json(queue);
        });

        api.MapGet("/Queues/GetQueueByName/{queueName}", (string queueName) =>
        {
            var queue = state.Queues.FirstOrDefault(q => Http.Same(q.Name, queueName));
            return queue == null ? Http.NotFound($"The queue {queueName}") : Http.Json(queue);
        });
    }
}
