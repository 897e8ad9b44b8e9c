/*
 * Holds an access token paired with a refresh token; either may be null.
 */
namespace RenlaTo.Platform.SDK.Model.General.Auth
{
    public class AuthTokenViewModel
    {
        public string? AccessToken { get; set; }

        public string? RefreshToken { get; set; }
    }
}
