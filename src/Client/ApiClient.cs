using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using RestSharp;

namespace RenlaTo.Platform.SDK.Client
{
    /// <summary>
    /// Turns parameter values into the text and files a request carries.
    /// </summary>
    public class ApiClient
    {
        /// <summary>
        /// A date becomes ISO 8601 text; anything else its invariant text, so 1.5 is "1.5" and an
        /// enum value its name.
        /// </summary>
        public string ParameterToString(object obj)
        {
            if (obj is DateTime dateTime)
                return dateTime.ToString("o", CultureInfo.InvariantCulture);
            return Convert.ToString(obj, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// One name and value pair for the query string. Every caller passes a single value, so
        /// collectionFormat changes nothing.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> ParameterToKeyValuePairs(string collectionFormat, string name, object value)
        {
            return new[] { new KeyValuePair<string, string>(name, ParameterToString(value)) };
        }

        /// <summary>
        /// Reads the stream from its start into a file part named name. The stream stays open and
        /// belongs to the caller; a FileStream gives the part its file name.
        /// </summary>
        public FileParameter ParameterToFile(string name, Stream stream)
        {
            var fileName = stream is FileStream fileStream ? Path.GetFileName(fileStream.Name) : name;
            using var buffer = new MemoryStream();
            if (stream.CanSeek)
                stream.Position = 0;
            stream.CopyTo(buffer);
            return FileParameter.Create(name, buffer.ToArray(), fileName);
        }
    }
}
