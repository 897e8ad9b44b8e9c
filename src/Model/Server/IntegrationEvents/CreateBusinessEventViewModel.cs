namespace RenlaTo.Platform.SDK.Model.Server.IntegrationEvents
{
	public class CreateBusinessEventViewModel
	{
		public CreateBusinessEventViewModel() { }

		/// <summary>
		/// No validation attributes here, so an empty Name reaches the server unchecked.
		/// </summary>
		public string Name { get; set; }
		public string Description { get; set; }

		// Validated by WebAPI to match a Business Entity
		public string EntityType { get; set; }

		// Validated by WebAPI to be Json
		public string PayloadSchema { get; set; }
	}
}
