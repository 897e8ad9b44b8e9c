/*
 * Data for raising a business event on one entity, with a message and a JSON payload string.
 */
namespace RenlaTo.Platform.SDK.Model.Server.IntegrationEvents
{
	public class RaiseBusinessEventViewModel
	{
		public RaiseBusinessEventViewModel() { }

		public string EntityId { get; set; }
		public string EntityName { get; set; }
		public string Message { get; set; }
		public string PayloadJSON { get; set; }
	}
}
