using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.BusinessCenter.WorkItem
{
    /// <summary>
    /// An item of work in a work queue. Key is a number the server gives, unique among items.
    /// </summary>
    public class WorkItem : NamedEntity
    {
        public int? Key { get; set; }

        public Guid? WorkQueueId { get; set; }

        public Guid? WorkItemTypeId { get; set; }

        public string Description { get; set; }

        public string DataJson { get; set; }

        public string AssignedTo { get; set; }
    }
}
