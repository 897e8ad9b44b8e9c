using RenlaTo.Platform.SDK.Model.General.Entity;

namespace RenlaTo.Platform.SDK.Model.BusinessCenter.WorkQueue
{
    /// <summary>
    /// A queue of work items.
    /// </summary>
    public class WorkQueue : NamedEntity
    {
    }
}
