/*
 * Records the start and end of an automation run on the server through blocking calls. Both use
 * the same 401 refresh-and-retry and InvalidOperationException rethrow pattern as the credential
 * and lock helpers. StartAutomation returns the log that the server sends back in Data, while
 * EndAutomation returns only the HTTP status code of its response.
 */
using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Api.Server;
using RenlaTo.Platform.SDK.HelperMethods.General;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Server.Automations;
using RenlaTo.Platform.SDK.Utilities;
using System;

namespace RenlaTo.Platform.SDK.HelperMethods.Server
{
    public static class ExecutionLogMethods
    {
        /// <summary>
        /// count limits token refreshes to two, which gives at most three requests per call.
        /// </summary>
        public static AutomationExecutionLog StartAutomation(UserInfo userInfo, AutomationExecutionLog body, int count = 0)
        {
            var api = GetApiInstance(userInfo);
            try
            {
                return api.StartAutomation(userInfo, body).Result.Data;
            }
            catch (Exception ex)
            {
                if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
                {
                    AuthManager.Instance.GetAuthMethods(userInfo, false).RefreshToken(userInfo);
                    count += 1;
                    return StartAutomation(userInfo, body, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling AutomationExecutionLogsApi.StartAutomation: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                {
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                }
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }

        public static int EndAutomation(UserInfo userInfo, AutomationExecutionLog body, int count = 0)
        {
            var api = GetApiInstance(userInfo);
            try
            {
                // The path id is read from body.Id, so the id and the payload always come from one
                // object. A null body throws inside the try and is rethrown through the
                // non-aggregate branch.
                return api.EndAutomation(userInfo, body.Id.ToString(), body).Result.StatusCode;
            }
            catch (Exception ex)
            {
                if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
                {
                    // Refreshing before the recursive call means the retried request is sent by a
                    // client built afterwards from the same UserInfo.
                    AuthManager.Instance.GetAuthMethods(userInfo, false).RefreshToken(userInfo);
                    count += 1;
                    return EndAutomation(userInfo, body, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling AutomationExecutionLogsApi.EndAutomation: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                {
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                }
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }

        private static AutomationExecutionLogsApi GetApiInstance(UserInfo userInfo)
        {
            // Builds a new client on every attempt, and nothing is kept between calls.
            return new AutomationExecutionLogsApi(userInfo.ServerUrl, userInfo.Token, userInfo.VerifySSLCertificate, userInfo.ServerSessionCookie);
        }
    }
}
