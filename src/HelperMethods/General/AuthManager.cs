using RenlaTo.Platform.SDK.Api.General;
using RenlaTo.Platform.SDK.Model.General.Auth;

namespace RenlaTo.Platform.SDK.HelperMethods.General
{
    /// <summary>
    /// Hands the helpers the token refresh that fits the user's sign-in.
    /// </summary>
    public class AuthManager
    {
        public static AuthManager Instance { get; } = new AuthManager();

        public AuthMethods GetAuthMethods(UserInfo userInfo, bool isCloud = false)
        {
            return new AuthMethods(isCloud || !string.IsNullOrEmpty(userInfo?.LoginUrl));
        }
    }

    /// <summary>
    /// Refreshes an enterprise token at userInfo.ServerUrl, or a cloud token at
    /// userInfo.LoginUrl, and writes the new pair back into userInfo. A refused refresh becomes an
    /// InvalidOperationException naming the refresh call.
    /// </summary>
    public class AuthMethods
    {
        private readonly bool _isCloud;

        public AuthMethods(bool isCloud)
        {
            _isCloud = isCloud;
        }

        public void RefreshToken(UserInfo userInfo)
        {
            var authApi = new AuthApi(userInfo.ServerUrl, userInfo.Token, userInfo.VerifySSLCertificate, userInfo.ServerSessionCookie);
            RefreshModel tokens;
            try
            {
                tokens = _isCloud
                    ? authApi.RefreshCloudToken(userInfo.LoginUrl, userInfo.RefreshToken).GetAwaiter().GetResult().Data
                    : authApi.RefreshEnterpriseToken(userInfo.ApiVersion,
                        new RefreshModel { Token = userInfo.Token, RefreshToken = userInfo.RefreshToken }).GetAwaiter().GetResult().Data;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Exception when calling AuthApi."
                    + (_isCloud ? nameof(AuthApi.RefreshCloudToken) : nameof(AuthApi.RefreshEnterpriseToken)) + ": " + ex.Message);
            }
            userInfo.Token = tokens.Token;
            userInfo.RefreshToken = tokens.RefreshToken;
        }
    }
}
