/*
 * Links a work item to the business entity and activity it concerns, with the entity's identifier
 * kept as a string.
 */
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Jobs
{
	public class JobBusinessEntityViewModel
	{
		public JobBusinessEntityViewModel() { }

		public string BusinessEntity { get; set; }
		public string BusinessActivity { get; set; }
		public string BusinessEntityIdentifier { get; set; }
		public Guid? WorkItemId { get; set; }
	}
}
