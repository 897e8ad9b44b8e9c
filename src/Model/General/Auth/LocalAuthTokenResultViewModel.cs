/*
 * Describes the outcome of a token request for one person: their id, email and username, a token
 * with its refresh token, three status flags, and the organizations they belong to.
 */
using System;
using System.Collections.Generic;

namespace RenlaTo.Platform.SDK.Model.General.Auth
{
    public class LocalAuthTokenResultViewModel
    {
        public Guid? PersonId { get; set; }

        public string? Email { get; set; }

        public string? Username { get; set; }

        public string? Token { get; set; }

        public string? RefreshToken { get; set; }

        public bool ForcedPasswordChange { get; set; }

        public bool IsUserConsentRequired { get; set; }

        public bool IsJoinOrgRequestPending { get; set; }

        public List<MyOrganization>? MyOrganizations { get; set; }
    }

    /// <summary>
    /// One organization entry, marking whether the person administers it and carrying its tenant
    /// key.
    /// </summary>
    public class MyOrganization
    {
        public Guid? Id { get; set; }

        public string? Name { get; set; }

        public bool IsAdministrator { get; set; }

        public Guid? TenantKey { get; set; }
    }
}
