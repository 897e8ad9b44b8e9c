/*
 * Stored definition of a business event, with the same name, description, entity type and payload
 * schema fields as CreateBusinessEventViewModel, plus IsSystem and tenant and app ids.
 */
using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.IntegrationEvents
{
	public class IntegrationEvent : NamedEntity, ITenanted, IAppProvisioned
	{
		public IntegrationEvent() { }

		public string Description { get; set; }
		public string EntityType { get; set; }
		public string PayloadSchema { get; set; }
		public bool? IsSystem { get; set; }
		public Guid? OrganizationId { get; set; }
		public Guid? AppDefinitionId { get; set; }
	}
}
