namespace RenlaTo.Platform.SDK.Model.Server.Credentials
{
	/// <summary>
	/// Class to represent a credential password view
	/// </summary>
	public class GetCredentialPasswordViewModel
	{
		/// <summary>
		/// Initializes a new instance of the Credential class.
		/// </summary>
		public GetCredentialPasswordViewModel() { }

		/// <summary>
		/// Displayed only when one-time view param sent
		/// </summary>
		public string PasswordSecret { get; set; }

		/// <summary>
		/// Displayed only when one-time view param sent
		/// </summary>
		public string NextRotationPassword { get; set; }

		/// <summary>
		/// The Private Key, as base64 encoding of the PEM file, containing the Private Key of the EC256
		/// </summary>
		public string PrivateKey { get; set; }
	}
}
