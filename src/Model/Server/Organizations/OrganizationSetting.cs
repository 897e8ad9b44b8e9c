using RenlaTo.Platform.SDK.Model.General.Entity;

namespace RenlaTo.Platform.SDK.Model.Server.Organizations
{
    /// <summary>
    /// A setting of an organization.
    /// </summary>
    public class OrganizationSetting : Entity
    {
    }
}
