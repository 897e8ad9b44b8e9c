/*
 * Wraps two queue endpoints, lookup by name and creation, with the same steps as the queue-item
 * client. A UserInfo with no ApiVersion throws a 400 ApiException before any request, then
 * ClearParams runs and the name or body is attached. MakeRequest sends the call, and the JSON
 * reply becomes a Queue inside an ApiResponse.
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
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Server.Queues;

namespace RenlaTo.Platform.SDK.Api.Server
{
    public class QueuesApi : BaseApi
    {
        /// <summary>
        /// QueuesApi
        /// </summary>
        public QueuesApi(string basePath, string? accessToken, bool verifySSLCertificate, Cookie? sessionCookieParam) : base(basePath, accessToken, verifySSLCertificate, sessionCookieParam)
        {
        }

        ///<exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        ///<returns>Task of ApiResponse(Queue)</returns>
        public async Task<ApiResponse<Queue>> GetQueueByName(UserInfo userInfo, string name)
        {
            // The version fills {apiVersion} in the route, so a null stops the call here before
            // anything is sent.
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling QueuesApi->GetQueueByName");

            ClearParams();

            // The name fills {queueName} in the path, and a null name adds no path value.
            if (name != null) PathParams.Add("queueName", Configuration.ApiClient.ParameterToString(name)); // path parameter

            var response = await MakeRequest(Method.Get, "GetQueueByName", "/api/v{apiVersion}/Queues/GetQueueByName/{queueName}", userInfo, null, null, null, null, null);

            var result = JsonConvert.DeserializeObject<Queue>(response.Content);

            // As in the queue-item client, headers with the same name are joined by commas into
            // one dictionary entry.
            return new ApiResponse<Queue>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), result);
        }

        ///<exception cref="RenlaTo.Platform.SDK.Client.ApiException">Thrown when fails to make API call</exception>
        ///<returns>Task of ApiResponse(Queue)</returns>
        public async Task<ApiResponse<Queue>> Create(UserInfo userInfo,Queue? body = null)
        {
            if (userInfo.ApiVersion == null)
                throw new ApiException(400, "Missing required parameter 'apiVersion' when calling QueuesApi->Create");

            ClearParams();

            // The Queue to create is sent as the POST body, and the server's reply is read back as
            // a Queue.
            AddBody(body);

            var response = await MakeRequest(Method.Post, "Create", "/api/v{apiVersion}/Queues", userInfo, null, null, null, null, null);

            var result = JsonConvert.DeserializeObject<Queue>(response.Content);

            return new ApiResponse<Queue>((int)response.StatusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => string.Join(",", x.Select(y => y.Value))), result);
        }
    }
}
