/*
 * Outgoing email: recipient lists, subject and body.
 */
using System.Collections.Generic;

namespace RenlaTo.Platform.SDK.Model.Server.Emails
{
	public class EmailMessage
	{
		/// <summary>
		/// Has no setter, so every message is marked as HTML.
		/// </summary>
		public bool IsBodyHtml { get; } = true;

		public EmailMessage() { }

		public List<EmailAddress> To { get; set; }
		public List<EmailAddress> CC { get; set; }
		public List<EmailAddress> BCC { get; set; }
		public string Subject { get; set; }
		public string Body { get; set; }
	}
}
