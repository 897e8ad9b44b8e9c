using RenlaTo.Platform.SDK.Model.General.Entity;

namespace RenlaTo.Platform.SDK.Model.BusinessCenter.WorkItem
{
    /// <summary>
    /// A kind of work item.
    /// </summary>
    public class WorkItemType : NamedEntity
    {
    }
}
