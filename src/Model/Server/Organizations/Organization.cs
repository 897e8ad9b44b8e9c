/*
 * Data-only organization model that extends NamedEntity with a description and child collections;
 * it has no initializers, so every list stays null until a caller or deserializer fills it.
 */
using RenlaTo.Platform.SDK.Model.General.Entity;
using System;
using System.Collections.Generic;

namespace RenlaTo.Platform.SDK.Model.Server.Organizations
{
    public class Organization : NamedEntity
    {
        public string Description { get; set; }
        public List<OrganizationUnit> Units { get; set; }
        public List<AccessRequest> AccessRequests { get; set; }
        public List<OrganizationMember> Members { get; set; }
        public List<OrganizationSetting> Settings { get; set; }
        public Guid? OrganizationId { get; set; }
    }
}
