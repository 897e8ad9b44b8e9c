/*
 * Adds a list of Result entries to the inherited Image string; each entry names an object and
 * gives its confidence.
 */
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.General;
using System.Collections.Generic;

namespace RenlaTo.Platform.SDK.Model.Lighthouse.Functions.AI.ImageAndObjectRecognition
{
    public class ObjectCoordinateResponseViewModel : ImageViewModel
    {
        public List<Result>? Result { get; set; }
    }

    /// <summary>
    /// This Result is separate from the Result classes in the NaturalLanguage and CodesAndMarks
    /// namespaces.
    /// </summary>
    public class Result
    {
        public double Confidence { get; set; }

        public ObjectCoordinate? Coordinates { get; set; }

        public string? Name { get; set; }
    }

    /// <summary>
    /// Bounds an object with x1, x2, y1 and y2 as doubles.
    /// </summary>
    public class ObjectCoordinate
    {
        public double x1 { get; set; }

        public double x2 { get; set; }

        public double y1 { get; set; }

        public double y2 { get; set; }
    }
}
