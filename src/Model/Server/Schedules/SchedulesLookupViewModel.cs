/*
 * Lookup row pairing an optional schedule id with a schedule name and an automation name; it is
 * data only.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace RenlaTo.Platform.SDK.Model.Server.Schedules
{
    public class SchedulesLookupViewModel
    {
        public Guid? ScheduleId { get; set; }
        public string ScheduleName { get; set; }
        public string AutomationName { get; set; }
    }
}
