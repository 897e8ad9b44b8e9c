/*
 * Pairs a credential's id with its name for lookup lists.
 */
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Credentials
{
	public class CredentialsLookup
	{
		public CredentialsLookup() { }

		public Guid? CredentialId { get; set; }
		public string CredentialName { get; set; }
	}
}
