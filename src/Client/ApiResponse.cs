using System.Collections.Generic;

namespace RenlaTo.Platform.SDK.Client
{
    /// <summary>
    /// Status code, headers and parsed body of one reply.
    /// </summary>
    public class ApiResponse<T>
    {
        public int StatusCode { get; private set; }

        public IDictionary<string, string> Headers { get; private set; }

        public T Data { get; private set; }

        public ApiResponse(int statusCode, IDictionary<string, string> headers, T data)
        {
            StatusCode = statusCode;
            Headers = headers;
            Data = data;
        }
    }
}
