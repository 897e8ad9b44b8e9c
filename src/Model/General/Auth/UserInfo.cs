using System.Net;

namespace RenlaTo.Platform.SDK.Model.General.Auth
{
    /// <summary>
    /// What the helpers need to reach the services as one signed-in user. The helpers build a new
    /// Api instance from it for every attempt, and a token refresh writes Token and RefreshToken
    /// back here.
    /// </summary>
    public class UserInfo
    {
        public string ServerUrl { get; set; }

        public string LighthouseUrl { get; set; }

        public string HeartbeatUrl { get; set; }

        /// <summary>
        /// The cloud sign-in server, where a cloud token is refreshed. Set for a cloud sign-in only:
        /// when it is set, the helpers refresh the token there instead of at ServerUrl.
        /// </summary>
        public string LoginUrl { get; set; }

        public string Token { get; set; }

        public string RefreshToken { get; set; }

        public string ApiVersion { get; set; }

        public string AgentId { get; set; }

        public string AppId { get; set; }

        public bool VerifySSLCertificate { get; set; } = true;

        public Cookie ServerSessionCookie { get; set; }

        public Cookie LighthouseSessionCookie { get; set; }
    }
}
