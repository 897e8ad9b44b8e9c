using System;

namespace RenlaTo.Platform.SDK.Model.Server.Schedules
{
    /// <summary>
    /// One row of the schedule list.
    /// </summary>
    public class AllSchedulesViewModel
    {
        public Guid? Id { get; set; }
        public string Name { get; set; }
        public Guid? AgentId { get; set; }
        public Guid? AutomationId { get; set; }
    }
}
