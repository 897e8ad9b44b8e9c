/*
 * Reply shape carrying whether a job is available, the assigned job with its parameters, and an
 * app id.
 */
using System;
using System.Collections.Generic;

namespace RenlaTo.Platform.SDK.Model.Server.Jobs
{
	public class NextJobViewModel
	{
		public NextJobViewModel() { }

		public bool IsJobAvailable { get; set; }
		public Job AssignedJob { get; set; }
		public IEnumerable<JobParameter> JobParameters { get; set; }
		public Guid? AppDefinitionId { get; set; }
	}
}
