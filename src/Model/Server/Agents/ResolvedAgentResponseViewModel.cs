using System;

namespace RenlaTo.Platform.SDK.Model.Server.Agents
{
    /// <summary>
    /// The agent that runs on the machine named in the resolve request.
    /// </summary>
    public class ResolvedAgentResponseViewModel
    {
        public Guid? AgentId { get; set; }

        public string? AgentName { get; set; }
    }
}
