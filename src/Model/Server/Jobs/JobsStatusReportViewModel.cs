/*
 * Status report for a job: a message plus optional exception text and error details.
 */
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Jobs
{
	public class JobsStatusReportViewModel
	{
		public JobsStatusReportViewModel() { }

		public string Message { get; set; }
		public string Exception { get; set; }
		public string ErrorReason { get; set; }
		public string ErrorCode { get; set; }
		public string SerializedErrorString { get; set; }
	}
}
