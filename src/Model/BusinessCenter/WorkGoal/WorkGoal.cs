using RenlaTo.Platform.SDK.Model.General.Entity;

namespace RenlaTo.Platform.SDK.Model.BusinessCenter.WorkGoal
{
    /// <summary>
    /// A goal that work items count toward.
    /// </summary>
    public class WorkGoal : NamedEntity
    {
    }
}
