/*
 * Records one agent's membership in one agent group as an Entity, scoped by organization and app
 * definition ids.
 */
using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Agents
{
    public class AgentGroupMember : Entity, ITenanted, IAppProvisioned
    {
        public Guid? AgentGroupId { get; set; }

        public Guid? AgentId { get; set; }

        public Guid? OrganizationId { get; set; }

        public Guid? AppDefinitionId { get; set; }
    }
}
