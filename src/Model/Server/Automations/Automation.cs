using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Automations
{
    /// <summary>
    /// An uploaded automation; FileId names its stored package.
    /// </summary>
    public class Automation : NamedEntity
    {
        public string AutomationEngine { get; set; }

        public string Description { get; set; }

        public string BuildVersion { get; set; }

        public Guid? FileId { get; set; }

        public string OriginalPackageName { get; set; }
    }
}
