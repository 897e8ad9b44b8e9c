using RenlaTo.Platform.SDK.Model.General.Entity;

namespace RenlaTo.Platform.SDK.Model.Server.Organizations
{
    /// <summary>
    /// A person's membership of an organization.
    /// </summary>
    public class OrganizationMember : Entity
    {
    }
}
