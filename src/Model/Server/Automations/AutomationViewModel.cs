/*
 * Mirrors the fields of Automation as a standalone class, without its NamedEntity base, and adds
 * the automation's parameter list, which stays null until set because nothing here creates it.
 */
using System;
using System.Collections.Generic;

namespace RenlaTo.Platform.SDK.Model.Server.Automations
{
    /// <summary>
    /// An automation with its parameters.
    /// </summary>
    public class AutomationViewModel
    {
        public Guid? Id { get; set; }

        public string Name { get; set; }

        public string AutomationEngine { get; set; }

        public string Description { get; set; }

        public string BuildVersion { get; set; }

        public Guid? FileId { get; set; }

        public string OriginalPackageName { get; set; }

        public List<AutomationParameter> AutomationParameters { get; set; }
    }
}
