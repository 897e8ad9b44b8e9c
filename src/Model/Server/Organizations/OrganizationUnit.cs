/*
 * Tenant-scoped unit within an organization, with name, description, visibility and deletability
 * flags. Organization and Members are navigation properties to the owning organization and the
 * unit's member records.
 */
using RenlaTo.Platform.SDK.Model.General.Entity;
using System;
using System.Collections.Generic;

namespace RenlaTo.Platform.SDK.Model.Server.Organizations
{
	public class OrganizationUnit : Entity, ITenanted
	{
		public OrganizationUnit() { }

		public Guid? OrganizationId { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public bool? IsVisibleToAllOrganizationMembers { get; set; }
		public bool? CanDelete { get; set; }

		// Navigation Properties
		public Organization Organization { get; set; }
		public List<OrganizationUnitMember> Members { get; set; }
	}
}
