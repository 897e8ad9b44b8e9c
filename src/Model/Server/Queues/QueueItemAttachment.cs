/*
 * Attachment record linking a queue item to a stored file by their ids, with its size and the
 * owning organization and app definition ids.
 */
using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Queues
{
    public class QueueItemAttachment : Entity, ITenanted, IAppProvisioned
    {
        public Guid? QueueItemId { get; set; }
        public Guid? FileId { get; set; }
        public long? SizeInBytes { get; set; }
        public Guid? OrganizationId { get; set; }
        public Guid? AppDefinitionId { get; set; }      
    }
}
