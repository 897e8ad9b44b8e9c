using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Jobs
{
	/// <summary>
	/// One run of an automation on an agent, with what its status reports and business entity
	/// told about it.
	/// </summary>
	public class Job : Entity
	{
		public Job() { }

		public Guid? AgentId { get; set; }
		public Guid? AutomationId { get; set; }
		public Guid? ScheduleId { get; set; }
		public JobStatusType? JobStatus { get; set; }
		public DateTime? StartTime { get; set; }
		public DateTime? EndTime { get; set; }
		public string Message { get; set; }
		public bool? IsSuccessful { get; set; }
		public string ErrorReason { get; set; }
		public string ErrorCode { get; set; }
		public string SerializedErrorString { get; set; }
		public string BusinessEntity { get; set; }
		public string BusinessActivity { get; set; }
		public string BusinessEntityIdentifier { get; set; }
		public Guid? WorkItemId { get; set; }
	}
}
