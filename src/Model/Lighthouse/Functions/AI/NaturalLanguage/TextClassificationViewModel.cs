/*
 * Adds a Labels string to the Text string inherited from TextViewModel.
 */
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.General;

namespace RenlaTo.Platform.SDK.Model.Lighthouse.Functions.AI.NaturalLanguage
{
    public class TextClassificationViewModel : TextViewModel
    {
        public string? Labels { get; set; }
    }
}
