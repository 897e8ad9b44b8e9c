using System;
using System.Collections.Generic;

namespace RenlaTo.Platform.SDK.Model.Server.Schedules
{
    /// <summary>
    /// A schedule with the parameters its runs start with.
    /// </summary>
    public class ScheduleViewModel
    {
        public Guid? Id { get; set; }
        public string Name { get; set; }
        public Guid? AgentId { get; set; }
        public Guid? AutomationId { get; set; }
        public bool? GroupExecution { get; set; }
        public List<ScheduleParameter> ScheduleParameters { get; set; }
    }
}
