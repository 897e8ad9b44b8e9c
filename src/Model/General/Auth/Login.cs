/*
 * Pairs a user name with a password; either may be null.
 */
namespace RenlaTo.Platform.SDK.Model.General.Auth
{
    public class Login
    {
        public string? UserName { get; set; }

        public string? Password { get; set; }
    }
}
