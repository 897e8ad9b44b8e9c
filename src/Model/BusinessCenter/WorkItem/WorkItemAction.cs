using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.BusinessCenter.WorkItem
{
    /// <summary>
    /// A decision taken on a work item.
    /// </summary>
    public class WorkItemAction : Entity
    {
        public Guid? WorkItemId { get; set; }

        public string Decision { get; set; }
    }
}
