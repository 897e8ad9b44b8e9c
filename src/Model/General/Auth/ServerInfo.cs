/*
 * Holds the same person and status fields as LocalAuthTokenResultViewModel, but with a
 * non-nullable PersonId, no refresh token, and organizations typed as OrganizationListing.
 */
using RenlaTo.Platform.SDK.Model.Server.Organizations;
using System;
using System.Collections.Generic;

namespace RenlaTo.Platform.SDK.Model.General.Auth
{
    public class ServerInfo
    {
        public Guid PersonId { get; set; }

        public string? Email { get; set; }

        public string? UserName { get; set; }

        public string? Token { get; set; }

        public bool ForcedPasswordChange { get; set; }

        public bool IsUserConsentRequired { get; set; }

        public bool IsJoinOrgRequestPending { get; set; }

        public List<OrganizationListing>? MyOrganizations { get; set; }
    }
}
