using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.BusinessCenter.WorkItem;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.General.Entity;
using RenlaTo.Platform.SDK.Model.Server.Storage;
using RestSharp;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace RenlaTo.Platform.SDK.Api.BusinessCenter
{
    /// <summary>
    /// API reference for /api/WorkItemsAttachments
    /// </summary>
    public class WorkItemAttachmentsApi : General.BaseApi
    {
        /// <summary>
        /// Creates an instance of /WorkItemsAttachments
        /// </summary>
        /// <param name="basePath">Url to the server</param>
        /// <param name="accessToken">Auth token</param>
        /// <param name="verifySSLCertificate">Certificate Verification</param>
        /// <param name="sessionCookieParam">Session Cookie</param>
        public WorkItemAttachmentsApi(string basePath, string accessToken,
            bool verifySSLCertificate, Cookie sessionCookieParam) : base(basePath,
            accessToken, verifySSLCertificate, sessionCookieParam)
        { }

        /// <summary>
        /// GET /api/v1/WorkItemAttachments
        /// </summary>
        /// <remarks>
        /// Gets a paginated list of WorkItemAttachments ordered by modifiedOn asc &lt;br /&gt; 
        /// Permissions Required: WorkItemAttachment - Read
        /// </remarks>
        /// <exception cref="ApiException">
        /// Gets a paginated list of WorkItemAttachments ordered by modifiedOn asc &lt;br /&gt; 
        /// Permissions Required: WorkItemAttachment - Read
        /// </exception>
        /// <param name="userInfo">User Information to perform api calls</param>
        /// <param name="workItemId">Id of the WorkItem</param>
        /// <param name="filter">OData compatible filter criteria (optional)</param>
        /// <param name="orderBy">List of properties followed by asc or desc for ordering (optional)</param>
        /// <param name="top">Records to Take (optional)</param>
        /// <param name="skip">Records to Skip (optional)</param>
        /// <returns></returns>
        public async Task<ApiResponse<PaginatedList<WorkItemAttachment>>>
            GetAttachments(UserInfo userInfo, string workItemId, string filter = null, string orderBy = null,
            int? top = null, int? skip = null)
        {
            // verify the required parameter 'workItemId' is set
            if (workItemId == null)
                throw new ApiException(400,
                    "Missing required parameter 'workItemId' when calling WorkItemAttachmentsApi->GetAttachments");

            // Runs after the workItemId check, so a missing workItemId is reported first. A null
            // userInfo fails here with a NullReferenceException.
            if (userInfo.ApiVersion == null)
                throw new ApiException(400,
                    "Missing required parameter 'apiVersion' when calling WorkItemAttachmentsApi->GetAttachments");

            // Clears parameters left on this instance by the previous call, before anything for
            // this request is added.
            ClearParams();

            // Always true here, because a null workItemId was rejected above.
            if (workItemId != null)
                PathParams.Add("workItemId",
                    Configuration.ApiClient
                    .ParameterToString(workItemId)); // path parameter

            var localVarPath = "/api/v{apiVersion}/BusinessCenter/WorkItems/{workItemId}/WorkItemAttachments";
            // filter, orderBy, top and skip are passed through as given, and all of them default
            // to null. Only workItemId and apiVersion are required.
            RestResponse restResponse = await MakeRequest(Method.Get, "GetAttachments",
                    localVarPath, userInfo, filter, orderBy, top, skip);

            // The response is parsed as a PaginatedList wrapper, not a bare list, so callers read
            // the items from the page object.
            var deserializedContent = JsonConvert.DeserializeObject<PaginatedList<WorkItemAttachment>>(restResponse.Content);

            // Multiple values of one header, or of a header name that repeats, are
            // joined with commas.
            return new ApiResponse<PaginatedList<WorkItemAttachment>>((int)restResponse.StatusCode,
                restResponse.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                deserializedContent);
        }

        /// <summary>
        /// POST /api/v1/WorkItemAttachments
        /// </summary>
        /// <remarks>
        /// Adds a new WorkItemAttachment and returns the persisted object &lt;br /&gt; 
        /// Permissions Required: WorkItemAttachment - Create
        /// </remarks>
        /// <exception cref="ApiException">
        /// Adds a new WorkItemAttachment and returns the persisted object &lt;br /&gt; 
        /// Permissions Required: WorkItemAttachment - Create
        /// </exception>
        /// <param name="userInfo">User Information to perform api calls</param>
        /// <param name="workItemId">Id of the WorkItem</param>
        /// <param name="attachmentsList"></param>
        /// <returns></returns>
        public async Task<ApiResponse<List<WorkItemAttachment>>>
            AttachFiles(UserInfo userInfo, string workItemId, List<FileStream> attachmentsList)
        {
            // verify the required parameter 'workItemId' is set
            if (workItemId == null)
                throw new ApiException(400,
                    "Missing required parameter 'workItemId' when calling WorkItemAttachmentsApi->AttachFiles");

            if (userInfo.ApiVersion == null)
                throw new ApiException(400,
                    "Missing required parameter 'apiVersion' when calling WorkItemAttachmentsApi->AttachFiles");

            // Must precede AddFileParams. Otherwise the files added for this upload would be
            // cleared along with the old parameters.
            ClearParams();

            if (workItemId != null)
                PathParams.Add("workItemId",
                    Configuration.ApiClient
                    .ParameterToString(workItemId)); // path parameter

            // Every stream in attachmentsList goes under the same form name "files", in list
            // order.
            AddFileParams(attachmentsList, "files");

            var localVarPath = "/api/v{apiVersion}/BusinessCenter/WorkItems/{workItemId}/WorkItemAttachments";
            RestResponse restResponse = await MakeRequest(Method.Post, "AttachFiles",
                    localVarPath, userInfo);

            // Unlike GetAttachments, the upload result is parsed as a plain list, not a paginated
            // wrapper. It is parsed whatever status came back.
            var deserializedContent = JsonConvert.DeserializeObject<List<WorkItemAttachment>>(restResponse.Content);

            return new ApiResponse<List<WorkItemAttachment>>((int)restResponse.StatusCode,
                restResponse.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                deserializedContent);
        }

        /// <summary>
        /// GET /api/v1/WorkItemAttachments/{id}/Export
        /// </summary>
        /// <remarks>
        /// Gets an existing Drive File &lt;br /&gt; 
        /// Permissions Required: WorkItem - Create, Read
        /// </remarks>
        /// <exception cref="ApiException">
        /// Gets an existing Drive File &lt;br /&gt; 
        /// Permissions Required: WorkItem - Create, Read
        /// </exception>
        /// <param name="userInfo">User Information to perform api calls</param>
        /// <param name="id">Id of the WorkItemAttachment</param>
        /// <param name="workItemId">Id of the WorkItem</param>
        /// <param name="driveId">Id of the Drive (optional)</param>
        /// <returns></returns>
        public async Task<ApiResponse<FileResponseViewModel>>
            ExportAttachment(UserInfo userInfo, string id, string workItemId, string driveId = null)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(400,
                    "Missing required parameter 'id' when calling WorkItemAttachmentsApi->ExportAttachment");

            // ExportAttachment checks id, then apiVersion, then workItemId. The first one missing
            // is the one reported.
            if (userInfo.ApiVersion == null)
                throw new ApiException(400,
                    "Missing required parameter 'apiVersion' when calling WorkItemAttachmentsApi->ExportAttachment");

            // verify the required parameter 'workItemId' is set
            if (workItemId == null)
                throw new ApiException(400,
                    "Missing required parameter 'workItemId' when calling WorkItemAttachmentsApi->ExportAttachment");

            // Clears parameters from the earlier call before both path segments and the optional
            // query are added.
            ClearParams();
            if (id != null)
                PathParams.Add("id",
                    Configuration.ApiClient
                    .ParameterToString(id)); // path parameter
            // Both id and workItemId must be filled, since the path template holds both
            // placeholders.
            if (workItemId != null)
                PathParams.Add("workItemId",
                    Configuration.ApiClient
                        .ParameterToString(workItemId)); // path parameter
            // driveId is sent as a query parameter only when the caller supplies one. Otherwise no
            // driveId entry is added.
            if (driveId != null)
                QueryParams.AddRange(Configuration.ApiClient
                    .ParameterToKeyValuePairs("", "driveId", driveId)); // query parameter

            var localVarPath = "/api/v{apiVersion}/BusinessCenter/WorkItems/{workItemId}/WorkItemAttachments/{id}/Export";
            RestResponse restResponse = await MakeRequest(Method.Get, "ExportAttachment",
                localVarPath, userInfo);

            // The export body is file content, not JSON, so it is read through GetFileResponse
            // instead of JsonConvert.
            var deserializedContent = GetFileResponse(restResponse);

            return new ApiResponse<FileResponseViewModel>((int)restResponse.StatusCode,
                restResponse.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                deserializedContent);
        }
    }
}
