using System.Collections.Generic;
using System.Linq;
using IO = System.IO;
using Method = RestSharp.Method;
using RestResponse = RestSharp.RestResponse;
using Net = System.Net;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Api.General;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.General.Entity;
using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Model.Server.Queues;
using RenlaTo.Platform.SDK.Model.Server.Storage;

namespace RenlaTo.Platform.SDK.Api.Server
{
    /// <summary>
    /// Wraps the attachment endpoints of one queue item. Each call fills the request parameters
    /// inherited from BaseApi and returns the status code without checking it.
    /// </summary>
    public class QueueItemAttachmentsApi : BaseApi
    {
        /// <summary>
        /// An instance of the Queue Item Attachments API
        /// </summary>
        /// <param name="basePath">Base URL for API</param>
        /// <param name="accessToken">JWT authentication token</param>
        /// <param name="verifySSLCertificate">Bypass SSL certificate verification</param>
        /// <param name="sessionCookieParam">Authentication cookie used in-place of JWT</param>
        public QueueItemAttachmentsApi(string basePath,
            string accessToken,
            bool verifySSLCertificate,
            Net::Cookie sessionCookieParam)
            : base(basePath, accessToken, verifySSLCertificate, sessionCookieParam)
        {
        }

        /// <summary>
        /// Gets all queue item attachment data
        /// </summary>
        /// <exception cref="ApiException"></exception>
        /// <param name="userInfo">User authentication information</param>
        /// <param name="queueItemId">Queue Item Id</param>
        /// <param name="filter">Filter parameters <see cref="string"/> (optional)</param>
        /// <param name="orderBy">Sorted in ascending or descending order <see cref="string"/> (optional)</param>
        /// <param name="top">Takes the defined amount of records from the result set <see cref="int?"/> (optional)</param>
        /// <param name="skip">Skips the defined amount of records from the result set <see cref="int?"/> (optional)</param>
        /// <returns>List of queue item attachments data + Api response</returns>
        public async System.Threading.Tasks.Task<ApiResponse<PaginatedList<QueueItemAttachment>>> GetAll(UserInfo userInfo, string queueItemId, string filter = null, string orderBy = null, int? top = null, int? skip = null)
        {
            // verify the required parameter 'queueItemId' is set
            if (queueItemId == null)
                throw new ApiException(400, "Missing required parameter 'queueItemId' when calling QueueItemAttachmentsApi->GetAll");
            // verify the required parameter 'apiVersion' is set
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling QueueItemAttachmentsApi->GetAll");

            // Must run before any parameter is added, so values from an earlier call on this
            // instance are not sent again.
            ClearParams();

            if (queueItemId != null) PathParams.Add("queueItemId", Configuration.ApiClient.ParameterToString(queueItemId));
            // The {apiVersion} segment is not set here; userInfo, whose ApiVersion was checked
            // above, is passed to MakeRequest along with the route.
            string controllerName = "/api/v{apiVersion}/QueueItems/{queueItemId}/QueueItemAttachments";
            // filter, orderBy, top and skip are passed by position after the named arguments, so
            // their order must match MakeRequest's parameter list.
            RestResponse response = await MakeRequest(method: Method.Get, name: "GetAll", endPoint: controllerName, userInfo, filter, orderBy, top, skip);
            // Response headers that share a name give one entry. The body is parsed as a
            // paged list whatever the status code.
            return new ApiResponse<PaginatedList<QueueItemAttachment>>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), JsonConvert.DeserializeObject<PaginatedList<QueueItemAttachment>>(response.Content));
        }

        /// <summary>
        /// Saves file(s) to the server
        /// </summary>
        /// <exception cref="ApiException"></exception>
        /// <param name="userInfo">User authentication information</param>
        /// <param name="queueItemId">Queue Item Id</param>
        /// <param name="attachments">List of file streams</param>
        /// <returns>List of newly added queue item attachment instances + Api response</returns>
        public async System.Threading.Tasks.Task<ApiResponse<List<QueueItemAttachment>>> AttachFiles(UserInfo userInfo, string queueItemId, List<IO::FileStream> attachments)
        {
            // verify the required parameter 'queueItemId' is set
            if (queueItemId == null)
                throw new ApiException(400, "Missing required parameter 'queueItemId' when calling QueueItemAttachmentsApi->AttachFiles");
            // verify the required parameter 'apiVersion' is set
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling QueueItemAttachmentsApi->AttachFiles");

            ClearParams();

            if (queueItemId != null) PathParams.Add("queueItemId", Configuration.ApiClient.ParameterToString(queueItemId));
            // Every stream is sent under the same form field name "files", so one request can
            // upload several attachments.
            AddFileParams(attachments, "files");

            string controllerName = "/api/v{apiVersion}/QueueItems/{queueItemId}/QueueItemAttachments";
            // Unlike GetAll, no filter or paging values are passed, so only path and file
            // parameters go with this POST.
            RestResponse response = await MakeRequest(method: Method.Post, name: "AttachFiles", endPoint: controllerName, userInfo);
            return new ApiResponse<List<QueueItemAttachment>>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), JsonConvert.DeserializeObject<List<QueueItemAttachment>>(response.Content));
        }

        /// <summary>
        /// Get a queue item attachment file from the server - specified by id
        /// </summary>
        /// <exception cref="ApiException"></exception>
        /// <param name="userInfo">User authentication information</param>
        /// <param name="id">Queue item attachment Id</param>
        /// <param name="queueItemId">Queue Item Id</param>
        /// <param name="driveName">Drive name<see cref="string"/> (optional)</param>
        /// <returns>Queue item attachment file + Api response</returns>
        public async System.Threading.Tasks.Task<ApiResponse<FileResponseViewModel>> Export(UserInfo userInfo, string id, string queueItemId, string driveName = null)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(400, "Missing required parameter 'id' when calling QueueItemAttachmentsApi->Export");
            // verify the required parameter 'apiVersion' is set
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling QueueItemAttachmentsApi->Export");
            // verify the required parameter 'queueItemId' is set
            if (queueItemId == null)
                throw new ApiException(400, "Missing required parameter 'queueItemId' when calling QueueItemAttachmentsApi->Export");

            ClearParams();

            if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id));
            if (queueItemId != null) PathParams.Add("queueItemId", Configuration.ApiClient.ParameterToString(queueItemId));
            // driveName goes on the query string only when given; otherwise no driveName parameter
            // is sent.
            if (driveName != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "driveName", driveName));
            string controllerName = "/api/v{apiVersion}/QueueItems/{queueItemId}/QueueItemAttachments/{id}/Export";
            RestResponse response = await MakeRequest(method: Method.Get, name: "Export", endPoint: controllerName, userInfo);
            // The body is read as a file by GetFileResponse rather than parsed as JSON like the
            // other calls.
            FileResponseViewModel localVarResponse = GetFileResponse(response);
            return new ApiResponse<FileResponseViewModel>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), localVarResponse);
        }
    }
}
