using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.BusinessCenter.WorkQueue;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RestSharp;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace RenlaTo.Platform.SDK.Api.BusinessCenter
{
    /// <summary>
    /// API reference for /api/v1/BusinessCenter/WorkQueues
    /// </summary>
    public class WorkQueuesApi : General.BaseApi
    {
        /// <summary>
        /// Creates an instance of /WorkQueues
        /// </summary>
        /// <param name="basePath">Url to the server</param>
        /// <param name="accessToken">Auth token</param>
        /// <param name="verifySSLCertificate">Certificate Verification</param>
        /// <param name="sessionCookieParam">Session Cookie</param>
        public WorkQueuesApi(string basePath, string accessToken,
            bool verifySSLCertificate, Cookie sessionCookieParam) : base(basePath,
            accessToken, verifySSLCertificate, sessionCookieParam)
        { }

        /// <summary>
        /// GET /api/v1/BusinessCenter/WorkQueues/GetWorkQueueByName/{name}
        /// </summary>
        /// <remarks>
        /// Gets the WorkQueue with the given name &lt;br /&gt;
        /// Permissions Required: WorkQueue - Read
        /// </remarks>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="userInfo">User Information to perform api calls</param>
        /// <param name="name">Name of the WorkQueue</param>
        /// <returns></returns>
        public async Task<ApiResponse<WorkQueue>>
            GetWorkQueueByName(UserInfo userInfo, string name)
        {
            // verify the required parameter 'name' is set
            if (name == null)
                throw new ApiException(400,
                    "Missing required parameter 'name' when calling WorkQueuesApi->GetWorkQueueByName");

            if (userInfo.ApiVersion == null)
                throw new ApiException(400,
                    "Missing required parameter 'apiVersion' when calling WorkQueuesApi->GetWorkQueueByName");

            ClearParams();

            PathParams.Add("name",
                Configuration.ApiClient
                .ParameterToString(name)); // path parameter

            var localVarPath = "/api/v{apiVersion}/BusinessCenter/WorkQueues/GetWorkQueueByName/{name}";
            RestResponse restResponse = await MakeRequest(Method.Get, "GetWorkQueueByName",
                    localVarPath, userInfo);

            var deserializedContent = JsonConvert.DeserializeObject<WorkQueue>(restResponse.Content);

            return new ApiResponse<WorkQueue>((int)restResponse.StatusCode,
                restResponse.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                deserializedContent);
        }
    }
}
