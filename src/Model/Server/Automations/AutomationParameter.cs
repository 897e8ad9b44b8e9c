/*
 * Stores one named parameter of an automation as a NamedEntity: its data type and value as
 * strings, the owning automation id, a direction, and organization and app definition ids.
 */
using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Automations
{
    public class AutomationParameter : NamedEntity, ITenanted, IAppProvisioned
    {
        public string? DataType { get; set; }

        public string? Value { get; set; }

        public Guid? AutomationId { get; set; }

        public ParameterDirectionType Direction { get; set; }

        public Guid? OrganizationId { get; set; }

        public Guid? AppDefinitionId { get; set; }
    }
}
