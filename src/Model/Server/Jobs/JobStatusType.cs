namespace RenlaTo.Platform.SDK.Model.Server.Jobs
{
	/// <summary>
	/// Where a job stands: a new job waits for its agent, which is assigned it on a heartbeat and
	/// reports the rest.
	/// </summary>
	public enum JobStatusType
	{
		Unknown,
		New,
		Assigned,
		InProgress,
		Failed,
		Completed,
		Abandoned
	}
}
