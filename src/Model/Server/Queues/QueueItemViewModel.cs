/*
 * Transport shape for a single queue item, made of plain properties with no logic. It groups the
 * item's lock window, scheduling times, error details, JSON payload and encryption markers,
 * together with its queue, organization and app ids and a list of full QueueItemAttachment
 * entities.
 */
using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Model.General.Entity;
using System;
using System.Collections.Generic;

/// <summary>
/// Represents an item or job which has a specific responsibility to be handled
/// </summary>
namespace RenlaTo.Platform.SDK.Model.Server.Queues
{
    public class QueueItemViewModel
    {
        /// <summary>
        /// Id is a string here, unlike the Guid ids on the other queue models.
        /// </summary>
        public string Id { get; set; }
        public string Name { get; set; }
        public string State { get; set; }
        public string Message { get; set; }
        public bool? IsLocked { get; set; }
        public DateTime? LockedOnUTC { get; set; }
        public DateTime? LockedUntilUTC { get; set; }
        public Guid? LockedBy { get; set; }
        public DateTime? LockedEndTimeUTC { get; set; }
        public DateTime? ExpireOnUTC { get; set; }
        public DateTime? PostponeUntilUTC { get; set; }

        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string ErrorSerialized { get; set; }
        public string Source { get; set; }
        public string Event { get; set; }
        public string ResultJSON { get; set; }
        public Guid? QueueId { get; set; }
        public string Type { get; set; }
        public string JsonType { get; set; }
        public string DataJson { get; set; }
        public Guid? LockTransactionKey { get; set; }
        public int? RetryCount { get; set; }
        public int? Priority { get; set; }
        public long? PayloadSizeInBytes { get; set; }
        /// <summary>
        /// Unlike most fields here, IsEncrypted is non-nullable, so a missing value reads as false
        /// rather than null.
        /// </summary>
        public bool IsEncrypted { get; set; }
        public string EncryptionMethod { get; set; }
        public Guid? OrganizationId { get; set; }
        public Guid? AppDefinitionId { get; set; }
        /// <summary>
        /// Holds full attachment entities rather than the flat attachment listing rows, and is null
        /// until filled.
        /// </summary>
        public List<QueueItemAttachment> Attachments { get; set; }
        public string EntityIdentifier { get; set; }
    }
}
