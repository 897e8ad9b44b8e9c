/*
 * Holds a single Summary string, null when unset.
 */
namespace RenlaTo.Platform.SDK.Model.Lighthouse.Functions.AI.NaturalLanguage
{
    public class SummaryViewModel
    {
        public string? Summary { get; set; }
    }
}
