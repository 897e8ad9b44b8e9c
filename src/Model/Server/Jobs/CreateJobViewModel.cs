using System;
using System.Collections.Generic;

namespace RenlaTo.Platform.SDK.Model.Server.Jobs
{
	/// <summary>
	/// A job to create or replace: which automation, on which agent, with which parameters.
	/// </summary>
	public class CreateJobViewModel
	{
		public CreateJobViewModel() { }

		public Guid? AgentId { get; set; }
		public Guid? AutomationId { get; set; }
		public JobStatusType? JobStatus { get; set; }
		public List<JobParameter> JobParameters { get; set; }
	}
}
