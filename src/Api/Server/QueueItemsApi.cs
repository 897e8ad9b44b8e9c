/*
 * Wraps the queue-item endpoints of a versioned REST API as async methods, and each one follows
 * the same sequence. It throws a 400 ApiException before any network call when the UserInfo has no
 * ApiVersion, then runs ClearParams. It then puts its arguments into the inherited QueryParams,
 * PathParams or request body and sends them through MakeRequest with a route template. Finally it
 * deserializes the response content with Newtonsoft.Json and wraps it, with the status code and
 * headers, in an ApiResponse. The parameter collections belong to the instance, so each method
 * fills them only after ClearParams and before its own MakeRequest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using RestSharp;
using RenlaTo.Platform.SDK.Api.General;
using RenlaTo.Platform.SDK.Client;
using RenlaTo.Platform.SDK.Model.General.API;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.General.Entity;
using RenlaTo.Platform.SDK.Model.Server.Queues;

namespace RenlaTo.Platform.SDK.Api.Server
{
    /// <summary>
    /// Every public method here only builds a request; sending is left to the BaseApi members it
    /// calls. The base path, token, certificate flag and cookie go unchanged to the base
    /// constructor.
    /// </summary>
    public class QueueItemsApi : BaseApi
    {

        /// <summary>
        /// QueueItemsApi
        /// </summary>
        public QueueItemsApi(string basePath, string? accessToken, bool verifySSLCertificate, Cookie? sessionCookieParam) : base(basePath, accessToken, verifySSLCertificate, sessionCookieParam)
        {
        }

        ///<exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        ///<returns>Task of ApiResponse(QueueItem)</returns>
        public async Task<ApiResponse<QueueItem>> Commit(UserInfo userInfo, string? transactionKey = null, string? resultJson = null)
        {
            // The version fills the {apiVersion} placeholder of every route, so it is checked
            // first; a null throws a 400 ApiException locally and nothing is sent.
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling QueueItemsApi->Commit");

            // Runs before any parameter is added for this call, so the reset step acts ahead of
            // this call's own values; moving parameter lines above it would change that order.
            ClearParams();

            // Optional query values are added only when non-null, so passing null leaves the
            // parameter out of the request entirely.
            if (transactionKey != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "transactionKey", transactionKey)); // query parameter
            // resultJson travels as a query value, not as a request body, even though it holds
            // JSON text.
            if (resultJson != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "resultJson", resultJson)); // query parameter

            // MakeRequest gets the HTTP verb, an operation name, the route template and the user;
            // the trailing nulls leave empty the filter, ordering and paging slots that GetAll
            // fills.
            var response = await MakeRequest(Method.Put, "Commit", "/api/v{apiVersion}/QueueItems/Commit", userInfo, null, null, null, null, null);

            var result = JsonConvert.DeserializeObject<QueueItem>(response.Content);

            // Headers that share a name are merged into one entry with their values joined by
            // commas, so two Set-Cookie headers a=1 and b=2 become one Set-Cookie entry "a=1,b=2".
            // The status enum is cast to its number, so OK becomes 200.
            return new ApiResponse<QueueItem>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), result);
        }

        ///<exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        ///<returns>Task of ApiResponse(QueueItem)</returns>
        public async Task<ApiResponse<QueueItem>> Archive(UserInfo userInfo, string queueItemId)
        {
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling QueueItemsApi->Archive");

            ClearParams();

            // The id fills the {id} placeholder in the route, and a null id adds no path value
            // here. Patch and GetById instead throw before reaching this step.
            if (queueItemId != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(queueItemId)); // path parameter

            // Archive uses PUT on the item's own path, so the item is named in the URL rather than
            // in the query string.
            var response = await MakeRequest(Method.Put, "Archive", "/api/v{apiVersion}/QueueItems/{id}/Archive", userInfo, null, null, null, null, null);

            var result = JsonConvert.DeserializeObject<QueueItem>(response.Content);

            return new ApiResponse<QueueItem>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), result);
        }

        ///<exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        ///<returns>Task of ApiResponse(QueueItemViewModel)</returns>
        public async Task<ApiResponse<QueueItemViewModel>> Dequeue(UserInfo userInfo, string? queueId = null, string? queueItemId = null)
        {
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling QueueItemsApi->Dequeue");

            ClearParams();

            // The agent id is taken from userInfo rather than from an argument, so callers choose
            // the agent through the UserInfo they pass.
            if (userInfo.AgentId != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "agentId", userInfo.AgentId)); // query parameter
            // queueId and queueItemId are independent optional filters; either, both or neither
            // may be sent.
            if (queueId != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "queueId", queueId)); // query parameter
            if (queueItemId != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "queueItemId", queueItemId)); // query parameter

            // Dequeue is a GET and is read back as a QueueItemViewModel, whereas Commit, Extend,
            // Postpone and Rollback read a plain QueueItem.
            var response = await MakeRequest(Method.Get, "Dequeue", "/api/v{apiVersion}/QueueItems/Dequeue", userInfo, null, null, null, null, null);

            var result = JsonConvert.DeserializeObject<QueueItemViewModel>(response.Content);

            return new ApiResponse<QueueItemViewModel>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), result);
        }

        ///<exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        ///<returns>Task of ApiResponse(QueueItemViewModel)</returns>
        public async Task<ApiResponse<QueueItemViewModel>> Enqueue(UserInfo userInfo, QueueItem? body = null)
        {
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling QueueItemsApi->Enqueue");

            ClearParams();

            // The QueueItem is attached as the request body through AddBody, and a null body is
            // passed on as it is.
            AddBody(body);

            var response = await MakeRequest(Method.Post, "Enqueue", "/api/v{apiVersion}/QueueItems/Enqueue", userInfo, null, null, null, null, null);

            var result = JsonConvert.DeserializeObject<QueueItemViewModel>(response.Content);

            return new ApiResponse<QueueItemViewModel>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), result);
        }

        ///<exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        ///<returns>Task of ApiResponse(List of QueueItemViewModel)</returns>
        public async Task<ApiResponse<List<QueueItemViewModel>>> EnqueueMany(UserInfo userInfo,List<QueueItem>? body = null)
        {
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling QueueItemsApi->EnqueueMany");

            ClearParams();

            // The whole list goes out in a single POST body, and the reply is read as a list of
            // view models, not one.
            AddBody(body);

            var response = await MakeRequest(Method.Post, "EnqueueMany", "/api/v{apiVersion}/QueueItems/EnqueueMany", userInfo, null, null, null, null, null);

            var result = JsonConvert.DeserializeObject<List<QueueItemViewModel>>(response.Content);

            return new ApiResponse<List<QueueItemViewModel>>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), result);
        }

        ///<exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        ///<returns>Task of ApiResponse(QueueItem)</returns>
        public async Task<ApiResponse<QueueItem>> Extend(UserInfo userInfo, string? transactionKey = null)
        {
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling QueueItemsApi->Extend");

            ClearParams();

            // Extend sends only the transaction key; this method has no duration argument to pass.
            if (transactionKey != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "transactionKey", transactionKey)); // query parameter

            var response = await MakeRequest(Method.Put, "Extend", "/api/v{apiVersion}/QueueItems/Extend", userInfo, null, null, null, null, null);

            var result = JsonConvert.DeserializeObject<QueueItem>(response.Content);

            return new ApiResponse<QueueItem>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), result);
        }

        ///<exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        ///<returns>Task of ApiResponse(QueueItem)</returns>
        public async Task<ApiResponse<QueueItem>> Postpone(UserInfo userInfo, DateTime postponeUntil, string? transactionKey = null)
        {
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling QueueItemsApi->Postpone");

            ClearParams();

            if (transactionKey != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "transactionKey", transactionKey)); // query parameter
            // Unlike transactionKey, postponeUntil is a non-nullable DateTime and is always added.
            // Its text form is whatever ParameterToKeyValuePairs produces for a DateTime.
            QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "postponeUntil", postponeUntil)); // query parameter

            var response = await MakeRequest(Method.Put, "Postpone", "/api/v{apiVersion}/QueueItems/Postpone", userInfo, null, null, null, null, null);

            var result = JsonConvert.DeserializeObject<QueueItem>(response.Content);

            return new ApiResponse<QueueItem>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), result);
        }

        ///<exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        ///<returns>Task of ApiResponse(PaginatedList of QueueItem)</returns>
        public async Task<ApiResponse<PaginatedList<QueueItem>>> GetAll(UserInfo userInfo,string? filter = null, string? orderBy = null, int? top = null, int? skip = null)
        {
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling QueueItemsApi->GetAll");

            ClearParams();

            // GetAll passes filter, orderBy, top and skip to MakeRequest instead of putting them
            // in QueryParams, and nulls go through unchanged. For example, top 20 and skip 40 with
            // no filter are handed over as 20 and 40 while filter and orderBy stay null.
            var response = await MakeRequest(Method.Get, "GetAll", "/api/v{apiVersion}/QueueItems", userInfo, filter, orderBy, top, skip, null);

            // The reply is read as a PaginatedList<QueueItem> rather than a single item.
            var result = JsonConvert.DeserializeObject<PaginatedList<QueueItem>>(response.Content);

            return new ApiResponse<PaginatedList<QueueItem>>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), result);
        }

        ///<exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        ///<returns>Task of ApiResponse(QueueItem)</returns>
        public async Task<ApiResponse<QueueItem>> GetByTransactionKey(UserInfo userInfo, string transactionKey)
        {
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling QueueItemsApi->GetByTransactionKey");

            ClearParams();

            // The transaction key fills {queueItemKey} in the path, so here it is part of the URL.
            // Commit, Extend, Postpone and Rollback send it as a query value instead.
            if (transactionKey != null) PathParams.Add("queueItemKey", Configuration.ApiClient.ParameterToString(transactionKey)); // path parameter
           
            var response = await MakeRequest(Method.Get, "GetByTransactionKey", "/api/v{apiVersion}/QueueItems/GetQueueItemByKey/{queueItemKey}", userInfo, null, null, null, null, null);

            var result = JsonConvert.DeserializeObject<QueueItem>(response.Content);

            return new ApiResponse<QueueItem>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), result);
        }

        ///<exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        ///<returns>Task of ApiResponse</returns>
        public async Task<ApiResponse<IActionResult>> Patch(UserInfo userInfo, string id, List<Operation>? body = null)
        {
            // verify the required parameter 'id' is set
            if (id ==  null)
                throw new ApiException(400, "Missing required parameter 'id' when calling QueueItemsApi->Patch");
            // The id check above runs before this version check, so a call missing both reports
            // the id.
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling QueueItemsApi->Patch");

            ClearParams();

            if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter

            // The list of Operation objects is the PATCH body, sent through AddBody.
            AddBody(body);

            var response = await MakeRequest(Method.Patch, "Patch", "/api/v{apiVersion}/QueueItems/{id}", userInfo, null, null, null, null, null);

            // The reply is deserialized without a target type, so Newtonsoft yields a JObject,
            // JArray or plain value. That value is wrapped in an ObjectResult to fit the
            // IActionResult return type.
            var result = new ObjectResult(JsonConvert.DeserializeObject(response.Content));

            return new ApiResponse<IActionResult>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), result);
        }

        ///<exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        ///<returns>Task of ApiResponse(QueueItem)</returns>
        public async Task<ApiResponse<QueueItem>> Rollback(UserInfo userInfo, string? transactionKey = null, string? errorCode = null, string? errorMessage = null, bool? isFatal = null, string? resultJson = null)
        {
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling QueueItemsApi->Rollback");

            ClearParams();

            // Each Rollback argument is optional and added independently; for example, errorCode
            // plus isFatal true alone produce two query values.
            if (transactionKey != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "transactionKey", transactionKey)); // query parameter
            if (errorCode != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "errorCode", errorCode)); // query parameter
            if (errorMessage != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "errorMessage", errorMessage)); // query parameter
            // isFatal is skipped only when null, so false is still sent; callers must leave it
            // null to omit it.
            if (isFatal != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "isFatal", isFatal)); // query parameter
            if (resultJson != null) QueryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", "resultJson", resultJson)); // query parameter

            var response = await MakeRequest(Method.Put, "Rollback", "/api/v{apiVersion}/QueueItems/Rollback", userInfo, null, null, null, null, null);

            var result = JsonConvert.DeserializeObject<QueueItem>(response.Content);

            return new ApiResponse<QueueItem>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), result);
        }

        ///<exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        ///<returns>Task of ApiResponse(PaginatedList of QueueItem)</returns>
        public async Task<ApiResponse<PaginatedList<QueueItem>>> GetById(UserInfo userInfo, string id)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(400, "Missing required parameter 'id' when calling QueueItemsApi->GetById");
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling QueueItemsApi->GetById");

            ClearParams();

            if (id != null) PathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter

            var response = await MakeRequest(Method.Get, "GetById", "/api/v{apiVersion}/QueueItems/{id}", userInfo, null, null, null, null, null);

            // The body is read as a PaginatedList<QueueItem>, the same type GetAll returns, even
            // though one id is requested.
            var result = JsonConvert.DeserializeObject<PaginatedList<QueueItem>>(response.Content);

            return new ApiResponse<PaginatedList<QueueItem>>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), result);
        }
    }
}
