using System;

namespace RenlaTo.Platform.SDK.Client
{
    /// <summary>
    /// Raised for a missing required parameter (code 400, before any request is sent) and for a
    /// reply whose status is 0 or 400 and above. ErrorContent holds the reply body, when there is
    /// one.
    /// </summary>
    public class ApiException : Exception
    {
        public int ErrorCode { get; set; }

        public object ErrorContent { get; private set; }

        public ApiException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public ApiException(int errorCode, string message, object errorContent) : base(message)
        {
            ErrorCode = errorCode;
            ErrorContent = errorContent;
        }
    }
}
