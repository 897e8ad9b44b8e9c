/*
 * Holds an agent's heartbeat report: time, status, work, message, health and dynamic environment
 * information, plus two flags, GetNextJob nullable and FetchCommands defaulting to false.
 */
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Agents
{
    public class HeartbeatViewModel
    {
        public DateTime? LastReportedOn { get; set; }

        public string? LastReportedStatus { get; set; }

        public string? LastReportedWork { get; set; }

        public string? LastReportedMessage { get; set; }

        public bool? IsHealthy { get; set; }

        public string? DynamicEnvironmentInfo { get; set; }

        public bool? GetNextJob { get; set; }

        public bool FetchCommands { get; set; }
    }
}
