/*
 * Holds a list of results, each a Label with a double Confidence; Result stays null until set, as
 * the empty constructors set nothing.
 */
using System.Collections.Generic;

namespace RenlaTo.Platform.SDK.Model.Lighthouse.Functions.General
{
    public class ClassificationResponseViewModel
    {
        public ClassificationResponseViewModel()
        {
        }

        public List<ClassificationResult>? Result { get; set; }
    }

    public class ClassificationResult
    {
        public ClassificationResult()
        {
        }

        public double Confidence { get; set; }

        public string? Label { get; set; }
    }
}
