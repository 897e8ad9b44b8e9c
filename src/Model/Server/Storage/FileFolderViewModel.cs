/*
 * One shape serves a storage entry that is either a file or a folder, told apart by the nullable
 * IsFile flag, with paths, parent and drive ids, size and hash. Content can travel as an open
 * FileStream or as a list of byte arrays, and the model never disposes the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace RenlaTo.Platform.SDK.Model.Server.Storage
{
    public class FileFolderViewModel
    {
        public Guid? Id { get; set; }
        public string Name { get; set; }
        public long? Size { get; set; }
        public string StoragePath { get; set; }
        public string FullStoragePath { get; set; }
        public bool? HasChild { get; set; }
        public string ContentType { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public bool? IsFile { get; set; }
        public Guid? ParentId { get; set; }
        public Guid? StorageDriveId { get; set; }
        public FileStream Content { get; set; }
        public List<byte[]> Files { get; set; }
        public string Hash { get; set; }
    }
}
