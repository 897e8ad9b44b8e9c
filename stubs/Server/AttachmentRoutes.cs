// Part of the stand-in for the platform's services: files attached to queue items and work items.
using RenlaTo.Platform.SDK.Model.General.Entity;

namespace RenlaTo.Platform.StandIn;

public static class AttachmentRoutes
{
    /// <summary>
    /// Attaching the uploaded files to a record, listing its attachments a page at a time, and
    /// exporting one. route holds the record's id as {parentId}.
    /// </summary>
    public static void Map<T>(RouteGroupBuilder api, State state, string route, Func<Guid, bool> exists, List<T> attachments,
        Func<Guid, StoredFile, T> attach, Func<T, Guid?> parentOf, Func<T, Guid?> fileOf) where T : Entity
    {
        api.MapPost(route, async (Guid parentId, HttpRequest request) =>
        {
            if (!exists(parentId))
                return Http.NotFound($"The record {parentId}");
            var form = await Http.Form(request);
            var added = form.Files.Select(state.Store).Select(file => attach(parentId, file)).ToList();
            foreach (var attachment in added)
            {
                attachment.CreatedOn = DateTime.UtcNow;
                attachment.CreatedBy = state.UserName(request);
            }
            attachments.AddRange(added);
            return Http.Json(added);
        });

        api.MapGet(route, (Guid parentId, HttpRequest request) => Http.Page(attachments.Where(a => parentOf(a) == parentId), request));

        api.MapGet(route + "/{id:guid}/Export", (Guid parentId, Guid id) =>
        {
            var attachment = attachments.FirstOrDefault(a => a.Id == id && parentOf(a) == parentId);
            return attachment == null ? Http.NotFound($"The attachment {id}") : Http.File(state.Files[fileOf(attachment).Value]);
        });
    }
}
