using RenlaTo.Platform.SDK.Model.General.Entity;

namespace RenlaTo.Platform.SDK.Model
{
    /// <summary>
    /// A service's base address in one environment.
    /// </summary>
    public class ServiceRegistration : NamedEntity
    {
        public string Environment { get; set; }

        public string ServiceBaseUri { get; set; }
    }
}
