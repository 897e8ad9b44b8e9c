/*
 * Flat row describing one automation for listing. It combines the automation's identity and
 * description with run statistics: job count and the average successful and unsuccessful run times
 * in whole minutes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace RenlaTo.Platform.SDK.Model.Server.Automations
{
    public class AllAutomationsViewModel
    {
        public AllAutomationsViewModel() { }

        public Guid? Id { get; set; }
        [Required]
        public string Name { get; set; }
        /// <summary>
        /// DefaultValue only records false as the default; it does not set the property, which
        /// stays null until assigned.
        /// </summary>
        [DefaultValue(false)]
        public bool? IsDeleted { get; set; }
        [JsonConverter(typeof(StringEnumConverter), true)]
        public AutomationEngines AutomationEngine { get; set; }
        public string Description { get; set; }
        public DateTime? CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public string Status { get; set; }
        public int? JobCount { get; set; }
        public Guid? AppDefinitionId { get; set; }
        public long? AverageSuccessfulExecutionInMinutes { get; set; }
        public long? AverageUnSuccessfulExecutionInMinutes { get; set; }
        public string BuildVersion { get; set; }
    }
}
