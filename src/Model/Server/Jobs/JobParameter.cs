/*
 * A named parameter value attached to a job through JobId. DataType, Value and FriendlyValue are
 * all plain strings, and Direction holds a ParameterDirectionType.
 */
using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Model.Server.Automations;
using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Jobs
{
	public class JobParameter : NamedEntity, ITenanted, IAppProvisioned
	{
		public JobParameter() { }

		public string DataType { get; set; }
		public string Value { get; set; }
		public string FriendlyValue { get; set; }
		public Guid? JobId { get; set; }
		public ParameterDirectionType Direction { get; set; }
		public Guid? OrganizationId { get; set; }
		public Guid? AppDefinitionId { get; set; }
	}
}
