using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Jobs
{
	/// <summary>
	/// A named point a job has reached, with a message.
	/// </summary>
	public class JobCheckpoint : NamedEntity
	{
		public JobCheckpoint() { }

		public string Message { get; set; }
		public Guid? JobId { get; set; }
	}
}
