/*
 * Stores a command for an agent as an Entity with tenant and app-provisioning markers: the agent
 * and organization, when it was enqueued and expires, the command definition, parameter and
 * response strings, a file id, and a state.
 */
using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Agents
{
    public class AgentCommand : Entity, ITenanted, IAppProvisioned
    {
        public Guid? AgentId { get; set; }

        public Guid? OrganizationId { get; set; }

        public DateTime? EnqueuedOn { get; set; }

        public DateTime? ExpiredOn { get; set; }

        public Guid? AppDefinitionId { get; set; }

        public string? StateMessage { get; set; }

        public Guid AgentCommandDefinitionId { get; set; }

        public string? CommandParameters { get; set; }

        public Guid FileId { get; set; }

        public string? ResponseParameters { get; set; }

        public StateType? State { get; set; }

        /// <summary>
        /// The states are numbered from zero in declared order, so Enqueued is 0 and Failed is 3;
        /// reordering them changes those values.
        /// </summary>
        public enum StateType
        {
            Enqueued,
            Acknowledged,
            Successful,
            Failed
        }
    }
}
