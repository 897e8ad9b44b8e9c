using System;

namespace RenlaTo.Platform.SDK.Model.Server.Agents
{
    /// <summary>
    /// An agent with its machine, its connection and the last heartbeat it sent.
    /// </summary>
    public class AgentViewModel
    {
        public Guid? Id { get; set; }

        public string? Name { get; set; }

        public string? MachineName { get; set; }

        public string? MacAddresses { get; set; }

        public bool? IsConnected { get; set; }

        public DateTime? LastReportedOn { get; set; }

        public string? LastReportedStatus { get; set; }

        public bool? IsHealthy { get; set; }
    }
}
