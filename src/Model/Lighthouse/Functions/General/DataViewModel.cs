/*
 * Wraps a single Data string, null when unset.
 */
namespace RenlaTo.Platform.SDK.Model.Lighthouse.Functions.General
{
    public class DataViewModel
    {
        public string? Data { get; set; }
    }
}
