using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using RenlaTo.Platform.SDK.Model.Attributes;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Credentials
{
	/// <summary>
	/// Class to represent a credential
	/// </summary>
	public class CredentialViewModel
	{
		/// <summary>
		/// Initializes a new instance of the Credential class.
		/// </summary>
		public CredentialViewModel() { }

		/// <summary>
		/// Manager here has no StringEnumConverter, so Newtonsoft.Json writes it as a number,
		/// unlike in Credential.
		/// </summary>
		public Guid? Id { get; set; }
		public string Name { get; set; }

		/// <summary>
		/// If using an Azure Key Vault, Provider must match Azure Key Vault Name
		/// If using the RenlaTo Vault, Provider is user-defined description
		/// Required
		/// </summary>
		public string Provider { get; set; }

		/// <summary>
		/// RenlaTo or Azure are allowed values
		/// </summary>
		public Credential.CredManager Manager { get; set; }
		public DateTime? StartDate { get; set; }
		public DateTime? EndDate { get; set; }

		/// <summary>
		/// Required
		/// </summary>
		public string Domain { get; set; }

		/// <summary>
		/// Required unless provider is "totp"
		/// </summary>
		[RequiredIf("Provider", "totp", IsInverted = true)]
		public string UserName { get; set; }
		/// <summary>
		/// This shape has no PasswordSecret, NextRotationPassword or PrivateKey, so none of those
		/// ever travel in it.
		/// </summary>
		public string PasswordHash { get; set; }

		/// <summary>
		/// Encrypted PEM file containing EC256 PrivateKey
		/// </summary>
		public string Certificate { get; set; }
		public Guid? AgentId { get; set; }
		/// <summary>
		/// PersonId appears here where Credential has UserId.
		/// </summary>
		public Guid? PersonId { get; set; }
		public string AgentName { get; set; }
		public string CredentialPolicyName { get; set; }
		public Guid? CredentialPolicyId { get; set; }
		public string PublicKey { get; set; }
		/// <summary>
		/// A byte array, which Newtonsoft.Json writes as a base64 string.
		/// </summary>
		public byte[] Timestamp { get; set; }
		public DateTime? CreatedOn { get; set; }
	}
}
