using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Automations
{
    /// <summary>
    /// One run of an automation, opened by StartAutomation and closed by EndAutomation.
    /// </summary>
    public class AutomationExecutionLog : Entity
    {
        public Guid? JobId { get; set; }

        public Guid? AutomationId { get; set; }

        public Guid? AgentId { get; set; }

        public DateTime? StartedOn { get; set; }

        public DateTime? CompletedOn { get; set; }

        public string Status { get; set; }

        public bool? HasErrors { get; set; }

        public string ErrorMessage { get; set; }
    }
}
