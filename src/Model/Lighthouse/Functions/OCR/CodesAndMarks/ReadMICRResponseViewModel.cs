/*
 * Wraps a single Result, not a list, carrying account, check and routing numbers as strings; this
 * Result belongs to CodesAndMarks.
 */
namespace RenlaTo.Platform.SDK.Model.Lighthouse.Functions.OCR.CodesAndMarks
{
    public class ReadMICRResponseViewModel
    {
        public Result? Result { get; set; }
    }

    public class Result
    {
        public string? Account_Number { get; set; }

        public string? Check_Number { get; set; }

        public string? Routing_Number { get; set; }
    }
}
