/*
 * Carries the part of an Alert supplied when raising one: the same optional ids, the required
 * type, severity and title, and an optional business entity, description and JSON payload. It has
 * no fields for who raised or dismissed the alert or when, nor organization and app definition
 * ids.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace RenlaTo.Platform.SDK.Model.Server.Alerts
{
    public class RaiseAlertViewModel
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
        /// Required rejects a null, empty or whitespace-only Title during data-annotation
        /// validation even though the type is nullable.
        /// </summary>
        [Required]
        public string? Title { get; set; }

        public string? BusinessEntity { get; set; }

        public string? BusinessEntityIdentifier { get; set; }

        public string? Description { get; set; }

        public string? PayloadJSON { get; set; }
    }
}
