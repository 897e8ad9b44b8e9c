/*
 * Stores a named asset as a NamedEntity with app-provisioning and tenant markers, keeping a Type
 * string beside separate text, number, JSON and file-id value slots, a size in bytes and an agent
 * id.
 */
using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Assets
{
    public class Asset : NamedEntity, IAppProvisioned, ITenanted
    {
        public Asset()
        {
        }

        public string? Type { get; set; }

        public string? TextValue { get; set; }

        public double? NumberValue { get; set; }

        public string? JsonValue { get; set; }

        public Guid? FileId { get; set; }

        public long? SizeInBytes { get; set; }

        public Guid? AgentId { get; set; }

        public Guid? OrganizationId { get; set; }

        public Guid? AppDefinitionId { get; set; }

        /// <summary>
        /// Prints every own and inherited field inside brackets, one per line; nulls print as
        /// empty, Timestamp appears as the array's type name, and AppDefinitionId is labelled
        /// AreaId.
        /// </summary>
        public override string ToString()
        {
            return $"[Name: {Name}\nId: {Id}\nType: {Type}\nTextValue: {TextValue}\nNumberValue: {NumberValue}\nJsonValue: {JsonValue}\nFileId: {FileId}\nSizeInBytes: {SizeInBytes}\nAgentId: {AgentId}\nIsDeleted: {IsDeleted}\nDeletedBy: {DeletedBy}\nDeleteOn: {DeleteOn}\nCreatedBy: {CreatedBy}\nCreatedOn: {CreatedOn}\nTimestamp: {Timestamp}\nUpdatedOn: {UpdatedOn}\nUpdatedBy: {UpdatedBy}\nOrganizationId: {OrganizationId}\nAreaId: {AppDefinitionId}]";
        }
    }
}
