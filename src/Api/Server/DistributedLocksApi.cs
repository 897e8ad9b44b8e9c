/*
 * Wraps the server's distributed lock endpoints: it acquires a named lock, renews or releases it
 * by a transaction key, and reads a lock's status by id. Every method follows the same order:
 * check the API version, clear the parameter collections inherited from BaseApi, add its own path
 * or query values, send the request through MakeRequest, then turn the JSON reply into a
 * DistributedLockStatus. Because each call rewrites those shared collections before awaiting the
 * request, calls on one instance should not overlap.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Server.DistributedLocks;
using RestSharp;
using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Api.General;

namespace RenlaTo.Platform.SDK.Api.Server
{
    /// <summary>
    /// Constructor arguments pass to BaseApi unchanged; this class adds no state of its own.
    /// </summary>
    public class DistributedLocksApi : BaseApi
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DistributedLocksApi"/> class
        /// </summary>
        public DistributedLocksApi(String basePath, string accessToken, bool verifySSLCertificate, Cookie sessionCookieParam) 
            : base(basePath, accessToken, verifySSLCertificate, sessionCookieParam)
        {
        }

        /// <summary>
        /// Acquires a DistributedLock by Name.
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="name"> (optional)</param>
        /// <returns>DistributedLockStatus</returns>
        public async Task<ApiResponse<DistributedLockStatus>> Acquire(UserInfo userInfo, string name = null)
        {
            // A missing ApiVersion is rejected with a 400 ApiException before any parameter is
            // touched or any request is sent.
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling DistributedLocksApi->Acquire");

            // Clearing first keeps values added by an earlier call on this object from being sent
            // again.
            ClearParams();
            // With a null name, no name query parameter is added and the request still goes out.
            if (name != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "name", name)); // query parameter

            var path = "/api/v{apiVersion}/DistributedLocks/Acquire";
            // PUT is used for acquire, release and renew alike; GetStatus is the only GET in this
            // class.
            var response = await MakeRequest(Method.Put, "Acquire", path, userInfo);
            var _obj = JsonConvert.DeserializeObject<DistributedLockStatus>(response.Content);

            // Headers that share a name become one dictionary entry, so two values "a" and "b"
            // turn into "a,b". The status code is passed on as a number and is not checked in this
            // method.
            return new ApiResponse<DistributedLockStatus>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), _obj);
        }

        /// <summary>
        /// Releases a DistributedLock by Transaction Key.
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lockTransactionKey"> (optional)</param>
        /// <returns>DistributedLockStatus</returns>
        public async Task<ApiResponse<DistributedLockStatus>> Release(UserInfo userInfo, string lockTransactionKey = null)
        {
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling DistributedLocksApi->Release");

            ClearParams();
            // Release and Renew identify the lock by transaction key rather than the name Acquire
            // uses; a null key is simply left out of the query.
            if (lockTransactionKey != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "lockTransactionKey", lockTransactionKey)); // query parameter

            var path = "/api/v{apiVersion}/DistributedLocks/Release";
            var response = await MakeRequest(Method.Put, "Release", path, userInfo);
            var _obj = JsonConvert.DeserializeObject<DistributedLockStatus>(response.Content);

            return new ApiResponse<DistributedLockStatus>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), _obj);
        }

        /// <summary>
        /// Renews a DistributedLock by Transaction Key.
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lockTransactionKey"> (optional)</param>
        /// <returns>DistributedLockStatus</returns>
        public async Task<ApiResponse<DistributedLockStatus>> Renew(UserInfo userInfo, string lockTransactionKey = null)
        {
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling DistributedLocksApi->Renew");

            ClearParams();
            // Same query building as Release; only the endpoint differs.
            if (lockTransactionKey != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "lockTransactionKey", lockTransactionKey)); // query parameter

            var path = "/api/v{apiVersion}/DistributedLocks/Renew";
            var response = await MakeRequest(Method.Put, "Renew", path, userInfo);
            var _obj = JsonConvert.DeserializeObject<DistributedLockStatus>(response.Content);

            return new ApiResponse<DistributedLockStatus>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), _obj);
        }

        /// <summary>
        /// Gets a DistributedLock Status by Id.
        /// </summary>
        /// <exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>DistributedLockStatus</returns>
        public async Task<ApiResponse<DistributedLockStatus>> GetStatus(UserInfo userInfo, string id)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(400, "Missing required parameter 'id' when calling DistributedLocksApi->GetStatus");
            // The id check comes before the version check, so a call missing both reports the
            // missing id.
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling DistributedLocksApi->GetStatus");

            ClearParams();

            // The id goes into the path, filling the {id} placeholder in the route below, rather
            // than into the query string like the other three methods' values.
            if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter

            var path = "/api/v{apiVersion}/DistributedLocks/{id}/Status";
            var response = await MakeRequest(Method.Get, "GetStatus", path, userInfo);
            // An empty reply body gives a null status object, while the status code and headers
            // are still returned.
            var _obj = JsonConvert.DeserializeObject<DistributedLockStatus>(response.Content);

            return new ApiResponse<DistributedLockStatus>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), _obj);
        }
    }
}
