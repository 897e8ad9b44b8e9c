/*
 * Wraps the server's queue API in blocking helpers that fetch a queue by name or create one,
 * returning the response's Data. Each call builds a fresh client from the caller's UserInfo. A 401
 * makes the method refresh the token through AuthManager and call itself again with a raised retry
 * counter. Other failures are rethrown as InvalidOperationException.
 */
using RenlaTo.Platform.SDK.Api.Server;
using RenlaTo.Platform.SDK.HelperMethods.General;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Server.Queues;
using RenlaTo.Platform.SDK.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenlaTo.Platform.SDK.HelperMethods.Server
{
    public static class QueueMethods
        {
            /// <summary>
            /// Looks up a queue by name. The count parameter is the internal retry counter, so
            /// external callers leave it at its default of 0.
            /// </summary>
            public static Queue GetQueueByName(UserInfo userInfo, string name, int count = 0)
            {
                var apiInstance = GetApiInstance(userInfo);
                try
                {
                    // Blocking on Result makes a failed request surface as an AggregateException,
                    // which the catch branches below tell apart from other exceptions.
                    return apiInstance.GetQueueByName(userInfo, name).Result.Data;
                }
                catch (Exception e)
                {
                    // Retries while count is below 2. Starting at 0, a first 401 refreshes and
                    // retries with 1, a second retries with 2, and a third 401 is thrown, so there
                    // are at most three calls. A non-aggregate exception keeps its message behind
                    // a prefix. An inner "Invalid arguments" message is replaced by the service's
                    // error text.
                    if (UtilityMethods.GetErrorCode(e) == "401" && count < 2)
                    {
                        AuthManager.Instance.GetAuthMethods(userInfo).RefreshToken(userInfo);
                        count += 1;
                        // The recursive call rebuilds the client from userInfo, so the token is
                        // read again after the refresh.
                        return GetQueueByName(userInfo, name, count);
                    }
                    else if (!(e is AggregateException))
                        throw new InvalidOperationException("Exception when calling QueuesApi.GetQueueByName: " + e.Message);
                    else if (e.InnerException != null && e.InnerException.Message.Contains("Invalid arguments to the API"))
                        throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(e));
                    else
                        throw new InvalidOperationException(e.InnerException?.Message);
                }
            }

            /// <summary>
            /// Each retry sends the same queue object again.
            /// </summary>
            public static Queue CreateQueue(UserInfo userInfo, Queue queue, int count = 0)
            {
                var apiInstance = GetApiInstance(userInfo);
                try
                {
                    return apiInstance.Create(userInfo, queue).Result.Data;
                }
                catch (Exception e)
                {
                    if (UtilityMethods.GetErrorCode(e) == "401" && count < 2)
                    {
                        AuthManager.Instance.GetAuthMethods(userInfo).RefreshToken(userInfo);
                        count += 1;
                        return CreateQueue(userInfo, queue, count);
                    }
                    else if (!(e is AggregateException))
                        throw new InvalidOperationException("Exception when calling QueuesApi.Create: " + e.Message);
                    else if (e.InnerException != null && e.InnerException.Message.Contains("Invalid arguments to the API"))
                        throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(e));
                    else
                        throw new InvalidOperationException(e.InnerException?.Message);
                }
            }

            /// <summary>
            /// Uses the URL, token, SSL-verification flag and session cookie currently held in
            /// userInfo.
            /// </summary>
            static QueuesApi GetApiInstance(UserInfo userInfo)
            {
                return new QueuesApi(userInfo.ServerUrl, userInfo.Token, userInfo.VerifySSLCertificate, userInfo.ServerSessionCookie);
            }
        }
}
