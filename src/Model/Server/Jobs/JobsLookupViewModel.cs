/*
 * Bundles two lookup lists for jobs: agents by id and name, and automations by id, name and a
 * name-with-version string. Both lists stay null until assigned.
 */
using System;
using System.Collections.Generic;

namespace RenlaTo.Platform.SDK.Model.Server.Jobs
{
	public class JobsLookupViewModel
	{
		public JobsLookupViewModel() { }

		public List<JobAgentsLookup> AgentsLookup { get; set; }
		public List<JobAutomationLookup> AutomationLookup { get; set; }
	}

	public class JobAgentsLookup
	{
		public JobAgentsLookup() { }

		public Guid? AgentId { get; set; }
		public string AgentName { get; set; }
	}

	public class JobAutomationLookup
	{
		public JobAutomationLookup() { }

		public Guid? AutomationId { get; set; }
		public string AutomationName { get; set; }
		public string AutomationNameWithVersion { get; set; }
	}
}
