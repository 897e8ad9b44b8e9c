/*
 * Flat row for job listings that joins job fields (agent or agent group, automation, schedule and
 * timing) with job message fields such as status, success flag, error details and log counts.
 * Display names sit beside their ids, and ExecutionTimeInMinutes is a whole number of minutes.
 */
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Jobs
{
	public class AllJobsViewModel
	{
		public AllJobsViewModel() { }

		// Job
		public DateTime? CreatedOn { get; set; }
		public Guid? Id { get; set; }
		public string AgentName { get; set; }
		public string AgentGroupName { get; set; }
		public string AutomationName { get; set; }
		public Guid? ScheduleId { get; set; }
		public Guid? AgentId { get; set; }
		public Guid? AgentGroupId { get; set; }
		public DateTime? StartTime { get; set; }
		public DateTime? EndTime { get; set; }
		public long? ExecutionTimeInMinutes { get; set; }
		public DateTime? EnqueueTime { get; set; }

		// Job Message
		public DateTime? DequeueTime { get; set; }
		public Guid? AutomationId { get; set; }
		public string AutomationVersion { get; set; }
		public Guid? AutomationVersionId { get; set; }
		/// <summary>
		/// Non-nullable, so it holds the enum's zero value when never set.
		/// </summary>
		public JobStatusType JobStatus { get; set; }
		public string Message { get; set; }
		public bool? IsSuccessful { get; set; }
		public string CreatedBy { get; set; }
		public string ErrorReason { get; set; }
		public string ErrorCode { get; set; }
		public string SerializedErrorString { get; set; }
		public int? AutomationLogCount { get; set; }
		public int? AutomationExecutionLogCount { get; set; }
	}
}
