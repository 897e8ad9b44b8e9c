/*
 * Pairs an in-memory stream of file content with its file name.
 */
using System.IO;

namespace RenlaTo.Platform.SDK.Model.Server.Storage
{
    public class FileResponseViewModel
    {
        public MemoryStream Stream { get; set; }
        public string FileName { get; set; }
    }
}
