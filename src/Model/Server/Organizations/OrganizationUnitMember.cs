/*
 * Links one person to one organization unit within an organization, with an administrator flag.
 * Each id has a matching navigation property: Organization, OrganizationUnit and Person.
 */
using RenlaTo.Platform.SDK.Model.Server.People;
using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Organizations
{
	public class OrganizationUnitMember : Entity, ITenanted
	{
		public OrganizationUnitMember() { }

		public Guid? OrganizationId { get; set; }
		public Guid? OrganizationUnitId { get; set; }
		public Guid? PersonId { get; set; }
		public bool? IsAdministrator { get; set; }

		// Navigation Properties
		public Organization Organization { get; set; }
		public OrganizationUnit OrganizationUnit { get; set; }
		public Person Person { get; set; }
	}
}
