using System;

namespace RenlaTo.Platform.SDK.Model.General.Entity
{
    /// <summary>
    /// A record provisioned under one app definition.
    /// </summary>
    public interface IAppProvisioned
    {
        Guid? AppDefinitionId { get; set; }
    }
}
