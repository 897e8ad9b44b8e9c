/*
 * Copies AgentCommand's own fields without the Entity base fields such as Id, and reuses its
 * StateType enum.
 */
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Agents
{
    public class AgentCommandViewModel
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

        public AgentCommand.StateType? State { get; set; }

        /// <summary>
        /// Name, Description and TerminatesSequence are carried here but not by AgentCommand, so
        /// mapping from an AgentCommand alone leaves them at their defaults.
        /// </summary>
        public string? Name { get; set; }

        public string? Description { get; set; }

        public bool TerminatesSequence { get; set; }
    }
}
