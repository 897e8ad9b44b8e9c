using System;

namespace RenlaTo.Platform.SDK.Model.BusinessCenter.WorkItem
{
    /// <summary>
    /// A new work item for a work queue.
    /// </summary>
    public class AddWorkItemViewModel
    {
        public string Name { get; set; }

        public Guid? WorkQueueId { get; set; }

        public Guid? WorkItemTypeId { get; set; }

        public string Description { get; set; }

        public string DataJson { get; set; }
    }
}
