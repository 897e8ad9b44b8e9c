/*
 * Alert kinds; with no explicit values, Information is 0 and Error is 2.
 */
namespace RenlaTo.Platform.SDK.Model.Server.Alerts
{
    public enum AlertType
    {
        Information,
        Warning,
        Error
    }
}
