using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.BusinessCenter.WorkItem
{
    /// <summary>
    /// Links a work item to a stored file by id.
    /// </summary>
    public class WorkItemAttachment : Entity
    {
        public Guid? WorkItemId { get; set; }

        public Guid? FileId { get; set; }

        public long? SizeInBytes { get; set; }
    }
}
