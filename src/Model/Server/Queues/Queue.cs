/*
 * Queue entity that extends NamedEntity with organization and app definition ids, a description
 * and an optional retry cap; its only behavior is producing a multi-line text dump of its own and
 * inherited fields.
 */
using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Queues
{
    public class Queue : NamedEntity, ITenanted, IAppProvisioned
    {
        public string Description { get; set; }
        public int? MaxRetryCount { get; set; }
        public Guid? OrganizationId { get; set; }
        public Guid? AppDefinitionId { get; set; }

        /// <summary>
        /// Builds one bracketed, newline-separated string; null fields render as empty text, and
        /// AppDefinitionId is printed under the label AreaId.
        /// </summary>
        public override string ToString()
        {
            return $"[Name: {Name}" +
                $"\nId: {Id}" +
                $"\nDescription: {Description}" +
                $"\nMaxRetryCount: {MaxRetryCount}" +
                $"\nIsDeleted: {IsDeleted}" +
                $"\nDeletedBy: {DeletedBy}" +
                $"\nDeleteOn: {DeleteOn}" +
                $"\nCreatedBy: {CreatedBy}" +
                $"\nCreatedOn: {CreatedOn}" +
                $"\nTimestamp: {Timestamp}" +
                $"\nUpdatedOn: {UpdatedOn}" +
                $"\nUpdatedBy: {UpdatedBy}" +
                $"\nOrganizationId: {OrganizationId}" +
                $"\nAreaId: {AppDefinitionId}]";
        }
    }
}
