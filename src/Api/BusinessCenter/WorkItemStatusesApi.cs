using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.BusinessCenter.WorkItem;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RestSharp;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace RenlaTo.Platform.SDK.Api.BusinessCenter
{
    /// <summary>
    /// API reference for /api/v1/WorkItemStatuses
    /// </summary>
    public class WorkItemStatusesApi : General.BaseApi
    {
        /// <summary>
        /// Creates an instance of /WorkItemStatuses
        /// </summary>
        /// <param name="basePath">Url to the server</param>
        /// <param name="accessToken">Auth token</param>
        /// <param name="verifySSLCertificate">Certificate Verification</param>
        /// <param name="sessionCookieParam">Session Cookie</param>
        public WorkItemStatusesApi(string basePath, string accessToken,
            bool verifySSLCertificate, Cookie sessionCookieParam) : base(basePath,
            accessToken, verifySSLCertificate, sessionCookieParam)
        { }

        /// <summary>
        /// GET /api/v1/WorkItemStatuses/LatestStatus
        /// </summary>
        /// <remarks>
        /// Gets the latest workItem Status associated with the specified workItem. &lt;br /&gt;
        /// Permissions Required: WorkItem - Read
        /// </remarks>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="userInfo">User Information to perform api calls</param>
        /// <param name="workItemId">Id of the Item</param>
        /// <returns></returns>
        public async Task<ApiResponse<WorkItemStatus>>
            GetLatestStatus(UserInfo userInfo, string workItemId)
        {
            // verify the required parameter 'workItemId' is set
            if (workItemId == null)
                throw new ApiException(400,
                    "Missing required parameter 'workItemId' when calling WorkItemStatusesApi->GetLatestStatus");

            if (userInfo.ApiVersion == null)
                throw new ApiException(400,
                    "Missing required parameter 'apiVersion' when calling WorkItemStatusesApi->GetLatestStatus");

            ClearParams();

            PathParams.Add("workItemId",
                Configuration.ApiClient
                .ParameterToString(workItemId)); // path parameter

            var localVarPath = "/api/v{apiVersion}/BusinessCenter/WorkItems/{workItemId}/WorkItemStatuses/LatestStatus";
            RestResponse restResponse = await MakeRequest(Method.Get, "GetLatestStatus",
                    localVarPath, userInfo);

            var deserializedContent = JsonConvert.DeserializeObject<WorkItemStatus>(restResponse.Content);

            return new ApiResponse<WorkItemStatus>((int)restResponse.StatusCode,
                restResponse.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                deserializedContent);
        }

        /// <summary>
        /// POST /api/v1/WorkItemStatuses
        /// </summary>
        /// <remarks>
        /// Adds a new workItem Status to the specified workItem. &lt;br /&gt;
        /// Permissions Required: WorkItem - Read, Create and Update
        /// </remarks>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="userInfo">User Information to perform api calls</param>
        /// <param name="workItemId">Id of the Item</param>
        /// <param name="body"></param>
        /// <returns></returns>
        public async Task<ApiResponse<WorkItemStatus>>
            AddStatus(UserInfo userInfo, string workItemId, WorkItemStatus body)
        {
            if (userInfo.ApiVersion == null)
                throw new ApiException(400,
                    "Missing required parameter 'apiVersion' when calling WorkItemStatusesApi->AddStatus");

            // verify the required parameter 'body' is set
            if (body == null)
                throw new ApiException(400,
                    "Missing required parameter 'body' when calling WorkItemStatusesApi->AddStatus");

            ClearParams();

            if (workItemId != null)
                PathParams.Add("workItemId",
                    Configuration.ApiClient
                    .ParameterToString(workItemId)); // path parameter

            AddBody(body);

            var localVarPath = "/api/v{apiVersion}/BusinessCenter/WorkItems/{workItemId}/WorkItemStatuses";
            RestResponse restResponse = await MakeRequest(Method.Post, "AddStatus",
                    localVarPath, userInfo);

            var deserializedContent = JsonConvert.DeserializeObject<WorkItemStatus>(restResponse.Content);

            return new ApiResponse<WorkItemStatus>((int)restResponse.StatusCode,
                restResponse.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                deserializedContent);
        }
    }
}
