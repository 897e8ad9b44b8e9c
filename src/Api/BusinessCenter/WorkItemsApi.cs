using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.BusinessCenter.WorkItem;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.General.Entity;
using RenlaTo.Platform.SDK.Model.Server.Storage;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace RenlaTo.Platform.SDK.Api.BusinessCenter
{
    /// <summary>
    /// API reference for /api/v1/WorkItems
    /// </summary>
    public class WorkItemsApi : General.BaseApi
    {
        /// <summary>
        /// Creates an instance of /WorkItems
        /// </summary>
        /// <param name="basePath">Url to the server</param>
        /// <param name="accessToken">Auth token</param>
        /// <param name="verifySSLCertificate">Certificate Verification</param>
        /// <param name="sessionCookieParam">Session Cookie</param>
        public WorkItemsApi(string basePath, string accessToken,
            bool verifySSLCertificate, Cookie sessionCookieParam) : base(basePath,
            accessToken, verifySSLCertificate, sessionCookieParam)
        { }

        /// <summary>
        /// GET /api/v1/WorkItems/GetWorkItemByKey/{workItemKey}
        /// </summary>
        /// <remarks>
        /// GetWorkItemByKeyAsync &lt;br /&gt; 
        /// Permissions Required: WorkItems - Read
        /// </remarks>
        /// <param name="userInfo">User Information to perform api calls</param>
        /// <param name="key">Key of WorkItem</param>
        /// <exception cref="ApiException">
        /// GetWorkItemByKeyAsync &lt;br /&gt; 
        /// Permissions Required: WorkItems - Read
        /// </exception>
        /// <returns></returns>
        public async Task<ApiResponse<WorkItem>>
            GetWorkItemByKey(UserInfo userInfo, string key)
        {
            // Only apiVersion is required here. A null userInfo raises a NullReferenceException on
            // this line.
            if (userInfo.ApiVersion == null)
                throw new ApiException(400,
                    "Missing required parameter 'apiVersion' when calling WorkItemsApi->GetWorkItemByKey");

            // Parameters left from the previous call on this instance are cleared before the key
            // is added.
            ClearParams();

            // The argument is named key, but the path placeholder is workItemKey. The name used
            // here must match the template below.
            if (key != null)
                PathParams.Add("workItemKey",
                    Configuration.ApiClient
                    .ParameterToString(key)); // path parameter

            var localVarPath = "/api/v{apiVersion}/BusinessCenter/WorkItems/GetWorkItemByKey/{workItemKey}";

            RestResponse restResponse = await MakeRequest(Method.Get, "GetWorkItemByKey",
                    localVarPath, userInfo);

            // The body is parsed as a WorkItem whatever status came back. Callers check the
            // returned status code.
            var deserializedContent = JsonConvert.DeserializeObject<WorkItem>(restResponse.Content);

            // Headers that share a name give one entry. Each header's values become one
            // comma-joined string.
            return new ApiResponse<WorkItem>((int)restResponse.StatusCode,
                restResponse.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                deserializedContent);
        }

        /// <summary>
        /// GET /api/v1/WorkItemTypes/{id}
        /// </summary>
        /// <remarks>
        /// Gets an existing WorkItemType &lt;br /&gt; 
        /// Permissions Required: WorkItemType - Read
        /// </remarks>
        /// <param name="userInfo">User Information to perform api calls</param>
        /// <param name="id">Id of WorkItemType</param>
        /// <exception cref="ApiException">
        /// Gets an existing WorkItemType &lt;br /&gt; 
        /// Permissions Required: WorkItemType - Read
        /// </exception>
        /// <returns></returns>
        public async Task<ApiResponse<WorkItemType>>
            GetWorkItemType(UserInfo userInfo, string id)
        {
            // This method lives in WorkItemsApi but targets the WorkItemTypes route. Only
            // apiVersion is checked before the request is built.
            if (userInfo.ApiVersion == null)
                throw new ApiException(400,
                    "Missing required parameter 'apiVersion' when calling WorkItemTypesApi->GetWorkItemType");

            ClearParams();

            // The value fills the {id} placeholder of the WorkItemTypes path.
            if (id != null)
                PathParams.Add("id",
                    Configuration.ApiClient
                    .ParameterToString(id)); // path parameter

            var localVarPath = "/api/v{apiVersion}/BusinessCenter/WorkItemTypes/{id}";

            RestResponse restResponse = await MakeRequest(Method.Get, "GetWorkItemType",
                    localVarPath, userInfo);

            var deserializedContent = JsonConvert.DeserializeObject<WorkItemType>(restResponse.Content);

            return new ApiResponse<WorkItemType>((int)restResponse.StatusCode,
                restResponse.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                deserializedContent);
        }

        /// <summary>
        /// POST /api/v1/WorkItems
        /// </summary>
        /// <remarks>
        /// Adds a new WorkItem &lt;br /&gt; 
        /// Permissions Required: WorkItem - Create
        /// </remarks>
        /// <param name="userInfo">User Information to perform api calls</param>
        /// <param name="body">The Work Item to be added</param>
        /// <exception cref="ApiException">
        /// Adds a new WorkItem &lt;br /&gt; 
        /// Permissions Required: WorkItem - Create
        /// </exception>
        /// <returns></returns>
        public async Task<ApiResponse<WorkItem>>
            AddWorkItem(UserInfo userInfo, AddWorkItemViewModel body = null)
        {
            // body defaults to null and is handed to AddBody as is. Only apiVersion is required.
            if (userInfo.ApiVersion == null)
                throw new ApiException(400,
                    "Missing required parameter 'apiVersion' when calling WorkItemsApi->AddWorkItem");

            ClearParams();
            // Added after ClearParams, so the clear cannot drop the body.
            AddBody(body);

            var localVarPath = "/api/v{apiVersion}/BusinessCenter/WorkItems";

            RestResponse restResponse = await MakeRequest(Method.Post, "AddWorkItem",
                    localVarPath, userInfo);

            var deserializedContent = JsonConvert.DeserializeObject<WorkItem>(restResponse.Content);

            return new ApiResponse<WorkItem>((int)restResponse.StatusCode,
                restResponse.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                deserializedContent);
        }

        /// <summary>
        /// DELETE /api/v1/WorkItems/{id}
        /// </summary>
        /// <remarks>
        /// Deletes an existing WorkItem &lt;br /&gt; 
        /// Permissions Required: WorkItem - Delete
        /// </remarks>
        /// <param name="userInfo">User Information to perform api calls</param>
        /// <param name="id">Id of WorkItem</param>
        /// <exception cref="ApiException">
        /// Deletes an existing WorkItem &lt;br /&gt; 
        /// Permissions Required: WorkItem - Delete
        /// </exception>
        /// <returns></returns>
        public async Task<ApiResponse<IActionResult>>
            DeleteWorkItem(UserInfo userInfo, string id)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(400,
                    "Missing required parameter 'id' when calling WorkItemsApi->DeleteWorkItem");

            // Runs after the id check, so a missing id is reported before a missing apiVersion.
            if (userInfo.ApiVersion == null)
                throw new ApiException(400,
                    "Missing required parameter 'apiVersion' when calling WorkItemsApi->DeleteWorkItem");

            // Clears earlier parameters on this instance before the id is added to the path.
            ClearParams();

            if (id != null)
                PathParams.Add("id",
                    Configuration.ApiClient
                    .ParameterToString(id)); // path parameter

            var localVarPath = "/api/v{apiVersion}/BusinessCenter/WorkItems/{id}";

            RestResponse restResponse = await MakeRequest(Method.Delete, "DeleteWorkItem",
                    localVarPath, userInfo);

            var deserializedContent = new ObjectResult(JsonConvert.DeserializeObject(restResponse.Content));

            return new ApiResponse<IActionResult>((int)restResponse.StatusCode,
                restResponse.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                deserializedContent);
        }

        /// <summary>
        /// PUT /api/v1/WorkItems/{id}
        /// </summary>
        /// <remarks>
        /// Updates an existing WorkItem &lt;br /&gt; 
        /// Permissions Required: WorkItem - Read and Update
        /// </remarks>
        /// <param name="userInfo">User Information to perform api calls</param>
        /// <param name="body">The Work Item to be updated</param>
        /// <exception cref="ApiException">
        /// Updates an existing WorkItem &lt;br /&gt; 
        /// Permissions Required: WorkItem - Read and Update
        /// </exception>
        /// <returns></returns>
        public async Task<ApiResponse<WorkItem>>
            UpdateWorkItem(UserInfo userInfo, WorkItem body = null)
        {
            // The id comes from body.Id, not from a separate argument. The null-conditional chain
            // turns a null body or a null Id into the missing-'id' ApiException instead of a
            // NullReferenceException.
            var id = body?.Id?.ToString();
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(400,
                    "Missing required parameter 'id' when calling WorkItemsApi->UpdateWorkItem");
 
            // Checked after id, so a body without an Id is reported first even when apiVersion is
            // also missing.
            if (userInfo.ApiVersion == null)
                throw new ApiException(400,
                    "Missing required parameter 'apiVersion' when calling WorkItemsApi->UpdateWorkItem");

            ClearParams();

            // The same body.Id fills the path and also travels inside the body, so the two always
            // agree.
            if (id != null)
                PathParams.Add("id",
                    Configuration.ApiClient
                    .ParameterToString(id)); // path parameter

            // Attached after ClearParams so the body survives the clear.
            AddBody(body);

            var localVarPath = "/api/v{apiVersion}/BusinessCenter/WorkItems/{id}";

            RestResponse restResponse = await MakeRequest(Method.Put, "UpdateWorkItem",
                    localVarPath, userInfo);

            var deserializedContent = JsonConvert.DeserializeObject<WorkItem>(restResponse.Content);

            return new ApiResponse<WorkItem>((int)restResponse.StatusCode,
                restResponse.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                deserializedContent);
        }

        /// <summary>
        /// PUT /api/v1/WorkItems/{id}/UpdateAssignTo
        /// </summary>
        /// <remarks>
        /// Update an WorkItem and automatically assigns it to the logged in user or specific user from the AssignedTo query parameter &lt;br /&gt; 
        /// Permissions Required: WorkItem - Read, Create and Update
        /// </remarks>
        /// <param name="userInfo">User Information to perform api calls</param>
        /// <param name="id">Id of the workItem to assign to the logged in user: supports ID or int key</param>
        /// <param name="assignedTo">Id of user to assign Work Item : supports ID or int key</param>
        /// <exception cref="ApiException">
        /// Update an WorkItem and automatically assigns it to the logged in user or specific user from the AssignedTo query parameter &lt;br /&gt; 
        /// Permissions Required: WorkItem - Read, Create and Update
        /// </exception>
        /// <returns></returns>
        public async Task<ApiResponse<Model.BusinessCenter.WorkItem.WorkItem>>
            AssignWorkItem(UserInfo userInfo, string id, string assignedTo = null, Model.BusinessCenter.WorkItem.WorkItem body = null)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(400,
                    "Missing required parameter 'id' when calling WorkItemsApi->AssignWorkItem");

            // id is required, but assignedTo and body are optional. A missing id is reported
            // before a missing apiVersion.
            if (userInfo.ApiVersion == null)
                throw new ApiException(400,
                    "Missing required parameter 'apiVersion' when calling WorkItemsApi->AssignWorkItem");

            ClearParams();

            if (id != null)
                PathParams.Add("id",
                    Configuration.ApiClient
                    .ParameterToString(id)); // path parameter

            // AssignedTo is sent only when given. Per the remarks, without it the server assigns
            // the item to the logged-in user.
            if (assignedTo != null)
                QueryParams.AddRange(Configuration.ApiClient
                    .ParameterToKeyValuePairs("", "AssignedTo", assignedTo)); // query parameter

            // body defaults to null and is passed to AddBody as is, after ClearParams so it is
            // kept.
            AddBody(body);

            var localVarPath = "/api/v{apiVersion}/BusinessCenter/WorkItems/{id}/UpdateAssignTo";

            RestResponse restResponse = await MakeRequest(Method.Put, "AssignWorkItem",
                    localVarPath, userInfo);

            // The body is parsed as a WorkItem whatever status came back. Callers check the
            // returned status code.
            var deserializedContent = JsonConvert.DeserializeObject<Model.BusinessCenter.WorkItem.WorkItem>(restResponse.Content);

            return new ApiResponse<Model.BusinessCenter.WorkItem.WorkItem>((int)restResponse.StatusCode,
                restResponse.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                deserializedContent);
        }

        /// <summary>
        /// GET /api/v1/WorkItems/{Id}/Export
        /// </summary>
        /// <remarks>
        /// Gets an existing Work Item &lt;br /&gt; 
        /// If attachments exist than the Work Item is compressed else only Work Item is returned &lt;br /&gt; 
        /// Permissions Required: WorkItem - Read
        /// </remarks>
        /// <param name="userInfo">User Information to perform api calls</param>
        /// <param name="id">Id of WorkItem</param>
        /// <exception cref="ApiException">
        /// Gets an existing Work Item &lt;br /&gt; 
        /// If attachments exist than the Work Item is compressed else only Work Item is returned &lt;br /&gt; 
        /// Permissions Required: WorkItem - Read
        /// </exception>
        /// <returns></returns>
        public async Task<ApiResponse<FileResponseViewModel>>
            ExportWorkItem(UserInfo userInfo, string id)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(400,
                    "Missing required parameter 'id' when calling WorkItemsApi->ExportFile");

            // Runs after the id check, so a missing id is reported first.
            if (userInfo.ApiVersion == null)
                throw new ApiException(400,
                    "Missing required parameter 'apiVersion' when calling WorkItemsApi->ExportFile");

            // Parameters from the previous call on this instance are cleared before the id is
            // added.
            ClearParams();

            if (id != null)
                PathParams.Add("id",
                    Configuration.ApiClient
                    .ParameterToString(id)); // path parameter

            var localVarPath = "/api/v{apiVersion}/BusinessCenter/WorkItems/{id}/Export";

            RestResponse restResponse = await MakeRequest(Method.Get, "ExportFile",
                localVarPath, userInfo);

            // The export is a file, compressed when attachments exist per the remarks, so
            // GetFileResponse reads it instead of a JSON parse.
            var deserializedContent = GetFileResponse(restResponse);

            // A header name that repeats gives one entry. Values of one header are comma-joined
            // into a single string.
            return new ApiResponse<FileResponseViewModel>((int)restResponse.StatusCode,
                restResponse.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))),
                deserializedContent);
        }
    }
}
