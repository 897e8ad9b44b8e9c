/*
 * Flat listing row for a queue item attachment, giving its own id, linked queue item and file ids,
 * size and name.
 */
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Queues
{
    public class AllQueueItemAttachmentsViewModel
    {
        public Guid? Id { get; set; }
        public Guid? QueueItemId { get; set; }
        public Guid? FileId { get; set; }
        public long? SizeInBytes { get; set; }
        public string Name { get; set; }
    }
}
