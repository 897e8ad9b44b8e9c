/*
 * Declares PDFDocumentsMethods, an internal class that has no members.
 */
namespace RenlaTo.Platform.SDK.HelperMethods.Lighthouse.Functions
{
    class PDFDocumentsMethods
    {
    }
}
