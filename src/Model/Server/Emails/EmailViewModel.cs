using System;
using System.Collections.Generic;

namespace RenlaTo.Platform.SDK.Model.Server.Emails
{
	/// <summary>
	/// A sent email: its message as JSON and the files attached to it.
	/// </summary>
	public class EmailViewModel
	{
		public EmailViewModel() { }

		public Guid? Id { get; set; }
		public string Subject { get; set; }
		public string Status { get; set; }
		public string EmailObjectJson { get; set; }
		public List<EmailAttachment> Attachments { get; set; }
	}
}
