using RenlaTo.Platform.SDK.Model.General.Entity;

namespace RenlaTo.Platform.SDK.Model.Server.Organizations
{
    /// <summary>
    /// A person's request to join an organization.
    /// </summary>
    public class AccessRequest : Entity
    {
    }
}
