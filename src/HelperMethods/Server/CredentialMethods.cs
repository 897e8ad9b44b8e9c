/*
 * Wraps four credential calls on the server API (look up by name, update, fetch passwords and
 * fetch by id) as blocking calls that return the response's Data. Each public method builds a
 * fresh CredentialsApi from the UserInfo and waits on the request with .Result. On a 401 it asks
 * the AuthManager to refresh the token for that UserInfo, then calls itself again with count
 * raised by one. Other failures are rethrown as InvalidOperationException. The only state shared
 * between attempts is the caller's UserInfo.
 */
using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Api.Server;
using RenlaTo.Platform.SDK.HelperMethods.General;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Server.Credentials;
using RenlaTo.Platform.SDK.Utilities;
using System;

namespace RenlaTo.Platform.SDK.HelperMethods.Server
{
    public static class CredentialMethods
    {
        /// <summary>
        /// count tracks refresh attempts and callers normally leave it at 0. With the limit of 2 a
        /// call makes at most three requests: attempt 0 fails with 401 and triggers a refresh,
        /// attempt 1 fails and triggers another, and a 401 on attempt 2 falls through to the
        /// rethrow branches.
        /// </summary>
        public static Model.Server.Credentials.Credential GetCredentialByName(UserInfo userInfo, string name, int count = 0)
        {
            // The client is built on every entry, so a retry constructs it again from the current
            // UserInfo fields rather than reusing the one that got the 401.
            var api = GetApiInstance(userInfo);
            try
            {
                // .Result blocks until the request finishes, and a failure inside the task
                // surfaces wrapped in an AggregateException, which is what the branches below test
                // for.
                return api.GetCredentialByName(userInfo, name).Result.Data;
            }
            catch (Exception ex)
            {
                // GetErrorCode reads the status from the exception, and only the exact string
                // "401" leads to a retry. A non-aggregate exception, meaning one thrown outside
                // the awaited task, keeps its own message behind a prefix naming the API method.
                // An AggregateException with no inner exception yields a null message.
                if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
                {
                    // The refresh runs before the recursive call, so the next attempt's client is
                    // created after it.
                    AuthManager.Instance.GetAuthMethods(userInfo, false).RefreshToken(userInfo);
                    count += 1;
                    return GetCredentialByName(userInfo, name, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling CredentialsApi.GetCredentialByName: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                {
                    // This is reached only when the exception is the AggregateException wrapper and
                    // the inner one mentions invalid arguments. The service's own error text is
                    // then reported in place of the inner message.
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                }
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }

        public static Model.Server.Credentials.Credential PutCredential(UserInfo userInfo, Model.Server.Credentials.Credential credential, int count = 0)
        {
            var api = GetApiInstance(userInfo);
            try
            {
                // The path id is taken from credential.Id, so the id and the payload always come
                // from one object. A null credential throws inside the try and is rethrown through
                // the non-aggregate branch.
                return api.Update(userInfo, credential.Id.ToString(), credential).Result.Data;
            }
            catch (Exception ex)
            {
                if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
                {
                    AuthManager.Instance.GetAuthMethods(userInfo, false).RefreshToken(userInfo);
                    count += 1;
                    return PutCredential(userInfo, credential, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling CredentialsApi.Update: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                {
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                }
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }

        public static GetCredentialPasswordViewModel GetPasswords(UserInfo userInfo, Guid id, int count = 0)
        {
            var api = GetApiInstance(userInfo);
            try
            {
                return api.GetPasswords(userInfo, id.ToString()).Result.Data;
            }
            catch (Exception ex)
            {
                if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
                {
                    AuthManager.Instance.GetAuthMethods(userInfo, false).RefreshToken(userInfo);
                    count += 1;
                    return GetPasswords(userInfo, id, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling CredentialsApi.GetPasswords: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                {
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                }
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }

        public static Model.Server.Credentials.Credential GetCredential(UserInfo userInfo, string id, int count = 0)
        {
            var api = GetApiInstance(userInfo);
            try
            {
                return api.GetById(userInfo, id).Result.Data;
            }
            catch (Exception ex)
            {
                if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
                {
                    AuthManager.Instance.GetAuthMethods(userInfo, false).RefreshToken(userInfo);
                    count += 1;
                    return GetCredential(userInfo, id, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling CredentialsApi.GetById: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                {
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                }
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }

        private static CredentialsApi GetApiInstance(UserInfo userInfo)
        {
            // Carries the server URL, token, SSL verification flag and session cookie from
            // UserInfo. Nothing is cached between calls.
            return new CredentialsApi(userInfo.ServerUrl, userInfo.Token, userInfo.VerifySSLCertificate, userInfo.ServerSessionCookie);
        }
    }
}
