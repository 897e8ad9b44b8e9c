/*
 * Display name plus address, the item type of EmailMessage's recipient lists.
 */
namespace RenlaTo.Platform.SDK.Model.Server.Emails
{
	public class EmailAddress
	{
		public EmailAddress() { }

		public string Name { get; set; }
		public string Address { get; set; }
	}
}
