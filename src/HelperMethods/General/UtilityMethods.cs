using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using RenlaTo.Platform.SDK.Client;

namespace RenlaTo.Platform.SDK.HelperMethods.General
{
    /// <summary>
    /// Reads the ApiException behind a helper's failure: a blocking .Result wraps it in an
    /// AggregateException, an await throws it bare.
    /// </summary>
    public static class UtilityMethods
    {
        /// <summary>
        /// The status of the ApiException, as text such as "401"; null for any other failure.
        /// </summary>
        public static string GetErrorCode(Exception ex)
        {
            var apiException = ex as ApiException ?? ex?.InnerException as ApiException;
            return apiException?.ErrorCode.ToString();
        }

        /// <summary>
        /// The reasons a service gave for refusing the arguments, from the "serviceErrors" list of
        /// the inner ApiException's body; the inner message when the body has none.
        /// </summary>
        public static string GetInnerExceptionServiceErrorMessage(Exception ex)
        {
            var body = (ex.InnerException as ApiException)?.ErrorContent as string;
            try
            {
                var errors = JObject.Parse(body)["serviceErrors"]?.Values<string>();
                if (errors != null && errors.Any())
                    return string.Join(" ", errors);
            }
            catch (Exception)
            {
                // Not a JSON object: fall back to the message below.
            }
            return ex.InnerException?.Message;
        }
    }
}
