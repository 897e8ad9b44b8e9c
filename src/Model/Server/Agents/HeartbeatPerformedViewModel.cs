/*
 * Holds what follows a heartbeat: an optional next job, the last reported time, status and health,
 * the agent id, and whether a command is queued.
 */
using RenlaTo.Platform.SDK.Model.Server.Jobs;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Agents
{
    public class HeartbeatPerformedViewModel
    {
        public NextJobViewModel? NextJob { get; set; }

        public DateTime? HeartbeatLastReportedOn { get; set; }

        public string? HeartbeatLastReportedStatus { get; set; }

        public bool? HeartbeatIsHealthy { get; set; }

        public Guid AgentId { get; set; }

        public bool HasQueuedCommand { get; set; }
    }
}
