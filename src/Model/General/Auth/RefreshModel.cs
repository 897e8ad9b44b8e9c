/*
 * Pairs a token with its refresh token; either may be null when unset.
 */
namespace RenlaTo.Platform.SDK.Model.General.Auth
{
    public class RefreshModel
    {
        public string? Token { get; set; }

        public string? RefreshToken { get; set; }
    }
}
