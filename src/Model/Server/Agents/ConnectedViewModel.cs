/*
 * Holds the agent id as a string, not a Guid, with the agent's name, settings and organization id.
 */
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Agents
{
    public class ConnectedViewModel
    {
        public string? AgentId { get; set; }

        public string? AgentName { get; set; }

        public AgentSettingViewModel? AgentSetting { get; set; }

        public Guid? OrganizationId { get; set; }
    }
}
