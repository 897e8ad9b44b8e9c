using System;

namespace RenlaTo.Platform.SDK.Model.General.Entity
{
    /// <summary>
    /// A record that belongs to one organization.
    /// </summary>
    public interface ITenanted
    {
        Guid? OrganizationId { get; set; }
    }
}
