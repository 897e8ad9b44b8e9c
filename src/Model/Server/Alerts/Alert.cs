/*
 * Stores an alert as an Entity with tenant and app-provisioning markers. Nullable ids tie it to
 * whichever job, agent, automation, asset, user, credential, queue item, queue, drive, file,
 * workflow or business event it concerns. Type, severity and title are required, and it records
 * who raised it and when, and its dismissal.
 */
using RenlaTo.Platform.SDK.Model.General.Entity;
using System;
using System.ComponentModel.DataAnnotations;

namespace RenlaTo.Platform.SDK.Model.Server.Alerts
{
    public class Alert : Entity, ITenanted, IAppProvisioned
    {
        public Guid? JobId { get; set; }

        public Guid? AgentId { get; set; }

        public Guid? AutomationId { get; set; }

        public Guid? AssetId { get; set; }

        public Guid? UserId { get; set; }

        public Guid? CredentialId { get; set; }

        public Guid? QueueItemId { get; set; }

        public Guid? QueueId { get; set; }

        public Guid? StorageDriveId { get; set; }

        public Guid? FileId { get; set; }

        public Guid? WorkflowId { get; set; }

        public Guid? BusinessEventId { get; set; }

        [Required]
        public AlertType Type { get; set; }

        [Required]
        public AlertSeverity Severity { get; set; }

        /// <summary>
        /// Title is declared nullable, yet Required makes data-annotation validation reject a null,
        /// empty or whitespace-only value.
        /// </summary>
        [Required]
        public string? Title { get; set; }

        public string? BusinessEntity { get; set; }

        public string? BusinessEntityIdentifier { get; set; }

        public string? Description { get; set; }

        public string? PayloadJSON { get; set; }

        public string? RaisedBy { get; set; }

        public DateTime? RaisedOn { get; set; }

        /// <summary>
        /// IsDismissed starts false; DismissedBy and DismissedOn stay null until set.
        /// </summary>
        public bool IsDismissed { get; set; } = false;

        public string? DismissedBy { get; set; }

        public DateTime? DismissedOn { get; set; }

        public Guid? OrganizationId { get; set; }

        public Guid? AppDefinitionId { get; set; }
    }
}
