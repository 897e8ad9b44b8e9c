/*
 * Holds a single Text string that TextClassificationViewModel inherits.
 */
namespace RenlaTo.Platform.SDK.Model.Lighthouse.Functions.General
{
    public class TextViewModel
    {
        public string? Text { get; set; }
    }
}
