/*
 * Holds a single Label string with its Score as a double.
 */
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.General;

namespace RenlaTo.Platform.SDK.Model.Lighthouse.Functions.AI.NaturalLanguage
{
    public class EmotionAnalysisResponseViewModel
    {
        public string? Label { get; set; }

        public double Score { get; set; }
    }
}
