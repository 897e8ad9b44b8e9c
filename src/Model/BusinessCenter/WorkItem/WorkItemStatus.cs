using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.BusinessCenter.WorkItem
{
    /// <summary>
    /// A status a work item was given, such as "Pending", "In-Progress", "Completed" or "Failed".
    /// </summary>
    public class WorkItemStatus : Entity
    {
        public Guid? WorkItemId { get; set; }

        public string Status { get; set; }
    }
}
