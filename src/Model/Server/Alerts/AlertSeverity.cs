/*
 * Alert severities; with no explicit values, Low is 0 and Critical is 3.
 */
namespace RenlaTo.Platform.SDK.Model.Server.Alerts
{
    public enum AlertSeverity
    {
        Low,
        Medium,
        High,
        Critical
    }
}
