/*
 * Lists Result entries, each pairing an int Id and a Text string with a Sentiment string; this
 * Result belongs to NaturalLanguage.
 */
using System.Collections.Generic;

namespace RenlaTo.Platform.SDK.Model.Lighthouse.Functions.AI.NaturalLanguage
{
    public class SentimentAnalysisResponseViewModel
    {
        public List<Result>? Result { get; set; }
    }

    public class Result
    {
        public int Id { get; set; }

        public string? Sentiment { get; set; }

        public string? Text { get; set; }
    }
}
