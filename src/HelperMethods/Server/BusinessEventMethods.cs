/*
 * Sends business events to the server and looks up their definitions through IntegrationEventsApi,
 * each call building a new client from the caller's UserInfo. RaiseBusinessEvent is asynchronous,
 * while GetBusinessEventByName blocks on its task. When the error code is "401", both refresh the
 * token through AuthManager and call themselves again, passing a retry counter that caps the
 * retries. Any other failure, or a "401" once the cap is reached, is rethrown as an
 * InvalidOperationException.
 */
using RenlaTo.Platform.SDK.Api.Server;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Server.IntegrationEvents;
using RenlaTo.Platform.SDK.Utilities;
using System;
using System.Threading.Tasks;
using static RenlaTo.Platform.SDK.HelperMethods.General.UtilityMethods;

namespace RenlaTo.Platform.SDK.HelperMethods.Server
{
    public static class BusinessEventMethods
    {
        /// <summary>
        /// Sends the event with the given entity and payload text under businessEvent's id; count
        /// is internal retry state that callers normally leave at zero.
        /// </summary>
        public static async Task RaiseBusinessEvent(UserInfo userInfo, string entityName, string entityId, string message, string payloadJson, IntegrationEvent businessEvent, int count = 0)
        {
            // Create an instance of the API class
            var apiInstance = GetApiInstance(userInfo);

            try
            {
                // A null businessEvent fails here, inside the try, so that error also passes
                // through the catch below.
                string eventId = businessEvent.Id.ToString();
                RaiseBusinessEventViewModel raiseBusinessEvent =
                new RaiseBusinessEventViewModel()
                {
                    EntityId = entityId,
                    EntityName = entityName,
                    Message = message,
                    PayloadJSON = payloadJson
                };

                await apiInstance.RaiseBusinessEvent(userInfo, eventId, raiseBusinessEvent);

            }
            catch (Exception ex)
            {
                var errorCode = GetErrorCode(ex);
                // Trace: the first call has count 0 and retries with 1, which retries with 2,
                // which then throws; that makes at most three attempts in all.
                if (errorCode == "401" && count < 2)
                {
                    var authMethods = AuthManager.Instance.GetAuthMethods(userInfo, false);
                    authMethods.RefreshToken(userInfo);
                    count += 1;
                    // The recursive call goes back through GetApiInstance, so it builds a new
                    // client from userInfo instead of reusing the one that failed.
                    await RaiseBusinessEvent(userInfo, entityName, entityId, message, payloadJson, businessEvent, count);
                }
                else
                {
                    // Only an AggregateException has its inner exception unwrapped; any other
                    // exception keeps its message with the call name prefixed.
                    if (!(ex is AggregateException))
                        throw new InvalidOperationException("Exception when calling IntegrationEventsApi.RaiseBusinessEvent: " + ex.Message);

                    else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                        throw new InvalidOperationException(GetInnerExceptionServiceErrorMessage(ex));

                    else
                        throw new InvalidOperationException(ex.InnerException?.Message);
                }
            }
        }

        /// <summary>
        /// Returns the Data of the looked-up event; count works as in RaiseBusinessEvent.
        /// </summary>
        public static IntegrationEvent GetBusinessEventByName(UserInfo userInfo, string eventName, int count = 0)
        {
            var apiInstance = GetApiInstance(userInfo);
            try
            {
                // .Result blocks and wraps any failure in an AggregateException, which the type
                // check below unwraps.
                return apiInstance.GetBusinessEventByName(userInfo, eventName).Result.Data;
            }
            catch (Exception ex)
            {
                var errorCode = GetErrorCode(ex);
                // Uses the same cap as RaiseBusinessEvent: at most two refreshes, then the error
                // falls through to the throws below.
                if (errorCode == "401" && count < 2)
                {
                    //Get a new token and retry the operation
                    var authMethods = AuthManager.Instance.GetAuthMethods(userInfo, false);
                    authMethods.RefreshToken(userInfo);
                    count += 1;
                    return GetBusinessEventByName(userInfo, eventName, count);
                }

                if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling IntegrationEventsApi.GetBusinessEventByName: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                    throw new InvalidOperationException(GetInnerExceptionServiceErrorMessage(ex));
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }
        /// <summary>
        /// Builds a new client on each call from userInfo's server URL, token, SSL verification
        /// flag and session cookie; nothing is cached between calls.
        /// </summary>
        private static IntegrationEventsApi GetApiInstance(UserInfo userInfo)
        {
            return new IntegrationEventsApi(
                userInfo.ServerUrl,
                userInfo.Token,
                userInfo.VerifySSLCertificate,
                userInfo.ServerSessionCookie);
        }
    }
}
