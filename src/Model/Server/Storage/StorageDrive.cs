using RenlaTo.Platform.SDK.Model.General.Entity;

namespace RenlaTo.Platform.SDK.Model.Server.Storage
{
    /// <summary>
    /// A storage drive; one drive is the default.
    /// </summary>
    public class StorageDrive : NamedEntity
    {
        public bool? IsDefault { get; set; }
    }
}
