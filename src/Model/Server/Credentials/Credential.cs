using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using RenlaTo.Platform.SDK.Model.Attributes;
using RenlaTo.Platform.SDK.Model.General.Entity;
using System;
using System.ComponentModel.DataAnnotations;

namespace RenlaTo.Platform.SDK.Model.Server.Credentials
{
	/// <summary>
	/// Class to represent a credential
	/// </summary>
	public class Credential : NamedEntity, ITenanted, IAppProvisioned
	{
		/// <summary>
		/// Initializes a new instance of the Credential class.
		/// </summary>
		public Credential() { }

		/// <summary>
		/// If using an Azure Key Vault, Provider must match Azure Key Vault Name
		/// If using the RenlaTo Vault, Provider is user-defined description
		/// Required
		/// </summary>
		[Required]
		public string Provider { get; set; }

		/// <summary>
		/// Written by name through the StringEnumConverter on Manager, so renaming a member changes
		/// the JSON and breaks stored payloads.
		/// </summary>
		public enum CredManager { RenlaTo, AzureKeyVault }

		/// <summary>
		/// RenlaTo or Azure are allowed values
		/// </summary>
		[JsonConverter(typeof(StringEnumConverter))]
		public CredManager Manager { get; set; }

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
		/// Encrypted
		/// </summary>
		public string PasswordSecret { get; set; }

		/// <summary>
		/// If the value for this property is equal to the PasswordSecret, rotation does not occur
		/// </summary>
		public string NextRotationPassword { get; set; }

		/// <summary>
		/// Masked by ToString, like the secrets.
		/// </summary>
		public string PasswordHash { get; set; }

		/// <summary>
		/// Encrypted PEM file containing EC256 PrivateKey
		/// </summary>
		public string Certificate { get; set; }

		public Guid? AgentId { get; set; }
		public Guid? UserId { get; set; }
		public Guid? CredentialPolicyId { get; set; }

		/// <summary>
		/// When using EC256 Certificate, this property is used as a public key for verification
		/// </summary>
		public string PublicKey { get; set; }

		/// <summary>
		/// When using EC256 Certificate, this public key is exchanged for the URL of the corresponding RenlaTo Server
		/// Encrypted
		/// </summary>
		public string PrivateKey { get; set; }
		public Guid? OrganizationId { get; set; }
		public Guid? AppDefinitionId { get; set; }

		/// <summary>
		/// Multi-line dump of every field. PasswordSecret, NextRotationPassword, PasswordHash,
		/// Certificate and PrivateKey are masked, while PublicKey prints as stored.
		/// </summary>
		public override string ToString()
		{
			// AppDefinitionId is printed under the label AreaId.
			return $"[Name: {Name}\nId: {Id}\nProvider: {Provider}\nManager: {Manager}\nStartDate: {StartDate}\nEndDate: {EndDate}\nDomain: {Domain}\nUserName: {UserName}\nPasswordSecret: *Secure String*\nNextRotationPassword: *Secure String*\nPasswordHash: *Secure String*\nCertificate: *Secure String*\nAgentId: {AgentId}\nUserId: {UserId}\nCredentialPolicyId: {CredentialPolicyId}\nPublicKey: {PublicKey}\nPrivateKey: *Secure String*\nIsDeleted: {IsDeleted}\nDeletedBy: {DeletedBy}\nDeleteOn: {DeleteOn}\nCreatedBy: {CreatedBy}\nCreatedOn: {CreatedOn}\nTimestamp: {Timestamp}\nUpdatedOn: {UpdatedOn}\nUpdatedBy: {UpdatedBy}\n" +
				$"OrganizationId: {OrganizationId}\nAreaId: {AppDefinitionId}]";
		}
	}
}
