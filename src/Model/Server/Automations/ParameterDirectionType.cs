namespace RenlaTo.Platform.SDK.Model.Server.Automations
{
    /// <summary>
    /// Whether a parameter is handed to an automation or handed back by it.
    /// </summary>
    public enum ParameterDirectionType
    {
        Input,
        Output
    }
}
