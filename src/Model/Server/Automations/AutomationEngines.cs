namespace RenlaTo.Platform.SDK.Model.Server.Automations
{
    /// <summary>
    /// The engine that runs an automation.
    /// </summary>
    public enum AutomationEngines
    {
        RenlaTo,
        Python,
        CSScript
    }
}
