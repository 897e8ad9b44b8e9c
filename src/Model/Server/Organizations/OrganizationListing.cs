/*
 * Flat, behavior-free summary row for an organization, where every value-typed field is nullable
 * so an absent value stays null.
 */
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Organizations
{
    public class OrganizationListing
    {
        public Guid? Id { get; set; }
        public string Name { get; set; }
        public bool? IsAdministrator { get; set; }
        public Guid? TenantKey { get; set; }
    }
}
