/*
 * Metadata for one email attachment: content type, size in bytes and the address where its content
 * is stored, linked to a file and an email by FileId and EmailId.
 */
using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Emails
{
	public class EmailAttachment : NamedEntity, ITenanted, IAppProvisioned
	{
		public EmailAttachment() { }

		public string ContentType { get; set; }
		public long? SizeInBytes { get; set; }
		public string ContentStorageAddress { get; set; }
		public Guid? FileId { get; set; }
		public Guid? EmailId { get; set; }
		public Guid? OrganizationId { get; set; }
		public Guid? AppDefinitionId { get; set; }
	}
}
