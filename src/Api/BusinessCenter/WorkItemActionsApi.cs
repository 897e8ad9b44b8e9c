using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.BusinessCenter.WorkItem;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.General.Entity;
using RestSharp;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace RenlaTo.Platform.SDK.Api.BusinessCenter
{
    /// <summary>
    /// API reference for /api/v1/WorkItemActions
    /// </summary>
    public class WorkItemActionsApi : General.BaseApi
    {
        /// <summary>
        /// Creates an instance of /WorkItemActions
        /// </summary>
        /// <param name="basePath">Url to the server</param>
        /// <param name="accessToken">Auth token</param>
        /// <param name="verifySSLCertificate">Certificate Verification</param>
        /// <param name="sessionCookieParam">Session Cookie</param>
        public WorkItemActionsApi(string basePath, string accessToken,
            bool verifySSLCertificate, Cookie sessionCookieParam) : base(basePath,
            accessToken, verifySSLCertificate, sessionCookieParam)
        { }

        /// <summary>
        /// GET /api/v1/WorkItemActions/LatestAction
        /// </summary>
        /// <remarks>
        /// Gets the latest workItem Action associated with the specified workItem. &lt;br /&gt; 
        /// Permissions Required: WorkItem - Read
        /// </remarks>
        /// <exception cref="ApiException">
        /// Gets the latest workItem Action associated with the specified workItem. &lt;br /&gt; 
        /// Permissions Required: WorkItem - Read
        /// </exception>
        /// <param name="userInfo">User Information to perform api calls</param>
        /// <param name="workItemId">Id of the Item</param>
        /// <returns></returns>
        public async Task<ApiResponse<WorkItemAction>>
            GetLatestAction(UserInfo userInfo, string workItemId)
        {
            // verify the required parameter 'workItemId' is set
            if (workItemId == null)
                throw new ApiException(400,
                    "Missing required parameter 'workItemId' when calling WorkItemActionsApi->GetLatestAction");

            // A call missing both workItemId and apiVersion reports workItemId, because that check
            // comes first. userInfo is dereferenced here, so a null userInfo raises a
            // NullReferenceException, not an ApiException.
            if (userInfo.ApiVersion == null)
                throw new ApiException(400,
                    "Missing required parameter 'apiVersion' when calling WorkItemStatusesApi->GetLatestAction");

            // PathParams and the other parameter collections belong to this instance. Clearing
            // them keeps values from an earlier call out of this request, so it has to come before
            // any Add.
            ClearParams();

            // This is always true at this point, since null was rejected above. The value fills
            // the {workItemId} segment of the path template.
            if (workItemId != null)
                PathParams.Add("workItemId",
                    Configuration.ApiClient
                    .ParameterToString(workItemId)); // path parameter

            var localVarPath = "/api/v{apiVersion}/BusinessCenter/WorkItems/{workItemId}/WorkItemActions/LatestAction";
            RestResponse restResponse = await MakeRequest(Method.Get, "GetLatestAction",
                    localVarPath, userInfo);

            // The status code is not inspected before parsing, so an error body is parsed as a
            // WorkItemAction too. Callers tell success from failure by the returned status.
            var deserializedContent = JsonConvert.DeserializeObject<WorkItemAction>(restResponse.Content);

            // Headers that share a name give one entry. Each header's
            // values are joined with commas into one string.
            return new ApiResponse<WorkItemAction>((int)restResponse.StatusCode,
                restResponse.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                deserializedContent);
        }

        /// <summary>
        /// POST /api/v1/WorkItemActions
        /// </summary>
        /// <remarks>
        /// Adds a new workItem Action and attaches to the specified workItem. &lt;br /&gt; Gets updated workItem. &lt;br /&gt; 
        /// Permissions Required: WorkItem - Read, Create and Update
        /// </remarks>
        /// <exception cref="ApiException">
        /// Adds a new workItem Action and attaches to the specified workItem. &lt;br /&gt; Gets updated workItem. &lt;br /&gt; 
        /// Permissions Required: WorkItem - Read, Create and Update
        /// </exception>
        /// <param name="userInfo">User Information to perform api calls</param>
        /// <param name="workItemId">Id of the Item</param>
        /// <param name="body"></param>
        /// <returns></returns>
        public async Task<ApiResponse<WorkItemAction>>
            AddAction(UserInfo userInfo, string workItemId, WorkItemAction body)
        {
            // Only apiVersion and body are checked before the request is built. apiVersion is
            // checked first, so it is the one reported when both are missing.
            if (userInfo.ApiVersion == null)
                throw new ApiException(400,
                    "Missing required parameter 'apiVersion' when calling WorkItemActionsApi->AddAction");

            // verify the required parameter 'body' is set
            if (body == null)
                throw new ApiException(400,
                    "Missing required parameter 'body' when calling WorkItemActionsApi->AddAction");

            ClearParams();

            if (workItemId != null)
                PathParams.Add("workItemId",
                    Configuration.ApiClient
                    .ParameterToString(workItemId)); // path parameter

            // The body is attached after ClearParams, so the clear cannot drop it.
            AddBody(body);

            var localVarPath = "/api/v{apiVersion}/BusinessCenter/WorkItems/{workItemId}/WorkItemActions";
            RestResponse restResponse = await MakeRequest(Method.Post, "AddAction",
                    localVarPath, userInfo);

            // As with GetLatestAction, the body is parsed whatever status came back.
            var deserializedContent = JsonConvert.DeserializeObject<WorkItemAction>(restResponse.Content);

            return new ApiResponse<WorkItemAction>((int)restResponse.StatusCode,
                restResponse.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                deserializedContent);
        }
    }
}
