/*
 * Bundle of an optional group-execution flag, a list of ParametersViewModel values and an optional
 * work item id, with no logic.
 */
using RenlaTo.Platform.SDK.Model.General.Entity;
using System;
using System.Collections.Generic;

namespace RenlaTo.Platform.SDK.Model.Server.Schedules
{
    public class RunNowViewModel
    {
        public bool? GroupExecution { get; set; }
        public List<ParametersViewModel> JobParameters { get; set; }
        public Guid? WorkItemId { get; set; }
    }
}
