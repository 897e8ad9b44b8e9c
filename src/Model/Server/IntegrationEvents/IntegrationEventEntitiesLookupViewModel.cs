/*
 * Wraps a list of entity names for an integration event lookup.
 */
using System.Collections.Generic;

namespace RenlaTo.Platform.SDK.Model.Server.IntegrationEvents
{
	public class IntegrationEventEntitiesLookupViewModel
	{
		public IntegrationEventEntitiesLookupViewModel() { }

		public List<string> EntityNameList { get; set; }
	}
}
