/*
 * Holds an asset's id, name, type and value slots, a drive id as a string, and a FileStream for
 * file content, which must be disposed once done.
 */
using System;
using System.IO;

namespace RenlaTo.Platform.SDK.Model.Server.Assets
{
    public class GlobalAssetViewModel
    {
        public Guid? Id { get; set; }

        public string? Name { get; set; }

        public string? Type { get; set; }

        public string? TextValue { get; set; }

        public double? NumberValue { get; set; }

        public string? JsonValue { get; set; }

        public Guid? FileId { get; set; }

        public string? DriveId { get; set; }

        public FileStream? File { get; set; }
    }
}
