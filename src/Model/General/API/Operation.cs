namespace RenlaTo.Platform.SDK.Model.General.API
{
    /// <summary>
    /// One JSON Patch operation (op, path, from, value), as the Patch routes take them.
    /// </summary>
    public class Operation : Microsoft.AspNetCore.JsonPatch.Operations.Operation
    {
    }
}
