/*
 * Exposes the server's distributed lock operations as blocking calls that each return a
 * DistributedLockStatus: acquire by lock name, read status by id, and release or renew by a lock
 * transaction key. Every method follows the same pattern. It builds a DistributedLocksApi from the
 * UserInfo and waits on the request. On a 401 it refreshes the token and retries itself, at most
 * twice. Any other failure, or a third 401, is rethrown as InvalidOperationException, with the
 * message taken from the wrapped inner exception or from the service's error text.
 */
using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Api.Server;
using RenlaTo.Platform.SDK.HelperMethods.General;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Server.DistributedLocks;
using RenlaTo.Platform.SDK.Utilities;
using System;

namespace RenlaTo.Platform.SDK.HelperMethods.Server
{
    /// <summary>
    /// The class is not static but holds only static methods and no fields, so an instance carries
    /// no state.
    /// </summary>
    public class DistributedLockMethods
    {
        public static DistributedLockStatus AcquireDistributedLock(UserInfo userInfo, string lockName, int count = 0)
        {
            var api = GetApiInstance(userInfo);
            try
            {
                // Acquire's Data is returned as is, while the other three methods convert their
                // Data through a JSON round trip.
                return api.Acquire(userInfo, lockName).Result.Data;
            }
            catch (Exception ex)
            {
                // On the third consecutive 401 count is already 2, so the error is no longer
                // retried and falls to the rethrow branches below.
                if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
                {
                    AuthManager.Instance.GetAuthMethods(userInfo, false).RefreshToken(userInfo);
                    count += 1;
                    return AcquireDistributedLock(userInfo, lockName, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling DistributedLocksApi.Acquire: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                {
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                }
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }

        public static DistributedLockStatus GetLatestStatus(UserInfo userInfo, string id, int count = 0)
        {
            var api = GetApiInstance(userInfo);
            try
            {
                // The Data object is serialized to JSON and read back as DistributedLockStatus, so
                // properties are matched by their JSON names. Under Newtonsoft defaults,
                // properties absent from the JSON keep their default values and extra ones are
                // ignored.
                return JsonConvert.DeserializeObject<DistributedLockStatus>(JsonConvert.SerializeObject(api.GetStatus(userInfo, id).Result.Data));
            }
            catch (Exception ex)
            {
                if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
                {
                    // The refresh runs before the retry, so the client built on re-entry reads
                    // UserInfo after the refresh.
                    AuthManager.Instance.GetAuthMethods(userInfo, false).RefreshToken(userInfo);
                    count += 1;
                    return GetLatestStatus(userInfo, id, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling DistributedLocksApi.GetStatus: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                {
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                }
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }

        public static DistributedLockStatus ReleaseDistributedLock(UserInfo userInfo, string lockTransactionKey, int count = 0)
        {
            var api = GetApiInstance(userInfo);
            try
            {
                // Applies the same JSON round trip as GetLatestStatus to the release response.
                return JsonConvert.DeserializeObject<DistributedLockStatus>(JsonConvert.SerializeObject(api.Release(userInfo, lockTransactionKey).Result.Data));
            }
            catch (Exception ex)
            {
                if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
                {
                    AuthManager.Instance.GetAuthMethods(userInfo, false).RefreshToken(userInfo);
                    count += 1;
                    // A retried release repeats the request with the same lock transaction key.
                    return ReleaseDistributedLock(userInfo, lockTransactionKey, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling DistributedLocksApi.Release: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                {
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                }
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }

        public static DistributedLockStatus RenewDistributedLock(UserInfo userInfo, string lockTransactionKey, int count = 0)
        {
            var api = GetApiInstance(userInfo);
            try
            {
                // Applies the same round trip to the renew response. A retry after a 401 resends
                // the same key.
                return JsonConvert.DeserializeObject<DistributedLockStatus>(JsonConvert.SerializeObject(api.Renew(userInfo, lockTransactionKey).Result.Data));
            }
            catch (Exception ex)
            {
                if (UtilityMethods.GetErrorCode(ex) == "401" && count < 2)
                {
                    AuthManager.Instance.GetAuthMethods(userInfo, false).RefreshToken(userInfo);
                    count += 1;
                    return RenewDistributedLock(userInfo, lockTransactionKey, count);
                }
                else if (!(ex is AggregateException))
                    throw new InvalidOperationException("Exception when calling DistributedLocksApi.Renew: " + ex.Message);
                else if (ex.InnerException != null && ex.InnerException.Message.Contains("Invalid arguments to the API"))
                {
                    throw new InvalidOperationException(UtilityMethods.GetInnerExceptionServiceErrorMessage(ex));
                }
                else
                    throw new InvalidOperationException(ex.InnerException?.Message);
            }
        }

        private static DistributedLocksApi GetApiInstance(UserInfo userInfo)
        {
            // A new client is built for each attempt, so no connection or token is held by this
            // class.
            return new DistributedLocksApi(userInfo.ServerUrl, userInfo.Token, userInfo.VerifySSLCertificate, userInfo.ServerSessionCookie);
        }
    }
}
