/*
 * Stored parameter linked to a schedule by ScheduleId, with the same data type, string value and
 * direction as ParametersViewModel plus organization and app definition ids; beyond its data it
 * only renders itself as text.
 */
using RenlaTo.Platform.SDK.Model.General.Entity;
using RenlaTo.Platform.SDK.Model.Server.Automations;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Schedules
{
    public class ScheduleParameter : NamedEntity, ITenanted, IAppProvisioned
    {
        public string DataType { get; set; }
        public string Value { get; set; }
        public ParameterDirectionType Direction { get; set; }
        public Guid? ScheduleId { get; set; }
        public Guid? OrganizationId { get; set; }
        public Guid? AppDefinitionId { get; set; }

        /// <summary>
        /// Emits a bracketed, newline-separated dump in which Direction prints as its enum name
        /// under the label ParameterDirectionType and AppDefinitionId appears as AreaId; null
        /// fields print as empty text, and Value is printed exactly as stored.
        /// </summary>
        public override string ToString()
        {
            return $"[Name: {Name}" +
                $"\nId: {Id}" +
                $"\nDataType: {DataType}" +
                $"\nValue: {Value}" +
                $"\nParameterDirectionType: {Direction}" +
                $"\nScheduleId: {ScheduleId}" +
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
