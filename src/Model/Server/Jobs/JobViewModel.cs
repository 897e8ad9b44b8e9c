using System;
using System.Collections.Generic;

namespace RenlaTo.Platform.SDK.Model.Server.Jobs
{
	/// <summary>
	/// A job with the names of its agent and automation and its parameters.
	/// </summary>
	public class JobViewModel
	{
		public JobViewModel() { }

		public Guid? Id { get; set; }
		public Guid? AgentId { get; set; }
		public string AgentName { get; set; }
		public Guid? AutomationId { get; set; }
		public string AutomationName { get; set; }
		public JobStatusType? JobStatus { get; set; }
		public List<JobParameter> JobParameters { get; set; }
	}
}
